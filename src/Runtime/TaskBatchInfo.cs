/*
 * Create, finish and limit times of a task batch, with LimitTime serving the ISchedule interface.
 * All three start at 1 January 1900.
 */
using System;
using Raltafen.Quarofen.WF.Engine.Entity;

namespace Raltafen.Quarofen.WF.Engine.Runtime
{
	public class TaskBatchInfo : ISchedule
	{
		/// <summary>
		/// The string is parsed with the current culture, but day and month are both 1, so
		/// day-first and month-first cultures read the same date.
		/// </summary>
		protected DateTime createTime=System.DateTime.Parse("1/1/1900 00:00:00");
		public  DateTime CreateTime
		{
			get{return this.createTime;}
			set{this.createTime = value;}
		}
		protected DateTime finishTime=System.DateTime.Parse("1/1/1900 00:00:00");
		public  DateTime FinishTime
		{
			get{return this.finishTime;}
			set{this.finishTime = value;}
		}

		protected DateTime limitTime=System.DateTime.Parse("1/1/1900 00:00:00");
		#region Schedule成员
		public  DateTime LimitTime
		{
			get{return this.limitTime;}
			set{this.limitTime = value;}
		}
		#endregion	

		public 	  TaskBatchInfo()
		{
		}
	}
}
