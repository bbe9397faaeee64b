/*
 * Holds one row of the ActAuditIdea table, pairing a scheme GUID and step id with a field id and
 * name. It also loads every such row for a given scheme and step. SelectListByStepID opens a
 * transaction on the "workflow_instance" alias and runs the parameterized
 * ActAuditIdeaSelectByStepID query. It then hands the reader to ConvertProvider, which builds the
 * list under the name "ActAuditIdea".
 */
#region using system
using System;
using System.Data;
using System.Collections;
#endregion

#region using Raltafen.Quarofen

using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.BLL;
using Raltafen.Quarofen.WF.Engine.Utility;

#endregion


namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 活动实例待办表
	/// </summary>
	public class ActAuditIdea
	{
		#region 字段
		private Guid priActivitySchemeGuid = Guid.Empty;
		private	int priActivityModelStepId ;
		private string priFieldId = string.Empty;
		private string priFieldName = string.Empty;
		#endregion

		#region 属性
		public ActAuditIdea()
		{
		}
		public Guid ActivitySchemeGuid
		{
			get{return priActivitySchemeGuid;}
			set{priActivitySchemeGuid = value;}
		}

		public int ActivityModelStepId
		{
			get{return priActivityModelStepId;}
			set{priActivityModelStepId = value;}
		}
		public string FieldId
		{
			get{return priFieldId;}
			set{priFieldId = value;}
		}
		public string FieldName
		{
			get{return priFieldName;}
			set{priFieldName = value;}
		}
		#endregion



		public static ArrayList  SelectListByStepID(Guid activitySchemeGuid, int activityModelStepId)
		{
            // The transaction is taken before the try so that the finally block commits it whether
            // the query succeeds or fails.
            IDbTransaction transaction = cSqlHelper.GetTransByAlias("workflow_instance");
            try
            {
                var convertProvider = new ConvertProvider();

                return
                    convertProvider.Convert(cSqlHelper.ExecuteReader(transaction, CommandType.Text,
                                                                     ActAuditIdeaSelectByStepID,
                                                                     cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",
                                                                                                activitySchemeGuid),
                                                                     cSqlHelper.NewSqlParameter("@ActivityModelStepId",
                                                                                                activityModelStepId)),
                                            "ActAuditIdea");
            }
            catch (Exception ex)
            {
                // Failures are reported through WFExceptionHandler rather than thrown, so callers
                // see an empty ArrayList, the same as for a step with no rows.
                WFExceptionHandler.Catch(ex);
                return new ArrayList();
            }
            finally
            {
                // The commit runs on every path through the try, including after the catch has
                // returned its empty list.
                cSqlHelper.CommitTrans(transaction);
            }
		}
	
		#region SQL

		private static string ActAuditIdeaSelectByStepID =
			"SELECT ActivitySchemeGuid,ActivityModelStepId," +
			"FieldId,FieldName " +
			"FROM ActAuditIdea WHERE "+
			"ActivitySchemeGuid=@ActivitySchemeGuid "+
			"AND ActivityModelStepId=@ActivityModelStepId";
		#endregion

	}
}
