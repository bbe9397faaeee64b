/*
 * Plain data holder for one row of the historical to-do task list, with read/write properties and
 * no checks. The property comments mark the five fields from ActivityInstanceID through EntityID
 * as key columns, and the rest as task type, dates, state and source information. Unset members
 * keep the language defaults: 0 for the ints, null for the strings and DateTime.MinValue for the
 * dates.
 */
using System;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 历史待办任务实体类
	/// </summary>
	public class ActInstanceTaskTodoListInfo
	{
        /// <summary>
        /// Instance, batch and task ids together with the transactor and entity ids make up the
        /// row's key according to the property comments. Nothing here enforces that they are set.
        /// </summary>
        private int priActivityInstanceID;
        private int priActivityTaskBatchID;
		private int priActivityTaskID;
		private string priTransactorID;
		private string priEntityID;
        private int priTaskType;
		/// <summary>
		/// These are non-nullable DateTime fields, so a date that was never assigned reads as
		/// DateTime.MinValue and cannot be told apart from a stored MinValue.
		/// </summary>
		private DateTime priReceivedDateTime;
		private DateTime priDueDateTime;
        private DateTime priTargetDateTime;
        /// <summary>
        /// The task state is held as a raw int, with no mapping to named states in this class.
        /// </summary>
        private int priTaskState;
        /// <summary>
        /// These two strings stay null unless assigned.
        /// </summary>
        private string priSourceRefenceID;
        private string priDataSource;
		
		public ActInstanceTaskTodoListInfo()
		{
		}
		
		/// <summary>
		/// 对应历史待办列表.活动实例编号(主键)
		/// </summary>
        public int ActivityInstanceID
		{
            get { return priActivityInstanceID; }
            set { priActivityInstanceID = value; }
		}
		/// <summary>
		/// 对应历史待办列表.活动任务批号(主键)
		/// </summary>
        public int ActivityTaskBatchID
		{
            get { return priActivityTaskBatchID; }
            set { priActivityTaskBatchID = value; }
		}
		/// <summary>
		/// 对应历史待办列表.活动任务实体编号(主键)
		/// </summary>
        public int ActivityTaskID
		{
            get { return priActivityTaskID; }
            set { priActivityTaskID = value; }
		}
		/// <summary>
		/// 对应历史待办列表.任务办理者编号(主键)
		/// </summary>
        public string TransactorID
		{
            get { return priTransactorID; }
            set { priTransactorID = value; }
		}
		/// <summary>
		/// 对应历史待办列表.业务表记号(主键)
		/// </summary>
        public string EntityID
		{
            get { return priEntityID; }
            set { priEntityID = value; }
		}
		/// <summary>
		/// 对应历史待办列表.任务类型
		/// </summary>
        public int TaskType
		{
            get { return priTaskType; }
            set { priTaskType = value; }
		}
		/// <summary>
		/// 对应历史待办列表.到达日期
		/// </summary>
        public DateTime ReceivedDateTime
		{
            get { return priReceivedDateTime; }
            set { priReceivedDateTime = value; }
		}
		/// <summary>
		/// 对应历史待办列表.到期日
		/// </summary>
        public DateTime DueDateTime
		{
            get { return priDueDateTime; }
            set { priDueDateTime = value; }
		}
		/// <summary>
		/// 对应历史待办列表.目标日
		/// </summary>
        public DateTime TargetDateTime
		{
            get { return priTargetDateTime; }
            set { priTargetDateTime = value; }
		}
		/// <summary>
        /// 对应历史待办列表.任务状态
		/// </summary>
        public int TaskState
		{
            get { return priTaskState; }
            set { priTaskState = value; }
		}
		/// <summary>
		/// 对应历史待办列表.来源参考标记
		/// </summary>
        public string SourceRefenceID
		{
            get { return priSourceRefenceID; }
            set { priSourceRefenceID = value; }
		}
		/// <summary>
		/// 对应历史待办列表.数据表来源
		/// </summary>
        public string DataSource
		{
            get { return priDataSource; }
            set { priDataSource = value; }
		}
	}
}
