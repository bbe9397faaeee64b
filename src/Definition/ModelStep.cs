/*
 * Loads one step of a workflow model from the ActivityModelSteps table and walks the step relation
 * table to find its predecessor and successor steps. The constructor queries the model data source
 * once and fills ModelStepInfo, throwing when the step row is absent. GetPrev and GetNext start a
 * recursive walk that collects ModelStep objects into one shared collection; steps whose action is
 * voidstep are always passed through, while other steps are followed further only when the scope
 * is SubTree. Each step found costs a new ModelStep and so one more query.
 */
using System;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Utility;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
	/// <summary>
	/// 模型步骤定义。
	/// </summary>
	public class  ModelStep 
	{
		/// <summary>
		/// 流程模型GUID
		/// </summary>
		protected Guid modelGuid = Guid.Empty;

		/// <summary>
		/// 步骤ID
		/// </summary>
		protected int stepId     = 0;

		protected ModelStepInfo mdlStepInfo = new ModelStepInfo();

		/// <summary>
		/// 根据步骤ID和模型ID来实例化ModelStep
		/// </summary>
		/// <param name="modelGuid"></param>
		/// <param name="stepId"></param>
		public ModelStep(Guid modelGuid, int stepId)
		{
			this.modelGuid = modelGuid;
			this.stepId    = stepId;

			ISelectDataSourceFace queryItems = new SelectSQL();
			queryItems.DataBaseAlias = DataSource.DS_MODEL;
			queryItems.SelectFromTable(tblName);
			queryItems.AddWhere("ActivityModelGuid", modelGuid);
			queryItems.AddWhere("ActivityModelStepId", stepId);

			DataSet ds = queryItems.ExecuteDataSet();
			// Only the first matching row is used; with no match the constructor throws, so every
			// constructed ModelStep has its info filled from a row.
			if(ds.Tables[0].Rows.Count > 0)
			{
				DataRow dr = ds.Tables[0].Rows[0];
				mdlStepInfo.StepName            = Converter.ToString(dr["ActivityModelStepName"]);
				mdlStepInfo.ActionType          = Converter.ToString(dr["ActionName"]);
				mdlStepInfo.Description         = Converter.ToString(dr["ActivityModelStepDescription"]);
				mdlStepInfo.IsRootStep          = Converter.ToBoolean(dr["IsRootStep"]);
			}
			else
			{
				Exception e = new Exception("指定的流程步骤不存在: ModelGuid=" + 
											modelGuid.ToString() + 
											" ;StepID=" + stepId.ToString());
				throw e;
			}
		}

		public Guid ModelGuid
		{
			get
			{
				return modelGuid;
			}
		}

		public int StepID
		{
			get
			{ 
				return stepId;
			}
		}

		public ModelStepInfo MdlStepInfo
		{
			get { return mdlStepInfo; }
		}


		/// <summary>
		/// 获取当前步骤的前续步骤。
		/// </summary>
		/// <param name="scope">作用范围.</param>
		/// <returns>前续步骤实例集。</returns>
		public virtual ModelStepCollection GetPrev(DefinitionScope scope)
		{
			ModelStepCollection preSteps = new ModelStepCollection();
			// The private overload fills preSteps in place, and the same collection serves as the
			// visited set for the whole recursion.
			GetPrev(stepId, preSteps, scope);
			return preSteps;
		}
		/// <summary>
		/// 递归获取前续叶子节点
		/// </summary>
		/// <param name="stepId"></param>
		/// <param name="prevs"></param>
		/// <param name="scope"></param>
		private void GetPrev(int stepId, ModelStepCollection prevs,DefinitionScope scope)
		{
			ISelectDataSourceFace queryItems = new SelectSQL();
			queryItems.DataBaseAlias = DataSource.DS_MODEL;
			queryItems.SelectFromTable("ActivityModelStepRel");
			queryItems.SelectColumn("ParentStepId");
			queryItems.AddWhere("ActivityModelGuid", modelGuid);
			queryItems.AddWhere("ChildStepId", stepId.ToString());
			DataSet ds = queryItems.ExecuteDataSet();

			// A step that never appears as a child in the relation table, such as a root step,
			// adds nothing.
			if(ds.Tables[0].Rows.Count > 0)
			{
				ISelectDataSourceFace queryItemsNext = new SelectSQL();
				queryItemsNext.DataBaseAlias = DataSource.DS_MODEL;
				queryItemsNext.SelectFromTable("ActivityModelSteps");
				queryItemsNext.SelectColumn("ActivityModelStepId");
				queryItemsNext.AddWhere("ActivityModelGuid", modelGuid);
				// Every relation row is followed, so a step with several parents walks each branch.
				queryItemsNext.AddWhere("ActivityModelStepId", Comparison.IN, StepIds.Join(ds.Tables[0]));
				DataSet dsNext = queryItemsNext.ExecuteDataSet();

				foreach (DataRow dr in dsNext.Tables[0].Rows)
				{
					// Each found step is built through the constructor, which reads its row again
					// and throws if it no longer exists.
					ModelStep ms = new ModelStep(this.modelGuid, 
											  Converter.ToInt32(dr["ActivityModelStepId"]));
					//如果rel表定义的前续步骤是公共步骤，则继续递归
					// The void step is added before the walk goes through it, so a cycle of void
					// steps ends.
					if(ms.MdlStepInfo.ActionType.Trim().ToLower() == "voidstep" && prevs[modelGuid, ms.StepID] == null)
					{
						prevs.Add(ms);
						GetPrev(ms.StepID, prevs, scope);
					}
					//这里是为了避免重复
					if (prevs[modelGuid, ms.StepID] == null) 
					{
						prevs.Add(ms);
						if(scope == DefinitionScope.SubTree)
						{
							// The step is added before recursing, so a revisited step is found in
							// prevs and a cycle does not loop forever.
							GetPrev(ms.StepID, prevs, scope);	
						}
					}
				}
			}
		}

		/// <summary>
		/// 获取当前步骤的后续步骤。
		/// </summary>
		/// <param name="scope"></param>
		/// <returns>后续步骤实例集。</returns>
		public virtual ModelStepCollection GetNext(DefinitionScope scope)
		{
			// Same walk as GetPrev, following ParentStepId to ChildStepId instead of the reverse.
			ModelStepCollection nextSteps = new ModelStepCollection();
			GetNext(stepId, nextSteps, scope);
			return nextSteps;
		}
		/// <summary>
		/// 递归获取后续叶子节点
		/// </summary>
		/// <param name="stepId"></param>
		/// <param name="nexts"></param>
		/// <param name="scope"></param>
		private void GetNext(int stepId, ModelStepCollection nexts, DefinitionScope scope)
		{
			ISelectDataSourceFace queryItems = new SelectSQL();
			queryItems.DataBaseAlias = DataSource.DS_MODEL;
			queryItems.SelectFromTable("ActivityModelStepRel");
			queryItems.SelectColumn("ChildStepId");
			queryItems.AddWhere("ActivityModelGuid", modelGuid);
			queryItems.AddWhere("ParentStepId", stepId.ToString());
			DataSet ds = queryItems.ExecuteDataSet();

			if(ds.Tables[0].Rows.Count >0)
			{
				ISelectDataSourceFace queryItemsNext = new SelectSQL();
				queryItemsNext.DataBaseAlias = DataSource.DS_MODEL;
				queryItemsNext.SelectFromTable("ActivityModelSteps");
				queryItemsNext.SelectColumn("ActivityModelStepId");
				queryItemsNext.AddWhere("ActivityModelGuid", modelGuid);
				// As in GetPrev, every child row is followed.
				queryItemsNext.AddWhere("ActivityModelStepId", Comparison.IN, StepIds.Join(ds.Tables[0]));
				DataSet dsNext = queryItemsNext.ExecuteDataSet();

				foreach (DataRow dr in dsNext.Tables[0].Rows) 
				{
					ModelStep ms = new ModelStep(this.modelGuid, 
											     Converter.ToInt32(dr["ActivityModelStepId"]));
					//如果rel表定义的后续步骤是公共步骤，则继续递归
					if(ms.MdlStepInfo.ActionType.Trim().ToLower() == "voidstep" && nexts[modelGuid, ms.StepID] == null)
					{
						nexts.Add(ms);
						GetNext(ms.StepID, nexts, scope);
					}
					//这里是为了避免重复
					if (nexts[modelGuid, ms.StepID] == null) 
					{
						nexts.Add(ms);
						if(scope == DefinitionScope.SubTree)
						{
							GetNext(ms.StepID, nexts, scope);
						}
					}
				}
			}
		}

		/// <summary>
		/// 表名
		/// </summary>
		private static string tblName = "ActivityModelSteps";
	}
}
