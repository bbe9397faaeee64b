using System.Collections;

namespace Raltafen.Quarofen.WF.Engine.AssignParser
{
	/// <summary>
	/// 步骤分配解析器接口
	/// </summary>
	public interface IAssignParser
	{
	    /// <summary>
		/// 取得步骤处理人集合
		/// </summary>
		/// <param name="appointUserID">指定处理人id集合</param>
		/// <param name="schemeGuid">方案id</param>
		/// <param name="modelStepId">步骤id</param>
		/// <param name="instanceID">流程实例id</param>
		/// <param name="curUserID">当前处理人id</param>
	    /// <param name="formXml">业务表单xml</param>
	    /// <returns>步骤处理人集合</returns>
	    ArrayList GetTransactor(ArrayList appointUserID, System.Guid schemeGuid, int modelStepId,
			int instanceID, string curUserID,string formXml);
		
		/// <summary>
		/// 判断当前步骤任务是否可以向前跳转
		/// </summary>
		/// <param name="schemeGuid">    方案id</param>
		/// <param name="modelStepId">   步骤id</param>
		/// <param name="instanceID">    流程实例id</param>
		/// <param name="taskBatchID">   步骤任务批次id</param>
		/// <param name="curUserID">     当前任务处理人id</param>
		/// <param name="handleType">    任务处理类型</param>
		/// <returns>当前步骤任务是否可以向前跳转</returns>
		bool IsForward(System.Guid schemeGuid, int modelStepId, int instanceID,int taskBatchID,string curUserID,int handleType);
	
		/// <summary>
		/// 判断当前步骤是否结束
		/// </summary>
		/// <param name="schemeGuid"> 方案id</param>
		/// <param name="modelStepId"> 步骤id</param>
		/// <param name="instanceID"> 流程实例id</param>
		/// <param name="taskBatchID">步骤任务批次id</param>
		/// <param name="curUserID">  当前任务处理人id</param>
		/// <returns>步骤是否结束</returns>
		bool IsStepCmplt(System.Guid schemeGuid, int modelStepId, int instanceID,int taskBatchID,string curUserID);

        /// <summary>
        /// 取得子流程业务对象待处理人集合
        /// </summary>
        /// <param name="schemeGuid">方案id</param>
        /// <param name="modelStepId">步骤id</param>
        /// <param name="instanceID">流程实例id</param>
        /// <param name="curUserID">当前处理人id</param>
        /// <param name="formXml">业务表单xml</param>
        /// <returns>子流程业务对象待处理人集合</returns>
	    ArrayList GetSubTransctor(System.Guid schemeGuid, int modelStepId, int instanceID, string curUserID,
	                              string formXml);
	}
}
