/*
 * Drives a single workflow step for one instance of a scheme. It hands starting, finishing,
 * revoking and rolling back to the shared StepDriver logic and task queries, then raises the
 * matching step and task events. The model, scheme and instance IDs are fixed at construction and
 * used by every call. A WFTimer is created per driver and can be replaced through Timer before the
 * calls that pass it on.
 */
using System;
using System.Collections;

using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.EventUtil;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// 单条步骤驱动器
	/// </summary>
    internal sealed class OneStepDriver : IStepDriver
    {
        #region 构造函数
		/// <summary>
		/// 初始化 单条步骤驱动器 
		/// </summary>
		/// <param name="modelGuid">模型Guid</param>
		/// <param name="schemeGuid">方案Guid</param>
		/// <param name="instanceID">实例Id</param>
        public OneStepDriver(Guid modelGuid, Guid schemeGuid, int instanceID)
        {
            this.priModelGuid = modelGuid;
            this.priSchemeGuid = schemeGuid;
            this.priInstanceID = instanceID;
        }

        #endregion

        #region 属性
		/// <summary>
		/// 模型Id
		/// </summary>
        public Guid ModelGuid
        {
            get
            {
                return this.priModelGuid;
            }
        }

		/// <summary>
		/// 方案Id
		/// </summary>
        public Guid SchemeGuid
        {
            get
            {
                return this.priSchemeGuid;
            }
        }

		/// <summary>
		/// 实例Id
		/// </summary>
        public int InstanceID
        {
            get
            {
                return this.priInstanceID;
            }
        }

        /// <summary>
        /// Write-only: a caller can swap the timer but not read it back; the value is passed to
        /// StepDriver in RollBackToStep and StartupTasks.
        /// </summary>
        public WFTimer Timer
        {
            set
            {
                this.timer = value;
            }
        }
        #endregion

        #region 方法
		/// <summary>
		/// 退回到步骤
		/// </summary>
        public int RollBackToStep(int modelStepID, string sourceRefenceID, string curUserID, string formXml)
        {
            // Uses the driver's scheme and instance with the given target step, and passes the
            // current timer along with them.
            return StepDriver.RollBackToStep(this.priSchemeGuid, modelStepID, this.priInstanceID, sourceRefenceID, curUserID, formXml, this.timer);
        }

		/// <summary>
		/// 激活步骤
		/// </summary>
		/// <param name="modelStepID">步骤Id</param>
        public int[] StartupStep(int modelStepID,IList bornList)
        {
            // Delegates with the stored model, scheme and instance IDs and returns StepDriver's
            // int array unchanged.
            return StepDriver.StartupStep(this.priModelGuid, modelStepID, this.priSchemeGuid, this.priInstanceID);
        }

		/// <summary>
		/// 启动任务
		/// </summary>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="taskBatchID">任务批次Id</param>
		/// <param name="curUserID">当前办理人</param>
		/// <param name="appointUserID">指定办理人</param>
		/// <param name="isFirstStep">是否当前办理人</param>
        /// <param name="isSubmitCall">是否为流程启动间隔时间间隔提交</param>
        /// <param name="formXml">流程窗体表单数据xmldocument</param>
		public ArrayList StartupTasks(int modelStepId,int taskBatchID,string curUserID,ArrayList appointUserID,bool isFirstStep,bool isSubmitCall,string formXml)
		{
            //1:启动任务
            ArrayList result = StepDriver.StartupTasks(this.priSchemeGuid, modelStepId, this.priInstanceID, taskBatchID,
                                              curUserID, appointUserID, isFirstStep, isSubmitCall, formXml, this.timer);

            //2:触发步骤启动事件
            ActivityModelStepsInfo step = new ActivityModelStepsInfo();
            // Both definitions start as empty objects, so the event below still fires with
            // non-null step data when no row is found for this step.
            ActSchemeStepInfo schemeStep = new ActSchemeStepInfo();
            // Only the first matching row of each lookup is used.
            IList stepList = ActivityModelStepsBLL.SelectByStepId(priModelGuid, modelStepId);
            if (stepList.Count > 0)
            {
                step = stepList[0] as ActivityModelStepsInfo;
            }
            IList schemeStepList = ActSchemeStepBLL.SelectByStepId(this.priSchemeGuid, modelStepId);
            if (schemeStepList.Count > 0)
            {
                schemeStep = schemeStepList[0] as ActSchemeStepInfo;
            }
            // Raised after StepDriver.StartupTasks has returned, carrying both definitions along
            // with the batch ID.
            StepStartupEventArgs ssea = new StepStartupEventArgs(priModelGuid, priSchemeGuid, priInstanceID, modelStepId, taskBatchID, step, schemeStep);
            this.OnStepStartup(ssea);

            //3:触发任务创建的事件
            IList taskList = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(this.priInstanceID,taskBatchID,new int[]{1});
            // Queries the batch for tasks in state 1, one of the two states RevokeStep treats as
            // open, and raises one TaskCreated per task; tasks in other states get no event.
            // Example: a batch with three state-1 tasks and one state-0 task fires three events.
            foreach (ActInstanceTaskTodoListInfo task in taskList)
            {
                TaskCreatedEventArgs tcea = new TaskCreatedEventArgs(this.priModelGuid, this.priSchemeGuid,
                    modelStepId, this.priInstanceID, taskBatchID, task.ActivityTaskID);
                this.OnTaskCreated(tcea);
            }
            // Returns StepDriver's list, not the task rows queried for the events.
            return result;
		}

		/// <summary>
		/// 撤回步骤
		/// </summary>
		/// <param name="modelStepId">步骤Id</param>
		/// <param name="taskBatchId">任务批次Id</param>
		public void RevokeStep(int modelStepId, int taskBatchId)
        {
            //无论待办任务还是在办任务(未发送前 任务均处于 待办任务 状态)
            IList tasks = ActInstanceTaskTodoListBLL.SelectByBatchIdAndTaskState(this.InstanceID, taskBatchId,new int[]{1,0});

            //逻辑删除taskTodolist和taskList
            foreach (ActInstanceTaskTodoListInfo task in tasks)
            {
                // Each task in state 1 or 0 is set to state 2 one at a time, and its TaskRemoved
                // event fires right after its own update. ExclusiveAssignParser.IsStepCmplt counts
                // state 2 as not holding a step open.
                ActInstanceTaskTodoListBLL.UpdateTaskStateByTaskID(this.priInstanceID, taskBatchId, task.ActivityTaskID, 2);
                //触发任务删除事件
                TaskEventArgs tea = new TaskEventArgs(this.InstanceID, taskBatchId, task.ActivityTaskID);
                this.OnTaskRemoved(tea);
            }            
        }

		/// <summary>
		/// 停止步骤
		/// </summary>
		/// <param name="modelStepID">步骤Id</param>
		/// <param name="taskBatchID">任务批次Id</param>
        public void FinishStep(int modelStepID, int taskBatchID)
        {
            // Finishing is delegated first, and StepFinish fires only after that call returns,
            // using the model and scheme IDs held by this driver.
            StepDriver.FinishStep(this.priSchemeGuid, modelStepID, this.priInstanceID, taskBatchID);

            //触发步骤完成事件
            StepFinishEventArgs sfea = new StepFinishEventArgs(this.priModelGuid, this.priSchemeGuid, this.priInstanceID, modelStepID, taskBatchID);
            this.OnStepFinish(sfea);
        }

        /// <summary>
        /// 是否可回退到步骤
        /// </summary>
        /// <param name="modelStepId">步骤ID</param>
        /// <returns>是否能被回退到，TRUE：可以；FALSE：不可以</returns>
        public bool RollEnable(int modelStepId)
        {
            // Needs only the instance and target step; the model and scheme IDs play no part.
            return StepDriver.RollEnable(this.priInstanceID, modelStepId);
        }
        #endregion
        #region 事件
        public event FlowStartupEventHandler FlowStartup;
		/// <summary>
		/// 触发流程启动事件
		/// </summary>
		/// <param name="e">流程启动事件参数</param>
        private void OnFlowStartup(FlowStartupEventArgs e)
        {
            // The null check lets each raiser run with no subscribers; the event is invoked with
            // this driver as sender.
            if (this.FlowStartup != null)
            {
                this.FlowStartup(this, e);
            }
        }

        public event FlowFinishEventHandler FlowFinish;
		/// <summary>
		/// 触发流程完成事件
		/// </summary>
		/// <param name="e">流程完成事件参数</param>
        private void OnFlowFinish(FlowFinishEventArgs e)
        {
            if (this.FlowFinish != null)
            {
                this.FlowFinish(this, e);
            }
        }

        public event StepStartupEventHandler StepStartup;
        private void OnStepStartup(StepStartupEventArgs e)
        {
            // Same pattern as the other raisers: nothing happens when no handler is attached.
            if (this.StepStartup != null)
            {
                this.StepStartup(this, e);
            }
        }
        public event StepFinishEventHandler StepFinish;
        private void OnStepFinish(StepFinishEventArgs e)
        {
            if (this.StepFinish != null)
            {
                this.StepFinish(this, e);
            }
        }

        public event SubflowStartupEventHandler SubflowStartup;
        private void OnSubflowStartup(SubflowStartupEventArgs e) 
        {
            if (this.SubflowStartup != null)
            {
                this.SubflowStartup(this, e);
            }
        }

        public event SubflowFinishEventHandler SubflowFinish;
        private void OnSubflowFinish(SubflowFinishEventArgs e) 
        {
            if (this.SubflowFinish != null)
            {
                this.SubflowFinish(this, e);
            }
        }

        public event SubflowCallEventHandler SubflowCall;
        private void OnSubflowCall(SubflowCallEventArgs e) 
        {
            if (this.SubflowCall != null)
            {
                this.SubflowCall(this, e);
            }
        }

        public event SubflowCallbackEventHandler SubflowCallback;
        private void OnSubflowCallback(SubflowCallbackEventArgs e) 
        {
            if (this.SubflowCallback != null)
            {
                this.SubflowCallback(this, e);
            }
        }
        /// <summary>
        /// TaskRemoved is raised with a TaskEventArgs carrying instance, batch and task IDs, but no
        /// model or scheme IDs, unlike TaskCreated.
        /// </summary>
        public event TaskRemovedEventHandler TaskRemoved;
        private void OnTaskRemoved(TaskEventArgs e) 
        {
            if (this.TaskRemoved != null)
            {
                this.TaskRemoved(this, e);
            }
        }
        public event TaskCreatedEventHandler TaskCreated;
        private void OnTaskCreated(TaskCreatedEventArgs e)
        {
            if (this.TaskCreated != null)
            {
                this.TaskCreated(this, e);
            }
        }



        #endregion
        #region 变量
        /// <summary>
        /// Model and scheme default to Guid.Empty and the instance to 0, but the only constructor
        /// sets all three.
        /// </summary>
        private Guid priModelGuid = Guid.Empty;
        private Guid priSchemeGuid = Guid.Empty;
		private int priInstanceID;
        //计时器
        private WFTimer timer = new WFTimer();
        #endregion

    }
}
