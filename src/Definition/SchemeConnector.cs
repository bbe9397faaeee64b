/*
 * Loads the routing setup of one connector in a process scheme. The constructor runs three queries
 * against the scheme database. The routing rule sets the router type and whether the connector is
 * real, and the custom rules fill routerScript keyed by next step id. The task rule supplies a
 * selection mode and an XML expression, which ParseExp splits into must-select, include and
 * exclude collections. GetByPrevStep finds, in the model database, a connector whose previous
 * steps contain a given step and builds it this way.
 */
using System;

using System.Xml;
using System.Data;
using System.Collections;
using System.Collections.Specialized;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.RoutinRouter;

namespace Raltafen.Quarofen.WF.Engine.Definition
{
    /// <summary>
    /// 实例化的活动连接线
    /// </summary>
    public class SchemeConnector
    {
        protected int connectorId;
        protected Guid schemeGuid = Guid.Empty;
        protected bool isReal = false;
        /// <summary>
        /// Stays NOTHING when no routing row exists or when its type string matches none of the
        /// cases.
        /// </summary>
        protected ERouterType routerType = ERouterType.NOTHING;
        protected NameValueCollection routerScript = new NameValueCollection();
        /// <summary>
        /// When no task rule row exists, the mode stays "multi", the expression stays empty and the
        /// three selection collections stay empty.
        /// </summary>
        protected string selectMode = "multi";
        protected string selectExpression = String.Empty;
        protected NameValueCollection selectComprise = new NameValueCollection();
        protected NameValueCollection selectMutex = new NameValueCollection();
        protected ArrayList selectNecessary = new ArrayList();

		public SchemeConnector(Guid schemeGuid, int connectorId)
		{
            this.schemeGuid = schemeGuid;
            this.connectorId = connectorId;

            //1.1 类型获取  
            ISelectDataSourceFace sql = new SelectSQL();
            sql.SelectFromTable("ActSchemeRuleRoutin");
            sql.DataBaseAlias = DataSource.DS_SCHEME;
            sql.AddWhere("ActivitySchemeGuid", schemeGuid);
            sql.AddWhere("ActivityConnectorID", connectorId);
            DataSet ds = sql.ExecuteDataSet();
            // Only the first matching row is read; any others are ignored.
            if (ds.Tables[0].Rows.Count > 0)
            {
                #region 模型当中存在信息
                switch (ds.Tables[0].Rows[0]["RoutinRuleType"] as String)
                {
                    case "OR_BRANCH":
                        //驱动规则解析, 需要工作流引擎的支持
                        String activeType = RuleParseTools.ParseRuleExp(ds.Tables[0].Rows[0]["RuleExp"] as String)[ "ACTIVE_TYPE" ].ToString();
                        if (activeType == "manual")
                        {
                            routerType = ERouterType.MANUAL_BRANCH;
                        }
                        if (activeType == "script")
                        {
                            routerType = ERouterType.SCRIPT_BRANCH;
                        }
                        break;
                    case "AND_BRANCH":
                        routerType = ERouterType.AND_BRANCH;
                        break;
                    case "OR_MERGE":
                        routerType = ERouterType.OR_MERGE;
                        break;
                    case "AND_MERGE":
                        routerType = ERouterType.AND_MERGE;
                        break;
                    default:
                        break;
                }
                #endregion

                // Read only when a routing row exists; otherwise isReal stays false.
                isReal = Converter.ToBoolean(ds.Tables[0].Rows[0]["RealConnector"]);
            }

            //1.2、读取规则实例库，装备选人规则
            ISelectDataSourceFace ruleSql = new SelectSQL();
            ruleSql.SelectFromTable("ActSchemeCustomRule");
            ruleSql.DataBaseAlias = DataSource.DS_SCHEME;
            ruleSql.AddWhere("ActivitySchemeGuid", schemeGuid);
            ruleSql.AddWhere("ActivityConnectorId", connectorId);
            DataSet dsRule = ruleSql.ExecuteDataSet();
            foreach( DataRow dr in dsRule.Tables[0].Rows )
            {
                // NameValueCollection.Add appends, so two rules for the same next step keep both
                // expressions under one key, and Get returns them joined by a comma.
                this.routerScript.Add( dr["NextStepId"].ToString(), dr["RuleExp"] as String );
            }

            //2.1读取活动实例ActSchemeConnectorTaskRule
            ISelectDataSourceFace sqlTask = new SelectSQL();
            sqlTask.SelectFromTable("ActSchemeConnectorTaskRule");
            sqlTask.DataBaseAlias =  DataSource.DS_SCHEME;
            sqlTask.AddWhere("ActivitySchemeGuid", schemeGuid );
            sqlTask.AddWhere("ActivityConnectorID", connectorId );
            DataSet dsTask = sqlTask.ExecuteDataSet();
            if ( dsTask.Tables[0].Rows.Count >0 )
            {
                DataRow dr = dsTask.Tables[0].Rows[0];
                // Lower-cased so that later comparisons against the mode do not depend on the
                // stored case.
                this.selectMode = ( ( dr["SelectedType"] as String ).ToLower() );
                this.selectExpression = dr["StepRuleExp"] as String;
                // Must run after selectExpression is set, because ParseExp reads it.
                this.ParseExp();
            }
        }

