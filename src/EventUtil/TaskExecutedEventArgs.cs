/*
 * Adds the executing user's ID to the task notification arguments and passes the instance, batch
 * and task IDs on to the TaskEventArgs constructor.
 */
using System.Security.Permissions;
using System.Security;

namespace Raltafen.Quarofen.WF.Engine.EventUtil
{
    /// <summary>
    /// 任务已执行通知事件
    /// </summary>
    public class TaskExecutedEventArgs : TaskEventArgs
    {
        private string curUserId = string.Empty;
        public TaskExecutedEventArgs(int instanceId,  int batchId,  int taskId,  string curUserId)
            : base(instanceId, batchId, taskId)
        {
            // This overwrites the string.Empty initializer, so a null argument makes CurUserID
            // null.
            this.curUserId = curUserId;
        }
        
        /// <summary>
        /// CurUserID
        /// </summary>
        public string CurUserID
        {
            get
            {
                return curUserId;
            }
        }
    }
}
