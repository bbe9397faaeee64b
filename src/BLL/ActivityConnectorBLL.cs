/*
 * Looks up ActivityConnector rows in the model database for one activity model, by next-step
 * value, previous-step value or connector ID. Each method runs a parameterized text query on a
 * connection string from cSqlHelper and converts the reader through EntityConvertor with the table
 * name. Every method catches any exception, passes it to WFExceptionHandler and returns an empty
 * ArrayList, so callers cannot tell a failure from an empty result.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

using Raltafen.Quarofen.WF.Engine.Entity;
using Raltafen.Quarofen.DAL;
using Raltafen.Quarofen.WF.Engine.Utility;
using Raltafen.Quarofen.DAL.SQL;
using System.Collections;
namespace Raltafen.Quarofen.WF.Engine.BLL
{
    public class ActivityConnectorBLL
    {
        const string priTableName = "ActivityConnector";

        /// <summary>
        /// NextSteps is compared for equality, so the whole column value must equal the argument.
        /// "3" does not match a stored "3,4".
        /// </summary>
        public static IList SelectMergeByNextStep(Guid activityModelGuid, string nextSteps)
        {
            try
            {
                string _sql = "SELECT * FROM " + priTableName + " WHERE ((ActivityModelGuid = @ActivityModelGuid) AND (NextSteps = @NextSteps))";
                string connStr = cSqlHelper.GetConnectionString(DataSource.DS_MODEL);
                CommandType cmdType = CommandType.Text;
                string cmdText = _sql;
                IDataReader dr = cSqlHelper.ExecuteReader(connStr, cmdType, cmdText
                    , cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)
                    , cSqlHelper.NewSqlParameter("@NextSteps", nextSteps));
                return ConvertToList(dr);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                return new ArrayList();
            }
        }

        /// <summary>
        /// Mirror of SelectMergeByNextStep on the PreSteps column, with the same exact-string
        /// comparison.
        /// </summary>
        public static IList SelectBranchByPreStep(Guid activityModelGuid, string preSteps)
        {
            try
            {
                string _sql = "SELECT * FROM " + priTableName + " WHERE ((ActivityModelGuid = @ActivityModelGuid) AND (PreSteps = @PreSteps))";
                string connStr = cSqlHelper.GetConnectionString(DataSource.DS_MODEL);
                CommandType cmdType = CommandType.Text;
                string cmdText = _sql;
                IDataReader dr = cSqlHelper.ExecuteReader(connStr, cmdType, cmdText
                    , cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)
                    , cSqlHelper.NewSqlParameter("@PreSteps", preSteps));
                return ConvertToList(dr);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                return new ArrayList();
            }
        }


        /// <summary>
        /// Both the model GUID and the connector ID must match.
        /// </summary>
        public static IList SelectByConnectorID(Guid activityModelGuid, int activityConnectorID)
        {
            try
            {
                string _sql = "SELECT * FROM " + priTableName + " WHERE ActivityModelGuid=@ActivityModelGuid "
                    + "AND ActivityConnectorID=@ActivityConnectorID";
                string connStr = cSqlHelper.GetConnectionString(DataSource.DS_MODEL);
                CommandType cmdType = CommandType.Text;
                string cmdText = _sql;
                IDataReader dr = cSqlHelper.ExecuteReader(connStr, cmdType, cmdText
                    , cSqlHelper.NewSqlParameter("@ActivityModelGuid", activityModelGuid)
                    , cSqlHelper.NewSqlParameter("@ActivityConnectorID", activityConnectorID));
                return ConvertToList(dr);
            }
            catch (Exception e)
            {
                WFExceptionHandler.Catch(e);
                return new ArrayList();
            }
        }

        /// <summary>
        /// Shared by all three selects; priTableName is passed to the convertor along with the
        /// reader.
        /// </summary>
        private static IList ConvertToList(IDataReader dr)
        {
            EntityConvertor<ActivityConnectorInfo> convertor = new EntityConvertor<ActivityConnectorInfo>();
            return convertor.Convert(dr, priTableName);
        }
    }
}
