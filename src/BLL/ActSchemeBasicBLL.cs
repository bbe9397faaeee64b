/*
 * Reads activity scheme rows from the scheme database into ActSchemeBasicInfo lists, filtered by
 * scheme guid, by visibility, or by visibility joined to model versions. SelectByAcceptor builds
 * on SelectAllByNewVersion. For each visible scheme on a new-version model it finds the root step.
 * It keeps the scheme only when the given user, one of the user's own departments or one of the
 * user's roles is a transactor of that step. Every public method catches any exception, hands it
 * to WFExceptionHandler.Catch and returns an empty list, so callers cannot tell a failure from
 * having no matches.
 */
namespace Raltafen.Quarofen.WF.Engine.BLL
{
    using Raltafen.Quarofen.DAL;
    using Raltafen.Quarofen.DAL.SQL;
    using Raltafen.Quarofen.WF.Engine.Entity;
    using Raltafen.Quarofen.WF.Engine.Utility;
    using Raltafen.Noah.Principal;
    using Raltafen.Noah.Principal.Configuration;
    using Raltafen.Noah.Privileges;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;

    public class ActSchemeBasicBLL
    {
        public ActSchemeBasicBLL()
        {
        }

        /// <summary>
        /// Only the guid is filtered, so unlike SelectAll this also returns schemes whose
        /// IsVisibility is not 1.
        /// </summary>
        public static List<ActSchemeBasicInfo> SelectBySchemeGuid(Guid activitySchemeGuid)
        {
            try
            {
                ISelectDataSourceFace face = new SelectSQL();
                face.DataBaseAlias = DataSource.DS_SCHEME;
                face.SelectFromTable("ActSchemeBasic");
                face.AddWhere("ActivitySchemeGuid", activitySchemeGuid);
                return ConvertToList(face.ExecuteReader());
            }
            catch (Exception exception)
            {
                WFExceptionHandler.Catch(exception);
                return new List<ActSchemeBasicInfo>();
            }
        }

        /// <summary>
        /// Keeps only rows with IsVisibility = 1. On success the IList is the
        /// List&lt;ActSchemeBasicInfo&gt; from ConvertToList, while the failure path returns an
        /// ArrayList, so callers can rely on IList only.
        /// </summary>
        public static IList SelectAll()
        {
            try
            {
                ISelectDataSourceFace face = new SelectSQL();
                face.DataBaseAlias = DataSource.DS_SCHEME;
                face.SelectFromTable("ActSchemeBasic");
                face.AddWhere("IsVisibility", 1);
                return ConvertToList(face.ExecuteReader());
            }
            catch (Exception exception)
            {
                WFExceptionHandler.Catch(exception);
                return new ArrayList();
            }
        }

        /// <summary>
        /// Same visibility rule as SelectAll, plus an inner join to activitymodels that keeps only
        /// schemes whose model has isnewversion = 1; a scheme whose model row is missing drops out
        /// of the join.
        /// </summary>
        public static IList SelectAllByNewVersion()
        {
            try
            {
                string str = "SELECT a.activityschemeguid, a.activitymodelguid, a.schemename, a.authorid,a.authorname, a.createddatetime, a.lastmodifytime, a.schemedescription,a.isvisibility, a.taskformid, a.taskformname, a.hasexprop,a.schememonitor, a.schemeaccess, a.isshare, a.allowtime,a.allowtimeunit, a.warningtime, a.warningtimeunit, a.opinionstepid FROM actschemebasic a, activitymodels b WHERE a.activitymodelguid = b.activitymodelguid AND a.isvisibility = 1 AND b.isnewversion = 1";
                IDataReader dataReader = cSqlHelper.ExecuteReader(cSqlHelper.GetConnectionString(DataSource.DS_SCHEME), CommandType.Text, str);
                return ConvertToList(dataReader);
            }
            catch (Exception exception)
            {
                WFExceptionHandler.Catch(exception);
                return new ArrayList();
            }
        }

