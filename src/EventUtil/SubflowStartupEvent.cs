namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// SubflowStartupEventHandler 的摘要说明。
	/// </summary>
    /// 定义子流程启动时触发的事件委托
	public delegate void SubflowStartupEventHandler ( object sender , SubflowStartupEventArgs e ) ;
}
