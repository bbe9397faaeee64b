namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// SubflowCallEventHandler 的摘要说明。
	/// </summary>
    /// 定义子流程启动调用时触发的事件委托
	public delegate void SubflowCallEventHandler ( object sender , SubflowCallEventArgs e ) ;	
}
