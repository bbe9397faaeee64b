namespace Raltafen.Quarofen.WF.Engine.Common
{
	/// <summary>
	/// 任务状态。值与写入 ActInstanceTaskTodoList.TaskState 的代码一致：
	/// 0 挂起，1 待办，2 已办，-1 退回。
	/// </summary>
	public class WFEnums
	{
		public enum WFTaskState
		{
			Pending = 0,
			Accepted = 1,
			// 分派给子办理人的任务重新开启
			Signed = 1,
			Executed = 2,
			// 写入 ActInstanceTaskHaveDone.TaskState
			Completed = 2,
			BackSend = -1
		}
	}

	/// <summary>
	/// 流转方向。AssignParser.IsForward 只认 1 为前进，-1 为回退，0 保持不动。
	/// </summary>
	public enum WFDirection
	{
		KeepClient = 0,
		Forward = 1,
		Backward = -1
	}
}
