namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// FlowFinishEventHandler 的摘要说明。
	/// </summary>
    /// 定义流程发生完成时触发的事件委托
	public delegate void FlowFinishEventHandler ( object sender , FlowFinishEventArgs e ) ;
}
