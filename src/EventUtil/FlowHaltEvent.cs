namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// FlowHaltEventHandler 的摘要说明。
	/// </summary>
    /// 定义流程暂停时触发的事件委托
	public delegate void FlowHaltEventHandler ( object sender , FlowHaltEventArgs e ) ;
}
