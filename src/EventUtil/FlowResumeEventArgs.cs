/*
 * Builds resume-notification arguments by copying the model GUID, scheme GUID and instance ID into
 * fields inherited from InstanceEventArgs.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
    /// <summary>
    /// 恢复流程实例通知事件
    /// </summary>
    public class FlowResumeEventArgs : InstanceEventArgs
    {
        public FlowResumeEventArgs(Guid modelGuid, Guid schemeGuid, int instanceID)
        {
            this.proModelGuid = modelGuid;
            this.proSchemeGuid = schemeGuid;
            this.proInstanceID = instanceID;
        }
    }
}
