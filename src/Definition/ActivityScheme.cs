/*
 * Extends an ActivityModel with one scheme. The constructor loads that scheme's ActSchemeBasic row
 * from the scheme data source into SchemeInfo and throws if the row is absent. Steps and nested
 * schemes are queried fresh on every call. Nested schemes are found from model steps whose
 * ActionName is InvokeStep, then from the InvokeHandler GUIDs on the matching scheme steps. The
 * static finders locate scheme rows and build each result through the constructor, so each object
 * built costs one more query.
 */
using System;
using System.Data;
using System.Collections;

using Raltafen.Noah.Privileges;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.Common;
using Raltafen.Quarofen.WF.Engine.AssignParser;
using Raltafen.Quarofen.ScriptEngine;
using Raltafen.Quarofen.ExceptionManagement;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
    /// <summary>
    /// WFScheme:工作流方案,流程引擎内部使用。
    /// </summary>
    public class ActivityScheme : ActivityModel
    {
        // 方案ID
        protected Guid schemeGuid=Guid.Empty;
        /// <summary>
        /// Created here, so SchemeInfo is never null. Its limit and warning fields keep their
        /// defaults when the matching columns are empty.
        /// </summary>
        protected  ActivitySchemeInfo schemeInfo=new ActivitySchemeInfo();
        /// <summary>
        /// 构造器，生成流程方案对象
        /// </summary>
        /// <param name="modelGuid">模型ID</param>
        /// <param name="schemeGuid">方案ID</param>
        public ActivityScheme(Guid modelGuid,Guid schemeGuid):base(modelGuid)
        {
            this.schemeGuid=schemeGuid;
            //读取方案属性
            ISelectDataSourceFace spFace=new SelectSQL();
            spFace.DataBaseAlias=DataSource.DS_SCHEME;
            spFace.SelectFromTable(tblName);
            spFace.AddWhere("ActivitySchemeGuid",schemeGuid);
            DataSet ds=spFace.ExecuteDataSet();
            if(ds.Tables[0].Rows.Count>0)
            {
                DataRow row=ds.Tables[0].Rows[0];
                this.schemeGuid=schemeGuid;
                schemeInfo.SchemeName=Converter.ToString(row["SchemeName"]);
                schemeInfo.AuthorID=Converter.ToString(row["AuthorID"]);
                schemeInfo.AuthorName=Converter.ToString(row["AuthorName"]);
                // These are direct casts, so a DBNull in CreatedDateTime or LastModifyTime throws
                // InvalidCastException instead of giving a default.
                schemeInfo.CreateTime =(DateTime)row["CreatedDateTime"];
                schemeInfo.ModifyTime=(DateTime)row["LastModifyTime"];
                schemeInfo.Description=Converter.ToString(row["SchemeDescription"]);
                schemeInfo.IsVisibility=Converter.ToBoolean(row["IsVisibility"]);
                schemeInfo.EntityID=Converter.ToString(row["TaskFormID"]);
                schemeInfo.EntityName=Converter.ToString(row["TaskFormName"]);
				schemeInfo.HasExProp=Converter.ToBoolean(row["HasExProp"]);
                schemeInfo.IsShare=Converter.ToBoolean(row["IsShare"]);
                // AllowTime counts as set unless it is DBNull or exactly the empty string, so
                // whitespace counts as set. For example, AllowTime "3" makes IsProcessLimit true
                // and ProcessLength "3". AllowTimeUnit is then cast directly, which throws if it
                // is DBNull.
                if(!(row["AllowTime"]==DBNull.Value||"".Equals(row["AllowTime"])))
                {
                    schemeInfo.IsProcessLimit =true;
                    schemeInfo.ProcessLength=(string)row["AllowTime"];
                    schemeInfo.ProcessUnit=(string)row["AllowTimeUnit"];
                }
                // Follows the same rule as AllowTime: WarningTime is set unless it is DBNull or
                // empty, and WarningTimeUnit is then cast directly.
                if(!(row["WarningTime"]==DBNull.Value||"".Equals(row["WarningTime"])))
                {
                    schemeInfo.IsWarningLimit=true;
                    schemeInfo.WarningLength=(string)row["WarningTime"];
                    schemeInfo.WarningUnit=(string)row["WarningTimeUnit"];
                }
            }
            else
            {
                // An unknown scheme GUID fails construction, so an ActivityScheme object always
                // has a loaded row behind it.
                Exception e=new Exception("指定的流程方案不存在: SchemeGuid=" + schemeGuid.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 方案属性信息
        /// </summary>
        public ActivitySchemeInfo SchemeInfo
        {
            get
            {
                return schemeInfo;
            }
        }

        /// <summary>
        /// 流程方案标识，ActivityScheme属性
        /// </summary>
        public Guid SchemeGuid
        {
            get
            {
                return schemeGuid;
            }
        }

        /// <summary>
        /// 获取对象的子集合（方案步骤集合），类型为SchemeStepCollection，
        /// 与ModelStepCollection对比。
        /// </summary>
        public SchemeStepCollection GetStep()
        {
            // Builds one SchemeStep per ActSchemeStep row of this scheme, passing the model GUID,
            // the scheme GUID and the row's model step ID.
            SchemeStepCollection collection=new SchemeStepCollection();
            ISelectDataSourceFace spFace=new SelectSQL();
            spFace.DataBaseAlias=DataSource.DS_SCHEME;
            spFace.SelectFromTable("ActSchemeStep");
            spFace.AddWhere("ActivitySchemeGuid",schemeGuid);
            DataSet ds=spFace.ExecuteDataSet();
            foreach(DataRow row in ds.Tables[0].Rows)
            {
                SchemeStep step=new SchemeStep(modelGuid,SchemeGuid,Converter.ToInt32(row["ActivityModelStepId"]));
                collection.Add(step);
            }
            return collection;
        }

        /// <summary>
        /// 获取嵌套流程列表，类型为ActivityScheme
        /// </summary>
        public IList GetSubScheme()
        {
            //获取子方案列表
            IList list=new ArrayList();
            // The candidate nested steps come from the model data source; their scheme-side
            // settings are then looked up in the scheme data source.
            ISelectDataSourceFace spFaceModel=new SelectSQL();
            spFaceModel.SelectFromTable("ActivityModelSteps");
            spFaceModel.DataBaseAlias=DataSource.DS_MODEL;
            spFaceModel.AddWhere("ActivityModelGuid",modelGuid);
            spFaceModel.AddWhere("ActionName","InvokeStep");
            DataSet ds=spFaceModel.ExecuteDataSet();
            foreach(DataRow drModel in ds.Tables[0].Rows)
            {
                //挨个取指定的嵌套步骤的的方案GUID
                ISelectDataSourceFace faceScheme=new SelectSQL();
                faceScheme.SelectFromTable("ActSchemeStep");
                faceScheme.DataBaseAlias=DataSource.DS_SCHEME;
                faceScheme.AddWhere("ActivitySchemeGuid",schemeGuid);
                faceScheme.AddWhere("ActivityModelStepId",Converter.ToInt32(drModel["ActivityModelStepId"]));
                DataSet dsScheme=faceScheme.ExecuteDataSet();
                foreach(DataRow rowScheme in dsScheme.Tables[0].Rows)
                {
                    // Each kept handler costs three queries: IsExist, GetBySchemeId, and the
                    // constructor that GetBySchemeId calls. A handler that appears on several
                    // steps is added once per step.
                    if(IsExist(Converter.ToGuid(rowScheme["InvokeHandler"])))
                    {
                        //提出嵌套方案
                        list.Add(GetBySchemeId(Converter.ToGuid(rowScheme["InvokeHandler"])));
                    }
                }
            }
            return list;
        }


        #region Get *** By ***

        /// <summary>
        /// 获取方案的根步骤
        /// </summary>
        public SchemeStep GetRootStep()
        {
            // Takes the model's root step and rebinds it to this scheme by step ID. If the model
            // has no root, the result is null.
            ModelStep modelStep=base.GetRootStep();
            if(modelStep!=null)
            {
                SchemeStep schemeStep=new SchemeStep(modelGuid,schemeGuid,modelStep.StepID);
                return schemeStep;
            }
            else
                return null;
        }

        /// <summary>
        /// 判断指定方案对象是否在数据库存在
        /// </summary>
        public static bool IsExist(Guid schemeGuid)
        {
            // Checks only whether a row exists; no scheme object is built.
            ISelectDataSourceFace spFace=new SelectSQL();
            spFace.DataBaseAlias=DataSource.DS_SCHEME;
            spFace.SelectFromTable(tblName);
            spFace.AddWhere("ActivitySchemeGuid",schemeGuid);
            DataSet ds=spFace.ExecuteDataSet();
            if(ds.Tables[0].Rows.Count>0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据方案标识schemeID，返回方案对象。
        /// </summary>
        public static ActivityScheme GetBySchemeId(Guid schemeGuid)
        {
            ISelectDataSourceFace spFace=new SelectSQL();
            spFace.DataBaseAlias=DataSource.DS_SCHEME;
            spFace.SelectFromTable(tblName);
            spFace.AddWhere("ActivitySchemeGuid",schemeGuid);
            DataSet ds=spFace.ExecuteDataSet();
            if(ds.Tables[0].Rows.Count>0)
            {
                DataRow row=ds.Tables[0].Rows[0];
                // The model GUID is read from the scheme row itself, whereas the public
                // constructor trusts the GUID its caller passes.
                return new ActivityScheme(Converter.ToGuid(row["ActivityModelGuid"]),schemeGuid);
            }
            // An unknown scheme GUID returns null here instead of throwing the way the constructor
            // does.
            return null;
        }

        /// <summary>
        /// Only models flagged IsNewVersion=1 are scanned, so schemes tied only to other model rows
        /// are left out. Each scheme found is constructed, which costs one more query each.
        /// </summary>
        public static IList GetAll()
        {
            ArrayList list=new ArrayList();
            ISelectDataSourceFace spFace=new SelectSQL();
            spFace.DataBaseAlias=DataSource.DS_MODEL;
            spFace.SelectFromTable("ActivityModels");
            spFace.AddWhere("IsNewVersion",1);
            spFace.SelectColumn("ActivityModelGuid");
            DataSet ds=spFace.ExecuteDataSet();
            foreach(DataRow row in ds.Tables[0].Rows)
            {
                ISelectDataSourceFace spFaceScheme=new SelectSQL();
                spFaceScheme.DataBaseAlias=DataSource.DS_SCHEME;
                spFaceScheme.SelectFromTable("ActSchemeBasic");
                spFaceScheme.AddWhere("ActivityModelGuid",Converter.ToGuid(row["ActivityModelGuid"]));
                DataSet dsSp=spFaceScheme.ExecuteDataSet();
                foreach(DataRow rowSp in dsSp.Tables[0].Rows)
                {
                    ActivityScheme act=new ActivityScheme(Converter.ToGuid(row["ActivityModelGuid"]),Converter.ToGuid(rowSp["ActivitySchemeGuid"]));
                    list.Add(act);
                }
            }
            return list;
        }

        /// <summary>
        /// Walks the same IsNewVersion=1 models as GetAll, but filters each model's schemes by
        /// name.
        /// </summary>
        public static IList FindBySchemeName(string schemeName)
        {
            ArrayList list=new ArrayList();
            ISelectDataSourceFace spFace=new SelectSQL();
            spFace.DataBaseAlias=DataSource.DS_MODEL;
            spFace.SelectFromTable("ActivityModels");
            spFace.AddWhere("IsNewVersion",1);
            spFace.SelectColumn("ActivityModelGuid");
            DataSet ds=spFace.ExecuteDataSet();
            foreach(DataRow row in ds.Tables[0].Rows)
            {
                ISelectDataSourceFace spFaceScheme=new SelectSQL();
                spFaceScheme.DataBaseAlias=DataSource.DS_SCHEME;
                spFaceScheme.SelectFromTable("ActSchemeBasic");
                spFaceScheme.AddWhere("ActivityModelGuid",Converter.ToGuid(row["ActivityModelGuid"]));
                // The name is wrapped in % and sent as a LIKE pattern without escaping, so any %
                // or _ in it act as wildcards. An empty or null schemeName yields "%%", which
                // matches every non-null name.
                spFaceScheme.AddWhere("SchemeName",Comparison.Like,"%" + schemeName + "%");
                spFaceScheme.SelectColumn("ActivitySchemeGuid");
                DataSet dsSp=spFaceScheme.ExecuteDataSet();
                foreach(DataRow rowSp in dsSp.Tables[0].Rows)
                {
                    ActivityScheme act=new ActivityScheme(Converter.ToGuid(row["ActivityModelGuid"]),Converter.ToGuid(rowSp["ActivitySchemeGuid"]));
                    list.Add(act);
                }
            }
            return list;
        }
        #endregion
        /// <summary>
        /// Shared by the constructor, IsExist and GetBySchemeId.
        /// </summary>
        private static string tblName="ActSchemeBasic";
    }
}
