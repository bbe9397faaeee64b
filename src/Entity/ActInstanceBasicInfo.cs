/*
 * Holds the basic record of one activity instance: its id, the scheme it runs, its start,
 * completion, due and disuse times, its initiator, current step and state. It is a plain data
 * object whose properties read and write their fields directly, with no validation.
 */
using System;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
	/// <summary>
	/// 活动实例基本信息实体
	/// </summary>
	public class ActInstanceBasicInfo
	{
		public ActInstanceBasicInfo()
		{
		}
		#region Private Fields
        private int priActivityInstanceID;

        private Guid priActivitySchemeGuid = Guid.Empty;

        /// <summary>
        /// The DateTime fields have no initialiser, so until set they hold DateTime.MinValue,
        /// unlike ActInstanceGroupRtInfo, whose dates start at 1900-01-01.
        /// </summary>
        private DateTime priStartupTime;

        private DateTime priCompleteTime;

        private DateTime priDueTime;

        private string priInitiator = string.Empty;

        /// <summary>
        /// The current step is kept as text, and this class imposes no format on it.
        /// </summary>
        private string priCurStep = string.Empty;

        /// <summary>
        /// An int whose range and meaning this class does not enforce; it starts at 0.
        /// </summary>
        private int priCurState;

        private string priFared = string.Empty;

        private DateTime priDisuseTime;
		#endregion

		#region Public Properties

		public int ActivityInstanceID
		{
            get { return priActivityInstanceID; }
            set { priActivityInstanceID = value; }
		}

        public Guid ActivitySchemeGuid
        {
            get { return this.priActivitySchemeGuid; }
            set { this.priActivitySchemeGuid = value; }
        }

        public DateTime StartupTime
        {
            get { return this.priStartupTime; }
            set { this.priStartupTime = value; }
        }

        public DateTime CompleteTime
        {
            get { return this.priCompleteTime; }
            set { this.priCompleteTime = value; }
        }

        public DateTime DueTime
        {
            get { return this.priDueTime; }
            set { this.priDueTime = value; }
        }

        public string Initiator
        {
            get { return this.priInitiator; }
            set { this.priInitiator = value; }
        }

        public string CurStep
        {
            get { return this.priCurStep; }
            set { this.priCurStep = value; }
        }

        public int CurState
        {
            get { return this.priCurState; }
            set { this.priCurState = value; }
        }



        public string Fared
        {
            get { return this.priFared; }
            set { this.priFared = value; }
        }

        public DateTime DisuseTime
        {
            get { return this.priDisuseTime; }
            set { this.priDisuseTime = value; }
        }

		#endregion
	}
}