        public Guid SchemeGuid
        {
            get { return this.schemeGuid; }
        }

        public int ConnectorID
        {
            get { return this.connectorId; }
        }

        public bool IsReal
        {
            get { return this.isReal; }
        }

        public ERouterType RouterType
        {
            get { return this.routerType; }
        }
        public NameValueCollection RouterScript
        {
            get { return this.routerScript; }
        }

        public String SelectMode
        {
            get { return this.selectMode; }
        }

        public String SelectExpression
        {
            get { return this.selectExpression; }
        }

        public NameValueCollection SelectComprise
        {
            get { return this.selectComprise; }
        }

        public NameValueCollection SelectMutex
        {
            get { return this.selectMutex; }
        }

        public IList SelectNecessary
        {
            get { return this.selectNecessary; }
        }

        public static SchemeConnector GetByPrevStep(Guid modelGuid, Guid schemeGuid, int stepId)
        {
            //1、根据模型GUID与当前步骤获活动连接线ID
            ISelectDataSourceFace sql = new SelectSQL();
            sql.SelectFromTable("ActivityConnector");
            sql.DataBaseAlias = DataSource.DS_MODEL;
            sql.SelectColumns(new string[] { "ActivityConnectorID" });
            sql.AddWhere("ActivityModelGuid", Comparison.Equal, modelGuid, 1);
            // PreSteps holds comma-separated step ids, and the four tests match the id alone,
            // first, last or in the middle. For stepId 5 the patterns are "5", "5,%", "%,5" and
            // "%,5,%", so "3,5,8" matches while "15" and "3,15" do not.
            WhereClause wc = sql.AddWhere("PreSteps", Comparison.Equal, stepId.ToString(), 1);
            wc.AddClause(LgOperator.Or, "PreSteps", Comparison.Like, stepId+",%");
            wc.AddClause(LgOperator.Or, "PreSteps", Comparison.Like, "%,"+stepId);
            wc.AddClause(LgOperator.Or, "PreSteps", Comparison.Like, "%,"+stepId+",%");
            DataSet ds = sql.ExecuteDataSet();
            if (ds.Tables[0].Rows.Count > 0)
            {
                // If several connectors list the step, only the first returned row is used; when
                // none is found the method returns null.
                int connectorID = Converter.ToInt32(ds.Tables[0].Rows[0]["ActivityConnectorID"]);
                return new SchemeConnector(schemeGuid, connectorID);
            }

            return null;
        }

        private void ParseExp()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities referenced by the expression are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(this.selectExpression);
            XmlElement oRootElmt = doc.DocumentElement;
            // Expects a steps root holding step elements with StepId, SelectedType, IncludeStepId
            // and ExcludeStepId attributes. For StepId "2" with IncludeStepId "3,4",
            // selectComprise gets key "2" with the values "3" and "4". An empty attribute splits
            // into one empty string, which is still added.
            XmlNodeList xnl = oRootElmt.SelectNodes("/steps/step");
            foreach (XmlNode ctlNode in xnl)
            {
                String stepId = ctlNode.Attributes["StepId"].Value;
                // Only the exact value "must" marks the step as necessary, and the comparison is
                // case-sensitive.
                if ("must".Equals(ctlNode.Attributes["SelectedType"].Value))
                {
                    this.selectNecessary.Add(stepId);
                }
                String[] includeArr = ctlNode.Attributes["IncludeStepId"].Value.Split(',');
                String[] excludeArr = ctlNode.Attributes["ExcludeStepId"].Value.Split(',');

                for (int index = 0; index < includeArr.Length; index++)
                {
                    this.selectComprise.Add(stepId, includeArr[index]);
                }
                for (int index = 0; index < excludeArr.Length; index++)
                {
                    this.selectMutex.Add(stepId, excludeArr[index]);
                }
            }
        }
    }
}
