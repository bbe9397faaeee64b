/*
 * Maps one row of the ActInstanceTaskBatch table, which links an activity instance and a task
 * batch to a model step and records when the row was created and completed. The instance
 * properties only hold values. All database work goes through static methods that bind parameters
 * to fixed SQL strings and run them with cSqlHelper on a transaction the caller passes in, so they
 * join the caller's unit of work. Update, Delete and Select find a row by ActivityInstanceID plus
 * ActivityTaskBatchID, while DeleteAll clears every batch of one instance.
 */
using System;
using System.Data;
using System.Collections;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	// 实例活动批次表
	public class ActInstanceTaskBatch
	{
		#region 属性
		/// <summary>
		/// Backing fields for the properties below; the instance and batch IDs together are the key
		/// that the static methods use to find a row.
		/// </summary>
		private int priActivityInstanceID;
		private int priActivityTaskBatchID;
		private int priActivityModelStepId;
		private DateTime priCreatedDateTime;
		private DateTime priCompleteDateTime;
		#endregion

		#region Constructor
		public ActInstanceTaskBatch()
		{
		}
		#endregion

		#region Public Properties
		public int ActivityInstanceID
		{
			get
			{
				return priActivityInstanceID;
			}
			set
			{
				priActivityInstanceID = value;
			}
		}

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
		}

		public int ActivityTaskBatchID
		{
			get
			{
				return priActivityTaskBatchID;
			}
			set
			{
				priActivityTaskBatchID = value;
			}
		}

		public DateTime CreatedDateTime
		{
			get
			{
				return priCreatedDateTime;
			}
			set
			{
				priCreatedDateTime = value;
			}
		}

		public DateTime CompleteDateTime
		{
			get
			{
				return priCompleteDateTime;
			}
			set
			{
				priCompleteDateTime = value;
			}
		}
		#endregion

		#region Public Static Methods

		#region Add
        /// <summary>
        /// The column list and the parameter names must stay in step with the five NewSqlParameter
        /// calls in Add.
        /// </summary>
        private static string ActInstanceTaskBatchInsert = "INSERT INTO ActInstanceTaskBatch(ActivityInstanceID,ActivityTaskBatchID,ActivityModelStepId,CreatedDateTime,CompleteDateTime) VALUES (@ActivityInstanceID,@ActivityTaskBatchID,@ActivityModelStepId,@CreatedDateTime,@CompleteDateTime)";

		/// <summary>
		/// Inserts one row inside the caller's transaction; no check for an existing row with the
		/// same instance and batch pair is made first.
		/// </summary>
		public static void Add(int activityInstanceID, int activityTaskBatchID, int activityModelStepId, DateTime createdDateTime, DateTime completeDateTime, IDbTransaction transaction)
		{
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActInstanceTaskBatchInsert,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId),
				cSqlHelper.NewSqlParameter("@CreatedDateTime",createdDateTime),
				cSqlHelper.NewSqlParameter("@CompleteDateTime",completeDateTime));
		}
		#endregion

		#region Update
        /// <summary>
        /// Only CompleteDateTime is written; the row is found by instance and batch ID.
        /// </summary>
        private static string ActInstanceTaskBatchUpdate = "UPDATE ActInstanceTaskBatch SET CompleteDateTime=@CompleteDateTime WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";

		/// <summary>
		/// All five values are bound, but the statement uses only three, so the step id and
		/// creation time passed here leave the row unchanged; e.g. calling it for instance 7, batch
		/// 2 with a new completeDateTime changes only that row's completion time.
		/// </summary>
		public static void Update(int activityInstanceID, int activityTaskBatchID, int activityModelStepId, DateTime createdDateTime, DateTime completeDateTime, IDbTransaction transaction)
		{
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActInstanceTaskBatchUpdate,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID",activityTaskBatchID),
				cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId),
				cSqlHelper.NewSqlParameter("@CreatedDateTime",createdDateTime),
				cSqlHelper.NewSqlParameter("@CompleteDateTime",completeDateTime));
		}
		#endregion

		#region Delete
        private static string ActInstanceTaskBatchDelete = "DELETE FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";

        /// <summary>
        /// Removes the one row that matches both IDs; if no row matches, the statement affects
        /// nothing.
        /// </summary>
        public static void Delete(int activityInstanceID, int activityTaskBatchID, IDbTransaction transaction)
        {
            cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text,
                ActInstanceTaskBatchDelete,
                cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID),
                cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID));
        }
        
        /// <summary>
        /// Unlike Delete, this matches on the instance alone, so one statement removes every batch
        /// recorded for that instance.
        /// </summary>
        private static string ActInstanceTaskBatchDelete1 = "DELETE FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@ActivityInstanceID";        
        public static void DeleteAll(int activityInstanceID, IDbTransaction transaction)
		{
            cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text,
				ActInstanceTaskBatchDelete1,				
				cSqlHelper.NewSqlParameter("@ActivityInstanceID",activityInstanceID));
		}
		#endregion

		#region Select
		private static string ActInstanceTaskBatchSelect = "SELECT ActivityInstanceID,ActivityTaskBatchID,ActivityModelStepId,CreatedDateTime,CompleteDateTime FROM ActInstanceTaskBatch WHERE ActivityInstanceID=@ActivityInstanceID AND ActivityTaskBatchID=@ActivityTaskBatchID";

        /// <summary>
        /// Returns the reader from cSqlHelper as it is, running inside the caller's transaction;
        /// the columns come in the order listed in the SELECT.
        /// </summary>
        public static IDataReader Select(int activityInstanceID, int activityTaskBatchID, IDbTransaction transaction)
		{			
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActInstanceTaskBatchSelect,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivityTaskBatchID", activityTaskBatchID));
		}

        public static IList SelectList(int activityInstanceID, int activityTaskBatchID, IDbTransaction transaction)
		{
			// Runs the same query as Select and passes the reader to ConvertProvider with the
			// table name, so callers get a list instead of a reader to walk.
			return (new ConvertProvider()).Convert(Select(activityInstanceID, activityTaskBatchID, transaction), "ActInstanceTaskBatch");
		}
		#endregion

		#endregion

	}
}
