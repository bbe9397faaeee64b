/*
 * Describes one step of an activity scheme as a property bag with one field per column of the
 * ActSchemeStep table, and runs static queries over that table. Each query method builds a text
 * command with named parameters, runs it through cSqlHelper.ExecuteReader on the caller's
 * transaction and returns the reader. Each matching List method passes that reader to
 * ConvertProvider.Convert with the type name "ActSchemeStep" and returns the resulting ArrayList.
 * The class keeps no state between calls, and the caller's transaction decides what data the
 * queries see and when it is committed.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine 
{
	/// <summary>
	/// 活动模型标题
	/// </summary>
	public class ActSchemeStep
	{
		#region Privates Fields
        /// <summary>
        /// Together with priActivityModelStepId, this is the pair that Select filters on; SelectAll
        /// and SelectAllAction filter on this value alone.
        /// </summary>
        private Guid priActivitySchemeGuid;
        private int priActivityModelStepId;
        private string priTaskFormID;
        private string priTaskFormName;
        /// <summary>
        /// Held as an unparsed string, like the form id and form name; nothing in this class reads
        /// its contents.
        /// </summary>
        private string priTaskFormACL;
        /// <summary>
        /// The time limit and its unit are kept as two separate strings, for example a time of "3"
        /// with the unit in priAllowTimeUnit; nothing here turns them into a number or a duration.
        /// </summary>
        private string priAllowTime;
        private string priAllowTimeUnit;
        private string priTaskAutoHandler;
        /// <summary>
        /// A bool in the class, while the SelectAllAction query picks rows whose IsLocalInvoke
        /// column is NULL.
        /// </summary>
        private bool priIsLocalInvoke;
        private string priNodePlatformID;
        private string priNodePlatformName;
        /// <summary>
        /// A Guid, unlike the string-typed form and platform ids next to it.
        /// </summary>
        private Guid priInvokeHandler;
        private string priInvokeName;
        private bool priHasLocalHandle;
        private bool priHasExtendProp;
        private string priStepMonitor;
        private bool priHasCustomHandle;
        private bool priHasExternalActivity;
		#endregion

		#region	constructed methods
        /// <summary>
        /// Leaves every field at its language default: Guid.Empty for the scheme guid and invoke
        /// handler, 0 for the step id, null for the strings and false for the flags.
        /// </summary>
        public ActSchemeStep()
		{}

		#endregion

		#region Public Properties
        /// <summary>
        /// Each property reads and writes its field directly with no checks, so null strings and
        /// Guid.Empty are stored as given.
        /// </summary>
        public Guid ActivitySchemeGuid
        {
            get { return priActivitySchemeGuid; }
            set { priActivitySchemeGuid = value; }
        }
        public int ActivityModelStepId
        {
            get { return priActivityModelStepId; }
            set { priActivityModelStepId = value; }
        }
        public string TaskFormID
        {
            get { return priTaskFormID; }
            set { priTaskFormID = value; }
        }
        public string TaskFormName
        {
            get { return priTaskFormName; }
            set { priTaskFormName = value; }
        }
        public string AllowTime
        {
            get { return priAllowTime; }
            set { priAllowTime = value; }
        }
        public string AllowTimeUnit
        {
            get { return priAllowTimeUnit; }
            set { priAllowTimeUnit = value; }
        }
        public string TaskFormACL
        {
            get { return priTaskFormACL; }
            set { priTaskFormACL = value; }
        }
        public string TaskAutoHandler
        {
            get { return priTaskAutoHandler; }
            set { priTaskAutoHandler = value; }
        }
        public bool IsLocalInvoke
        {
            get { return priIsLocalInvoke; }
            set { priIsLocalInvoke = value; }
        }
        public string NodePlatformID
        {
            get { return priNodePlatformID; }
            set { priNodePlatformID = value; }
        }
        public string NodePlatformName 
        {
            get { return priNodePlatformName; }
            set { priNodePlatformName = value; }
        }
        public Guid InvokeHandler 
        {
            get { return priInvokeHandler; }
            set { priInvokeHandler = value; }
        }
        public string InvokeName 
        {
            get { return priInvokeName; }
            set { priInvokeName = value; }
        }
        public bool HasLocalHandle 
        {
            get { return priHasLocalHandle; }
            set { priHasLocalHandle = value; }
        }
        public bool HasExtendProp 
        {
            get { return priHasExtendProp; }
            set { priHasExtendProp = value; }
        }
        public string StepMonitor 
        {
            get { return priStepMonitor; }
            set { priStepMonitor = value; }
        }
        public bool HasCustomHandle 
        {
            get { return priHasCustomHandle; }
            set { priHasCustomHandle = value; }
        }
        public bool HasExternalActivity 
        {
            get { return priHasExternalActivity; }
            set { priHasExternalActivity = value; }
        }
		#endregion

        #region 方法

        #region 按照完全主键查询
        /// <summary>
        /// 根据给定的ActivityScheme活动实例ID和活动节点ID查询所有方案描述
        /// </summary>
        /// <returns>返回所有信息实体集合:activitySchemeGuid,activityModelStepId,taskFormID,taskFormName,taskFormACL,allowTime,allowTimeUnit,taskAutoHandler,isLocalInvoke,nodePlatformID,nodePlatformName,invokeHandler,invokeName,hasLocalHandle,hasExtendProp,stepMonitor,hasCustomHandle,hasExternalActivity</returns>
        public static IDataReader Select(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            // The transaction is passed through unchanged; the command runs inside whatever
            // transaction the caller opened, and this method neither commits nor rolls back.
            IDbTransaction transaction_local = transaction;
            CommandType commandType = CommandType.Text;
            string commandText = ActSchemeStepSelect;
            // Two parameters, named to match @ActivitySchemeGuid and @ActivityModelStepId in
            // ActSchemeStepSelect; the values travel as parameters and are never pasted into the
            // SQL text.
            IDbDataParameter[] commandParameters = new IDbDataParameter[2];
            commandParameters[0] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);
            commandParameters[1] = cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId);

            // The reader is returned unread; SelectList consumes it at once, and a caller using
            // Select directly has to read it itself.
            return cSqlHelper.ExecuteReader(transaction_local, commandType, commandText, commandParameters);
        }

        /// <summary>
        /// 根据给定的ActivityScheme活动实例ID和活动节点ID查询所有方案描述,从数据reader转化为源数据ArrayList
        /// </summary>
        /// <returns>返回所有信息实体集合:activitySchemeGuid,activityModelStepId,taskFormID,taskFormName,taskFormACL,allowTime,allowTimeUnit,taskAutoHandler,isLocalInvoke,nodePlatformID,nodePlatformName,invokeHandler,invokeName,hasLocalHandle,hasExtendProp,stepMonitor,hasCustomHandle,hasExternalActivity</returns>
        public static ArrayList SelectList(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
        {
            // A new converter is created on each call; the name "ActSchemeStep" passed to Convert
            // names the type the rows are turned into.
            ConvertProvider converter = new ConvertProvider();
            // Select runs first and its reader goes straight into Convert, so the list carries the
            // same filter on both the scheme guid and the step id.
            return converter.Convert(Select(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeStep");
        }
        #endregion

        #region 查询所有实例节点
        /// <summary>
        /// 根据给定的ActivityScheme方案ID查询所有节点实例描述
        /// </summary>
        /// <returns>返回活动实例集合:ActivitySchemeGuid,ActivityModelStepId ,TaskFormID ,TaskFormName ,AllowTime ,AllowTimeUnit ,TaskAutoHandler ,IsLocalInvoke ,NodePlatformID ,NodePlatformName ,InvokeHandler ,InvokeName ,HasLocalHandle ,HasExtendProp ,StepMonitor ,HasCustomHandle,HasExternalActivity</returns>
        public static IDataReader SelectAll(Guid activitySchemeGuid, IDbTransaction transaction)
        {
            IDbTransaction transaction_local = transaction;
            CommandType commandType = CommandType.Text;
            // ActSchemeStepSelectAllSteps filters on the scheme guid alone, so every step row of
            // the scheme comes back.
            string commandText = ActSchemeStepSelectAllSteps;
            IDbDataParameter[] commandParameters = new IDbDataParameter[1];
            commandParameters[0] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);

            return cSqlHelper.ExecuteReader(transaction_local, commandType, commandText, commandParameters);
        }

        /// <summary>
        /// 查询所有支持修改的外部业务节点
        /// </summary>
        public static IDataReader SelectAllAction(Guid activitySchemeGuid, IDbTransaction transaction)
        {
            IDbTransaction transaction_local = transaction;
            CommandType commandType = CommandType.Text;
            // ActSchemeStepSelectAllActionSteps adds IsLocalInvoke IS NULL to the scheme filter,
            // so rows whose IsLocalInvoke holds a value, true or false, are left out.
            string commandText = ActSchemeStepSelectAllActionSteps;
            IDbDataParameter[] commandParameters = new IDbDataParameter[1];
            commandParameters[0] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);

            return cSqlHelper.ExecuteReader(transaction_local, commandType, commandText, commandParameters);
        }

        /// <summary>
        /// 根据给定的ActivityScheme活动实例ID查询所有方案描述
        /// </summary>
        /// <returns>返回所有信息实体集合:ActivitySchemeGuid,ActivityModelStepId ,TaskFormID ,TaskFormName ,AllowTime ,AllowTimeUnit ,TaskAutoHandler ,IsLocalInvoke ,NodePlatformID ,NodePlatformName ,InvokeHandler ,InvokeName ,HasLocalHandle ,HasExtendProp ,StepMonitor ,HasCustomHandle,HasExternalActivity</returns>
        public static ArrayList SelectAllList(Guid activitySchemeGuid, IDbTransaction transaction)
        {
            ConvertProvider converter = new ConvertProvider();
            // Same pattern as SelectList, over every step of the scheme.
            return converter.Convert(SelectAll(activitySchemeGuid, transaction), "ActSchemeStep");
        }
        /// <summary>
        /// 查询所有支持修改的外部业务节点
        /// </summary>
        public static ArrayList SelectAllActionList(Guid activitySchemeGuid, IDbTransaction transaction)
        {
            ConvertProvider converter = new ConvertProvider();
            // Same pattern again, over only the rows whose IsLocalInvoke is NULL.
            return converter.Convert(SelectAllAction(activitySchemeGuid, transaction), "ActSchemeStep");
        }
        #endregion

        #endregion

        #region SQL
        /// <summary>
        /// All three queries list the same eighteen columns in the same order, one per field of
        /// this class, and differ only in their WHERE clause; this one needs both the scheme guid
        /// and the step id.
        /// </summary>
        private static string ActSchemeStepSelect = "SELECT ActivitySchemeGuid,ActivityModelStepId ,TaskFormID ,TaskFormName ,TaskFormACL ,AllowTime ,AllowTimeUnit ,TaskAutoHandler ,IsLocalInvoke ,NodePlatformID ,NodePlatformName ,InvokeHandler ,InvokeName ,HasLocalHandle ,HasExtendProp ,StepMonitor ,HasCustomHandle,HasExternalActivity FROM ActSchemeStep WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
        /// <summary>
        /// Drops the step id condition, so it returns every step of one scheme.
        /// </summary>
        private static string ActSchemeStepSelectAllSteps = "SELECT ActivitySchemeGuid,ActivityModelStepId ,TaskFormID ,TaskFormName ,TaskFormACL ,AllowTime ,AllowTimeUnit ,TaskAutoHandler ,IsLocalInvoke ,NodePlatformID ,NodePlatformName ,InvokeHandler ,InvokeName ,HasLocalHandle ,HasExtendProp ,StepMonitor ,HasCustomHandle,HasExternalActivity FROM ActSchemeStep WHERE ActivitySchemeGuid=@ActivitySchemeGuid";
        /// <summary>
        /// Keeps the scheme condition and adds IsLocalInvoke IS NULL.
        /// </summary>
        private static string ActSchemeStepSelectAllActionSteps = "SELECT ActivitySchemeGuid,ActivityModelStepId,TaskFormID,TaskFormName,TaskFormACL,AllowTime,AllowTimeUnit,TaskAutoHandler,IsLocalInvoke,NodePlatformID,NodePlatformName,InvokeHandler,InvokeName,HasLocalHandle,HasExtendProp,StepMonitor,HasCustomHandle,HasExternalActivity FROM ActSchemeStep WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND IsLocalInvoke IS NULL";

        #endregion

    }
}
