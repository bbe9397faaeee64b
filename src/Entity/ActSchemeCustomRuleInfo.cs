/*
 * Holds one custom rule as plain get/set properties: scheme GUID, connector ID, next step ID and
 * rule expression. The class has no checks or behavior of its own.
 */
using System;

namespace Raltafen.Quarofen.WF.Engine.Entity
{
    public class ActSchemeCustomRuleInfo
    {
        #region
        private Guid priActivitySchemeGuid;
        private Int32 priActivityConnectorID;
        private Int32 priNextStepId; 
        private string priRuleExp;
        #endregion
        #region
        public Guid ActivitySchemeGuid
        {
            get
            {
                return priActivitySchemeGuid;
            }
            set
            {
                priActivitySchemeGuid = value;
            }
        }

        public Int32 ActivityConnectorID
        {
            get
            {
                return priActivityConnectorID;
            }
            set
            {
                priActivityConnectorID = value;
            }
        }

        public Int32 NextStepId
        {
            get
            {
                return priNextStepId;
            }
            set
            {
                priNextStepId = value;
            }
        }

        /// <summary>
        /// The expression is stored as the caller sets it; nothing is parsed or checked when it is
        /// assigned.
        /// </summary>
        public string RuleExp
        {
            get
            {
                return priRuleExp;
            }
            set
            {
                priRuleExp = value;
            }
        } 
        #endregion
    }
}
