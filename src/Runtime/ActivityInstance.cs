/*
 * Loads one workflow instance row from the instance database into an ActivityInstanceInfo, on top
 * of the model and scheme identity kept by ActivityScheme. GetByInstanceID reads the scheme guid
 * from the instance row and the model guid from the scheme row. It then constructs the instance,
 * whose constructor reads the same instance row again through Initialize. GetTodoTask turns the
 * instance's to-do rows into TaskTodo objects.
 */
namespace Raltafen.Quarofen.WF.Engine.Runtime
{
    using Raltafen.Quarofen.DAL;
    using Raltafen.Quarofen.DAL.SQL;
    using Raltafen.Quarofen.ExceptionManagement;
    using Raltafen.Quarofen.WF.Engine.Definition;
    using Raltafen.Quarofen.WF.Engine.StepsDriver;
    using Raltafen.Quarofen.WF.Engine.Utility;
    using System;
    using System.Collections;
    using System.Data;

    public class ActivityInstance : ActivityScheme, IInstanceContext
    {
        /// <summary>
        /// Set by the constructor before Initialize runs; every query in this class filters on it.
        /// </summary>
        protected int instanceId = 0;
        /// <summary>
        /// Created up front; Initialize fills only the values whose columns are not DBNull, leaving
        /// the others at their defaults.
        /// </summary>
        protected ActivityInstanceInfo instanceInfo = new ActivityInstanceInfo();
        private static string tblName = "ActInstanceBasic";

        public ActivityInstance(Guid modelGuid, Guid schemeGuid, int instanceId) : base(modelGuid, schemeGuid)
        {
            this.instanceId = instanceId;
            // Initialize is virtual and called from the constructor, so an override runs before a
            // derived class's constructor body.
            this.Initialize();
        }

        /// <summary>
        /// Throws when no instance row exists, so construction fails for an unknown id.
        /// </summary>
        protected virtual void Initialize()
        {
            ISelectDataSourceFace face = new SelectSQL();
            face.DataBaseAlias = DataSource.DS_INSTANCE;
            face.SelectFromTable(tblName);
            face.AddWhere("ActivityInstanceID", this.instanceId);
            DataSet set = face.ExecuteDataSet();
            if (set.Tables[0].Rows.Count > 0)
            {
                DataRow row = set.Tables[0].Rows[0];
                if (row["StartupTime"] != DBNull.Value)
                {
                    this.instanceInfo.CreateTime = (DateTime) row["StartupTime"];
                }
                this.instanceInfo.CreatorID = Converter.ToString(row["Initiator"]);
                // CurStep holds step ids separated by commas: "3,5" gives {"3","5"}, and an empty
                // string gives an array holding one empty string.
                this.instanceInfo.CurrentStep = Converter.ToString(row["CurStep"]).Split(new char[] { ',' });
                if (row["CompleteTime"] != DBNull.Value)
                {
                    this.instanceInfo.FinishTime = (DateTime) row["CompleteTime"];
                }
                if (row["DueTime"] != DBNull.Value)
                {
                    this.instanceInfo.LimitTime = (DateTime) row["DueTime"];
                }
                if (row["CurState"] != DBNull.Value)
                {
                    // CurState values 0 to 3 map to Blocked, Active, Remove and Accomplish; any
                    // other number leaves State as it was.
                    switch (Converter.ToInt32(row["CurState"]))
                    {
                        case 0:
                            this.instanceInfo.State = ActiveState.Blocked;
                            break;

                        case 1:
                            this.instanceInfo.State = ActiveState.Active;
                            break;

                        case 2:
                            this.instanceInfo.State = ActiveState.Remove;
                            break;

                        case 3:
                            this.instanceInfo.State = ActiveState.Accomplish;
                            break;
                    }
                }
            }
            else
            {
                Exception exception = new Exception("指定的流程实例不存在: InstanceID=" + this.instanceId.ToString());
                throw exception;
            }
        }

        /// <summary>
        /// Makes one TaskTodo.GetByTaskID call per to-do row, keyed by this instance and the row's
        /// batch and task ids; the list is empty when the instance has no to-do rows.
        /// </summary>
        public IList GetTodoTask()
        {
            ArrayList list = new ArrayList();
            ISelectDataSourceFace face = new SelectSQL();
            face.DataBaseAlias = DataSource.DS_INSTANCE;
            face.SelectFromTable("ActInstanceTaskTodoList");
            face.AddWhere("ActivityInstanceID", this.instanceId);
            DataSet set = face.ExecuteDataSet();
            foreach (DataRow row in set.Tables[0].Rows)
            {
                TaskTodo todo = TaskTodo.GetByTaskID(this.instanceId, Converter.ToInt32(row["ActivityTaskBatchID"]), Converter.ToInt32(row["ActivityTaskID"]));
                list.Add(todo);
            }
            return list;
        }

        /// <summary>
        /// Returns null rather than throwing when either the instance row or its scheme row is
        /// missing. When both exist, the constructor queries the instance row a second time.
        /// </summary>
        public static ActivityInstance GetByInstanceID(int instanceId)
        {
            ISelectDataSourceFace face = new SelectSQL();
            face.DataBaseAlias = DataSource.DS_INSTANCE;
            face.SelectFromTable(tblName);
            face.AddWhere("ActivityInstanceID", instanceId);
            DataSet set = face.ExecuteDataSet();
            if (set.Tables[0].Rows.Count > 0)
            {
                DataRow row = set.Tables[0].Rows[0];
                ISelectDataSourceFace face2 = new SelectSQL();
                face2.DataBaseAlias = DataSource.DS_SCHEME;
                face2.SelectFromTable("ActSchemeBasic");
                face2.AddWhere("ActivitySchemeGuid", Converter.ToGuid(row["ActivitySchemeGuid"]));
                DataSet set2 = face2.ExecuteDataSet();
                if (set2.Tables[0].Rows.Count > 0)
                {
                    DataRow dataRow = set2.Tables[0].Rows[0];
                    return new ActivityInstance(Converter.ToGuid(dataRow["ActivityModelGuid"]), Converter.ToGuid(dataRow["ActivitySchemeGuid"]), instanceId);
                }
            }
            return null;
        }

        public int InstanceID
        {
            get
            {
                return this.instanceId;
            }
        }

        public ActivityInstanceInfo InstanceInfo
        {
            get
            {
                return this.instanceInfo;
            }
        }

    }
}
