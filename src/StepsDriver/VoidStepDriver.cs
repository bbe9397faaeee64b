/*
 * Implements IStepDriver for steps that need no work: every operation ignores its arguments and
 * answers with a neutral value (0, an empty array or list, false) or does nothing at all, without
 * touching the database. The constructor fixes the model, scheme and instance identity exposed
 * through read-only properties, and the Timer setter replaces the WFTimer created at field
 * initialisation. The class also declares the driver events, each with a private raiser that
 * checks for subscribers before invoking them with this driver as sender.
 */
using System;
using System.Collections;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine.Entity;
using System.Threading;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 虚实环节均日期处理类
	/// </summary>
	internal sealed class VoidStepDriver:IStepDriver
	{
		//模型标识
		private Guid priModelGuid = Guid.Empty;
		//版本标识
		private Guid priSchemeGuid = Guid.Empty;
		//实例标识
		private int priInstanceID;
		//timer
		private WFTimer timer = new WFTimer();

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="modelGuid">模型标识</param>
		/// <param name="schemeGuid">版本标识</param>
		/// <param name="instanceID">实例标识</param>
		public VoidStepDriver(Guid modelGuid,Guid schemeGuid,int instanceID)
		{
			this.priModelGuid = modelGuid;
			this.priSchemeGuid = schemeGuid;
			// The three identity values are set only here, and their properties have no setters,
			// so they stay fixed for the driver's lifetime.
			this.priInstanceID = instanceID;
		}

		/// <summary>
		/// 模型标识
		/// </summary>
		public Guid ModelGuid
		{
			get{ return this.priModelGuid; }
		}

		/// <summary>
		/// 版本标识
		/// </summary>
		public Guid SchemeGuid
		{
			get{ return this.priSchemeGuid; }
		}

		/// <summary>
		/// 实例标识
		/// </summary>
		public int InstanceID
		{
			get{ return this.priInstanceID; }
		}

		/// <summary>
		/// 设置Timer对象
		/// </summary>
		public WFTimer Timer
		{
			// Write-only: nothing outside can read the timer back, and assigning one replaces the
			// instance made at field initialisation.
			set{ this.timer = value; }
		}

		/// <summary>
		/// 回退到指定环节
		/// </summary>
		/// <param name="modelStepID">环节实例标识</param>
		/// <param name="sourceRefenceID">实例参照标识</param>
		/// <param name="curUserID">操作人</param>
		/// <param name="formXml">表单数据</param>
		/// <returns>tasyBatchID</returns>
		public int RollBackToStep(int modelStepID,string sourceRefenceID,string curUserID,string formXml)
		{
			// Returns 0 as the task batch identifier without changing any step.
			return 0;
		}

		/// <summary>
		/// 激活指定模型环节(6.24)
		/// </summary>
		/// <param name="modelStepID">模型环节标识</param>
		/// <param name="bornList">生长的环节标识集合</param>
		/// <returns>返回taskbatchID</returns>
		public int[] StartupStep(int modelStepID,System.Collections.IList bornList)
		{
			// An empty array rather than null, so a caller looping over the started batches runs
			// zero times.
			return new int[0];
		}

		/// <summary>
		/// 派发环节(6.24)
		/// </summary>
		/// <param name="modelStepId">实例模型环节标识</param>
		/// <param name="taskBatchID">环节序列号</param>
		/// <param name="curUserID">操作人</param>
		/// <param name="appointUserID">任务接受人</param>
		/// <param name="isFirstStep">是否为首环节</param>
		/// <param name="isSubmitCall">是否为继续</param>
		/// <param name="formXml">表单数据</param>
		/// <returns></returns>
		public ArrayList StartupTasks(int modelStepId,int taskBatchID,string curUserID,ArrayList appointUserID,bool isFirstStep,bool isSubmitCall,string formXml)
		{
				// A new empty list each call, so callers may add to the result without affecting
				// later calls.
				return new ArrayList();
		}

		/// <summary>
		/// 撤回环节(7.2)
		/// </summary>
		/// <param name="modelStepId">模型环节</param>
		/// <param name="taskBatchId">环节序列号</param>
		public void RevokeStep(int modelStepId,int taskBatchId)
		{
		}

		/// <summary>
		/// 关闭指定环节
		/// </summary>
		/// <param name="modelStepID">模型环节标识</param>
		/// <param name="taskBatchID">任务批次号</param>
		public void FinishStep(int modelStepID,int taskBatchID)
		{
		}

        /// <summary>
        /// 查询环节是否可回退
        /// </summary>
        /// <param name="modelStepId"></param>
        /// <returns></returns>
        public bool RollEnable(int modelStepId)
        {
            // Always false, so a caller that checks this first never offers rollback for a step
            // handled by this driver.
            return false;
        }

		#region 事件定义
		#region 流程事件
		public event FlowStartupEventHandler FlowStartup;
		private void OnFlowStartup(FlowStartupEventArgs e)
		{
			// Invoking a null delegate throws, so the raiser does nothing when no handler is
			// attached.
			if (FlowStartup != null)
				FlowStartup(this,e);
		}
		public event FlowFinishEventHandler FlowFinish;
		private void OnFlowFinish(FlowFinishEventArgs e)
		{
			if(FlowFinish != null)
				FlowFinish(this,e);
		}
		#endregion
	
		#region 环节事件
		public event StepStartupEventHandler StepStartup;
		private void OnStepStartup(StepStartupEventArgs e)
		{
			if (StepStartup != null) 
				StepStartup(this,e);
		}
		public event StepFinishEventHandler StepFinish;
		private void OnStepFinish(StepFinishEventArgs e)
		{
			if (StepFinish != null) 
				StepFinish(this,e);
		}
		#endregion

		#region 虚拟环节事件
		public event SubflowStartupEventHandler SubflowStartup;
		private void OnSubflowStartup(SubflowStartupEventArgs e)
		{
			if (SubflowStartup != null) 
				SubflowStartup(this,e);
		}
		public event SubflowFinishEventHandler SubflowFinish;
		private void OnSubflowFinish(SubflowFinishEventArgs e)
		{
			if (SubflowFinish != null) 
				SubflowFinish(this,e);
		}

		/// <summary>
		/// 子流程调用事件
		/// </summary>
		public event SubflowCallEventHandler SubflowCall;
		/// <summary>
		/// Follows the same pattern as the other raisers: the sender is this driver and the event
		/// args pass through unchanged.
		/// </summary>
		private void OnSubflowCall(SubflowCallEventArgs e)
		{
			if (SubflowCall != null)
				SubflowCall(this,e);
		}

		public event SubflowCallbackEventHandler SubflowCallback;
		private void OnSubflowCallback(SubflowCallbackEventArgs e)
		{
			if (SubflowCallback != null) 
				SubflowCallback(this,e);
		}
		#endregion

		#region 任务事件
		public event TaskRemovedEventHandler TaskRemoved;
		private void OnTaskRemoved(TaskEventArgs e)
		{
			if (TaskRemoved != null) 
				TaskRemoved(this,e);
		}
		public event TaskCreatedEventHandler TaskCreated;
		private void OnTaskCreated(TaskCreatedEventArgs e)
		{
			if (TaskCreated != null) 
				TaskCreated(this,e);
		}
		#endregion
		#endregion
	}
}
