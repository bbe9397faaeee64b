/*
 * Holds one extended parameter of a single step in an activity scheme, with one field per column
 * of the ActSchemeStepCHdlParam table, and queries that table. Both query methods filter on the
 * scheme guid and step id; SelectByEventType also matches the event type. Each reader method runs
 * a text command through cSqlHelper.ExecuteReader on the caller's transaction, and each List
 * method hands that reader to ConvertProvider.Convert with the name "ActSchemeStepCHdlParam". No
 * state is kept between calls.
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
	/// 活动模型单个节点特性扩展参数信息 
	/// </summary>
	public class ActSchemeStepCHdlParam
	{
		#region Privates Fields
		private int priActivityModelStepId;
		/// <summary>
		/// The string fields start as string.Empty and the Guid as Guid.Empty, so a new instance
		/// holds no null strings until a setter is given one.
		/// </summary>
		private Guid priActivitySchemeGuid = System.Guid.Empty;
		private string priEventType = string.Empty;
		private string priKeyName = string.Empty;
		private string priValueType = string.Empty;
		private string priValueExp = string.Empty;

		#endregion

		#region Constructors and Destructors
		public ActSchemeStepCHdlParam(){}

		#endregion
		
		#region Public Properties
		/// <summary>
		/// The properties read and write their fields directly, with no checks.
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
		public string EventType
		{
			get { return priEventType; }
			set { priEventType = value; }
		}
		public string KeyName
		{
			get { return priKeyName; }
			set { priKeyName = value; }
		}
		public string ValueType
		{
			get { return priValueType; }
			set { priValueType = value; }
		}
		public string ValueExp
		{
			get { return priValueExp; }
			set { priValueExp = value; }
		}

		#endregion

		#region 方法

		#region 按照完全主键查询
		/// <summary>
		/// 根据给定事件名称查询对应的制定参数
		/// </summary>
		/// <param name="eventType"></param>
		/// <returns></returns>
		public static IDataReader SelectByEventType(Guid activitySchemeGuid, int activityModelStepId, string eventType, IDbTransaction transaction)
		{
			// The caller's transaction is used as it is; this method never commits or rolls it
			// back.
			IDbTransaction transaction_local = transaction;
			CommandType commandType = CommandType.Text;
			string commandText = ActSchemeStepCHdlParamSelectByEventType;
            // Three parameters, one for each placeholder in
            // ActSchemeStepCHdlParamSelectByEventType; eventType is sent as a parameter value, not
            // joined into the SQL text.
            IDbDataParameter[] commandParameters = new IDbDataParameter[3];
			commandParameters[0] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);
			commandParameters[1] = cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId);
			commandParameters[2] = cSqlHelper.NewSqlParameter("@EventType", eventType);

            return cSqlHelper.ExecuteReader(transaction_local, commandType, commandText, commandParameters);
		}

		/// <summary>
		/// 根据给定事件名称查询对应的制定参数,从数据reader转化为源数据ArrayList
		/// </summary>
		/// <param name="eventType"></param>
		/// <returns></returns>
		public static ArrayList SelectListByEventType(Guid activitySchemeGuid, int activityModelStepId, string eventType, IDbTransaction transaction)
		{
            ConvertProvider converter = new ConvertProvider();
            // The reader from SelectByEventType is converted at once into an ArrayList of rows for
            // that scheme, step and event type.
            return converter.Convert(SelectByEventType(activitySchemeGuid, activityModelStepId, eventType, transaction), "ActSchemeStepCHdlParam");
        }

		/// <summary>
		/// 根据给定业务全局ID查询所有特性描述
		/// </summary>
		/// <returns>返回全部信息实体</returns>
		public static IDataReader SelectAll(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
		{
			IDbTransaction transaction_local = transaction;
			CommandType commandType = CommandType.Text;
			string commandText = ActSchemeStepCHdlParamSelectAll;
		    IDbDataParameter[] commandParameters = new IDbDataParameter[2];
			// The step id is added before the guid here, the reverse of SelectByEventType; the SQL
			// text refers to both by name.
			commandParameters[0] = cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId);
			commandParameters[1] = cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid);

            return cSqlHelper.ExecuteReader(transaction_local, commandType, commandText, commandParameters);
		}

		/// <summary>
		/// 根据给定业务全局ID查询所有特性描述,从数据reader转化为源数据ArrayList
		/// </summary>
		/// <returns>返回名称集合</returns>
		public static ArrayList SelectAllList(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
		{
            ConvertProvider converter = new ConvertProvider();
            // SelectAll runs first and its reader goes straight into Convert.
            return converter.Convert(SelectAll(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeStepCHdlParam");
		}

        #endregion

        #endregion

        #region SQL
        private static string ActSchemeStepCHdlParamSelectAll = "SELECT ActivitySchemeGuid,ActivityModelStepId,EventType,KeyName,ValueType,ValueExp FROM ActSchemeStepCHdlParam WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
        private static string ActSchemeStepCHdlParamSelectByEventType = "SELECT ActivitySchemeGuid,ActivityModelStepId,EventType,KeyName,ValueType,ValueExp FROM ActSchemeStepCHdlParam WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND EventType=@EventType";

        #endregion

    }
}
