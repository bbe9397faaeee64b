namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// TaskActivatedEventHandler 的摘要说明。
	/// </summary>
    /// 定义任务启动时触发的事件委托
	public delegate void TaskActivatedEventHandler ( object sender , TaskEventArgs e ) ;
}
