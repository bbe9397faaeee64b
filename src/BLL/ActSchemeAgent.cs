/*
 * Looks up the ActSchemeAgent rows for one step of a flow scheme instance and returns them as an
 * ArrayList. SelectListByStepID runs the private reader query inside the caller's transaction. It
 * then hands the resulting reader to ConvertProvider, with the table name as the mapping key.
 */
using System;
using System.Collections;
using System.Text;
using Raltafen.Quarofen.DAL;
using System.Data;
namespace Raltafen.Quarofen.WF.Engine.BLL
{
  public  class ActSchemeAgent
    {
      public ActSchemeAgent() { }
      /// <summary>
      /// 依据流程方案实例在步骤模型内部相关标识进行查询
      /// </summary>
      /// <param name="activitySchemeGuid"></param>
      /// <param name="activityModelStepId"></param>
      /// <param name="transaction"></param>
      /// <returns></returns>
      private static IDataReader SelectByStepID(Guid activitySchemeGuid,int activityModelStepId,IDbTransaction transaction)
      {
          // No connection string is fetched here; the command runs on the connection of the
          // transaction passed in, so the caller owns that transaction and its commit or rollback.
          IDbTransaction _transaction = transaction;
          CommandType   _cmdType = CommandType.Text;
          string        _cmdText = priSelectByStepID;
          IDbDataParameter[] _dbParameters = new  IDbDataParameter[2];
          _dbParameters[0]=cSqlHelper.NewSqlParameter("@ActivitySchemeGuid",activitySchemeGuid);
          _dbParameters[1]=cSqlHelper.NewSqlParameter("@ActivityModelStepId",activityModelStepId);
          return cSqlHelper.ExecuteReader(_transaction,_cmdType,_cmdText,_dbParameters);
      }

        /// <summary>
    /// 依据流程方案步骤进行查询
    /// </summary>
    /// <param name="activitySchemeGuid"></param>
    /// <param name="activityModelStepId"></param>
    /// <param name="transaction"></param>
    /// <returns></returns>
        public static ArrayList SelectListByStepID(Guid activitySchemeGuid, int activityModelStepId, IDbTransaction transaction)
          {
              ConvertProvider _cp = new ConvertProvider();
              return _cp.Convert(SelectByStepID(activitySchemeGuid, activityModelStepId, transaction), "ActSchemeAgent");
          }


        #region PrivateDefinition
        //依据流程实例在步骤模型内部的标识进行查询
        public static string priSelectByStepID = "SELECT ActivitySchemeGuid,ActivityModelStepId,LHandleID,ObjectType,ObjectID,ObjectName FROM ActSchemeAgent WHERE ActivitySchemeGuid=@ActivitySchemeGuid AND ActivityModelStepId=@ActivityModelStepId";
        #endregion
    }
}
