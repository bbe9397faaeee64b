/*
 * Carries the run-time timing of one method group inside an activity instance: when it started and
 * completed, when it is due and its warning time. It is a plain data object with read/write
 * properties and no logic.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 方法组运行态信息实体
	/// </summary>
	public class ActInstanceGroupRtInfo
	{
        private int activityInstanceID;

        private string groupId = string.Empty;

        /// <summary>
        /// All four dates start at 1900-01-01 midnight, so a fresh object reports that date for any
        /// time not yet set rather than DateTime.MinValue.
        /// </summary>
        private DateTime startupTime = DateTime.Parse("1/1/1900 00:00:00");

        private DateTime completeTime = DateTime.Parse("1/1/1900 00:00:00");

        private DateTime dueTime = DateTime.Parse("1/1/1900 00:00:00");

        private DateTime warningTime = DateTime.Parse("1/1/1900 00:00:00");

        public ActInstanceGroupRtInfo() { }

        public int ActivityInstanceID
        {
            get { return this.activityInstanceID; }
            set { this.activityInstanceID = value; }
        }

        public String GroupId
        {
            get { return this.groupId; }
            set { this.groupId = value; }
        }

        public DateTime StartupTime
        {
            get { return this.startupTime; }
            set { this.startupTime = value; }
        }

        public DateTime CompleteTime
        {
            get { return this.completeTime; }
            set { this.completeTime = value; }
        }

        public DateTime DueTime
        {
            get { return this.dueTime; }
            set { this.dueTime = value; }
        }

        public DateTime WarningTime
        {
            get { return this.warningTime; }
            set { this.warningTime = value; }
        }
	}
}
