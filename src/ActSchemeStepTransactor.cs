/*
 * Reads, inserts and deletes rows of the ActSchemeStepTransactor table, where each row assigns an
 * object to one model step of one activity scheme and is keyed by scheme GUID, model step id and a
 * per-step ID. Every query passes its values as named parameters and runs through cSqlHelper on
 * the caller's transaction, so each call joins whatever unit of work the caller has open. The
 * Select methods return open readers, and the SelectList methods hand those readers to
 * ConvertProvider to get an ArrayList of ActSchemeStepTransactor entities. Insert depends on the
 * ID DESC ordering of the by-step query to number new rows, and SelectListVisitor chains scheme,
 * model and step lookups across two transactions.
 */
namespace Raltafen.Quarofen.WF.Engine
{
	using Raltafen.Quarofen.DAL;
	using System;
	using System.Collections;
	using System.Data;

	/// <summary>
	/// ActSchemeStepTransactor 数据访问类
	/// </summary>
	public sealed class ActSchemeStepTransactor
	{
		#region 定义sql
		/// <summary>
		/// Matches on all three columns, scheme GUID, model step id and ID; used by Select and
		/// SelectList when an iD is given.
		/// </summary>
		private static string ActSchemeStepTransactorSelect		= "SELECT ActivitySchemeGuid, ActivityModelStepId, ID, ObjectType, ObjectID,ObjectName,IsReadOnly FROM ActSchemeStepTransactor WHERE ActivitySchemeGuid = @ActivitySchemeGuid AND ActivityModelStepId = @ActivityModelStepId AND ID = @ID";

		///<summary>
		///根据活动方案GUID和步骤ID获得ActSchemeStepTransactor明细
		///</summary>
		private static string ActSchemeStepTransactorSelectByUserId		= "SELECT ActivitySchemeGuid,ActivityModelStepId,ID,ObjectType,ObjectID,ObjectName,IsReadOnly FROM ActSchemeStepTransactor WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND ObjectType='User' AND ObjectID=@ObjectID";

		/// <summary>
		/// The ORDER BY ID DESC matters: Insert reads element 0 of this result as the highest
		/// existing ID, so another order would make it compute a wrong next ID.
		/// </summary>
		private static string ActSchemeStepTransactorSelectByModelStepId= "SELECT ActivitySchemeGuid, ActivityModelStepId, ID, ObjectType, ObjectID,ObjectName,IsReadOnly FROM ActSchemeStepTransactor WHERE ActivitySchemeGuid = @ActivitySchemeGuid AND ActivityModelStepId = @ActivityModelStepId ORDER BY ID DESC";

		///<summary>
		///根据活动方案和模型步骤删除ActSchemeStepTransactor
		///</summary>
		private static string ActSchemeStepTransactorDelete		= "DELETE FROM ActSchemeStepTransactor WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId AND ID=@ID";

		/// <summary>
		/// The ID column is filled by Insert's own calculation, not by the database.
		/// </summary>
		private static string ActSchemeStepTransactorInsert		= "INSERT INTO ActSchemeStepTransactor(ActivitySchemeGuid,ActivityModelStepId,ID,ObjectType,ObjectID,ObjectName,IsReadOnly) VALUES(@ActivitySchemeGuid,@ActivityModelStepId,@ID,@ObjectType,@ObjectID,@ObjectName,@IsReadOnly)";

		#endregion

		#region 定义字段
		private System.Guid priActivitySchemeGuid = Guid.Empty;
		private int priActivityModelStepId;
		private int priID;
		/// <summary>
		/// Free text; the by-user query only matches rows whose ObjectType is the literal 'User'.
		/// </summary>
		private string priObjectType;
		private string priObjectID;
		private string priObjectName;
		private bool priIsReadOnly;

		#endregion

		#region 构造函数
		/// <summary>
		/// Create new instance of ActSchemeStepTransactor
		/// </summary>
		public ActSchemeStepTransactor() 
		{
		}

