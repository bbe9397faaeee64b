/*
 * Packages the identifiers of a newly started flow instance for event handlers: the model GUID,
 * scheme GUID, instance ID and starting user ID. Handlers read them through get-only properties.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
    /// <summary>
    /// 启动流程实例通知事件参数
    /// 【实例属性】
    /// </summary>
    public class FlowStartupEventArgs : EventArgs
    {
        /// <summary>
        /// All fields are readonly and set only in the constructor, so no handler can alter the
        /// values another handler will see.
        /// </summary>
        private readonly Guid priModelGuid;
        private readonly Guid priSchemeGuid;
        private readonly int  priInstanceID ;
        private readonly string priCurUserID;
        public FlowStartupEventArgs(Guid modelGuid, Guid schemeGuid, int instanceID, string curUserID)
        {
            this.priModelGuid = modelGuid;
            this.priSchemeGuid = schemeGuid;
            this.priInstanceID = instanceID;
            // curUserID is stored exactly as passed, with no null or empty check.
            this.priCurUserID = curUserID;
        }

        /// <summary>
        /// 模型GUID
        /// </summary>
        public System.Guid ModelGuid
        {
            get { return priModelGuid; }
        }


        /// <summary>
        /// SchemeGuid
        /// </summary>
        public System.Guid SchemeGuid
        {
            get { return priSchemeGuid; }
        }


        /// <summary>
        /// 输出属性InstanceID 
        /// </summary>
        public int InstanceID
        {
            get { return priInstanceID; }
        }

        /// <summary>
        /// CurUserID
        /// </summary>
        public string CurUserID
        {
            get { return priCurUserID; }
        }

    }
}
