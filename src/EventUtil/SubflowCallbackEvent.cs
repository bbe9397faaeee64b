namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// SubflowCallbackEventHandler 的摘要说明。
	/// </summary>
    /// 定义子流程返回时触发的事件委托
	public delegate void SubflowCallbackEventHandler ( object sender , SubflowCallbackEventArgs e ) ;

}
