#region using system

using System;
using System.Collections;

#endregion


namespace Raltafen.Quarofen.WF.Engine.RoutinRouter
{
	/// <summary>
	/// 流程正向跳转路由器接口
	/// </summary>
	public interface IRoutinRouter
	{
		/// <summary>
		/// 流程图Id
		/// </summary>
		Guid ModelGuid
		{
			get;
		}
		/// <summary>
		/// 流程实例图Id
		/// </summary>
		Guid SchemeGuid
		{
			get;
		}
		/// <summary>
		/// 节点下每条查询规则返回路由下一些步骤相关信息
		/// </summary>
		IList SideSteps
		{
			// Untyped IList; implementers and callers must agree on the element type.
			get;
		}
		/// <summary>
		/// 当前活动Id
		/// </summary>
		int CurStepId
		{
			get;
		}
		/// <summary>
		/// 跳转方向
		/// </summary>
		Boolean Direction
		{
			// A Boolean, so only two directions are told apart; the interface does not say which
			// value means forward.
			get;
		}
		/// <summary>
		/// 获取某个节点做退回操作时可供选择退回的节点内容,模型，流程和事件
		/// </summary>
		/// <returns>选择退回节点内容ArrayList</returns>
		IList GetRetreatSteps(Guid modelGuid,int modelStepId,int instanceID);
		/// <summary>
		/// 取所有STARTSTEP及是否并发后路径起始步骤集合
		/// </summary>
		/// <param name="appointStepID">指定下一步骤ID列表</param>
		/// <param name="formXML">业务表单XML</param>
		/// <param name="isPretreatment">是否是预处理(是,提交回调)INSTANCE_MODE=ActivityDefine.IM_ONESHOT_INS</param>
		/// <returns>起始步骤集合</returns>
		IList GetStartupSteps(ArrayList appointStepID,string formXML,bool isPretreatment);
	    /// <summary>
        /// 获取返回值是否收敛
        /// </summary>
        /// <param name="instanceID">流程实例ID</param>
        /// <param name="isPretreatment">是否是预处理(是,提交回调)INSTANCE_MODE=ActivityDefine.IM_ONESHOT_INS</param>
        /// <returns>返回值是否收敛</returns>
        bool IsConverged(int instanceID, bool isPretreatment);
	}
}
