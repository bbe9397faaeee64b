/*
 * Wraps the ActivityModelSteps table with static SQL strings, each paired with a static method
 * that binds named parameters through cSqlHelper and runs under the given transaction. Writes go
 * through Add, Update, Delete and DeleteAllByActivityModelGuid. Reads return an IDataReader from
 * the Select methods, and each SelectList variant passes that reader to ConvertProvider with the
 * table name "ActivityModelSteps" to get an ArrayList. Next and previous steps are found through
 * the parent and child links in ActivityModelStepRel. The instance properties hold the nine step
 * columns of one row, apart from the static methods.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Raltafen.Quarofen.DAL;
namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// Sealed, with a public constructor used only to build a row holder; every query and write is
	/// static.
	/// </summary>
	public sealed class cActivityModelSteps
	{
		// ---------------------------------------------------------------------
		// Constructor
		// ---------------------------------------------------------------------
		public cActivityModelSteps()
		{
		} // constructor

		/// <summary>
		/// The insert, update, delete and select-all statements; the first four bind the
		/// parameters their methods pass by name.
		/// </summary>
		private static string SqlActivityModelStepsInsert = 
			@"INSERT INTO ActivityModelSteps(ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep) VALUES(@ActivityModelGuid,@ActivityModelStepId,@ActivityModelStepName,@ActionName,@ActivityModelStepDescription,@ActionTypeId,@DefaultActivationMessage,@IsActivationMessageImmutable,@IsRootStep)";

		/// <summary>
		/// Finds the row by the ActivityModelGuid and ActivityModelStepId pair and rewrites the
		/// other seven columns, so this statement cannot change the key pair itself. If no row has
		/// that pair, zero rows change and the SQL raises no error.
		/// </summary>
		private static string SqlActivityModelStepsUpdate = 
			@"UPDATE ActivityModelSteps SET ActivityModelStepName=@ActivityModelStepName,ActionName=@ActionName,ActivityModelStepDescription=@ActivityModelStepDescription,ActionTypeId=@ActionTypeId,DefaultActivationMessage=@DefaultActivationMessage,IsActivationMessageImmutable=@IsActivationMessageImmutable,IsRootStep=@IsRootStep WHERE ActivityModelGuid=@ActivityModelGuid AND ActivityModelStepId=@ActivityModelStepId";

		/// <summary>
		/// Removes the step row with the same key pair.
		/// </summary>
		private static string SqlActivityModelStepsDelete = 
			@"DELETE FROM ActivityModelSteps WHERE ActivityModelGuid=@ActivityModelGuid AND ActivityModelStepId=@ActivityModelStepId";

		/// <summary>
		/// Removes every step of the model in one statement; this statement does not touch rows in
		/// ActivityModelStepRel that refer to those steps.
		/// </summary>
		private static string SqlDeleteAllByActivityModelGuid = 
			@"DELETE FROM ActivityModelSteps WHERE ActivityModelGuid=@ActivityModelGuid";
		/// <summary>
		/// Has no WHERE clause, so it returns the steps of every model, using the same nine columns
		/// as the other selects.
		/// </summary>
		private static string SqlActivityModelStepsSelectAll =
              @"SELECT ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep FROM ActivityModelSteps";

		// ---------------------------------------------------------------------

		private System.Guid priActivityModelGuid = System.Guid.Empty;
		/// <summary>
		/// Guid.Empty until set. These properties mirror one row's columns, and setting them writes
		/// nothing to the database.
		/// </summary>
		public System.Guid ActivityModelGuid
		{
			get
			{
				return priActivityModelGuid;
			}
			set
			{
				priActivityModelGuid = value;
			}
		} // ActivityModelGuid

		// ---------------------------------------------------------------------


		private int priActivityModelStepId;
		public int ActivityModelStepId
		{
			get
			{
				return priActivityModelStepId;
			}
			set
			{
				priActivityModelStepId = value;
			}
		} // ActivityModelStepId
		// ---------------------------------------------------------------------

		private string priActivityModelStepName;
		public string ActivityModelStepName
		{
			get
			{
				return priActivityModelStepName;
			}
			set
			{
				priActivityModelStepName = value;
			}
		} // ActivityModelStepName
		// ---------------------------------------------------------------------

		private string priActionName;
		public string ActionName
		{
			get
			{
				return priActionName;
			}
			set
			{
				priActionName = value;
			}
		} // ActionName
		// ---------------------------------------------------------------------

		private string priActivityModelStepDescription;
		public string ActivityModelStepDescription
		{
			get
			{
				return priActivityModelStepDescription;
			}
			set
			{
				priActivityModelStepDescription = value;
			}
		} // ActivityModelStepDescription
		// ---------------------------------------------------------------------

		private Guid priActionTypeId;
		/// <summary>
		/// ActionTypeId is stored as a Guid, while ActionName is free text; the stop-step query
		/// keys on ActionName.
		/// </summary>
		public Guid ActionTypeId
		{
			get
			{
				return priActionTypeId;
			}
			set
			{
				priActionTypeId = value;
			}
		} // ActionTypeId
		// ---------------------------------------------------------------------

		private string priDefaultActivationMessage;
		public string DefaultActivationMessage
		{
			get
			{
				return priDefaultActivationMessage;
			}
			set
			{
				priDefaultActivationMessage = value;
			}
		} // DefaultActivationMessage
		// ---------------------------------------------------------------------

		private bool priIsActivationMessageImmutable;
		public bool IsActivationMessageImmutable
		{
			get
			{
				return priIsActivationMessageImmutable;
			}
			set
			{
				priIsActivationMessageImmutable = value;
			}
		} // IsActivationMessageImmutable
		// ---------------------------------------------------------------------

		private bool priIsRootStep;
		/// <summary>
		/// ActModelStepSelectFirstStep selects the rows where this column is 1.
		/// </summary>
		public bool IsRootStep
		{
			get
			{
				return priIsRootStep;
			}
			set
			{
				priIsRootStep = value;
			}
		} // IsRootStep
		/// <summary>
		/// Binds each of the nine arguments to the @ name of its placeholder in
		/// SqlActivityModelStepsInsert and runs the insert in the given transaction. If a
		/// placeholder is renamed, its parameter name here must change too, or that placeholder is
		/// left unbound and the insert fails.
		/// </summary>
		public static void Add(
			System.Guid activityModelGuid, 
			int activityModelStepId, 
			string activityModelStepName, 
			string actionName, 
			string activityModelStepDescription, 
			System.Guid actionTypeId, 
			string defaultActivationMessage, 
			bool isActivationMessageImmutable, 
			bool isRootStep, 
			System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepName", activityModelStepName),
										 cSqlHelper.NewSqlParameter("@ActionName", actionName),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepDescription", activityModelStepDescription),
										 cSqlHelper.NewSqlParameter("@ActionTypeId", actionTypeId),
										 cSqlHelper.NewSqlParameter("@DefaultActivationMessage", defaultActivationMessage),
										 cSqlHelper.NewSqlParameter("@IsActivationMessageImmutable", isActivationMessageImmutable),
										 cSqlHelper.NewSqlParameter("@IsRootStep", isRootStep)};
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, SqlActivityModelStepsInsert, paras);
		} // Add

		/// <summary>
		/// Takes the same nine values as Add: the first two select the row and the other seven
		/// overwrite its columns. The method returns nothing, so the caller cannot tell from it
		/// whether any row matched.
		/// </summary>
		public static void Update(
							System.Guid activityModelGuid, int activityModelStepId, string activityModelStepName, string actionName, string activityModelStepDescription, System.Guid actionTypeId, string defaultActivationMessage, bool isActivationMessageImmutable, bool isRootStep, System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepName", activityModelStepName),
										 cSqlHelper.NewSqlParameter("@ActionName", actionName),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepDescription", activityModelStepDescription),
										 cSqlHelper.NewSqlParameter("@ActionTypeId", actionTypeId),
										 cSqlHelper.NewSqlParameter("@DefaultActivationMessage", defaultActivationMessage),
										 cSqlHelper.NewSqlParameter("@IsActivationMessageImmutable", isActivationMessageImmutable),
										 cSqlHelper.NewSqlParameter("@IsRootStep", isRootStep)};
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, SqlActivityModelStepsUpdate, paras);
		} // Update

		/// <summary>
		/// Deletes the rows with that Guid and step id; links in ActivityModelStepRel are left as
		/// they are.
		/// </summary>
		public static void Delete(
			System.Guid activityModelGuid,
			int activityModelStepId, 
			System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId)};
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, SqlActivityModelStepsDelete, paras);
		} // Delete

		public static void DeleteAllByActivityModelGuid(System.Guid activityModelGuid, System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)};
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, SqlDeleteAllByActivityModelGuid, paras);
		} // DeleteAllByActivityModelGuid

		private static string ActModelStepSelectNextSteps =
			"SELECT ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep "
			+ "FROM ActivityModelSteps "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid "
			+ "AND ActivityModelStepId IN "
			+ "(SELECT ChildStepId FROM ActivityModelStepRel "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid "
			+ "AND ParentStepId=@ParentStepId)";

		/// <summary>
		/// Works the other way round from the next-steps query, collecting ParentStepId values
		/// where ChildStepId is the given step. With the link (M,1,3), SelectPrev(M,3) returns step
		/// 1, and a step with two parents yields two rows.
		/// </summary>
		private static string ActModelStepSelectPrevSteps =
			"SELECT ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep "
			+ "FROM ActivityModelSteps "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid "
			+ "AND ActivityModelStepId IN "
			+ "(SELECT ParentStepId FROM ActivityModelStepRel "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid "
			+ "AND ChildStepId=@ChildStepId)";

		/// <summary>
		/// Returns every row of the model flagged IsRootStep=1, so several rows come back if
		/// several steps are flagged.
		/// </summary>
		private static string ActModelStepSelectFirstStep =
			"SELECT ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep "
			+ "FROM ActivityModelSteps "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid "
			+ "AND IsRootStep=1";

		/// <summary>
		/// Identifies the stop step by the literal ActionName value 'StopStep' rather than by a
		/// flag, so changing a step's ActionName changes whether it is found.
		/// </summary>
		private static string ActModelStepSelectStopStep =
			"SELECT ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep "
			+ "FROM ActivityModelSteps "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid "
			+ "AND ActionName='StopStep'";

		/// <summary>
		/// Selects one step by the Guid and step id pair, the same pair that keys Update and
		/// Delete.
		/// </summary>
		private static string ActModelStepSelectStep =
			"SELECT ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep "
			+ "FROM ActivityModelSteps "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid "
			+ "AND ActivityModelStepId=@ActivityModelStepId";

		private static string ActModelStepSelectAllByModelGuid =
			"SELECT ActivityModelGuid,ActivityModelStepId,ActivityModelStepName,ActionName,ActivityModelStepDescription,ActionTypeId,DefaultActivationMessage,IsActivationMessageImmutable,IsRootStep "
			+ "FROM ActivityModelSteps "
			+ "WHERE ActivityModelGuid=@ActivityModelGuid";

		/// <summary>
		/// The returned reader is open and belongs to the caller, who should close it after
		/// reading.
		/// </summary>
		public static IDataReader Select(
			System.Guid activityModelGuid, 
			int activityModelStepId, 
			System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
										 cSqlHelper.NewSqlParameter("@ActivityModelStepId", activityModelStepId)};
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActModelStepSelectStep, paras);
		} // Select

		/// <summary>
		/// Runs Select and passes its reader to ConvertProvider.Convert with the table name
		/// "ActivityModelSteps", returning the ArrayList that Convert builds. The other SelectList
		/// methods follow this pattern with their own reader.
		/// </summary>
		public static ArrayList SelectList(
			System.Guid activityModelGuid, 
			int activityModelStepId, 
			System.Data.IDbTransaction transaction)
		{
			ConvertProvider provider = new ConvertProvider();
			return provider.Convert(Select(activityModelGuid, activityModelStepId, transaction),"ActivityModelSteps");
		} // SelectList

		/// <summary>
		/// Passes no parameters, matching SqlActivityModelStepsSelectAll, which has no
		/// placeholders.
		/// </summary>
		public static IDataReader SelectAll(IDbTransaction transaction)
		{
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, SqlActivityModelStepsSelectAll);
		} // SelectAll

		public static IDataReader SelectAllByModelGuid(System.Guid activityModelGuid, System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)};
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActModelStepSelectAllByModelGuid, paras);
		} // SelectAllByModelGuid

		/// <summary>
		/// Lists every step of one model, whereas SelectAll covers all models.
		/// </summary>
		public static ArrayList SelectAllListByModelGuid(
			System.Guid activityModelGuid, 
			System.Data.IDbTransaction transaction)
		{
			ConvertProvider provider = new ConvertProvider();
			return provider.Convert(SelectAllByModelGuid(activityModelGuid, transaction), "ActivityModelSteps");
		} // SelectAllListByModelGuid

		public static IDataReader SelectNext(
			System.Guid activityModelGuid, 
			int activityModelStepId, 
			System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
										 cSqlHelper.NewSqlParameter("@ParentStepId", activityModelStepId)};
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActModelStepSelectNextSteps, paras);
		} // SelectNext

		public static ArrayList SelectListNext(
			System.Guid activityModelGuid, 
			int activityModelStepId, 
			System.Data.IDbTransaction transaction)
		{
			ConvertProvider convertProvider = new ConvertProvider();
			return convertProvider.Convert(SelectNext(activityModelGuid, activityModelStepId, transaction), "ActivityModelSteps");
		} // SelectListNext

		public static IDataReader SelectPrev(
			System.Guid activityModelGuid, 
			int activityModelStepId, 
			System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid),
										 cSqlHelper.NewSqlParameter("@ChildStepId", activityModelStepId)};
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActModelStepSelectPrevSteps, paras);
		} // SelectPrev

		public static ArrayList SelectListPrev(
			System.Guid activityModelGuid, 
			int activityModelStepId, 
			System.Data.IDbTransaction transaction)
		{
			ConvertProvider convertProvider = new ConvertProvider();
			return convertProvider.Convert(SelectPrev(activityModelGuid, activityModelStepId, transaction), "ActivityModelSteps");
		} // SelectListPrev

		/// <summary>
		/// Reads the model's root steps; zero rows means no step of the model is flagged as root.
		/// </summary>
		public static IDataReader SelectFirst(
			System.Guid activityModelGuid,
			System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)};
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActModelStepSelectFirstStep, paras);
		} // SelectFirst

		public static ArrayList SelectListFirst(
			System.Guid activityModelGuid, 
			System.Data.IDbTransaction transaction)
		{
			ConvertProvider convertProvider = new ConvertProvider();
			return convertProvider.Convert(SelectFirst(activityModelGuid, transaction), "ActivityModelSteps");
		} // SelectListFirst

		/// <summary>
		/// Same shape as SelectFirst but filtered by ActionName; a model with no 'StopStep' action
		/// yields an empty reader.
		/// </summary>
		public static IDataReader SelectStop(
			System.Guid activityModelGuid, 
			System.Data.IDbTransaction transaction)
		{
            IDbDataParameter[] paras = {
										 cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)};
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActModelStepSelectStopStep, paras);
		} // SelectStop
		
		public static ArrayList SelectListStop(
			System.Guid activityModelGuid, 
			System.Data.IDbTransaction transaction)
		{
			ConvertProvider convertProvider = new ConvertProvider();
			return convertProvider.Convert(SelectStop(activityModelGuid, transaction), "ActivityModelSteps");
		} // SelectListStop
	} // class cActivityModelSteps
} // namespace Raltafen.Quarofen.WF.Engine
