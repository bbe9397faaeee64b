namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// TaskExecutedEventHandler 的摘要说明。
	/// </summary>
    /// 定义任务执行时触发的事件委托
	public delegate void TaskExecutedEventHandler ( object sender , TaskExecutedEventArgs e ) ;
}
