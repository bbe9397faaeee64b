namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// ProcessFinishEventHandler 的摘要说明。
	/// </summary>
    /// 定义步骤完成时触发的事件委托
	public delegate void StepFinishEventHandler ( object sender , StepFinishEventArgs e ) ;
}
