/*
 * Holds the alias names of the workflow model, scheme and instance databases, the principle
 * library and the common module, which the engine passes to cSqlHelper and SelectSQL to choose a
 * data source.
 */
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.BLL;


namespace Raltafen.Quarofen.WF.Engine
{
	/// <summary>
	/// 数据源。
	/// </summary>
	internal class DataSource
	{
		public DataSource()
		{
			
		}

		//流程建模数据源
		public static readonly string DS_MODEL = "workflow_model";
		//流程方案数据源
		public static readonly string DS_SCHEME = "workflow_scheme";
		//流程实例数据源
		public static readonly string DS_INSTANCE = "workflow_instance";

        //原理库数据源
        public static readonly string DS_PRINCIPLE = "principle";

        //通用模块
        public static readonly string DS_COMMON = "common";
	}
}
