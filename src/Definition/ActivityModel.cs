/*
 * Loads one workflow model definition by its Guid from the DS_MODEL data source and answers
 * queries about its steps. The constructor reads the ActivityModels row at once, so every
 * ActivityModel that is created already holds its header in modelInfo. GetStep and GetRootStep run
 * new queries against ActivityModelSteps on each call, filtered by the stored Guid. ModelStepInfo
 * is a separate holder for a step's name, action type, description and root flag.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
	public class ModelStepInfo
	{
		protected string stepName;

		protected string actionType;
		
		protected string description;

		protected bool isRootStep;

		public ModelStepInfo()
		{
		}

		/// <summary>
		///		节点名称
		/// </summary>
		public string StepName
		{
			get{return stepName;}
			set{stepName=value;}
		}

		/// <summary>
		///		执行程序
		/// </summary>
		public string ActionType
		{
			get{return actionType;}
			set{actionType =value;}
		}
		
		/// <summary>
		///		节点的详细解释
		/// </summary>
		public string Description
		{
			get{return description;}
			set{description=value;}
		}

		/// <summary>
		/// 是否首节点
		/// </summary>
		public bool IsRootStep
		{
			get{return isRootStep;}
			set{isRootStep=value;}
		}
	}

	public class ActivityModel
	{
		/// <summary>
		/// Table read by the constructor; one value shared by all instances.
		/// </summary>
		static string tblName="ActivityModels";

		protected Guid modelGuid;

		/// <summary>
		/// Created with the field; the constructor then fills its properties from the loaded row.
		/// </summary>
		protected ActivityModelInfo modelInfo= new ActivityModelInfo();

		public ActivityModel( Guid modelGuid)
		{
			DAL.SQL.ISelectDataSourceFace cmd = new DAL.SQL.SelectSQL();

			cmd.DataBaseAlias = DataSource.DS_MODEL;

			cmd.SelectFromTable(ActivityModel.tblName);
			cmd.AddWhere("ActivityModelGuid" , modelGuid );

			System.Data.DataSet ds = cmd.ExecuteDataSet();

			// If the query returns more than one row, only the first is used. An empty result
			// throws, so no instance exists for an unknown Guid.
			if(ds.Tables[0].Rows.Count > 0)
			{
				System.Data.DataRow row = ds.Tables[0].Rows[0];
             
				this.modelGuid = modelGuid;
				
				this.modelInfo.ModelName   = Converter.ToString(row["ActivityModelName"]);
				this.modelInfo.Description = Converter.ToString(row["ActivityModelDescription"]);
				this.modelInfo.Version     = Converter.ToString(row["Version"]);
				this.modelInfo.Author      = Converter.ToString(row["ActivityModelAuthor"]);
				this.modelInfo.IsVisibility= Converter.ToBoolean(row["IsVisibilityOpen"]);
				this.modelInfo.IsMutable   = Converter.ToBoolean(row["IsMutable"]);
				this.modelInfo.IsActive    = Converter.ToBoolean(row["IsActive"]);
				// Cast directly rather than through Converter, so LastModified must hold a date; a
				// DBNull there throws InvalidCastException.
				this.modelInfo.ModifyTime  = (DateTime)row["LastModified"];
				this.modelInfo.IsNewVersion= Converter.ToBoolean(row["IsNewVersion"]);
			}
			else
			{
				Exception ex = new Exception("指定的流程定义不存在: ModelGuid=" + modelGuid.ToString());
				throw ex;
			}
		}
			

		public ActivityModelInfo ModelInfo
		{
			get{return modelInfo;}
		}

		public Guid ModelGuid
		{
			get{return modelGuid;}
		}

		public virtual ModelStepCollection GetStep()
		{
			ModelStepCollection list = new ModelStepCollection();


			DAL.SQL.ISelectDataSourceFace cmd = new DAL.SQL.SelectSQL();
			cmd.DataBaseAlias = DataSource.DS_MODEL;

			cmd.SelectFromTable("ActivityModelSteps");
			cmd.AddWhere("ActivityModelGuid" , modelGuid);

			System.Data.DataSet ds = cmd.ExecuteDataSet();
			// Builds one ModelStep for each ActivityModelSteps row of this model. With no rows,
			// the collection comes back empty, not null.
			foreach (System.Data.DataRow row in ds.Tables[0].Rows)
			{
				ModelStep step = new ModelStep(Converter.ToGuid(row["ActivityModelGuid"]),System.Convert.ToInt32(row["ActivityModelStepId"]) );
				list.Add( step );
			}

			return list;
		}

		public virtual ModelStep GetRootStep()
		{
			DAL.SQL.ISelectDataSourceFace cmd = new DAL.SQL.SelectSQL();
			cmd.DataBaseAlias = DataSource.DS_MODEL;

			cmd.SelectFromTable("ActivityModelSteps");
			cmd.AddWhere("ActivityModelGuid" , modelGuid);
			// Both conditions apply, so only this model's rows flagged as root match.
			cmd.AddWhere("IsRootStep" , true);
           
			System.Data.DataSet ds = cmd.ExecuteDataSet();
			
			// Returns the first matching row's step, or null when the model has no root step, so
			// callers must check for null.
			if(ds.Tables[0].Rows.Count > 0)
			{
				System.Data.DataRow row = ds.Tables[0].Rows[0];
			
				ModelStep step = new ModelStep( this.modelGuid , System.Convert.ToInt32(row["ActivityModelStepId"]));

				return step;
			}
			else
				return null;
		}
    }
}
