/*
 * Holds one row of the ActSchemeBasic table as a set of plain properties, and supplies static
 * queries that read or update that table through cSqlHelper. Each Select overload binds the
 * caller's transaction and parameters to one of the private SQL strings and returns the
 * IDataReader from cSqlHelper.ExecuteReader. Each matching list method passes that reader to
 * ConvertProvider with the name "ActSchemeBasic" and returns the ArrayList it builds. Every select
 * returns the same eighteen columns in the same order, matching the eighteen properties.
 * UpdateIsVisibility is the only write.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// Properties are plain get/set with no checks or conversions. None of the static methods reads
	/// or writes an instance.
	/// </summary>
	public class ActSchemeBasic
	{
		#region members
		/// <summary>
		/// Only the two key GUIDs are set explicitly, to Guid.Empty. Until set, the other fields
		/// keep language defaults: null strings, false flags and DateTime.MinValue times.
		/// </summary>
		private Guid priActivitySchemeGuid = Guid.Empty;
		private Guid priActivityModelGuid = Guid.Empty;
		private string priSchemeName;
		private string priAuthorID;
		private string priAuthorName;
		private DateTime priCreatedDateTime;
		private DateTime priLastModifyTime;
		private string priSchemeDescription;
		/// <summary>
		/// The table's 1/0 visibility flag is held here as a bool, and UpdateIsVisibility also
		/// takes a bool.
		/// </summary>
		private bool   priIsVisibility;
		private string priTaskFormID;
		private string priTaskFormName;
		private bool   priHasExProp;
		private string priSchemeMonitor;
		private string priSchemeAccess;
		private bool   priIsShare;
        /// <summary>
        /// Kept as a string and paired with priAllowTimeUnit; nothing in this class parses it into
        /// a number or a span.
        /// </summary>
        private string priAllowTime;
		private string priAllowTimeUnit;
        /// <summary>
        /// Read from the OpinionStepId column by every query here.
        /// </summary>
        private int opinionStepId;
		#endregion

		#region constructs
		/// <summary>
		/// Sets nothing, so a new instance holds only the defaults above.
		/// </summary>
		public ActSchemeBasic()
		{
		}

		#endregion

		#region properties
		/// <summary>
		/// 流程方案标识
		/// </summary>
		public Guid ActivitySchemeGuid
		{
			get { return priActivitySchemeGuid;}
			set { priActivitySchemeGuid = value;}
		}
		/// <summary>
		/// 流程模型标识
		/// </summary>
        public Guid ActivityModelGuid
		{
			get { return priActivityModelGuid;}
			set { priActivityModelGuid = value;}
		}
		/// <summary>
		/// 方案名称
		/// </summary>
		public string SchemeName
		{
			get { return priSchemeName;}
			set { priSchemeName = value;}
		}
		/// <summary>
		/// 创建者标识
		/// </summary>
		public string AuthorID
		{
			get { return priAuthorID;}
			set { priAuthorID = value;}
		}
		/// <summary>
		/// 创建者姓名
		/// </summary>
		public string AuthorName
		{
			get { return priAuthorName;}
			set { priAuthorName = value;}
		}
		/// <summary>
		/// 创建时间
		/// </summary>
		public DateTime CreatedDateTime
		{
			get { return priCreatedDateTime;}
			set { priCreatedDateTime = value;}
		}
		/// <summary>
		/// 最后修改时间
		/// </summary>
		public DateTime LastModifyTime
		{
			get { return priLastModifyTime;}
			set { priLastModifyTime = value;}
		}
		/// <summary>
		/// 流程方案描述
		/// </summary>
		public string SchemeDescription
		{
			get { return priSchemeDescription;}
			set { priSchemeDescription = value;}
		}
		/// <summary>
		/// 是否可见(1:可见;0:不可见)
		/// </summary>
		public bool IsVisibility
		{
			get { return priIsVisibility;}
			set { priIsVisibility = value;}
		}
		/// <summary>
		/// 任务表单标识
		/// </summary>
		public string TaskFormID
		{
			get { return priTaskFormID;}
			set { priTaskFormID = value;}
		}
		/// <summary>
		/// 任务表单名称
		/// </summary>
		public string TaskFormName
		{
			get { return priTaskFormName;}
			set { priTaskFormName = value;}
		}
		/// <summary>
		/// 是否有扩展属性(1:有;0:无)
		/// </summary>
		public bool HasExProp
		{
			get { return priHasExProp;}
			set { priHasExProp = value;}
		}
		/// <summary>
		/// 方案监控信息
		/// </summary>
		public string SchemeMonitor
		{
			get { return priSchemeMonitor;}
			set { priSchemeMonitor = value;}
		}
		/// <summary>
		/// 访问权限规则
		/// </summary>
		public string SchemeAccess
		{
			get { return priSchemeAccess;}
			set { priSchemeAccess = value;}
		}
		/// <summary>
		/// 是否共享(1:可以;0:不可以)
		/// </summary>
		public bool IsShare
		{
			get { return priIsShare;}
			set { priIsShare = value;}
		}
		/// <summary>
		/// 允许时间
		/// </summary>
        public string AllowTime
		{
			get { return priAllowTime;}
			set { priAllowTime = value;}
		}
		/// <summary>
		/// 允许时间单位(S:秒;M:分;H:时;D:天;W:周;F:双周;O:月;Q:季;Y:年)
		/// </summary>
		public string AllowTimeUnit
		{
			// Any string is accepted; the unit letters in the summary are not checked here.
			get { return priAllowTimeUnit;}
			set { priAllowTimeUnit = value;}
		}
        /// <summary>
        /// 指定可添加意见的步骤
        /// </summary>
        public int OpinionStepId
        {
            get { return opinionStepId; }
            set { opinionStepId = value; }
        }
        #endregion
        #region methods

        #region Select

        /// <summary>
        /// Both keys must match. The reader is handed back unread, so reading and disposing of it
        /// falls to the caller, and the caller's transaction is passed through as given.
        /// </summary>
        public static IDataReader Select(Guid activitySchemeGuid, Guid activityModelGuid, IDbTransaction transaction)
        {
            IDbTransaction tmpTransaction = transaction;
            CommandType tmpCommandType = CommandType.Text;
            string tmpSql = ActSchemeBasicSelect;
            System.Data.IDbDataParameter[] tmpParams = new System.Data.IDbDataParameter[2];
            tmpParams[0] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);
            tmpParams[1] = cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid);
            return cSqlHelper.ExecuteReader(tmpTransaction, tmpCommandType, tmpSql, tmpParams);
        }

        /// <summary>
        /// Filters on the scheme GUID alone. This returns every row for that scheme whatever its
        /// model, so it can yield more rows than the two-key overload.
        /// </summary>
        public static IDataReader Select(Guid activitySchemeGuid, IDbTransaction transaction)
        {
            IDbTransaction tmpTransaction = transaction;
            CommandType tmpCommandType = CommandType.Text;
            string tmpSql = ActSchemeBasicSelect2;
            System.Data.IDbDataParameter[] tmpParams = new System.Data.IDbDataParameter[1];
            tmpParams[0] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);
            return cSqlHelper.ExecuteReader(tmpTransaction, tmpCommandType, tmpSql, tmpParams);
        }

        /// <summary>
        /// Opens nothing itself; the reader from the two-key Select goes straight to
        /// ConvertProvider.
        /// </summary>
        public static ArrayList SelectList(Guid activitySchemeGuid, Guid activityModelGuid, IDbTransaction transaction)
        {
            ConvertProvider convert = new ConvertProvider();
            return convert.Convert(Select(activitySchemeGuid, activityModelGuid, transaction), "ActSchemeBasic");
        }

        public static ArrayList SelectList(Guid activitySchemeGuid, IDbTransaction transaction)
        {
            ConvertProvider convert = new ConvertProvider();
            return convert.Convert(Select(activitySchemeGuid, transaction), "ActSchemeBasic");
        }

        /// <summary>
        /// Unlike the keyed selects, this uses three-part names and joins ActivityModels in another
        /// database. Only schemes whose model row has IsNewVersion = 1 are returned. A scheme with
        /// no matching model row is dropped by the join.
        /// </summary>
        public static IDataReader SelectAll(IDbTransaction transaction)
        {
            return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActSchemeBasicSelectAll);
        }

        public static ArrayList SelectAllList(IDbTransaction transaction)
        {
            ConvertProvider convert = new ConvertProvider();
            return convert.Convert(SelectAll(transaction), "ActSchemeBasic");
        }
        #endregion

        /// <summary>
        /// The name is compared with LIKE and no wildcards are added. "abc" matches only names
        /// equal to it, while "%abc%" matches any name containing it. The same IsNewVersion = 1
        /// join as SelectAll applies.
        /// </summary>
        public static IDataReader SelectBySchemeName(string schemeName, IDbTransaction transaction)
        {
            IDbTransaction tmpTransaction = transaction;
            CommandType tmpCommandType = CommandType.Text;
            string tmpSql = ActSchemeBasicSelectBySchemeName;
            System.Data.IDbDataParameter[] tmpParams = new System.Data.IDbDataParameter[1];
            tmpParams[0] = cSqlHelper.NewSqlParameter("@SchemeName", schemeName);
            return cSqlHelper.ExecuteReader(tmpTransaction, tmpCommandType, tmpSql, tmpParams);
        }

        /// <summary>
        /// Same filter and join as SelectBySchemeName, converted to an ArrayList.
        /// </summary>
        public static ArrayList SelecListBySchemeName(string schemeName, IDbTransaction transaction)
        {
            ConvertProvider convert = new ConvertProvider();
            return convert.Convert(SelectBySchemeName(schemeName,transaction),"ActSchemeBasic");
        }


        /// <summary>
        /// Overload resolution picks the query: a string argument gives this AuthorID equality
        /// filter, and a Guid gives the scheme query.
        /// </summary>
        public static IDataReader Select(string authorID, IDbTransaction transaction)
        {
            IDbTransaction tmpTransaction = transaction;
            CommandType tmpCommandType = CommandType.Text;
            string tmpSql = ActSchemeBasicSelectByAuthorID;
            System.Data.IDbDataParameter[] tmpParams = new System.Data.IDbDataParameter[1];
            tmpParams[0] = cSqlHelper.NewSqlParameter("@AuthorID", authorID);
            return cSqlHelper.ExecuteReader(tmpTransaction, tmpCommandType, tmpSql, tmpParams);
        }

        /// <summary>
        /// The author query lists the same columns as the select by scheme, OpinionStepId included.
        /// </summary>
        public static ArrayList SelectListByAuthorID(string authorID, IDbTransaction transaction)
        {
            ConvertProvider convert = new ConvertProvider();
            return convert.Convert(Select(authorID, transaction), "ActSchemeBasic");
        }

        /// <summary>
        /// The WHERE clause keys on the scheme GUID only, so every row for that scheme, across all
        /// models, gets the new flag. Returns the affected-row count from ExecuteNonQuery, which is
        /// 0 when no row has that GUID.
        /// </summary>
        public static int UpdateIsVisibility(Guid activitySchemeGuid, bool isVisibility, IDbTransaction transaction)
        {
            IDbTransaction tmpTransaction = transaction;
            CommandType tmpCommandType = CommandType.Text;
            string tmpSql = ActSchemeBasicUpdateIsVisibility;
            System.Data.IDbDataParameter[] tmpParams = new System.Data.IDbDataParameter[2];
            tmpParams[0] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);
            tmpParams[1] = cSqlHelper.NewSqlParameter("@IsVisibility", isVisibility);
            return cSqlHelper.ExecuteNonQuery(tmpTransaction, tmpCommandType, tmpSql, tmpParams);
        }

        #endregion
        #region SQL STRING
        #region @ActSchemeBasicSelect
		/// <summary>
		/// The leading spaces before AND keep the two concatenated pieces apart in the final SQL
		/// text.
		/// </summary>
		private static string ActSchemeBasicSelect = "SELECT ActivitySchemeGuid,ActivityModelGuid,SchemeName,AuthorID," +
			"AuthorName,CreatedDateTime,LastModifyTime,SchemeDescription,IsVisibility,TaskFormID,TaskFormName," +
			"HasExProp,SchemeMonitor,SchemeAccess,IsShare,AllowTime,AllowTimeUnit,OpinionStepId " +
			"FROM ActSchemeBasic WHERE ActivitySchemeGuid = @ActivitySchemeGuid " +
			"  AND ActivityModelGuid = @ActivityModelGuid";
		#endregion
        #region @ActSchemeBasicSelect2
        private static string ActSchemeBasicSelect2 = "SELECT ActivitySchemeGuid,ActivityModelGuid,SchemeName,AuthorID," +
            "AuthorName,CreatedDateTime,LastModifyTime,SchemeDescription,IsVisibility,TaskFormID,TaskFormName," +
            "HasExProp,SchemeMonitor,SchemeAccess,IsShare,AllowTime,AllowTimeUnit,OpinionStepId " +
            "FROM ActSchemeBasic WHERE ActivitySchemeGuid = @ActivitySchemeGuid";
        #endregion

        #region @ActSchemeBasicSelectAll
		/// <summary>
		/// The comma join with the equality in WHERE acts as an inner join between alias a
		/// (schemes) and alias b (models).
		/// </summary>
		private static string ActSchemeBasicSelectAll = "SELECT a.ActivitySchemeGuid, a.ActivityModelGuid, " +
			"a.SchemeName, a.AuthorID,a.AuthorName, a.CreatedDateTime, a.LastModifyTime, " +
			"a.SchemeDescription,a.IsVisibility, a.TaskFormID, a.TaskFormName, " +
			"a.HasExProp, a.SchemeMonitor,a.SchemeAccess, a.IsShare, a.AllowTime, " +
            "a.AllowTimeUnit,a.OpinionStepId\tFROM WorkFlowDb.dbo.ActSchemeBasic a , biztalkhwsdb.dbo.ActivityModels b " +
            "where a.ActivityModelGuid = b.ActivityModelGuid and b.IsNewVersion = 1";
        #endregion

        #region @ActSchemeBasicSelectByAuthorID
        /// <summary>
        /// Ends at OpinionStepId, like the other scheme selects.
        /// </summary>
        private static string ActSchemeBasicSelectByAuthorID = "SELECT ActivitySchemeGuid,ActivityModelGuid,SchemeName,AuthorID," +
            "AuthorName,CreatedDateTime,LastModifyTime,SchemeDescription,IsVisibility,TaskFormID,TaskFormName," +
            "HasExProp,SchemeMonitor,SchemeAccess,IsShare,AllowTime,AllowTimeUnit,OpinionStepId " +
            "FROM ActSchemeBasic WHERE AuthorID=@AuthorID";
        #endregion

        #region ActSchemeBasicUpdateIsVisibility
        /// <summary>
        /// No model condition appears here, which is why the update reaches every model's row for
        /// the scheme.
        /// </summary>
        private static string ActSchemeBasicUpdateIsVisibility = "UPDATE ActSchemeBasic SET IsVisibility=@IsVisibility " +
            "WHERE ActivitySchemeGuid = @ActivitySchemeGuid";
        #endregion
        #region ActSchemeBasicSelectBySchemeName
        /// <summary>
        /// Same column list and join as ActSchemeBasicSelectAll, with the LIKE condition added
        /// last.
        /// </summary>
        private static string ActSchemeBasicSelectBySchemeName = "SELECT a.ActivitySchemeGuid, a.ActivityModelGuid, " +
            "a.SchemeName, a.AuthorID,a.AuthorName, a.CreatedDateTime, a.LastModifyTime, " +
            "a.SchemeDescription,a.IsVisibility, a.TaskFormID, a.TaskFormName, " +
            "a.HasExProp, a.SchemeMonitor,a.SchemeAccess, a.IsShare, a.AllowTime, " +
            "a.AllowTimeUnit,a.OpinionStepId\tFROM WorkFlowDb.dbo.ActSchemeBasic a , biztalkhwsdb.dbo.ActivityModels b " +
            "where a.ActivityModelGuid = b.ActivityModelGuid and b.IsNewVersion = 1 and a.SchemeName like @SchemeName";
        #endregion
        #endregion
    }
}
