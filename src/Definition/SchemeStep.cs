/*
 * Loads one step of a scheme on top of its model step and finds neighbouring steps through the
 * model's step relations. The constructor first copies the model step's action type, then reads
 * this scheme's ActSchemeStep row, which can turn an invoke step with no InvokeHandler into a
 * MatrixStep and can switch on the process and warning limits. GetNext and GetPrev start at the
 * current step and read ChildStepId or ParentStepId relations from the model data source. They
 * build a SchemeStep for each related step and add it to one shared collection while they recurse.
 * GetInvokeList then picks its data source from the action type the constructor settled on.
 */
using System;
using System.Collections;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
	/// <summary>
	/// 流程图步接口。
	/// </summary>
	public class SchemeStep:ModelStep  
	{
		/// <summary>
		/// Used with stepId to find this scheme's step row, and as the key for the duplicate checks
		/// in GetNext and GetPrev.
		/// </summary>
		protected Guid schemeGuid;
		/// <summary>
		/// Starts as a fresh SchemeStepInfo, so when the scheme has no row for this step, only
		/// ActionType is filled.
		/// </summary>
		protected SchemeStepInfo scmStepInfo = new SchemeStepInfo();
		/// <summary>
		/// Private and static, so TaskBatch's own field of the same name doesn't change which table
		/// these queries read.
		/// </summary>
		private static string tblName = "ActSchemeStep";

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="modelGuid">模型Guid。</param>
		/// <param name="schemeGuid">方案Guid。</param>
		/// <param name="stepId">步骤Id。</param>
		public SchemeStep(Guid modelGuid, Guid schemeGuid, int stepId):base(modelGuid, stepId)
		{  
			this.schemeGuid = schemeGuid;
			// The action type is copied before the query so it holds even when no row exists; the
			// row can only change it to MatrixStep.
			this.scmStepInfo.ActionType = mdlStepInfo.ActionType;
            ISelectDataSourceFace sqlSelect = new SelectSQL();
            sqlSelect.DataBaseAlias = DataSource.DS_SCHEME;
            sqlSelect.SelectFromTable(tblName);
            sqlSelect.AddWhere("ActivitySchemeGuid", schemeGuid);
            sqlSelect.AddWhere("ActivityModelStepId", stepId);
			DataSet ds=sqlSelect.ExecuteDataSet();
			// With no row, the entity, external and limit fields keep their defaults and no
			// exception is raised.
			if(ds.Tables[0].Rows.Count>0)
			{
				DataRow dr=ds.Tables[0].Rows[0];
				// The lower-case compare accepts any casing of invokestep; the changed type
				// decides which table GetInvokeList reads.
				if(mdlStepInfo.ActionType.ToLower()=="invokestep")
				{
					if(dr["InvokeHandler"]==DBNull.Value)
					{
						scmStepInfo.ActionType="MatrixStep";
					}
				}
				scmStepInfo.EntityID = Converter.ToString(dr["TaskFormID"]); 
				scmStepInfo.EntityName = Converter.ToString(dr["TaskFormName"]); 
				scmStepInfo.IsExternal = Converter.ToBoolean(dr["HasExternalActivity"]);
				// DBNull and an empty string both mean no limit. For example, AllowTime "3" with a
				// unit of days sets IsProcessLimit and copies both values as strings.
				if(!(dr["AllowTime"]==DBNull.Value)&&!"".Equals(dr["AllowTime"]))
				{
					scmStepInfo.IsProcessLimit = true;
					scmStepInfo.ProcessLength=Converter.ToString(dr["AllowTime"]);
					scmStepInfo.ProcessUnit=Converter.ToString(dr["AllowTimeUnit"]);
				}
				if(!(dr["WarningTime"]==DBNull.Value)&&!"".Equals(dr["WarningTime"]))
				{
					scmStepInfo.IsWarningLimit = true;
					scmStepInfo.WarningLength=Converter.ToString(dr["WarningTime"]);
					scmStepInfo.WarningUnit=Converter.ToString(dr["WarningTimeUnit"]);
				}
			}
		}
		/// <summary>
		/// 方案Guid。
		/// </summary>
		public Guid SchemeGuid
		{
			get
			{
				return schemeGuid;
			}
			set
			{
                schemeGuid = value;
			}
		}
		/// <summary>
		/// 方案流程图步信息。
		/// </summary>
		public SchemeStepInfo ScmStepInfo
		{
			get
			{
				return scmStepInfo;
			}
			set
			{
				scmStepInfo = value;
			}
		}
        
  
		/// <summary>
		/// 获取当前流程图步的后续流程图步。
		/// </summary>
		/// <param name="scope">范围。</param>
		/// <returns>流程图步的集合。</returns>
		public SchemeStepCollection GetNext(DefinitionScope scope)
		{
			// One collection is shared by every level of the recursion, so the duplicate check
			// sees all steps found so far. The starting step is added only if a cycle leads back
			// to it.
			SchemeStepCollection nexts = new SchemeStepCollection();
			GetNext(stepId, nexts, scope); 
			return nexts;
		}
		
		/// <summary>
		/// Each level runs two queries: the relation table gives child ids, then ActivityModelSteps
		/// keeps those ids that belong to this model.
		/// </summary>
		private void GetNext(int stepId, SchemeStepCollection nexts, DefinitionScope scope)
		{
            ISelectDataSourceFace ssql = new SelectSQL();
            ssql.DataBaseAlias = DataSource.DS_MODEL;
            ssql.SelectFromTable("ActivityModelStepRel");
            ssql.SelectColumn("ChildStepId");
            ssql.AddWhere("ActivityModelGuid", modelGuid);
            ssql.AddWhere("ParentStepId", stepId.ToString());
            DataSet ds1= ssql.ExecuteDataSet();
            
			// A step with no relation rows has no successors, and the second query with its IN
			// filter is skipped.
			if(ds1.Tables[0].Rows.Count>0)
			{
                ISelectDataSourceFace sqlSelect = new SelectSQL();
                sqlSelect.DataBaseAlias = DataSource.DS_MODEL;
                sqlSelect.SelectFromTable("ActivityModelSteps");
                sqlSelect.SelectColumn("ActivityModelStepId");
                sqlSelect.AddWhere("ActivityModelGuid", modelGuid);
                // Every relation row's ChildStepId is passed to the IN filter.
                sqlSelect.AddWhere("ActivityModelStepId", Comparison.IN, StepIds.Join(ds1.Tables[0]));
                DataSet ds= sqlSelect.ExecuteDataSet();
                foreach(DataRow dr in ds.Tables[0].Rows)
				{
					// Each neighbour's constructor runs its own ActSchemeStep query. Example,
					// scope not SubTree, with 1 -> voidstep 2 -> 3: step 2 is added, the recursion
					// adds 3, and back at 2 the second check finds it present, giving {2, 3}.
					SchemeStep nextItem = new SchemeStep(modelGuid, schemeGuid,Converter.ToInt32(dr["ActivityModelStepId"])); 
                    // A voidstep is recursed through so the steps after it are collected too; it
                    // is added itself first, so a cycle of voidsteps ends.
                    if (nextItem.MdlStepInfo.ActionType.Trim().ToLower() == "voidstep" && nexts[schemeGuid, nextItem.StepID] == null)
					{
						nexts.Add(nextItem);
						GetNext(nextItem.StepID, nexts, scope);
					}
	                // The check on scheme guid and step id keeps a step from being added twice and
	                // stops SubTree recursion from looping on cycles.
	                if (nexts[schemeGuid, nextItem.StepID] == null)
	                {
	                    nexts.Add(nextItem);
						// Only SubTree recurses past ordinary steps; other scopes stop at direct
						// successors, apart from what voidsteps reach.
						if(scope==DefinitionScope.SubTree)
						{
							GetNext(nextItem.StepID, nexts, scope);
						}
	                }
				}
			}
		}
 


		/// <summary>
		/// 获取当前流程图步的前驱流程图步。
		/// </summary>
		/// <param name="scope">范围。</param>
		/// <returns>流程图步的集合。</returns>
		public SchemeStepCollection GetPrev(DefinitionScope scope)
		{
			// Mirrors GetNext with parent and child swapped, using one shared collection in the
			// same way.
			SchemeStepCollection prevs = new SchemeStepCollection();
			GetPrev(stepId, prevs, scope); 
			return prevs;
		}
		
		/// <summary>
		/// Same two-query pattern as the private GetNext, filtering the relation table by
		/// ChildStepId and reading ParentStepId.
		/// </summary>
		private void GetPrev(int stepId, SchemeStepCollection prevs, DefinitionScope scope)
		{
            ISelectDataSourceFace ssql = new SelectSQL();
            ssql.DataBaseAlias = DataSource.DS_MODEL;
            ssql.SelectFromTable("ActivityModelStepRel");
            ssql.SelectColumn("ParentStepId");
            ssql.AddWhere("ActivityModelGuid", modelGuid);
            ssql.AddWhere("ChildStepId", stepId.ToString());
            DataSet ds1 = ssql.ExecuteDataSet();

            if (ds1.Tables[0].Rows.Count > 0)
            {
                ISelectDataSourceFace sqlSelect = new SelectSQL();
                sqlSelect.DataBaseAlias = DataSource.DS_MODEL;
                sqlSelect.SelectFromTable("ActivityModelSteps");
                sqlSelect.SelectColumn("ActivityModelStepId");
                sqlSelect.AddWhere("ActivityModelGuid", modelGuid);
                // As in GetNext, every relation row's ParentStepId reaches the IN filter.
                sqlSelect.AddWhere("ActivityModelStepId", Comparison.IN, StepIds.Join(ds1.Tables[0]));
                DataSet ds = sqlSelect.ExecuteDataSet();
				foreach(DataRow dr in ds.Tables[0].Rows)
				{
                    SchemeStep prevItem = new SchemeStep(modelGuid, schemeGuid, Converter.ToInt32(dr["ActivityModelStepId"])); 
                    // Voidsteps are passed through toward earlier steps, exactly as GetNext passes
                    // through them toward later ones.
                    if (prevItem.MdlStepInfo.ActionType.Trim().ToLower() == "voidstep" && prevs[schemeGuid, prevItem.StepID] == null)
					{
						prevs.Add(prevItem);
						GetPrev(prevItem.StepID, prevs, scope);
					}
	                if (prevs[schemeGuid, prevItem.StepID] == null)
	                {
	                    prevs.Add(prevItem);
						if(scope==DefinitionScope.SubTree)
						{
							GetPrev(prevItem.StepID, prevs, scope);
						}
	                }
				}
			}
            
		}
		/// <summary>
		/// 如果是调用的活动，获取当前流程图步的调用活动列表。
		/// </summary>
		/// <returns></returns>
		public System.Collections.IList GetInvokeList()
		{
			// For any action type other than the two below, the list stays empty.
			System.Collections.ArrayList arlInvoke = new System.Collections.ArrayList();
			// This compare is case-sensitive. MatrixStep gives one entry per
			// ActSchemeStepInvokeList row, in ascending InvokeID order.
			if(scmStepInfo.ActionType == "MatrixStep")
			{
                ISelectDataSourceFace sqlSelect = new SelectSQL();
                sqlSelect.DataBaseAlias = DataSource.DS_SCHEME;
                sqlSelect.SelectFromTable("ActSchemeStepInvokeList");
                sqlSelect.AddWhere("ActivitySchemeGuid", schemeGuid);
                sqlSelect.AddWhere("ActivityModelStepId", stepId);
                sqlSelect.AddOrderBy("InvokeID", Sort.ASC);
                DataSet ds = sqlSelect.ExecuteDataSet();
                foreach (DataRow dr in ds.Tables[0].Rows)
				{
					InvokeActivityInfo info = new InvokeActivityInfo();
					info.InvokeGuid = Converter.ToGuid(dr["InvokeGuid"]);
					// A direct cast, so a DBNull InvokeName here throws InvalidCastException.
					info.InvokeName = (string)dr["InvokeName"]; 
					info.IsLocal = Converter.ToBoolean(dr["IsLocalInvoke"]);
					info.IsSynch = Converter.ToBoolean(dr["IsSynch"]);
					arlInvoke.Add(info);
				}	
			}
			// InvokeStep gives at most one entry, built from the scheme step row itself. Null
			// columns leave the InvokeActivityInfo defaults.
			if(scmStepInfo.ActionType=="InvokeStep")
			{
                ISelectDataSourceFace sqlSelect = new SelectSQL();
                sqlSelect.DataBaseAlias = DataSource.DS_SCHEME;
                sqlSelect.SelectFromTable(tblName);
                sqlSelect.AddWhere("ActivitySchemeGuid", schemeGuid);
                sqlSelect.AddWhere("ActivityModelStepId", stepId);
                DataSet ds = sqlSelect.ExecuteDataSet();
				if(ds.Tables[0].Rows.Count>0)
				{
					DataRow dr = ds.Tables[0].Rows[0];
					InvokeActivityInfo info = new InvokeActivityInfo();
					if(dr["InvokeHandler"]!=DBNull.Value)
					{
						info.InvokeGuid = Converter.ToGuid(dr["InvokeHandler"]);
					}
					if(dr["InvokeName"]!=DBNull.Value)
					{
						info.InvokeName = (string)dr["InvokeName"]; 
					}
					if(dr["IsLocalInvoke"]!=DBNull.Value)
					{
						info.IsLocal = Converter.ToBoolean(dr["IsLocalInvoke"]);
					}
					// Invocation from a single invoke step is always marked synchronous, whatever
					// the row holds.
					info.IsSynch=true;
					arlInvoke.Add(info);
				}
			}
			return arlInvoke;
		}
		
	}
}
