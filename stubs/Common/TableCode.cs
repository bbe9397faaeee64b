// Stand-in for the code generator Raltafen.Quarofen.Common.Utility.TableCode, which can't be had.
// It keeps the last code given for each entity and field in its own table Sys_TableCode
// (db/common.sql, in the "common" alias) and gives the next one, padded to the length asked for.
using System.Data;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.Common.Utility
{
    public class TableCode
    {
        public string NewCode(string entityId, string field, string length)
        {
            IDbTransaction trans = cSqlHelper.GetTransByAlias("common");
            try
            {
                IDbDataParameter[] key = { cSqlHelper.NewSqlParameter("@EntityID", entityId ?? ""), cSqlHelper.NewSqlParameter("@FieldName", field) };
                cSqlHelper.ExecuteNonQuery(trans, CommandType.Text,
                    "INSERT INTO Sys_TableCode (EntityID, FieldName, LastCode) VALUES (@EntityID, @FieldName, 1) " +
                    "ON DUPLICATE KEY UPDATE LastCode = LastCode + 1", key);
                DataSet ds = cSqlHelper.ExecuteDataset(trans, CommandType.Text,
                    "SELECT LastCode FROM Sys_TableCode WHERE EntityID=@EntityID AND FieldName=@FieldName", key);
                return Converter.ToInt32(ds.Tables[0].Rows[0][0]).ToString().PadLeft(int.Parse(length), '0');
            }
            catch
            {
                cSqlHelper.RollbackTrans(trans);
                throw;
            }
            finally
            {
                cSqlHelper.CommitTrans(trans);
            }
        }
    }
}
