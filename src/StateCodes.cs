namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 任务状态（ActInstanceTaskTodoList.TaskState）：0 挂起，1 待办，2 已办/移除，-1 退回。
	/// </summary>
	internal static class TaskState
	{
		public const int Block = 0;
		public const int Ready = 1;
		/// <summary>
		/// 2, the value that RevokedAbort, ActTaskState.Revoked and TaskStateEnum.Completed all
		/// resolve to.
		/// </summary>
		public const int Act = 2;
	}

	/// <summary>
	/// 按待办任务状态选取任务批次时用的状态，与 TaskState 同值。
	/// </summary>
	internal static class TaskBatchState
	{
		public const int Wait = TaskState.Block;
		public const int Act = TaskState.Ready;
	}

	internal enum WFTaskState
	{
		Todo = TaskState.Ready,
		RevokedAbort = TaskState.Act
	}

	/// <summary>
	/// 办理完成条件用的任务状态：已办理、系统自动办理（退回）、待办理（挂起）。
	/// </summary>
	internal static class TaskStateEnum
	{
		public const int Pending = TaskState.Block;
		public const int Completed = TaskState.Act;
		/// <summary>
		/// -1 is the only negative code here. It is not taken from TaskState but matches the return
		/// code in its summary.
		/// </summary>
		public const int Completed_Auto = -1;
	}

	/// <summary>
	/// 流程实例状态（ActInstanceBasic.CurState）：0 阻塞，1 运行，2 中止，3 完成。
	/// </summary>
	internal static class InstanceState
	{
		public const int Block = 0;
		public const int Run = 1;
		/// <summary>
		/// ActInstanceState.Halted reuses this 2; completion, 3, is kept apart in
		/// ActivityInstanceState.
		/// </summary>
		public const int Halt = 2;
	}

	internal enum ActivityInstanceState
	{
		Completed = 3
	}
}

namespace Raltafen.Quarofen.WF
{
	internal enum ActTaskState
	{
		Doing = Raltafen.Quarofen.WF.Engine.TaskState.Block,
		Todo = Raltafen.Quarofen.WF.Engine.TaskState.Ready,
		Revoked = Raltafen.Quarofen.WF.Engine.TaskState.Act
	}

	internal enum ActInstanceState
	{
		Halted = Raltafen.Quarofen.WF.Engine.InstanceState.Halt
	}
}
