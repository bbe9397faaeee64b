namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// TaskCreatedEventHandler 的摘要说明。
	/// </summary>
    /// 定义任务被创建时触发的事件委托
	public delegate void TaskCreatedEventHandler ( object sender , TaskCreatedEventArgs e ) ;
}
