/*
 * Holds one row of the ActivityConnector table, which links steps of an activity model, and reads
 * and writes such rows. The instance fields mirror the five columns. The static methods take the
 * caller's transaction, so their changes commit or roll back with the caller's other work; they
 * return ExecuteNonQuery counts or ArrayLists built by ConvertProvider. Rows are keyed by
 * ActivityModelGuid plus ActivityConnectorID, and every static method throws on an empty model
 * GUID before touching the database. GetMergeConnector and GetBranchConnector find connectors by
 * exact match on NextSteps or PreSteps.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
    /// <summary>
    /// 连接线视图对象
    /// </summary>
	public class ModelConnector
	{
		/// <summary>
		/// Filters on the full key, model GUID and connector ID, so it returns the rows of a single
		/// connector.
		/// </summary>
		private const string sqlSelect = "SELECT ActivityModelGuid, ActivityConnectorID, ConnectorType, PreSteps, "+
			"NextSteps FROM ActivityConnector WHERE ((ActivityModelGuid = @ActivityModelGuid) "+
			"AND (ActivityConnectorID = @ActivityConnectorID))";
		/// <summary>
		/// The key columns appear only in WHERE, so Update cannot change a connector's model or ID;
		/// doing that takes Delete followed by Add.
		/// </summary>
		private const string sqlUpdate = "UPDATE ActivityConnector SET PreSteps=@PreSteps, NextSteps=@NextSteps, "+
			"ConnectorType=@ConnectorType WHERE ((ActivityConnector.ActivityModelGuid = @ActivityModelGuid) "+
			"AND (ActivityConnector.ActivityConnectorID = @ActivityConnectorID))";
		/// <summary>
		/// Deletes by the full key, so other connectors of the same model stay.
		/// </summary>
		private const string sqlDelete = "DELETE FROM ActivityConnector Where ActivityModelGuid=@ActivityModelGuid And "+
			"ActivityConnectorID = @ActivityConnectorID";
		/// <summary>
		/// Writes all five columns, so PreSteps and NextSteps are stored exactly as the object
		/// holds them.
		/// </summary>
		private const string sqlInsert = "INSERT INTO ActivityConnector (ActivityModelGuid, ActivityConnectorID, ConnectorType"+
			", PreSteps, NextSteps) VALUES (@ActivityModelGuid, @ActivityConnectorID, @ConnectorType, @PreSteps, @NextSteps)";

        //得到合并线
        private const string sqlGetMergeConnector = "SELECT ActivityModelGuid, ActivityConnectorID, ConnectorType, PreSteps, "+
                                                        "NextSteps FROM ActivityConnector WHERE ((ActivityModelGuid = @ActivityModelGuid) " +
                                                        "AND (NextSteps = @NextSteps))";
        //得到分支线
        private const string sqlGetBranchConnector = "SELECT ActivityModelGuid, ActivityConnectorID, ConnectorType, PreSteps, " +
                                                        "NextSteps FROM ActivityConnector WHERE ((ActivityModelGuid = @ActivityModelGuid) " +
                                                        "AND (PreSteps = @PreSteps))";

        /// <summary>
        /// 对象的ModelGuid
        /// </summary>
		private Guid guid_ModelGuid;
        /// <summary>
        /// 连接线序号
        /// </summary>
		private int i_ActivityConnectorID;
        /// <summary>
        /// 对象的类型
        /// </summary>
		private int i_ConnectorType;
        /// <summary>
        /// 前面步骤
        /// </summary>
		private string s_PreSteps;
        /// <summary>
        /// 后续步骤
        /// </summary>
		private string s_NextSteps;

        /// <summary>
        /// 无参数的构造方法
        /// </summary>
		public ModelConnector()
		{
		}
        /// <summary>
        /// 完全参数的构造方法
        /// </summary>
		public ModelConnector(Guid pModelGuid, int pConnectorId, int pConnectorType, string pPreSteps, string pNextSteps)
		{
			// Fills every field directly with no checks; validation happens only in the static
			// methods.
			guid_ModelGuid = pModelGuid;
			i_ActivityConnectorID = pConnectorId;
			i_ConnectorType = pConnectorType;
			s_PreSteps = pPreSteps;
			s_NextSteps = pNextSteps;
		}
        /// <summary>
        /// 获取或者设置对象的ModelGuid
        /// </summary>
		public Guid ActivityModelGuid
		{
			get
			{
				return guid_ModelGuid;
			}
			set
			{
				guid_ModelGuid = value;
			}
		}
        /// <summary>
        /// 获取或者设置连接线序号
        /// </summary>
		public int ActivityConnectorID
		{
			get
			{
				return i_ActivityConnectorID;
			}
			set
			{
				i_ActivityConnectorID = value;
			}
		}
        /// <summary>
        /// 获取或者设置对象的类型
        /// </summary>
		public int ConnectorType
		{
			get
			{
				return i_ConnectorType;
			}
			set
			{
				i_ConnectorType = value;
			}
		}
        /// <summary>
        /// 获取或者设置前面步骤信息
        /// </summary>
		public string PreSteps
		{
			get
			{
				return s_PreSteps;
			}
			set
			{
				s_PreSteps = value;
			}
		}
        /// <summary>
        /// 获取或者设置后续步骤信息
        /// </summary>
		public string NextSteps
		{
			get
			{
				return s_NextSteps;
			}
			set
			{
				s_NextSteps = value;
			}
		}
		#region 内嵌函数
        /// <summary>
        /// 添加
        /// </summary>
		public static int Add(ModelConnector pModelConnector, IDbTransaction transaction)
		{
			// -1 is only a starting value: the method either throws or replaces it with the
			// ExecuteNonQuery result.
			int result = - 1;
			// A null connector or an empty model GUID throws before any parameter is built; the
			// connector ID and step strings are not checked.
			if(pModelConnector == null)
				throw new Exception("the instance is null");
			if(pModelConnector.ActivityModelGuid.Equals(Guid.Empty))
				throw new Exception("guid is null");
			// Parameter names match the placeholders in sqlInsert; Update binds the same five.
			IDbDataParameter[] parameters = 
				{
					cSqlHelper.NewSqlParameter("@ActivityModelGuid",pModelConnector.ActivityModelGuid),
					cSqlHelper.NewSqlParameter("@ActivityConnectorID",pModelConnector.ActivityConnectorID),
					cSqlHelper.NewSqlParameter("@ConnectorType",pModelConnector.ConnectorType),
					cSqlHelper.NewSqlParameter("@PreSteps",pModelConnector.PreSteps),
					cSqlHelper.NewSqlParameter("@NextSteps",pModelConnector.NextSteps)
				};
			// Runs on the caller's transaction, which the caller must commit or roll back.
			result =cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, sqlInsert, parameters);
		
			return result;
		}
        /// <summary>
        /// 更新
        /// </summary>
		public static int Update(ModelConnector pModelConnector, IDbTransaction transaction)
		{
			// Same guards as Add: a null connector or empty GUID throws before the database is
			// reached.
			int result =- 1;
			if(pModelConnector == null)
				throw new Exception("the instance is null");
			if(pModelConnector.ActivityModelGuid.Equals(Guid.Empty))
				throw new Exception("guid is null");
			IDbDataParameter[] parameters = new IDbDataParameter[]
											 {
                                                    cSqlHelper.NewSqlParameter("@ActivityModelGuid",pModelConnector.ActivityModelGuid),
													cSqlHelper.NewSqlParameter("@ActivityConnectorID",pModelConnector.ActivityConnectorID),
													cSqlHelper.NewSqlParameter("@ConnectorType",pModelConnector.ConnectorType),
													cSqlHelper.NewSqlParameter("@PreSteps",pModelConnector.PreSteps),
													cSqlHelper.NewSqlParameter("@NextSteps",pModelConnector.NextSteps)

												 };
			// If no row has that key, the UPDATE changes nothing and does not insert a row.
			result =cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, sqlUpdate, parameters);
			return result;

		}
        /// <summary>
        /// 删除
        /// </summary>
		public static int Delete(Guid pModelGuid,int pConnectorId , IDbTransaction transaction)
		{
			int result=-1;
			// Only the model GUID is checked; any connector ID is passed through as given.
			if(pModelGuid.Equals(Guid.Empty))
				throw new Exception("guid is null");
			IDbDataParameter[] parameters = new IDbDataParameter[]
											 {
												cSqlHelper.NewSqlParameter("@ActivityModelGuid",pModelGuid),
												cSqlHelper.NewSqlParameter("@ActivityConnectorID",pConnectorId)
                                                 
											 };
			result =cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, sqlDelete, parameters);
			return result;
		}

        /// <summary>
        /// 按照Guid和序列号生成该对象
        /// </summary>
		public static ArrayList Select(Guid pModelGuid,int pConnectorId, IDbTransaction transaction)
		{
			if(pModelGuid.Equals(Guid.Empty))
				throw new Exception("guid is null");
			IDbDataParameter[] parameters = new IDbDataParameter[]
											 {
												cSqlHelper.NewSqlParameter("@ActivityModelGuid",pModelGuid),
												cSqlHelper.NewSqlParameter("@ActivityConnectorID",pConnectorId)
												
											 };
			// The reader goes to ConvertProvider with the table name "ActivityConnector", and the
			// resulting ArrayList is returned as is.
			ConvertProvider converter = new ConvertProvider();
			return converter.Convert(cSqlHelper.ExecuteReader(transaction, CommandType.Text, sqlSelect, parameters),"ActivityConnector");
			
		}

        /// <summary>
        /// 得到合并连线
        /// </summary>
        public static ArrayList GetMergeConnector(Guid pModelGuid, string pNextStepID , IDbTransaction transaction)
        {
            // Same empty-GUID guard as the other methods.
            if (pModelGuid.Equals(Guid.Empty))
                throw new Exception("guid is null");
            // NextSteps is matched by whole-string equality: with pNextStepID "5", a row holding
            // "5" is found, but one holding "5,6" is not.
            IDbDataParameter[] parameters = new IDbDataParameter[]
											 {
												cSqlHelper.NewSqlParameter("@ActivityModelGuid",pModelGuid),
												cSqlHelper.NewSqlParameter("@NextSteps",pNextStepID)
												
											 };
            ConvertProvider converter = new ConvertProvider();
            // Uses ConvertProvider the same way as Select, so the result holds the same kind of
            // items.
            return converter.Convert(cSqlHelper.ExecuteReader(transaction, CommandType.Text, sqlGetMergeConnector, parameters), "ActivityConnector");
        }

        /// <summary>
        /// 得到分支线
        /// </summary>
        public static ArrayList GetBranchConnector(Guid pModelGuid, string pPrevStepID, IDbTransaction transaction)
        {
            // Like GetMergeConnector, but matches connectors whose PreSteps equals pPrevStepID.
            if (pModelGuid.Equals(Guid.Empty))
                throw new Exception("guid is null");
            // PreSteps is compared as a whole string, so the step ID must be written exactly as
            // stored.
            IDbDataParameter[] parameters = new IDbDataParameter[]
											 {
												cSqlHelper.NewSqlParameter("@ActivityModelGuid",pModelGuid),
												cSqlHelper.NewSqlParameter("@PreSteps",pPrevStepID)
												
											 };
            ConvertProvider converter = new ConvertProvider();
            return converter.Convert(cSqlHelper.ExecuteReader(transaction, CommandType.Text, sqlGetBranchConnector, parameters), "ActivityConnector");
        }
		#endregion
	}


}
