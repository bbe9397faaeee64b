using System;


namespace Raltafen.Quarofen.WF.Engine.Runtime
{
	/// <summary>
	/// ISchedule
	/// </summary>
	public interface ISchedule
	{
		/// <summary>
		/// 创建时间
		/// </summary>
		DateTime CreateTime
		{
			// DateTime is a value type, so an unset time reads as default(DateTime), not null.
			get;
			set;
		}
		/// <summary>
		/// 提限时间
		/// </summary>
		DateTime LimitTime
		{
			get;
			set;
		}
		/// <summary>
		/// 完成时间
		/// </summary>
		DateTime FinishTime
		{
			get;
			set;
		}
	}
}
