/*
 * Loads one connector of an activity model from the ActivityConnector table in the model database
 * when it is constructed, keyed by model GUID and connector ID. What it reads is then exposed
 * through read-only properties. The previous and next activities are kept as the raw text of
 * PreSteps and NextSteps. GetPrev and GetNext are virtual and here return new, empty collections.
 */
using System;
using System.Data;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.BLL;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
	public class ModelConnector
	{
		protected int connectorId;
		protected string idTokenPrev;
		protected string idTokenNext;
		protected Guid modelGuid = Guid.Empty;
		protected bool isReal=false;
		/// <summary>
		/// Defaults to Branch; a stored ConnectorType of 1 (ConnectorType.Merge) makes it Merge.
		/// </summary>
		protected ConnectorType type = ConnectorType.Branch;
		protected static string tblName = "ActivityConnector";

		/// <summary>
		/// 构造函数 
		/// </summary>
		/// <param name="modelGuid"></param>
		/// <param name="connectorId"></param>
		public ModelConnector(Guid modelGuid,int connectorId)
		{
			this.modelGuid = modelGuid;
			this.connectorId = connectorId;
			//select info
			ISelectDataSourceFace select = new SelectSQL();
			select.DataBaseAlias = DataSource.DS_MODEL;
			select.SelectFromTable(tblName);
			select.AddWhere("ActivityModelGuid",modelGuid);
			select.AddWhere("ActivityConnectorID",connectorId);
			DataSet ds = select.ExecuteDataSet();
			// If no row matches, the tokens stay null, the type stays Branch and IsReal stays
			// false. If several rows match, Merge and IsReal stay set once any row sets them,
			// while the tokens come from the last row read.
			foreach( DataRow row in ds.Tables[0].Rows)
			{
				// The stored value is compared as an integer against the Merge enum value, so any
				// other stored value leaves the type as Branch.
				if(Converter.ToInt32(row["ConnectorType"]) == (int)ConnectorType.Merge)
				{
					type = ConnectorType.Merge;
				}
				if(Converter.ToBoolean(row["RealConnector"]))
				{
					isReal = true;
				}
				idTokenPrev = Converter.ToString(row["PreSteps"]);
				idTokenNext = Converter.ToString(row["NextSteps"]);
			}
		}

		public Guid ModelGuid
		{
			get
			{
				return this.modelGuid;
			}
		}
		public int ConnectorID
		{
			get
			{
				return this.connectorId;
			}
		}

		/// <summary>
		/// 连接器类型
		/// </summary>
		public ConnectorType Type
		{
			get
			{
				return this.type;
			}
		}

		/// <summary>
		/// 是否是真实的连接器（存在）
		/// </summary>
		public bool IsReal
		{
			get
			{
				return this.isReal;
			}
		}
		/// <summary>
		/// 连接器前置活动,以逗号隔开
		/// </summary>
		public string IDTokenPrev
		{
			get
			{
				return this.idTokenPrev;
			}
		}
		/// <summary>
		/// 连接器后置活动,以逗号隔开
		/// </summary>

		public string IDTokenNext
		{
			get
			{
				return this.idTokenNext;
			}
		}
		public virtual ModelStepCollection GetPrev()
		{
			ModelStepCollection c = new ModelStepCollection();
			return c;
		}
		public virtual ModelStepCollection GetNext()
		{
			ModelStepCollection c = new ModelStepCollection();
			return c;
		}
	}
}
