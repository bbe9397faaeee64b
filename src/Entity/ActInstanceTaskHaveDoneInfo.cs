/*
 * Carries one completed-task record for an activity instance as a plain settable object. The
 * record is keyed by instance, task batch and task IDs and also holds the transactor, target time
 * and task state.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
    public class ActInstanceTaskHaveDoneInfo
    {
        private int priActivityInstanceID;
        private int priActivityTaskBatchID;
        private int priActivityTaskID;
        /// <summary>
        /// String fields start as string.Empty, so an unset TransactorID or DataSource reads as
        /// empty rather than null; the setters still accept null.
        /// </summary>
        private string priTransactorID = string.Empty;
        private DateTime priTargetDateTime;
        /// <summary>
        /// TaskState is an unchecked int that returns whatever was set, and it is 0 until assigned;
        /// TargetDateTime likewise starts at DateTime.MinValue.
        /// </summary>
        private int priTaskState;
        private string EntityID = string.Empty;
        private string priDataSource = string.Empty;

        public ActInstanceTaskHaveDoneInfo()
        { }

        public int ActivityInstanceID
        {
            set { priActivityInstanceID = value; }
            get { return priActivityInstanceID; }
        }
        public int ActivityTaskBatchID
        {
            set { priActivityTaskBatchID = value; }
            get { return priActivityTaskBatchID; }
        }
        public int ActivityTaskID
        {
            set { priActivityTaskID = value; }
            get { return priActivityTaskID; }
        }
        public string TransactorID
        {
            set { priTransactorID = value; }
            get { return priTransactorID; }
        }
        public DateTime TargetDateTime
        {
            set { priTargetDateTime = value; }
            get { return priTargetDateTime; }
        }
        public int TaskState
        {
            set { priTaskState = value; }
            get { return priTaskState; }
        }

        public string DataSource //占位数据属性
        {
            set { priDataSource = value; }
            get { return priDataSource; }
        }
    }
}
