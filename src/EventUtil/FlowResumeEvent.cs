namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// FlowResumeEventHandler 的摘要说明。
	/// </summary>
    /// 定义流程恢复时触发的事件委托
	public delegate void FlowResumeEventHandler ( object sender , FlowResumeEventArgs e ) ;
}
