namespace Raltafen.Quarofen.WF.Engine.Runtime
{
	/// <summary>
	/// 激活状态
	/// </summary>
	public enum ActiveState
	{
		/// <summary>
		/// 完成
		/// </summary>
		Accomplish = 0,
		/// <summary>
		/// 阻塞
		/// </summary>
		Blocked = 1,
		/// <summary>
		/// 激活
		/// </summary>
		Active = 2,
		/// <summary>
		/// 手工作废
		/// </summary>
		Remove = 3
	} 
}
