/*
 * Implements the step-driver contract for a start step whose model, scheme and instance
 * identifiers are taken once in the constructor and exposed read-only. Each step operation either
 * does nothing or returns zero, false or a newly created empty result, so callers get non-null
 * collections they can iterate. Ten events are declared, each paired with a private raiser that
 * invokes subscribers, with this driver as sender, only when at least one handler is attached.
 */
using System;
using System.Collections;

using Raltafen.Quarofen.ExceptionManagement;
using Raltafen.Quarofen.Common;
using Raltafen.Quarofen.Common.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Definition;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using System.Threading;
using System.Collections.Generic;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	internal sealed class StartStepDriver : IStepDriver
	{
		private Guid priModelGuid = Guid.Empty;
		private Guid priSchemeGuid = Guid.Empty;
		private int priInstanceID;
		/// <summary>
		/// Created eagerly so the field is non-null from construction; the Timer property can
		/// replace it, and setting it to null is not blocked.
		/// </summary>
		private WFTimer timer = new WFTimer();

		#region 构造函数
		public StartStepDriver(Guid modelGuid, Guid schemeGuid, int instanceID)
		{
            priModelGuid = modelGuid;
            priSchemeGuid = schemeGuid;
            priInstanceID = instanceID;
		}
		#endregion

		#region 属性部分
		public Guid ModelGuid
		{
			get
			{
				return priModelGuid;
			}
		}

		public Guid SchemeGuid
		{
			get
			{
				return priSchemeGuid;
			}
		}

		public int InstanceID
		{
			get
			{
				return priInstanceID;
			}
		}

		/// <summary>
		/// Set-only: the current timer cannot be read back through this class.
		/// </summary>
		public WFTimer Timer
		{
			set
			{
				timer = value;
			}
        }
        #endregion
        /// <summary>
        /// Returns 0 without using any argument, so no rollback takes place through this driver.
        /// </summary>
        public int RollBackToStep(int modelStepID, string sourceRefenceID, string curUserID, string formXml)
        {
            return 0;
        }

        #region 公共方法
        /// <summary>
        /// Each call allocates a fresh zero-length array, so a caller looping over the returned
        /// step IDs runs zero iterations; bornList is not read.
        /// </summary>
        public int[] StartupStep(int modelStepID, IList bornList)
		{
            return new int[0];
		}

		/// <summary>
		/// Returns a new empty ArrayList each time, so a caller that adds to the result does not
		/// affect later calls. No tasks are created and no task events are raised.
		/// </summary>
		public ArrayList StartupTasks(int modelStepId, int taskBatchID, string curUserID, ArrayList appointUserID, bool isFirstStep, bool isSubmitCall, string formXml)
		{
			return new ArrayList() ;
		}

		/// <summary>
		/// RevokeStep and FinishStep both return immediately without touching any state or raising
		/// StepFinish.
		/// </summary>
		public void RevokeStep(int modelStepId,int taskBatchId)
		{}

		public void FinishStep(int modelStepID,int taskBatchID)
		{}

        /// <summary>
        /// Always false here, regardless of modelStepId.
        /// </summary>
        public bool RollEnable(int modelStepId)
        {
            return false;
        }

        #endregion

        #region 流程事件
        public event Raltafen.Quarofen.WF.Engine.EventUtil.FlowStartupEventHandler FlowStartup;

		/// <summary>
		/// The null check keeps a raise with no subscribers from throwing NullReferenceException.
		/// Each raiser below repeats this guard-then-invoke pattern.
		/// </summary>
		private void OnFlowStartup(Raltafen.Quarofen.WF.Engine.EventUtil.FlowStartupEventArgs e)
		{
			if (FlowStartup != null)
			{
                FlowStartup(this, e);
			}
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.FlowFinishEventHandler FlowFinish;

		private void OnFlowFinish(Raltafen.Quarofen.WF.Engine.EventUtil.FlowFinishEventArgs e)
		{
			if (FlowFinish != null)
			{
                FlowFinish(this, e);
			}
		}
        #endregion

        #region 步骤事件
        public event Raltafen.Quarofen.WF.Engine.EventUtil.StepStartupEventHandler StepStartup;

		private void OnStepStartup(Raltafen.Quarofen.WF.Engine.EventUtil.StepStartupEventArgs e)
		{
			if (StepStartup != null)
			{
                StepStartup(this, e);
			}
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.StepFinishEventHandler StepFinish;

		private void OnStepFinish(Raltafen.Quarofen.WF.Engine.EventUtil.StepFinishEventArgs e)
		{
			if (StepFinish != null)
			{
                StepFinish(this, e);
			}
		}
		#endregion	
		
		#region 子流程事件
		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowStartupEventHandler SubflowStartup;

		private void OnSubflowStartup(Raltafen.Quarofen.WF.Engine.EventUtil.SubflowStartupEventArgs e)
		{
			if (SubflowStartup != null)
			{
                SubflowStartup(this, e);
			}
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowFinishEventHandler SubflowFinish;

		private void OnSubflowFinish(Raltafen.Quarofen.WF.Engine.EventUtil.SubflowFinishEventArgs e)
		{
			if (SubflowFinish != null)
			{
                SubflowFinish(this, e);
			}
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowCallEventHandler SubflowCall;

		private void OnSubflowCall(Raltafen.Quarofen.WF.Engine.EventUtil.SubflowCallEventArgs e)
		{
			if (SubflowCall != null)
			{
                SubflowCall(this, e);
			}
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.SubflowCallbackEventHandler SubflowCallback;

		private void OnSubflowCallback(Raltafen.Quarofen.WF.Engine.EventUtil.SubflowCallbackEventArgs e)
		{
			if (SubflowCallback != null)
			{
                SubflowCallback(this, e);
			}
		}
		#endregion

		#region 任务事件
		public event Raltafen.Quarofen.WF.Engine.EventUtil.TaskRemovedEventHandler TaskRemoved;

		private void OnTaskRemoved(Raltafen.Quarofen.WF.Engine.EventUtil.TaskEventArgs e)
		{
			if( TaskRemoved != null )
			{
                TaskRemoved(this, e);
			}
		}

		public event Raltafen.Quarofen.WF.Engine.EventUtil.TaskCreatedEventHandler TaskCreated;

		private void OnTaskCreated(Raltafen.Quarofen.WF.Engine.EventUtil.TaskCreatedEventArgs e)
		{
			if( TaskCreated != null )
			{
                TaskCreated(this, e);
			}
		}
        #endregion
    }
}
