/*
 * Runs SQL on the "workflow_instance" connection, passing each value as a numbered parameter, so
 * @p0 is the first value, @p1 the second, and so on. Scalar and Count build on Rows, and Tasks
 * maps the tasks of one batch by handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Raltafen.Quarofen.DAL;

namespace Raltafen.Quarofen.WF.Engine.Tests
{
    /// <summary>Plain SQL on the test database, through the data-access stand-in, values as parameters @p0, @p1, ...</summary>
    public static class Db
    {
        private static IDbDataParameter[] Parameters(object[] values)
        {
            IDbDataParameter[] parameters = new IDbDataParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // A value the SQL names twice, as @p0 in Seed.User, is passed once.
                parameters[i] = cSqlHelper.NewSqlParameter("@p" + i, values[i]);
            }
            return parameters;
        }

        public static int Exec(string sql, params object[] values)
        {
            return cSqlHelper.ExecuteNonQuery(cSqlHelper.GetConnectionString("workflow_instance"), CommandType.Text, sql, Parameters(values));
        }

        public static DataTable Rows(string sql, params object[] values)
        {
            // Only the first result table is returned.
            return cSqlHelper.ExecuteDataset(cSqlHelper.GetConnectionString("workflow_instance"), CommandType.Text, sql, Parameters(values)).Tables[0];
        }

        public static object Scalar(string sql, params object[] values)
        {
            DataTable rows = Rows(sql, values);
            // Returns null when no row matches; a DBNull cell is returned unchanged.
            return rows.Rows.Count == 0 ? null : rows.Rows[0][0];
        }

        /// <summary>The tasks of a batch: each handler with the given column (TaskState or TaskType).</summary>
        public static Dictionary<string, int> Tasks(int inst, int batch, string column = "TaskState")
        {
            // The column name is spliced into the SQL text because names cannot be parameters;
            // ToDictionary throws if one handler has two tasks in the batch.
            return Rows("SELECT TransactorID, " + column + " FROM ActInstanceTaskTodoList WHERE ActivityInstanceID=@p0 AND ActivityTaskBatchID=@p1", inst, batch)
                .Rows.Cast<DataRow>().ToDictionary(r => (string)r[0], r => Convert.ToInt32(r[1]));
        }

        public static int Count(string sql, params object[] values)
        {
            // A null from Scalar converts to 0.
            return Convert.ToInt32(Scalar(sql, values));
        }
    }
}
