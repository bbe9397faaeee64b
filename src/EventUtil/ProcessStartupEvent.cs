namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// ProcessStartupEventHandler 的摘要说明。
	/// </summary>
    /// 定义步骤启动时触发的事件委托
	public delegate void StepStartupEventHandler ( object sender , StepStartupEventArgs e ) ;
}
