namespace Raltafen.Quarofen.WF.Engine.Runtime
{
	/// <summary>
	/// 任务的状态
	/// </summary>
	public enum TaskState
	{		
		/// <summary>
		/// 挂起
		/// </summary>
		Hangup  = 0,
		/// <summary>
		/// 开启
		/// </summary>
		Active = 1,	
		/// <summary>
		/// 移除
		/// </summary>
		Remove = 2
	}
}
