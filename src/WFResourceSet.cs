/*
 * Records which resource form set a task batch of a running instance uses. BindSet looks up the
 * scheme step for the given scheme and model step and, if one exists, updates the matching
 * ActInstanceTaskBatch row in the instance database.
 */
using System;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Definition;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.BLL;

namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 将活动任务和资源表单集绑定
	/// </summary>
	public class WFResourceSet
	{


		#region 构造函数
		public WFResourceSet()
		{
		}
		#endregion	   
	  
		#region 活动任务与资源表单集绑定

		/// <summary>
		/// 将活动任务和资源表单集绑定
		/// </summary>
		/// <param name="instanceId">流程实例ID</param>
		/// <param name="taskBatchId">活动任务ID</param>
		/// <param name="schemeGuid">方案ID</param>
		/// <param name="modelStep">模型活动项</param>
		/// <param name="resourceSetId">资源表单集ID</param>
        public virtual void BindSet(int instanceId,int taskBatchId,Guid schemeGuid,ActivityModelStepsInfo modelStep,string resourceSetId)
		{
			//根据方案ID和模型活动ID得到活动方案信息
			System.Collections.IList stepScheme = ActSchemeStepBLL.SelectByStepId(schemeGuid,modelStep.ActivityModelStepId);
			// If no scheme step is found, nothing is written and no error is raised.
			if(stepScheme.Count > 0 )
			{
				// Only the first scheme step is used when more than one comes back.
				ActSchemeStepInfo info = stepScheme[0] as ActSchemeStepInfo;
				//取得资源表单集名称

				IUpdateDataSourceFace update = new UpdateSQL();
				update.DataBaseAlias = DataSource.DS_INSTANCE;
				update.UpdateTable = "ActInstanceTaskBatch";
				update.AddWhere("ActivityInstanceID",instanceId);
				update.AddWhere("ActivityTaskBatchID",taskBatchId);
				// The stored set name is the step's TaskFormID, while the set ID is the caller's
				// value; the row is matched on both instance ID and batch ID.
				update.AddFieldValue("ResourceSetName",info.TaskFormID);
				update.AddFieldValue("ResourceSetID",resourceSetId);
				update.ExecuteNonQuery();
			}
		} 
		#endregion
	}
}
