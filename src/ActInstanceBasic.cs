/*
 * Maps the ActInstanceBasic table. Instance properties mirror its columns, and static methods run
 * parameterized insert, update, delete and select statements through cSqlHelper on a transaction
 * the caller passes in. Select methods either return an open IDataReader or hand that reader to
 * ConvertProvider to get an ArrayList. Only the SelectList overload without a transaction manages
 * its own DS_INSTANCE transaction: it commits on success and rolls back on failure. Inserts never
 * supply ActivityInstanceID, and SelectNew reads back the row with the largest one.
 */
using System;
using System.Data;

using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine
{
	public sealed class ActInstanceBasic
	{
		#region 字段
			
		/// <summary>
		/// Every statement uses named parameters, and the static methods below bind those same
		/// names through cSqlHelper.NewSqlParameter, so renaming a placeholder on only one side
		/// breaks the binding.
		/// </summary>
		private static string ActInstanceBasicDelete = "DELETE FROM ActInstanceBasic WHERE ActivityInstanceID=@ActivityInstanceID";
		
		/// <summary>
		/// This plain insert names no DueTime column, so this code sets no value for it; the second
		/// insert below is the same plus DueTime.
		/// </summary>
		private static string ActInstanceBasicInsert = "INSERT INTO ActInstanceBasic(ActivitySchemeGuid, StartupTime, Initiator, CurStep, CurState) VALUES (@ActivitySchemeGuid, @StartupTime, @Initiator, @CurStep, @CurState)";

		private static string ActInstanceBasicInsert2 = "INSERT INTO ActInstanceBasic(ActivitySchemeGuid, StartupTime, DueTime, Initiator, CurStep, CurState) VALUES (@ActivitySchemeGuid, @StartupTime, @DueTime, @Initiator, @CurStep, @CurState)";
		
		/// <summary>
		/// Rewrites five columns matched by ActivityInstanceID; CompleteTime and DueTime are not
		/// part of the SET list and keep their stored values.
		/// </summary>
		private static string ActInstanceBasicUpdate = "UPDATE ActInstanceBasic SET ActivitySchemeGuid=@ActivitySchemeGuid,StartupTime=@StartupTime,Initiator=@Initiator,CurStep=@CurStep,CurState=@CurState WHERE ActivityInstanceID=@ActivityInstanceID";

		private static string ActInstanceBasicSelect = "SELECT ActivityInstanceID,ActivitySchemeGuid,StartupTime,CompleteTime,Initiator,CurStep,CurState FROM ActInstanceBasic WHERE ActivityInstanceID=@ActivityInstanceID";
		
		private static string ActInstanceBasicSelectNew = "SELECT TOP 1 ActivityInstanceID,ActivitySchemeGuid,StartupTime,CompleteTime,Initiator,CurStep,CurState FROM ActInstanceBasic ORDER BY ActivityInstanceID DESC";
				
		private static string ActInstanceBasicSelectAll = "SELECT ActivityInstanceID,ActivitySchemeGuid,StartupTime,CompleteTime,Initiator,CurStep,CurState FROM ActInstanceBasic";
		
		#endregion
		
		//构造函数
		public ActInstanceBasic()
		{
		}

		#region 属性
		private int priActivityInstanceID; 
		public int ActivityInstanceID
		{
			get
			{
				return this.priActivityInstanceID; 
			}
			set
			{
				this.priActivityInstanceID= value; 
			}
		}

		private Guid priActivitySchemeGuid = Guid.Empty; 
		public Guid ActivitySchemeGuid
		{
			get
			{
				return this.priActivitySchemeGuid; 
			}
			set
			{
				this.priActivitySchemeGuid= value; 
			}
		}

		/// <summary>
		/// StartupTime, CompleteTime and DueTime each default to the moment this object is
		/// constructed, not to a database value, so an object never filled from a row reports that
		/// moment.
		/// </summary>
		private DateTime priStartupTime = DateTime.Now; 
		public DateTime StartupTime
		{
			get
			{
				return this.priStartupTime; 
			}
			set
			{
				this.priStartupTime= value; 
			}
		}

		private DateTime priCompleteTime = DateTime.Now; 
		public DateTime CompleteTime
		{
			get
			{
				return this.priCompleteTime; 
			}
			set
			{
				this.priCompleteTime= value; 
			}
		}

		private DateTime priDueTime = DateTime.Now; 
		public DateTime DueTime
		{
			get
			{
				return this.priDueTime; 
			}
			set
			{
				this.priDueTime= value; 
			}
		}

		private string priInitiator; 
		public string Initiator
		{
			get
			{
				return this.priInitiator; 
			}
			set
			{
				this.priInitiator= value; 
			}
		}

		private string priCurStep; 
		public string CurStep
		{
			get
			{
				return this.priCurStep; 
			}
			set
			{
				this.priCurStep= value; 
			}
		}

		private int priCurState; 
		public int CurState
		{
			get
			{
				return this.priCurState; 
			}
			set
			{
				this.priCurState= value; 
			}
		}
		#endregion

		#region 数据库操作方法
		/// <summary>
		/// The static methods take every value as a parameter and never read the instance
		/// properties. This overload does not supply ActivityInstanceID and returns nothing, so a
		/// caller that needs the new id must read it back, for example with SelectNew on the same
		/// transaction.
		/// </summary>
		public static void Add(
			System.Guid activitySchemeGuid,
			System.DateTime startupTime,
			string initiator,
			string curStep,
			int curState,
			IDbTransaction transaction)
		{
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActInstanceBasicInsert,
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@StartupTime", startupTime),
				cSqlHelper.NewSqlParameter("@Initiator", initiator),
				cSqlHelper.NewSqlParameter("@CurStep", curStep),
				cSqlHelper.NewSqlParameter("@CurState", curState)
			);
		}

		public static void Add(
			Guid activitySchemeGuid,
			DateTime startupTime,
            DateTime dueTime,
			string initiator,
			string curStep,
			int curState,
			IDbTransaction transaction)
		{
            cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActInstanceBasicInsert2,
                cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
                cSqlHelper.NewSqlParameter("@StartupTime", startupTime),
                cSqlHelper.NewSqlParameter("@DueTime",     dueTime),
                cSqlHelper.NewSqlParameter("@Initiator", initiator),
                cSqlHelper.NewSqlParameter("@CurStep", curStep),
                cSqlHelper.NewSqlParameter("@CurState", curState)
            );
		}

		/// <summary>
		/// Matches on activityInstanceID only; an id with no row makes the statement change
		/// nothing.
		/// </summary>
		public static void Update(
			int activityInstanceID,
			System.Guid activitySchemeGuid,
			System.DateTime startupTime,
			string initiator,
			string curStep,
			int curState,
			IDbTransaction transaction)
		{
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActInstanceBasicUpdate,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID),
				cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", activitySchemeGuid),
				cSqlHelper.NewSqlParameter("@StartupTime", startupTime),
				cSqlHelper.NewSqlParameter("@Initiator", initiator),
				cSqlHelper.NewSqlParameter("@CurStep", curStep),
				cSqlHelper.NewSqlParameter("@CurState", curState)
			);		
		}
		
		public static void Delete(
			int activityInstanceID,
			IDbTransaction transaction)
		{
			cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, ActInstanceBasicDelete,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
			);		
		}

		/// <summary>
		/// Returns an open reader on the caller's transaction; the caller owns it and must dispose
		/// it.
		/// </summary>
		public static IDataReader Select(
			int activityInstanceID,
			IDbTransaction transaction)
		{
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActInstanceBasicSelect,
				cSqlHelper.NewSqlParameter("@ActivityInstanceID", activityInstanceID)
			);	
		}
		
		/// <summary>
		/// Runs Select and passes the reader to ConvertProvider together with the class name
		/// "ActInstanceBasic"; the ArrayList returned is whatever ConvertProvider builds for that
		/// name.
		/// </summary>
		public static System.Collections.ArrayList SelectList(int activityInstanceID, System.Data.IDbTransaction transaction)
		{
			ConvertProvider conPro = new ConvertProvider();
			return conPro.Convert(Select(activityInstanceID, transaction),typeof(ActInstanceBasic).Name);
		}
		
		/// <summary>
		/// Works as its own unit of work. On any exception it reports the error through
		/// WFExceptionHandler, rolls back and returns an empty list, so to the caller a failure
		/// looks the same as an id with no row.
		/// </summary>
		public static System.Collections.ArrayList SelectList(int activityInstanceID)
		{
			//数据库事务
			IDbTransaction trInstance = cSqlHelper.GetTransByAlias(DataSource.DS_INSTANCE);
			
			System.Collections.ArrayList retList=new System.Collections.ArrayList();
			
			try
			{
				//查询
				retList=SelectList(activityInstanceID,trInstance);
			}
			catch(Exception ex)
			{
				//异常处理
				Raltafen.Quarofen.WF.Engine.Utility.WFExceptionHandler.Catch(ex);
				cSqlHelper.RollbackTrans(trInstance);
				return new System.Collections.ArrayList();
			}
					
			//提交
			cSqlHelper.CommitTrans(trInstance);
			
			return retList;
		}
		
		public static IDataReader SelectAll(IDbTransaction transaction)
		{
			return cSqlHelper.ExecuteReader(transaction, CommandType.Text, ActInstanceBasicSelectAll);
		}

		/// <summary>
		/// Builds the equivalent of TOP 1 ... ORDER BY ActivityInstanceID DESC with SelectSQL,
		/// giving the row with the largest id. It runs on the caller's transaction, so a row that
		/// Add inserted in that transaction is visible to it.
		/// </summary>
		public static IDataReader SelectNew(
			IDbTransaction transaction)
		{
			Raltafen.Quarofen.DAL.SQL.SelectSQL sql = new Raltafen.Quarofen.DAL.SQL.SelectSQL();
			sql.Top = 1;
			sql.SelectFromTable("ActInstanceBasic");
			sql.AddOrderBy("ActivityInstanceID", Raltafen.Quarofen.DAL.SQL.Sort.DESC);
			sql.Transaction = transaction;
			return sql.ExecuteReader();
		}
		
		/// <summary>
		/// Same conversion as SelectList, applied to the single row from SelectNew.
		/// </summary>
		public static System.Collections.ArrayList SelectListNew(System.Data.IDbTransaction transaction)
		{
			ConvertProvider conPro = new ConvertProvider();
			return conPro.Convert(SelectNew(transaction),typeof(ActInstanceBasic).Name);
		}
		#endregion
		
	}
}
