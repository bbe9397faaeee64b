namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// TaskRemovedEventHandler 的摘要说明。
	/// </summary>
    /// 定义任务移除时触发的事件委托
	public delegate void TaskRemovedEventHandler ( object sender , TaskEventArgs e ) ;
}