        /// <summary>
        /// Returns the visible new-version schemes whose root step lists the user as a transactor,
        /// directly or through a department or role; each result also carries the root step's
        /// ActivityModelStepId.
        /// </summary>
        public static List<FirstStepActSchemeBasicInfo> SelectByAcceptor(string userId)
        {
            try
            {
                string domainId = ConfigManager.GetInstance().Noah_domainId;
                SimpleUser user = OUFactory.CreateUserManager(domainId).GetUser(userId);
                OrganizeCollection organize = user.GetOrganize(QueryScope.OwnOrganize);
                List<KeyValuePair<string, object>> idParams = new List<KeyValuePair<string, object>>();
                string str2 = string.Empty;
                // Parameter names are numbered by idParams.Count, so they stay unique across
                // departments and roles. Example: two departments and one role give
                // "@DeptID0,@DeptID1" here and "@RoleID2" below.
                foreach (SimpleOrganize organize2 in organize)
                {
                    string paramName = "@DeptID" + idParams.Count;
                    if (str2.Length == 0)
                    {
                        str2 = str2 + paramName;
                    }
                    else
                    {
                        str2 = str2 + "," + paramName;
                    }
                    idParams.Add(new KeyValuePair<string, object>(paramName, organize2.ID));
                }
                // The clause ends in " OR " so it can sit in front of the user clause; with no
                // departments it stays empty and nothing is prepended.
                if (str2.Length != 0)
                {
                    str2 = " (ObjectType = 'Dept' AND ObjectID IN (" + str2 + ")) OR ";
                }
                IRoleUser user2 = new AboutRoleFactory().CreateRoleUserInstance(domainId);
                RoleCollection rolesByUserId = user2.GetRolesByUserId(user.ID);
                string str3 = string.Empty;
                foreach (Role role in rolesByUserId)
                {
                    string paramName = "@RoleID" + idParams.Count;
                    if (str3.Length == 0)
                    {
                        str3 = str3 + paramName;
                    }
                    else
                    {
                        str3 = str3 + "," + paramName;
                    }
                    idParams.Add(new KeyValuePair<string, object>(paramName, role.RoleID));
                }
                if (str3 != "")
                {
                    str3 = " (ObjectType = 'Role' AND ObjectID IN (" + str3 + ")) OR ";
                }
                // One transactor query runs per scheme that has a root step; schemes without one
                // are skipped, and only the first root step row is checked.
                IList list3 = SelectAllByNewVersion();
                List<FirstStepActSchemeBasicInfo> list4 = new List<FirstStepActSchemeBasicInfo>();
                for (int i = 0; i < list3.Count; i++)
                {
                    ActSchemeBasicInfo info = list3[i] as ActSchemeBasicInfo;
                    IList list5 = ActivityModelStepsBLL.SelectByRootStep(info.ActivityModelGuid, true);
                    if (list5.Count > 0)
                    {
                        ActivityModelStepsInfo info2 = list5[0] as ActivityModelStepsInfo;
                        // With the ids above, the condition becomes (department match OR role
                        // match OR user match) AND scheme AND step, so one match of any kind is
                        // enough. Only generated parameter names are concatenated into the SQL,
                        // never the ids themselves.
                        string sqlText = "SELECT * FROM ActSchemeStepTransactor WHERE (" + str2 + str3 + " (ObjectType = 'User' AND ObjectID =@ObjectID)) AND ActivitySchemeGuid = @ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
                        // A new parameter list is built for every query, holding all department
                        // and role parameters plus the user, scheme and step values.
                        List<IDbDataParameter> parameters = new List<IDbDataParameter>();
                        foreach (KeyValuePair<string, object> idParam in idParams)
                        {
                            parameters.Add(cSqlHelper.NewSqlParameter(idParam.Key, idParam.Value));
                        }
                        parameters.Add(cSqlHelper.NewSqlParameter("@ObjectID", userId));
                        parameters.Add(cSqlHelper.NewSqlParameter("@ActivitySchemeGuid", info.ActivitySchemeGuid));
                        parameters.Add(cSqlHelper.NewSqlParameter("@ActivityModelStepId", info2.ActivityModelStepId));
                        DataSet set = cSqlHelper.ExecuteDataset(cSqlHelper.GetConnectionString(DataSource.DS_SCHEME), CommandType.Text, sqlText, parameters.ToArray());
                        // One matching transactor row admits the scheme. The copied fields come
                        // from the scheme row, except ActivityModelStepId, which comes from the
                        // root step.
                        if (set.Tables[0].Rows.Count > 0)
                        {
                            FirstStepActSchemeBasicInfo item = new FirstStepActSchemeBasicInfo {
                                ActivityModelGuid = info.ActivityModelGuid,
                                ActivityModelStepId = info2.ActivityModelStepId,
                                ActivitySchemeGuid = info.ActivitySchemeGuid,
                                ActType = info.ActType,
                                AllowTime = info.AllowTime,
                                AllowTimeUnit = info.AllowTimeUnit,
                                FaredOrg = info.FaredOrg,
                                HasExProp = info.HasExProp,
                                TaskFormID = info.TaskFormID,
                                TaskFormName = info.TaskFormName,
                                OpinionStepId = info.OpinionStepId,
                                AuthorID = info.AuthorID,
                                AuthorName = info.AuthorName,
                                SchemeName = info.SchemeName
                            };
                            list4.Add(item);
                        }
                    }
                }
                return list4;
            }
            catch (Exception exception)
            {
                WFExceptionHandler.Catch(exception);
                return new List<FirstStepActSchemeBasicInfo>();
            }
        }

        /// <summary>
        /// Maps reader rows to ActSchemeBasicInfo through EntityConvertor with "ActSchemeBasic" as
        /// the table name; all three scheme-row queries above go through here.
        /// </summary>
        private static List<ActSchemeBasicInfo> ConvertToList(IDataReader dr)
        {
            EntityConvertor<ActSchemeBasicInfo> convertor = new EntityConvertor<ActSchemeBasicInfo>();
            return convertor.Convert(dr, "ActSchemeBasic");
        }
    }
}
