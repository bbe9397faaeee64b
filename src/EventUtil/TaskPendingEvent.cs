namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// TaskPendingEventHandler 的摘要说明。
	/// </summary>
    /// 定义任务阻塞时触发的事件委托
	public delegate void TaskPendingEventHandler ( object sender , TaskEventArgs e ) ;
}
