namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// FlowStartupEventHandler 的摘要说明。
	/// </summary>
    /// 定义流程启动时触发的事件委托
	public delegate void FlowStartupEventHandler ( object sender , FlowStartupEventArgs e ) ;

}
