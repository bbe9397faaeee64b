using System;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// 流程封锁事件传递参数
	/// </summary>
	public class FlowBlockEventArgs : InstanceEventArgs
	{
		/// <summary>
		/// 流程封锁事件传递参数
		/// </summary>
		/// <param name="modelGuid">模型标识</param>
		/// <param name="schemeGuid">版本标识</param>
		/// <param name="instanceID">实例标识</param>
		public FlowBlockEventArgs(Guid modelGuid,Guid schemeGuid,int instanceID):base()
		{
			// Only copies the three identifiers into the base class fields; no event data of its
			// own.
			proModelGuid = modelGuid;
			proSchemeGuid = schemeGuid;
			proInstanceID = instanceID;
		}
	}
}
