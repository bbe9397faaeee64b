namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// SubflowFinishEventHandler 的摘要说明。
	/// </summary>
    /// 定义子流程完成时触发的事件委托
	public delegate void SubflowFinishEventHandler ( object sender , SubflowFinishEventArgs e ) ;
}
