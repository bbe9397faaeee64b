namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// FirstTaskAssignedEventHandler 的摘要说明。
	/// </summary>
    /// 定义任务第一个任务批次里有新的任务时触发的事件委托
	delegate void FirstTaskAssignedEventHandler ( object sender , FirstTaskAssignedEventArgs e ) ;
}
