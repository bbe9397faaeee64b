namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// TaskChangedEventHandler 的摘要说明。
	/// </summary>
    /// 定义任务更改状态时触发的事件委托
	public delegate void TaskChangedEventHandler ( object sender , TaskChangedEventArgs e ) ;
}
