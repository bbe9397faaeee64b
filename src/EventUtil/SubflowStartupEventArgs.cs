using System;
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
	/// <summary>
	/// 流程启动之后的事件参数
	/// </summary>
	public class SubflowStartupEventArgs
	{
        /// <summary>
        /// 父流程方案的ID。
        /// </summary>
        private Guid priParentSchemeGuid;

        /// <summary>
        /// 父流程实例的ID。
        /// </summary>
        private int priParentInstanceID;

        /// <summary>
        /// 父流程任务批ID
        /// </summary>
        private int priParentTaskBatchID;

        /// <summary>
        /// 父流程的表单集合
        /// </summary>
        private IList priParentSrcList;

        /// <summary>
        /// 父流程分支启动的是否是本地流程，false为异构流程调用
        /// </summary>
        private bool priIsLocalInvoke;

        /// <summary>
        /// 是否为同步调用
        /// </summary>
        private bool priIsSynchInvoke;

        /// <summary>
        /// 子流程方案的ID。
        /// </summary>
        private Guid priChildSchemeGuid;
        
        /// <summary>
        /// 子流程实例的ID。
        /// </summary>
        private int priChildInstanceID;

        /// <summary>
        /// 子流程业务数据的唯一标识
        /// </summary>
        private string priChildEntityID;

        /// <summary>
        /// 启动流程时候的顶级表单转化后的标识
        /// </summary>
        private string priChildSrid;

        /// <summary>
        /// 启动后的任务集合
        /// </summary>
        private IList priChildStepStarted;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="parentSchemeGuid">父流程方案ID</param>
        /// <param name="parentInstanceID">父流程实例ID</param>
        /// <param name="parentTaskBatchID">父流程任务批ID</param>
        /// <param name="parentSrcList">父流程表单集合</param>
        /// <param name="isLocalInvoke">父流程分支启动的是否是本地流程，false为异构流程调用</param>
        /// <param name="isSynchInvoke">是否为同步调用</param>
        /// <param name="childSchemeGuid">子流程方案ID</param>
        /// <param name="childInstanceID">子流程实例ID</param>
        /// <param name="childEntityID">子流程业务数据的唯一标识</param>
        /// <param name="childSrid">启动流程时候的顶级表单转化后的标识</param>
        /// <param name="childStepStarted">已经启动的子流程步骤集</param>
		public SubflowStartupEventArgs(Guid parentSchemeGuid, int parentInstanceID, int parentTaskBatchID,
                                    IList parentSrcList, bool isLocalInvoke, bool isSynchInvoke, Guid childSchemeGuid, 
                                    int childInstanceID, string childEntityID, string childSrid, IList childStepStarted)
		{
            // Parent values are stored as given; the lists are kept by reference, so later changes
            // by the caller show through these properties.
            priParentSchemeGuid  = parentSchemeGuid;
            priParentInstanceID  = parentInstanceID;
            priParentTaskBatchID = parentTaskBatchID;
            priParentSrcList     = parentSrcList;
            priIsLocalInvoke     = isLocalInvoke;
            priIsSynchInvoke     = isSynchInvoke;

            // Child values describe the started subflow, so handlers can link it back to the
            // parent instance and task batch above.
            priChildSchemeGuid   = childSchemeGuid;
            priChildInstanceID   = childInstanceID;
            priChildEntityID     = childEntityID;
            priChildSrid         = childSrid;
            priChildStepStarted  = childStepStarted;
		}

        /// <summary>
        /// 父流程方案的ID。
        /// </summary>
        public Guid ParentSchemeGuid
        {
            get { return priParentSchemeGuid; }
        }

        /// <summary>
        /// 父流程方案实例ID。
        /// </summary>
        public int ParentInstanceID
        {
            get { return priParentInstanceID; }
        }

        /// <summary>
        /// 父流程方案任务批次ID
        /// </summary>
        public int ParentTaskBatchID
        {
            get { return priParentTaskBatchID; }
        }

        /// <summary>
        /// 父流程的表单集合
        /// </summary>
        public IList ParentSrcList
        {
            get { return priParentSrcList; }
        }

        /// <summary>
        /// 父流程分支启动的是否是本地流程，false为异构流程调用
        /// </summary>
        public bool IsLocalInvoke
        {
            get { return priIsLocalInvoke; }
        }

        /// <summary>
        /// 父流程是否为同步调用
        /// </summary>
        public bool IsSynchInvoke
        {
            get { return priIsSynchInvoke; }
        }

        /// <summary>
        /// 子流程方案ID。
        /// </summary>
        public Guid ChildSchemeGuid
        {
            get { return priChildSchemeGuid; }
        }
        
        /// <summary>
        /// 子流程方案实例ID。
        /// </summary>
        public int ChildInstanceID
        {
            get { return priChildInstanceID; }
        }

        /// <summary>
        /// 子流程业务数据的唯一标识
        /// </summary>
        public string ChildEntityID
        {
            get { return priChildEntityID; }
        }

        /// <summary>
        /// 启动流程时候的顶级表单转化后的标识
        /// </summary>
        public string ChildSrid
        {
            get { return priChildSrid; }
        }

        /// <summary>
        /// 启动后的子流程任务集合
        /// </summary>
        public IList ChildStepStarted
        {
            get { return priChildStepStarted; }
        }
	}

    /// <summary>
    /// 流程步骤完成事件参数
    /// </summary>
    public class StepFinishEventArgs : InstanceEventArgs
    {
        private int priModelStepId;
        private int priTaskBatchID;        

        /// <summary>
        /// 指定参数。
        /// </summary>
        /// <param name="modelGuid">模型ID</param>
        /// <param name="schemeGuid">方案ID</param>
        /// <param name="instanceID">实例ID</param>
        /// <param name="modelStepId">模型步骤ID</param>
        /// <param name="taskBatchID">任务批ID</param>
        public StepFinishEventArgs(Guid modelGuid, Guid schemeGuid, int instanceID, 
                                   int modelStepId, int taskBatchID)
        {
            // The model, scheme and instance fields come from InstanceEventArgs; only the step and
            // batch are held here.
            proModelGuid    = modelGuid;
            proSchemeGuid   = schemeGuid;
            proInstanceID   = instanceID;
            priModelStepId  = modelStepId;
            priTaskBatchID  = taskBatchID;            
        }

        /// <summary>
        /// 完成步骤的模型步骤ID
        /// </summary>
        public int ModelStepId
        {
            get { return priModelStepId; }
        }

        /// <summary>
        /// 任务批ID
        /// </summary>
        public int TaskBatchID
        {
            get { return priTaskBatchID; }
        }

    }
}