		public System.Guid ActivitySchemeGuid
		{
             get { return priActivitySchemeGuid; }
             set { priActivitySchemeGuid = value; }
		}
		public int ActivityModelStepId
		{
             get { return priActivityModelStepId; }
             set { priActivityModelStepId = value; }
		}
		/// <summary>
		/// Unique only within one scheme and model step pair; Insert numbers it from 1 for each
		/// such pair.
		/// </summary>
		public int ID
		{
             get { return priID; }
             set { priID = value; }
		}
		public string ObjectType
		{
             get { return priObjectType; }
             set { priObjectType = value; }
		}
		public string ObjectID
		{
             get { return priObjectID; }
             set { priObjectID = value; }
		}
		public string ObjectName
		{
             get { return priObjectName; }
             set { priObjectName = value; }
		}
		public bool IsReadOnly
		{
             get { return priIsReadOnly; }
             set { priIsReadOnly = value; }
		}
		#endregion

		#region 方法

		#region Select,SelectSchemeStepTransactor

		/// <summary>
		/// 返回ActSchemeStepTransactor中的一条记录，ActSchemeStepTransactor表使用活动方案GUID、活动模型步骤ID和主键ID作为主键,Select操作:根据活动方案GUID、步骤模型IDs和ID、事务返回一个DataReader
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTIVITYSCHEME.ActivitySchemeId by CodeGenerate</param>
		/// <param name="activityModelStepId">generated from ACTIVITYMODELSTEPS.ActivityModelStepId by CodeGenerate</param>
		/// <param name="iD">Normal primary key field of ActSchemeStepTransactor</param>
		/// <param name="transaction">事务</param>
		/// <returns>返回一个DataReader。说明：对于多记录的情况，一般是先SelectCount再用本方法循环</returns>
		public static IDataReader Select(Guid activitySchemeGuid, int activityModelStepId, int iD, IDbTransaction transaction) 
		{
			// Set the delegate
			IDbTransaction DbTrans = transaction;
			
			// Execute the command
			int pCommandType = (int)CommandType.Text;
			string pCommandText = ActSchemeStepTransactorSelect;
			IDbDataParameter[] parms = new IDbDataParameter[]{
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId),
				cSqlHelper.NewSqlParameter("@ID",iD)
			};

			// The reader comes back open; the caller, or ConvertProvider in SelectList, is
			// responsible for reading and closing it.
			return cSqlHelper.ExecuteReader(DbTrans, (CommandType)pCommandType, pCommandText, parms);
		}
		/// <summary>
		///  返回ActSchemeStepTransactor中的一条记录，ActSchemeStepTransactor表使用活动方案GUID、活动模型步骤ID和主键ID作为主键,Select操作:根据活动方案GUID、步骤模型IDs和事务返回一个DataReader
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTIVITYSCHEME.ActivitySchemeId by CodeGenerate</param>
		/// <param name="activityModelStepId">generated from ACTIVITYMODELSTEPS.ActivityModelStepId by CodeGenerate</param>
		/// <param name="transaction">事务</param>
		/// <returns>返回一个DataReader。说明：对于多记录的情况，一般是先SelectCount再用本方法循环</returns>
		public static IDataReader Select(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction) 
		{
			// Set the delegate
			IDbTransaction DbTrans = transaction;
			
			// Execute the command
			int pCommandType = (int)CommandType.Text;
			// This text has no ID filter and sorts by ID descending, so it returns every row of
			// the step with the highest ID first.
			string pCommandText = ActSchemeStepTransactorSelectByModelStepId;
			IDbDataParameter[] parms = new IDbDataParameter[]{
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId)
			};

