/*
 * Holds one logic-handling rule of a scheme step and reads such rules from the ActSchemeStepLHdl
 * table. SelectAll and SelectByHandle run a parameterised query inside the caller's transaction
 * and return an open reader. SelectAllList and SelectListByHandle pass that reader to
 * ConvertProvider, which closes it after building one ActSchemeStepLHdl per row through the
 * "ACTSCHEMESTEPLHDL" entry of cEntityMap. That mapping fills the properties by matching them to
 * column names without regard to case.
 */
using System;
using System.Data;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 活动步骤逻辑处理规则模板实体
	/// </summary>
	public class ActSchemeStepLHdl
	{
        /// <summary>
        /// ConvertProvider creates each row's object through this parameterless constructor by
        /// reflection, so it must stay public and take no arguments.
        /// </summary>
        public ActSchemeStepLHdl()
		{
		}
		#region Private Fields
        /// <summary>
        /// These defaults stay in place when a column comes back as DBNull, because ConvertProvider
        /// skips such columns; a null handle name therefore reads as an empty string, not null.
        /// </summary>
        private Guid priActivitySchemeGuid = Guid.Empty;

        private int priActivityModelStepId = 0;

        private string priLHandleID = string.Empty;

        private string priLHandleName = string.Empty;

        private string priLHandleGrant = string.Empty;

        private string priLHandeCase = string.Empty;
        #endregion
		#region Public Properties

        /// <summary>
        /// 流程GUID
        /// </summary>
        public Guid ActivitySchemeGuid
		{
			get{ return priActivitySchemeGuid; }
			set{ priActivitySchemeGuid=value; }
        }

        /// <summary>
        /// 活动步骤ID
        /// </summary>
        public int ActivityModelStepId
		{
			get{ return priActivityModelStepId; }
            set { priActivityModelStepId = value; }
		}

        /// <summary>
        /// 多实例处理方法
        /// </summary>
        public string LHandleID
		{
			get{ return priLHandleID; }
            set { priLHandleID = value; }
		}

        /// <summary>
        /// 多实例处理方法名称
        /// </summary>
        public string LHandleName
		{
			get{ return priLHandleName; }
            set { priLHandleName = value; }
		}

        /// <summary>
        /// 人工处理授权
        /// </summary>
        public string LHandleGrant
		{
			get{ return priLHandleGrant; }
            set { priLHandleGrant = value; }
		}

        /// <summary>
        /// 处理方法逻辑表达式
        /// </summary>
        public string LHandeCase
		{
			get{ return priLHandeCase; }
            set { priLHandeCase = value; }
		}

	    #endregion
        #region Query
        /// <summary>
        /// Both queries filter by scheme and step, and the column list names LHandeCase so the
        /// mapper fills the LHandeCase property of the same name.
        /// </summary>
        private static string ActSchemeStepLHdlSelectAll =
            @"SELECT ActivitySchemeGuid,ActivityModelStepId,LHandleID,LHandleName,LHandleGrant,LHandeCase FROM ActSchemeStepLHdl WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
        /// <summary>
        /// The reader is left open and belongs to the caller, who must close it; it returns only
        /// rows that match both the scheme GUID and the step id.
        /// </summary>
        public static IDataReader SelectAll(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActSchemeStepLHdlSelectAll,
							cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
							cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId)
							);
        }
        public static System.Collections.ArrayList SelectAllList(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            ConvertProvider cp = new ConvertProvider();
            // The table name selects the map entry. Convert closes the reader even if mapping a
            // row throws, and it returns an empty list when no row matches.
            return cp.Convert(SelectAll(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeStepLHdl");
        }

        private static string ActSchemeStepLHdlSelectByHandle =
            @"SELECT ActivitySchemeGuid,ActivityModelStepId,LHandleID,LHandleName,LHandleGrant,LHandeCase FROM ActSchemeStepLHdl WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND LHandleID=@LHandleID";
        /// <summary>
        /// Narrows SelectAll to one handle id; the caller owns the returned reader and must close
        /// it.
        /// </summary>
        public static IDataReader SelectByHandle(Guid activitySchemeGuid, int activityModelStepId, string lHandleID, IDbTransaction transaction)
        {
            return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActSchemeStepLHdlSelectByHandle,
							cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
							cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId),
							cSqlHelper.NewSqlParameter("@LHandleID",lHandleID)
							);
        }
        public static System.Collections.ArrayList SelectListByHandle(Guid activitySchemeGuid, int activityModelStepId, string lHandleID, IDbTransaction transaction)
        {
            ConvertProvider cp = new ConvertProvider();
            return cp.Convert(SelectByHandle(activitySchemeGuid, activityModelStepId, lHandleID, transaction), "ActSchemeStepLHdl");
        }
        #endregion
	}
}
