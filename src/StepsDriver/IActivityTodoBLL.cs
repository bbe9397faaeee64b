using System;
using System.Collections.Generic;

namespace Raltafen.Quarofen.WF.Engine.StepsDriver
{
	/// <summary>
	/// IActivityTodoBLL 的摘要说明。
	/// </summary>
	public interface IActivityTodoBLL
	{
		/// <summary>
		/// 添加任务
		/// </summary>
		/// <param name="actorId"></param>
		/// <param name="businessType"></param>
		IActivityTodoInfo AddActivityTodo(string subject,
			string description,
			string businessType,
			string actorId,
			string actorName,
			string actorDeptId,
			string actorDeptName,
			string actorCompanyId,
			string actorCompanyName,
			string entityName,
			string entityId,
			DateTime limitTime,
			DateTime globalLimitTime,
			DateTime warningTime,
			DateTime globalWarningTime,
			string activityModelGuid,
			string activitySchemeGuid,
			int activityModelStepId,
			int activityInstanceId,
			int activityTaskBatchId,
			int activityTaskId,
			int taskType,
			string entityType,
            string activityModelStepName);

		/// <summary>
		/// 获取绑定任务
		/// </summary>
		/// <param name="actorId"></param>
		/// <returns></returns>
		List<IActivityTodoInfo> GetActivityTodo(string actorId);

		/// <summary>
		/// 获取绑定任务
		/// </summary>
		/// <param name="actorId"></param>
		/// <param name="workType"></param>
		/// <returns></returns>
		List<IActivityTodoInfo> GetActivityTodo(string actorId,string workType);

		/// <summary>
		/// 移除任务
		/// </summary>
		/// <param name="activityInstanceId"></param>
		/// <param name="activityTaskBatchId"></param>
		/// <param name="activityTaskId"></param>
		void RemoveItem(int activityInstanceId,int activityTaskBatchId,int activityTaskId);
	}

	/// <summary>
	/// 代办包含
	/// </summary>
	public interface IActivityTodoInfo : IWorkTodoInfo
	{
		/// <summary>
		/// 所属方案Guid
		/// </summary>
		Guid ActivityModelGuid
		{
			// ActivityModelGuid and ActivitySchemeGuid are Guid here but go into AddActivityTodo
			// as strings, so callers convert between the two forms.
			get ;
			set ;
		}
		/// <summary>
		/// 方案Guid
		/// </summary>
		Guid ActivitySchemeGuid
		{
			get ;
			set ;
		}

		/// <summary>
		/// 步骤Id
		/// </summary>
		int ActivityModelStepID
		{
			get ;
			set ;
		}
        /// <summary>
        /// 步骤名称
        /// </summary>
        string ActivityModelStepName
        {
            get;
            set;
        }
		/// <summary>
		/// 实例Id
		/// </summary>
		int ActivityInstanceID
		{
			// Instance, batch and task ids together are the same three keys RemoveItem takes to
			// drop one to-do item.
			get ;
			set ;
		}
		/// <summary>
		///  任务批次Id
		/// </summary>
		int ActivityTaskBatchID
		{
			get ;
			set ;
		}
		/// <summary>
		/// 任务Id
		/// </summary>
		int ActivityTaskID
		{
			get ;
			set ;
		}
        /// <summary>
        /// 任务类型
        /// </summary>
        int TaskType
        {
            // A plain int code matching the taskType argument of AddActivityTodo; the interface
            // does not list allowed values.
            set;
            get;
        }

	}
}
