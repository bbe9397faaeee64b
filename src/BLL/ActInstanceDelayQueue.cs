/*
 * Reads and writes the delay (suspension) records of a step instance. Each suspension of an
 * instance and task batch is a row with a DelayID numbered from 1 within that batch, a StartTime,
 * and a StopTime that stays null while the delay is open. StartDelay adds the next numbered row
 * and StopDelay closes the newest one, while the Select methods and IsInstanceDelay read the rows
 * back. Most methods report errors through WFExceptionHandler and return an empty or zero result
 * instead of throwing.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine.BLL
{
	/// <summary>
	/// 环节实例延迟队列
	/// </summary>
	public class ActInstanceDelayQueue
	{
		public ActInstanceDelayQueue()
		{
		}

		/// <summary>
		/// 根据条件查询环节实例延迟队列列表
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <returns></returns>
		public static IList SelectByInstanceID(int activityInstanceID)
		{
			try
			{
				SelectSQL selectSQL = new SelectSQL();
				selectSQL.SelectFromTable("ActInstanceDelayQueue");
				selectSQL.DataBaseAlias = DataSource.DS_INSTANCE;
				selectSQL.AddWhere("ActivityInstanceID", activityInstanceID);

				IDataReader dataReader = selectSQL.ExecuteReader();
				return ConvertToList(dataReader);
			}
			catch (Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}

		/// <summary>
		/// 根据环节实例ID及ActivityTaskBatchID查询
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityTaskBatchID"></param>
		/// <returns></returns>
		public static IList SelectByBatchID(int activityInstanceID, int activityTaskBatchID)
		{
			try
			{
				SelectSQL selectSQL = new SelectSQL();
				selectSQL.SelectFromTable("ActInstanceDelayQueue");
				selectSQL.DataBaseAlias = DataSource.DS_INSTANCE;
				selectSQL.AddWhere("ActivityInstanceID", activityInstanceID);
				selectSQL.AddWhere("ActivityTaskBatchID", activityTaskBatchID);

				IDataReader dataReader = selectSQL.ExecuteReader();
				return ConvertToList(dataReader);
			}
			catch (Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}

		/// <summary>
		/// 根据条件查询环节实例延迟队列列表
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityTaskBatchID"></param>
		/// <param name="delayID"></param>
		/// <returns></returns>
		public static IList SelectByDelayID(int activityInstanceID, int activityTaskBatchID, int delayID)
		{
			try
			{
				SelectSQL selectSQL = new SelectSQL();
				selectSQL.SelectFromTable("ActInstanceDelayQueue");
				selectSQL.DataBaseAlias = DataSource.DS_INSTANCE;
				selectSQL.AddWhere("ActivityInstanceID", activityInstanceID);
				selectSQL.AddWhere("ActivityTaskBatchID", activityTaskBatchID);
				selectSQL.AddWhere("DelayID", delayID);

				IDataReader dataReader = selectSQL.ExecuteReader();
				return ConvertToList(dataReader);
			}
			catch (Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return new ArrayList();
			}
		}

		/// <summary>
		/// 判断活动是否挂挂起
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <returns></returns>
		public static bool IsInstanceDelay(int activityInstanceID)
		{
			// The first query lets an instance with no delay rows return false early. The count
			// below is not inside a try, so its errors reach the caller.
			if (SelectByInstanceID(activityInstanceID).Count == 0)
			{
				return false;
			}

			SelectSQL selectSQL = new SelectSQL();
			selectSQL.SelectFromTable("ActInstanceDelayQueue");
			selectSQL.DataBaseAlias = DataSource.DS_INSTANCE;
			selectSQL.AddWhere("ActivityInstanceID", activityInstanceID);
			// A row whose StopTime is still null is an open delay, and one such row makes the
			// instance count as delayed.
			selectSQL.AddWhere("StopTime", DBNull.Value);
			selectSQL.SelectCount();
			int count = selectSQL.ExecuteCount();

			if (count == 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 挂起
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityTaskBatchID"></param>
		public static int StartDelay(int activityInstanceID, int activityTaskBatchID)
		{
			try
			{
				int maxDelayID = 0;
				
				//获取最大DelayID
				SelectSQL selectSQL1 = new SelectSQL();
				selectSQL1.DataBaseAlias = DataSource.DS_INSTANCE;
				selectSQL1.SelectFromTable("ActInstanceDelayQueue");
				selectSQL1.SelectColumn("MAX(DelayID)");
				selectSQL1.AddWhere("ActivityInstanceID", activityInstanceID);
				selectSQL1.AddWhere("ActivityTaskBatchID", activityTaskBatchID);
				// MAX returns DBNull when the batch has no rows, so the first delay gets id 1;
				// with ids 1 and 2 present, the next is 3.
				object MaxDelayID = selectSQL1.ExecuteScalar();
				if (MaxDelayID != DBNull.Value)
				{
					maxDelayID = Converter.ToInt32(MaxDelayID);
				}
				maxDelayID++;

				InsertSQL insertSQL = new InsertSQL("ActInstanceDelayQueue");
				insertSQL.DataBaseAlias = DataSource.DS_INSTANCE;
				insertSQL.AddFieldValue("ActivityInstanceID", activityInstanceID);
				insertSQL.AddFieldValue("ActivityTaskBatchID", activityTaskBatchID);
				insertSQL.AddFieldValue("DelayID", maxDelayID);
				// StartTime takes the application server's clock, not the database's.
				insertSQL.AddFieldValue("StartTime", DateTime.Now);
				insertSQL.ExecuteNonQuery();

				// Returns the new DelayID; the catch returns 0, which no valid delay has since ids
				// start at 1.
				return maxDelayID;
			}
			catch (Exception ex)
			{
				WFExceptionHandler.Catch(ex);
				return 0;
			}
		}

		/// <summary>
		/// 解挂
		/// </summary>
		/// <param name="activityInstanceID"></param>
		/// <param name="activityTaskBatchID"></param>
		public static void StopDelay(int activityInstanceID, int activityTaskBatchID)
		{
			try
			{
				SelectSQL selectSQL1 = new SelectSQL();
				selectSQL1.DataBaseAlias = DataSource.DS_INSTANCE;
				selectSQL1.SelectFromTable("ActInstanceDelayQueue");
				selectSQL1.SelectColumn("MAX(DelayID)");
				selectSQL1.AddWhere("ActivityInstanceID", activityInstanceID);
				selectSQL1.AddWhere("ActivityTaskBatchID", activityTaskBatchID);
				int maxDelayID = Converter.ToInt32(selectSQL1.ExecuteScalar());

				// Only the newest delay of the batch is targeted. The StopTime-is-null condition
				// means stopping it again leaves the first StopTime as it was.
				UpdateSQL updateSQL = new UpdateSQL();
				updateSQL.DataBaseAlias = DataSource.DS_INSTANCE;
				updateSQL.UpdateTable = "ActInstanceDelayQueue";
				updateSQL.AddFieldValue("StopTime", DateTime.Now);
				updateSQL.AddWhere("ActivityInstanceID", activityInstanceID);
				updateSQL.AddWhere("ActivityTaskBatchID", activityTaskBatchID);
				updateSQL.AddWhere("DelayID", maxDelayID);
				updateSQL.AddWhere("StopTime", Comparison.Equals, DBNull.Value);
				updateSQL.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				// Errors are reported but not rethrown, so the caller gets no sign of failure.
				WFExceptionHandler.Catch(ex);
			}
		}

		/// <summary>
		/// Hands the reader and the table name to EntityConvertor to build
		/// ActInstanceDelayQueueInfo entries.
		/// </summary>
		private static IList ConvertToList(IDataReader dr)
		{
			EntityConvertor<ActInstanceDelayQueueInfo> convert = new EntityConvertor<ActInstanceDelayQueueInfo>();
			return convert.Convert(dr, "ActInstanceDelayQueue");
		}
	}
}
