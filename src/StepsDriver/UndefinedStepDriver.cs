/*
 * Gives the workflow engine an IStepDriver for steps of undefined type, in which every operation
 * does nothing. No tasks are created, no step is started, rolled back or revoked, and rollback is
 * reported as not allowed. The driver keeps the model Guid, scheme Guid and instance id passed to
 * its constructor and exposes them read-only. The events and their On helpers follow the
 * interface's notification shape, and each helper invokes its handlers with this driver as sender
 * only when something is subscribed.
 */
using System;
using Raltafen.Quarofen.WF.Engine.EventUtil;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.DAL;
using System.Collections;
using Raltafen.Quarofen.WF.Engine.BLL;
using System.Data.OleDb;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
    /// <summary>
    /// 未定义类型步骤
    /// </summary>
    sealed class UndefinedStepDriver : IStepDriver
    {
        #region 消息处理机制

        public event FlowStartupEventHandler FlowStartup;

        /// <summary>
        /// The null check is needed because invoking an event that has no subscribers would throw a
        /// NullReferenceException; the same pattern repeats in every helper below.
        /// </summary>
        private void OnFlowStartup(FlowStartupEventArgs e)
        {
            if (FlowStartup != null)
            {
                FlowStartup(this, e);
            }
        }

        public event FlowFinishEventHandler FlowFinish;

        private void OnFlowFinish(FlowFinishEventArgs e)
        {
            if (FlowFinish != null)
            {
                FlowFinish(this, e);
            }
        }

        public event StepStartupEventHandler StepStartup;

        private void OnStepStartup(StepStartupEventArgs e)
        {
            if (StepStartup != null)
            {
                StepStartup(this, e);
            }
        }

        public event StepFinishEventHandler StepFinish;

        private void OnStepFinish(StepFinishEventArgs e)
        {
            if (StepFinish != null)
            {
                StepFinish(this, e);
            }
        }

        public event SubflowStartupEventHandler SubflowStartup;

        private void OnSubflowStartup(SubflowStartupEventArgs e)
        {
            if (SubflowStartup != null)
            {
                SubflowStartup(this, e);
            }
        }

        public event SubflowFinishEventHandler SubflowFinish;

        private void OnSubflowFinish(SubflowFinishEventArgs e)
        {
            if (SubflowFinish != null)
            {
                SubflowFinish(this, e);
            }
        }

        public event SubflowCallEventHandler SubflowCall;

        private void OnSubflowCall(SubflowCallEventArgs e)
        {
            if (SubflowCall != null)
            {
                SubflowCall(this, e);
            }
        }

        public event SubflowCallbackEventHandler SubflowCallback;

        private void OnSubflowCallback(SubflowCallbackEventArgs e)
        {
            if (SubflowCallback != null)
            {
                SubflowCallback(this, e);
            }
        }

        public event TaskRemovedEventHandler TaskRemoved;

        /// <summary>
        /// TaskRemoved carries the general TaskEventArgs, while TaskCreated below carries
        /// TaskCreatedEventArgs.
        /// </summary>
        private void OnTaskRemoved(TaskEventArgs e)
        {
            if (TaskRemoved != null)
            {
                TaskRemoved(this, e);
            }
        }

        public event TaskCreatedEventHandler TaskCreated;

        private void OnTaskCreated(TaskCreatedEventArgs e)
        {
            if (TaskCreated != null)
            {
                TaskCreated(this, e);
            }
        }
        #endregion

        // 模型标识
        private System.Guid priModelGuid = System.Guid.Empty;
        // 方案标识
        private System.Guid priSchemeGuid = System.Guid.Empty;
        // 流程标识
        private int priInstanceID = 0;
        // 计时器
        private WFTimer timer = new WFTimer();

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="schemeGuid"></param>
        /// <param name="instanceID"></param>
        public UndefinedStepDriver(System.Guid modelGuid, System.Guid schemeGuid, int instanceID)
        {
            // The values are stored only here, and the properties have no setters, so they stay
            // fixed for the life of the driver.
            priModelGuid = modelGuid;
            priSchemeGuid = schemeGuid;
            priInstanceID = instanceID;
        }

        #region 属性
        /// <summary>
        /// 模型标识
        /// </summary>
        public System.Guid ModelGuid
        {
            get { return priModelGuid; }
        }
        /// <summary>
        /// 方案标识
        /// </summary>
        public System.Guid SchemeGuid
        {
            get { return priSchemeGuid; }
        }
        /// <summary>
        /// 流程标识
        /// </summary>
        public int InstanceID
        {
            get { return priInstanceID; }
        }
        /// <summary>
        /// 计时器
        /// </summary>
        public WFTimer Timer
        {
            // The timer can be replaced but has no getter; its default is a new WFTimer created
            // with the driver.
            set { timer = value; }
        }
        #endregion

        /// <summary>
        /// 回退流程
        /// </summary>
        /// <param name="modelStepID">当前步骤编码</param>
        /// <param name="sourceRefenceID"></param>
        /// <param name="curUserID"></param>
        /// <param name="formXml">提交数据表单xml</param>
        /// <returns>返回的步骤ID</returns>
        public int RollBackToStep(int modelStepID, string sourceRefenceID, string curUserID, string formXml)
        {
            // Returns 0 for any input and changes no step state.
            return 0;
        }

        public int[] StartupStep(int modelStepID, IList bornList)
        {
            // Returns a fresh empty array, so no step is started whatever bornList holds.
            return new int[0];
        }

        /// <summary>
        /// 创建任务，包括方案表中的固定办理人和流程设计中指定办理人，形成办理任务
        /// </summary>
        /// <param name="modelStepId">步骤ID</param>
        /// <param name="taskBatchID">任务批</param>
        /// <param name="curUserID">当前用户ID</param>
        /// <param name="appointUserID">指定用户ID</param>
        /// <param name="isFirstStep">是否首节点</param>
        /// <param name="isSubmitCall">是否发送过来的</param>
        /// <param name="formXml"></param>
        /// <returns>当前步骤的办理人</returns>
        public ArrayList StartupTasks(
            int modelStepId,
            int taskBatchID,
            string curUserID,
            ArrayList appointUserID,
            bool isFirstStep,
            bool isSubmitCall,
            string formXml
            )
        {
            // No handlers are resolved for this step type: callers get a new empty list, not null,
            // whatever appointUserID, isFirstStep or formXml contain.
            return new ArrayList();
        }

        /// <summary>
        /// Revoking does nothing for this step type.
        /// </summary>
        public void RevokeStep(int modelStepId, int taskBatchId)
        {
        }

        /// <summary>
        /// 步骤结束
        /// </summary>
        /// <param name="modelStepID">步骤ID.</param>
        /// <param name="taskBatchID">批准ID</param>
        public void FinishStep(int modelStepID, int taskBatchID)
        {
        }

        /// <summary>
        /// 判断是否可以回退
        /// </summary>
        /// <param name="modelStepId">步骤ID</param>
        /// <returns></returns>
        public bool RollEnable(int modelStepId)
        {
            // Rollback is reported as not allowed for any step id.
            return false;
        }
    }
}
