/*
 * Holds one delegation record: the instance, task batch and task it belongs to, plus the
 * transactor ID. It is a plain mutable object with no checks on the values it stores.
 */
namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 委托记录信息类
	/// </summary>
	public class ActInstanceCommissionData
	{
		#region 构造函数
		public ActInstanceCommissionData()
		{
        }

		/// <summary>
		/// Sets all four values at once and stores the arguments as given, so a null transactorID
		/// replaces the empty-string default.
		/// </summary>
		public ActInstanceCommissionData(int activityInstanceID,int activitTaskBatchID,int activityTaskID,string transactorID)
		{
			this.priActivityInstanceID = activityInstanceID;
			this.priActivityTaskBatchID = activitTaskBatchID;
			this.priActivityTaskID = activityTaskID;
			this.priTransactorID = transactorID;
		}
		#endregion
		
		#region 属性

		/// <summary>
		/// 实例ID
		/// </summary>
		public int ActivityInstanceID
		{
			get{return priActivityInstanceID;}
			set{priActivityInstanceID = value;}
		}

		/// <summary>
		/// 批次ID
		/// </summary>
		public int ActivityTaskBatchID
		{
			get{return priActivityTaskBatchID;}
			set{priActivityTaskBatchID = value;}
		}

		/// <summary>
		/// 任务ID
		/// </summary>
		public int ActivityTaskID
		{
			get{return priActivityTaskID;}
			set{priActivityTaskID = value;}
		}

        /// <summary>
        /// 当前办理人
        /// </summary>
        public string TransactorID
        {
            get { return priTransactorID; }
            set { priTransactorID = value; }
        }
		#endregion
		#region 变量
        /// <summary>
        /// The IDs default to 0 and the transactor to an empty string, so an object built with the
        /// parameterless constructor returns a non-null TransactorID until null is assigned.
        /// </summary>
        private int priActivityInstanceID = 0;
        private int priActivityTaskBatchID = 0;
        private int priActivityTaskID = 0;
        private string priTransactorID = string.Empty;
        #endregion

    }
}
