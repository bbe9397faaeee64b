using System;


namespace Raltafen.Quarofen.WF.Engine.Runtime
{
	/// <summary>
	/// IInstanceContext 的摘要说明。
	/// </summary>
	public interface IInstanceContext
	{
		/// <summary>
		/// 流程实例ID
		/// </summary>
        int InstanceID
        {
            // Read-only; instance, model and scheme ids together place one running instance.
            get;
        }

		/// <summary>
		/// 流程模型ID
		/// </summary>
        Guid ModelGuid
        {
            get;
        }

		/// <summary>
		/// 流程方案ID
		/// </summary>
        Guid SchemeGuid
        {
            get;
        }

	}
}
