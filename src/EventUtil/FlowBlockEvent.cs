namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
    /// <summary>
    /// FlowBlockEventHandler 的摘要说明。
    /// </summary>
    /// 定义任务阻塞时触发的事件委托
    public delegate void FlowBlockEventHandler(object sender, FlowBlockEventArgs e);
}
