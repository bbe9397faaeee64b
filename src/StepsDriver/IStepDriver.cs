using System;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.RoutinRouter;
using Raltafen.Quarofen.WF.Engine.EventUtil;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 流程步骤接口
	/// </summary>
	public interface IStepDriver
	{

		#region 成员变量

		#region 属性

		/// <summary>
		/// 流程图Id
		/// </summary>
		Guid ModelGuid
		{
			// Model, scheme and instance ids are read-only; a driver is bound to one instance for
			// its lifetime.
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
		/// 流程实例Id
		/// </summary>
		int InstanceID
		{
			// Together with ModelGuid and SchemeGuid this mirrors the three ids exposed by
			// IInstanceContext.
			get;
		}

        /// <summary>
        /// 计时器
        /// </summary>
        WFTimer Timer
        {
            // Set-only: the driver takes a timer but offers no getter, so callers that need the
            // timer later must keep their own reference. StartupStep takes the schedule table ids
            // in bornList and returns task batch ids. StartupTasks returns task ids. FinishStep,
            // RevokeStep and RollEnable are all keyed by model step id, and the first two also by
            // task batch id.
            set;
        }
		#endregion

        #region 事件

		/// <summary>
		/// 流程启动时触发
		/// </summary>
		event FlowStartupEventHandler FlowStartup      ;
		/// <summary>
		/// 流程完成时触发
		/// </summary>
		event FlowFinishEventHandler  FlowFinish       ;


		/// <summary>
		/// 步骤完成时触发
		/// </summary>
		event StepFinishEventHandler  StepFinish       ;		
		/// <summary>
		/// 步骤启动时触发
		/// </summary>
		event StepStartupEventHandler StepStartup   ;


		/// <summary>
		/// 子流程完成时触发
		/// </summary>
		event SubflowFinishEventHandler  SubflowFinish ;
		/// <summary>
		/// 子流程启动时触发
		/// </summary>
		event SubflowStartupEventHandler SubflowStartup;
		/// <summary>
		/// 子流程调用时触发
		/// </summary>
		event SubflowCallEventHandler    SubflowCall   ;		
		/// <summary>
		/// 子流程返回时触发
		/// </summary>
		event SubflowCallbackEventHandler     SubflowCallback   ;

        /// <summary>
        /// 任务删除事件
        /// </summary>
        event TaskRemovedEventHandler TaskRemoved;
        /// <summary>
        /// 创建新任务事件
        /// </summary>
        event TaskCreatedEventHandler TaskCreated;
		#endregion

		#endregion

		#region 成员函数

        /// <summary>
        /// 退回到指定步骤
        /// </summary>
        /// <param name="modelStepID">步骤Id</param>
        /// <param name="sourceRefenceID"></param>
        /// <param name="curUserID">当前处理人ID</param>
        /// <param name="formXml"></param>
	    int RollBackToStep(int modelStepID,
	                       string sourceRefenceID,
	                       string curUserID, string formXml
	                       );

        /// <summary>
		///  启动指定步骤以及所属的步骤
		///  并填充其驱动信息
		/// </summary>
		/// <param name="bornList">日程服务器日程表ID集合</param>
		/// <param name="modelStepID">指定步骤ID</param>
		/// <returns>任务批次标识</returns>
		int[] StartupStep(int modelStepID,IList bornList);

		/// <summary>
		/// 开启当前步骤的所有任务
		/// </summary>
        /// <param name="curUserID">当前处理人ID</param>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="taskBatchID">任务批次ID</param>
        /// <param name="appointUserID">指定处理人ID列表</param>
        /// <param name="isFirstStep">是否是第一步</param>
        /// <param name="isSubmitCall">是否是提交回调(是,触发查询规则)</param>
        /// <param name="formXml">业务表单XML</param>
        /// <returns>任务ID列表</returns>
	    ArrayList StartupTasks(int modelStepId, int taskBatchID, string curUserID, ArrayList appointUserID, bool isFirstStep,
	                 bool isSubmitCall, string formXml);

		/// <summary>
		/// 完成当前步骤
		/// </summary>
		/// <param name="modelStepID">步骤Id</param>
		/// <param name="taskBatchID">任务批次ID</param>
        void FinishStep(int modelStepID, int taskBatchID);

		/// <summary>
		/// 作废当前步骤
		/// </summary>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="taskBatchId">任务批次ID</param>
		void RevokeStep( int modelStepId ,int taskBatchId);

		/// <summary>
		///  判断步骤的退回方式
		/// </summary>
		/// <param name="modelStepId">步骤Id</param>
		/// <returns>退回方式</returns>
		bool RollEnable(int modelStepId);
		#endregion

	}
}