			return cSqlHelper.ExecuteReader(DbTrans, (CommandType)pCommandType, pCommandText, parms);
		}

		/// <summary>
		/// 根据活动方案GUID和步骤ID返回指派给固定用户的记录
		/// </summary>
		/// <param name="activitySchemeGuid">ACTIVITYSCHEME.ActivitySchemeId</param>
		/// <param name="activityModelStepId">ACTIVITYMODELSTEPS.ActivityModelStepId</param>
		/// <param name="objectID">ObjectType为User时候的User标识</param>
		/// <param name="transaction">事务</param>
		/// <returns>IDataReader</returns>
		public static IDataReader SelectByUserId(Guid activitySchemeGuid, int activityModelStepId, string objectID, IDbTransaction transaction) 
		{
			// Set the delegate
			IDbTransaction DbTrans = transaction;
			
			// Execute the command
			int pCommandType = (int)CommandType.Text;
			// The SQL fixes ObjectType to 'User', so a row of another object type with the same
			// ObjectID is not returned.
			string pCommandText = ActSchemeStepTransactorSelectByUserId;
			IDbDataParameter[] parms = new IDbDataParameter[]{
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId),
				cSqlHelper.NewSqlParameter("@ObjectID",objectID)
			};

			return cSqlHelper.ExecuteReader(DbTrans, (CommandType)pCommandType, pCommandText, parms);
		}

		#endregion

		#region SelectList,SelectListSchemeStepTransactor
		/// <summary>
		/// 根据活动方案GUID和步骤ID返回指派给固定用户的记录
		/// </summary>
		/// <param name="activitySchemeGuid">ACTIVITYSCHEME.ActivitySchemeId</param>
		/// <param name="activityModelStepId">ACTIVITYMODELSTEPS.ActivityModelStepId</param>
		/// <param name="objectID">ObjectType为User时候的User标识</param>
		/// <param name="transaction">事务</param>
		/// <returns>ArrayList集合中为ActSchemeStepTransactor实体</returns>
		public static ArrayList SelectListByUserId(Guid activitySchemeGuid, int activityModelStepId, string objectID, IDbTransaction transaction) 
		{
			ConvertProvider cp = new ConvertProvider();
			// Same query as SelectByUserId, converted into entities.
			return cp.Convert(SelectByUserId(activitySchemeGuid, activityModelStepId, objectID, transaction), "ActSchemeStepTransactor");
		}

		/// <summary>
		/// 根据活动方案GUID、模型步骤IDs和ID返回记录集合
		/// </summary>
		/// <param name="activitySchemeGuid">ACTIVITYSCHEME.ActivitySchemeId</param>
		/// <param name="activityModelStepId">ACTIVITYMODELSTEPS.ActivityModelStepId</param>
		/// <param name="iD">ActSchemeStepTransactor.ID</param>
		/// <param name="transaction">事务</param>
		/// <returns>ArrayList集合中为ActSchemeStepTransactor实体</returns>
		public static ArrayList SelectList(Guid activitySchemeGuid, int activityModelStepId, int iD, IDbTransaction transaction) 
		{
			ConvertProvider cp = new ConvertProvider();
			// With the full three-part key the list holds at most the rows with that exact ID.
			return cp.Convert(Select(activitySchemeGuid, activityModelStepId, iD, transaction), "ActSchemeStepTransactor");
		}

		/// <summary>
		/// 根据活动方案GUID、模型步骤IDs和ID返回记录集合
		/// </summary>
		/// <param name="activitySchemeGuid">ACTIVITYSCHEME.ActivitySchemeId</param>
		/// <param name="activityModelStepId">ACTIVITYMODELSTEPS.ActivityModelStepId</param>
		/// <param name="transaction">事务</param>
		/// <returns>ArrayList集合中为ActSchemeStepTransactor实体</returns>
		public static ArrayList SelectList(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction) 
		{
			ConvertProvider cp = new ConvertProvider();
			// Keeps the ID DESC order of the reader, which Insert relies on when it takes element
			// 0.
			return cp.Convert(Select(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeStepTransactor");
		}

		/// <summary>
		/// 根据活动方案GUID和串行的SchemeSteps表的Status字段获得（考虑并行、改派发送、加签情形）可视节点的机构和角色列表
		/// </summary>
		/// <param name="activitySchemeGuid"></param>
		/// <param name="TRANS_WFDB"></param>
		/// <param name="TRANS_BIZTALK"></param>
		/// <returns>返回ActSchemeStepTransactor集合</returns>
		public static ArrayList SelectListVisitor(Guid activitySchemeGuid, IDbTransaction TRANS_WFDB, IDbTransaction TRANS_BIZTALK)
		{
			// Only the first ActSchemeBasic row is used, to get the scheme's model GUID; an empty
			// result makes cs[0] throw ArgumentOutOfRangeException, so the scheme must exist.
			ArrayList cs = ActSchemeBasic.SelectList(activitySchemeGuid,TRANS_WFDB);
			Guid activityModelGuid = (cs[0] as ActSchemeBasic).ActivityModelGuid;
			// Model steps are read on TRANS_BIZTALK while the scheme tables use TRANS_WFDB, so
			// both transactions must be open and valid.
			ArrayList amss = cActivityModelSteps.SelectListFirst(activityModelGuid,TRANS_BIZTALK);
			// Only the first element of SelectListFirst's result is used; an empty list throws
			// here as above.
			int curModelStepId  = (amss[0] as cActivityModelSteps).ActivityModelStepId;
			// Returns every assignee of that one step for the scheme, highest ID first.
			return SelectList(activitySchemeGuid,curModelStepId,TRANS_WFDB);
		}

		#endregion

		#region Delete,DeleteSchemeStepTransactor

		/// <summary>
		/// DeleteActSchemeStepTransactor操作:根据活动方案GUID、步骤模型IDs和ID、事务删除表中一条记录
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTIVITYSCHEME.ActivitySchemeId by CodeGenerate</param>
		/// <param name="activityModelStepId">generated from ACTIVITYMODELSTEPS.ActivityModelStepId by CodeGenerate</param>
		/// <param name="iD">Normal primary key field of ActSchemeStepTransactor</param>
		/// <param name="transaction">事务</param>
		/// <returns>返回-1表示执行删除说明：Activity框架在删除方案（含有指派信息）时执行本操作</returns>
		public static int Delete(Guid activitySchemeGuid, int activityModelStepId, int iD, IDbTransaction transaction) 
		{
			// Set the delegate
			IDbTransaction DbTrans = transaction;
			
			// Execute the command
			int pCommandType = (int)CommandType.Text;
			string pCommandText = ActSchemeStepTransactorDelete;
			IDbDataParameter[] parms = new IDbDataParameter[]{
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId),
				cSqlHelper.NewSqlParameter("@ID",iD)
			};

			// The value from ExecuteNonQuery is passed straight back without being checked.
			return cSqlHelper.ExecuteNonQuery(DbTrans, (CommandType)pCommandType, pCommandText, parms);			
		}


		#endregion

		#region Insert,InsertSchemeStepTransactor

		/// <summary>
		/// 使用InsertActSchemeStepTransactor操作:根据活动方案GUID、步骤模型IDs、主键ID域、指派类型、指派的用户/角色/机构ID、指派的用户/角色/机构名称、是否只读和事务插入表一条记录
		/// </summary>
		/// <param name="activitySchemeGuid">generated from ACTIVITYSCHEME.ActivitySchemeId by CodeGenerate</param>
		/// <param name="activityModelStepId">generated from ACTIVITYMODELSTEPS.ActivityModelStepId by CodeGenerate</param>
		/// <param name="objectType">Normal field of ActSchemeStepTransactor</param>
		/// <param name="objectID">Normal field of ActSchemeStepTransactor</param>
		/// <param name="objectName">Normal field of ActSchemeStepTransactor</param>
		/// <param name="isReadOnly">Normal field of ActSchemeStepTransactor</param>
		/// <param name="transaction">事务</param>
		/// <returns>返回执行结果</returns>
		public static int Insert(Guid activitySchemeGuid, int activityModelStepId, string objectType, string objectID, string objectName, bool isReadOnly, IDbTransaction transaction) 
		{
			//本操作可以一次插入多条记录,先执行SelectList取得下一个主键ID
			ArrayList l = ActSchemeStepTransactor.SelectList(activitySchemeGuid,activityModelStepId,transaction);
			// Next ID is the current highest plus one: rows with IDs 3, 2, 1 come back as [3, 2,
			// 1], so the new row gets 4, and a step with no rows starts at 1. Gaps below the
			// maximum left by Delete are not reused, while deleting the top row lets its ID come
			// back. The lookup uses the same transaction as the insert, so rows inserted earlier
			// in that transaction are counted.
			int id = 0;
			if(l.Count == 0)
				id = 1;
			else
				id = (l[0] as ActSchemeStepTransactor).ID + 1;

			// Set the delegate
			IDbTransaction DbTrans = transaction;
			
			// Execute the command
			int pCommandType = (int)CommandType.Text;
			// The caller cannot choose the ID; Insert takes no id parameter and always uses the
			// computed one.
			string pCommandText = ActSchemeStepTransactorInsert;
			IDbDataParameter[] parms = new IDbDataParameter[]{
																 cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId),
				cSqlHelper.NewSqlParameter("@ID",id),
				cSqlHelper.NewSqlParameter("@ObjectType",objectType),
				cSqlHelper.NewSqlParameter("@ObjectID",objectID),
				cSqlHelper.NewSqlParameter("@ObjectName",objectName),
				cSqlHelper.NewSqlParameter("@IsReadOnly",isReadOnly)
			};

			// Returns the ExecuteNonQuery result unchanged.
			return cSqlHelper.ExecuteNonQuery(DbTrans, (CommandType)pCommandType, pCommandText, parms);
		}

		#endregion

		#endregion

	}
}
