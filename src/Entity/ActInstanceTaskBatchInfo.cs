/*
 * Carries one row of the workflow instance task-batch table. That row records which instance and
 * model step a batch belongs to, when it was created, completed and due, and the name and ID of
 * the step's handler set. It only stores values; every property is a direct read and write of its
 * backing field.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// ACT_INSTANCE_TASKBATCH：工作流实例活动步骤任务批次表 实体类
	/// </summary>
	public class ActInstanceTaskBatchInfo
	{

        /// <summary>
        /// 构造函数
        /// </summary>
		public ActInstanceTaskBatchInfo()
        {}


		#region 属性
		/// <summary>
		/// 工作流实例标识
		/// </summary>
		public int ActivityInstanceID{
			get{return priActivityInstanceID;}
			set{priActivityInstanceID = value;}
		}
		/// <summary>
		/// 工作流实例任务批次标识
		/// </summary>
		public int ActivityTaskBatchID{
			get{return priActivityTaskBatchID;}
			set{priActivityTaskBatchID = value;}
		}
		/// <summary>
		/// 工作流模型步骤标识
		/// </summary>
		public int ActivityModelStepId{
			get{return priActivityModelStepId;}
			set{priActivityModelStepId = value;}
		}
		/// <summary>
		/// 任务批次的创建时间
		/// </summary>
		public DateTime CreatedDateTime{
			get{return priCreatedDateTime;}
			set{priCreatedDateTime = value;}
		}
		/// <summary>
		/// 完成时间
		/// </summary>
		public DateTime CompleteDateTime{
			get{return priCompleteDateTime;}
			set{priCompleteDateTime = value;}
		}
		/// <summary>
		/// 预计开始时间
		/// </summary>
		public DateTime DueDateTime{
			get{return priDueDateTime;}
			set{priDueDateTime = value;}
		}
		/// <summary>
		/// 步骤办理人名称
		/// </summary>
        public string ResourceSetName
        {
            get{return resourceSetName;}
            set{resourceSetName = value;}
        }
        /// <summary>
        /// 步骤办理人ID
        /// </summary>
        public string ResourceSetID
        {
            get{return resourceSetId;}
            set{resourceSetId = value;}
        }
		#endregion
        #region 变量

        /// <summary>
        /// No field has an initializer, so a new object reports 0 for the IDs, DateTime.MinValue
        /// for all three times and null for both resource strings until they are assigned.
        /// </summary>
        private int priActivityInstanceID;
        private int priActivityTaskBatchID;
        private int priActivityModelStepId;
        private DateTime priCreatedDateTime;
        private DateTime priCompleteDateTime;
        private DateTime priDueDateTime;
        private string resourceSetName;
        private string resourceSetId;
        #endregion
    }
}
