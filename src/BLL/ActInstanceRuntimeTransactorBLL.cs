/*
 * Reads the ActInstanceRuntimeTransactor rows for one activity instance and model step from the
 * instance database, using a SelectSQL builder with two equality filters. GetTransactorInfos maps
 * every row to an ActInstanceRuntimeTransactorInfo. GetTransactorObjects instead resolves rows to
 * SimpleUser objects in the configured domain.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.DAL.SQL;
using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.WF.Engine.Utility;

using Raltafen.Noah.Principal;
using Raltafen.Noah.Principal.Configuration;
namespace Raltafen.Quarofen.WF.Engine.BLL
{
    public class ActInstanceRuntimeTransactorBLL
    {
        public static List<ActInstanceRuntimeTransactorInfo> GetTransactorInfos(int activityInstanceId, int activityModelStepId)
        {
            ISelectDataSourceFace select = new SelectSQL();
            select.DataBaseAlias = DataSource.DS_INSTANCE;
            select.SelectFromTable("ActInstanceRuntimeTransactor");
            select.AddWhere("ActivityInstanceID", activityInstanceId);
            select.AddWhere("ActivityModelStepId", activityModelStepId);
            DataSet ds = select.ExecuteDataSet();
            return ConvertToInfo(ds.Tables[0].Rows);
        }

        /// <summary>
        /// The domain ID is read from ConfigManager once per call. An empty result gives an empty
        /// UserCollection.
        /// </summary>
        public static UserCollection GetTransactorObjects(int activityInstanceId, int activityModelStepId)
        {
            string domainId = ConfigManager.GetInstance().Noah_domainId;
            UserCollection transactors = new UserCollection();
            ISelectDataSourceFace select = new SelectSQL();
            select.DataBaseAlias = DataSource.DS_INSTANCE;
            select.SelectFromTable("ActInstanceRuntimeTransactor");
            select.AddWhere("ActivityInstanceID", activityInstanceId);
            select.AddWhere("ActivityModelStepId", activityModelStepId);
            DataSet ds = select.ExecuteDataSet();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                // Matching is case-insensitive through ToLower. Only "user" rows are resolved; any
                // other ObjectType falls out of the switch and is skipped.
                switch (Converter.ToString(dr["ObjectType"]).ToLower())
                {
                    case "user":
                        string userId = Converter.ToString(dr["ObjectID"]);
                        // A user ID missing from the domain is dropped without error. A user
                        // manager is created for the existence check and again for the lookup.
                        if (OUFactory.CreateUserManager(domainId).IsExist(userId))
                        {
                            SimpleUser user = OUFactory.CreateUserManager(domainId).GetUser(userId);
                            transactors.Add(user);
                        }
                        continue;
                }
            }
            return transactors;
        }

        /// <summary>
        /// Copies seven columns by name through Converter into one info object per row, keeping row
        /// order. No rows gives an empty list.
        /// </summary>
        private static List<ActInstanceRuntimeTransactorInfo> ConvertToInfo(DataRowCollection rows)
        {
            List<ActInstanceRuntimeTransactorInfo> list = new List<ActInstanceRuntimeTransactorInfo>();
            foreach (DataRow dr in rows)
            {
                ActInstanceRuntimeTransactorInfo info = new ActInstanceRuntimeTransactorInfo();
                info.ActivityInstanceID = Converter.ToInt32(dr["ActivityInstanceID"]);
                info.ActivityModelStepId = Converter.ToInt32(dr["ActivityModelStepId"]);
                info.ActivitySchemeGuid = Converter.ToGuid(dr["ActivitySchemeGuid"]);
                info.ID = Converter.ToInt32(dr["Id"]);
                info.ObjectId = Converter.ToString(dr["ObjectId"]);
                info.ObjectName = Converter.ToString(dr["ObjectName"]);
                info.ObjectType = Converter.ToString(dr["ObjectType"]);
                list.Add(info);
            }
            return list;
        }
    }
}
