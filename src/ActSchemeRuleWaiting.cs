/*
 * Reads the waiting-rule rows, each a warning type and a rule expression, stored for one activity
 * scheme and one model step, and holds one such row as an object. Select runs the parameterized
 * query on the caller's transaction. SelectList hands the resulting reader to ConvertProvider
 * under this class's type name.
 */
using System;
using System.Data;
using Raltafen.Quarofen.DAL;
using System.Collections;

namespace Raltafen.Quarofen.WF.Engine
{
    /// <summary>
    /// ActSchemeRuleWaiting 的摘要说明
    /// </summary>
    public class ActSchemeRuleWaiting
    {
        /// <summary>
        /// Both keys are bound as parameters, so only rows that match the scheme Guid and the step
        /// id together come back. The four selected columns correspond to the four properties
        /// below.
        /// </summary>
        private static string ActSchemeRuleWaitingSelect = "SELECT " +
                "ActivitySchemeGuid, " +
                "ActivityModelStepId, " +
                "WarningType, " +
                "RuleExp " +
                "FROM ActSchemeRuleWaiting " +
                "WHERE ActivitySchemeGuid = @ActivitySchemeGuid " +
                "AND ActivityModelStepId = @ActivityModelStepId";

        /// <summary>
        /// The defaults are step id 0, Guid.Empty and empty strings, so a new instance holds no
        /// null until a setter assigns one.
        /// </summary>
        private int priActivityModelStepId = 0;
        private Guid priActivitySchemeGuid = Guid.Empty;
        private string priWarningType = string.Empty;
        private string priRuleExp = string.Empty;

        public ActSchemeRuleWaiting()
        {
        }

        #region 属性
        /// <summary>
        /// ActivitySchemeGuid
        /// </summary>
        public Guid ActivitySchemeGuid
        {
            set { priActivitySchemeGuid = value; }
            get { return priActivitySchemeGuid; }
        }

        /// <summary>
        /// ActivityModelStepId
        /// </summary>
        public int ActivityModelStepId
        {
            set { priActivityModelStepId = value; }
            get { return priActivityModelStepId; }
        }

        /// <summary>
        /// WarningType
        /// </summary>
        public string WarningType
        {
            set { priWarningType = value; }
            get { return priWarningType; }
        }

        /// <summary>
        /// RuleExp
        /// </summary>
        public string RuleExp
        {
            set { priRuleExp = value; }
            get { return priRuleExp; }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Returns the reader straight from cSqlHelper; no row is read in this method.
        /// </summary>
        public static IDataReader Select(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActSchemeRuleWaitingSelect,
                cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
                cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId)
                );
        }

        public static ArrayList SelectList(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            ConvertProvider convertProvider = new ConvertProvider();
            // The reader from Select is passed to Convert together with the literal type name of
            // this class, and the ArrayList that Convert produces is returned as is.
            return convertProvider.Convert(Select(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeRuleWaiting");
        }
        #endregion
    }
}
