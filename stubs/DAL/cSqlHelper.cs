// Stand-in for the data-access library Raltafen.Quarofen.DAL (cSqlHelper), which can't be had.
// It runs the engine's SQL on MariaDB through MySqlConnector. Each alias takes its connection
// string from the setting WF_DB_<ALIAS> (for example WF_DB_WORKFLOW_INSTANCE), else from WF_DB,
// else every alias points at the database "wfengine" on 127.0.0.1.
// The few SQL-Server-only forms the engine's own SQL text holds are turned into MariaDB's just
// before a statement runs (see Translate).
using System;
using System.Data;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Raltafen.Quarofen.DAL
{
    public static class cSqlHelper
    {
        private const string DefaultConnection =
            "Server=127.0.0.1;Port=3306;Database=wfengine;User ID=wf;Password=wf;AllowUserVariables=true;SslMode=None";

        public static string GetConnectionString(string alias)
        {
            return Environment.GetEnvironmentVariable("WF_DB_" + alias.ToUpperInvariant())
                ?? Environment.GetEnvironmentVariable("WF_DB")
                ?? DefaultConnection;
        }

        /// <summary>Opens a connection for the alias and begins a transaction on it.</summary>
        public static IDbTransaction GetTransByAlias(string alias)
        {
            MySqlConnection connection = new MySqlConnection(GetConnectionString(alias));
            connection.Open();
            return new Transaction(connection, connection.BeginTransaction(IsolationLevel.ReadCommitted));
        }

        /// <summary>Commits and closes; a transaction already rolled back is only closed.</summary>
        public static void CommitTrans(IDbTransaction transaction)
        {
            Transaction trans = (Transaction)transaction;
            try
            {
                if (!trans.Ended)
                {
                    trans.Commit();
                }
            }
            finally
            {
                trans.Dispose();
            }
        }

        public static void RollbackTrans(IDbTransaction transaction)
        {
            Transaction trans = (Transaction)transaction;
            if (!trans.Ended)
            {
                trans.Rollback();
            }
        }

        public static IDbDataParameter NewSqlParameter(string name, object value)
        {
            return new MySqlParameter(name, value ?? DBNull.Value);
        }

        public static IDataReader ExecuteReader(IDbTransaction transaction, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            return CreateCommand((Transaction)transaction, commandText, parameters).ExecuteReader();
        }

        /// <summary>Opens its own connection, which closes with the reader.</summary>
        public static IDataReader ExecuteReader(string connectionString, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            MySqlConnection connection = new MySqlConnection(connectionString);
            connection.Open();
            try
            {
                return CreateCommand(connection, null, commandText, parameters).ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        public static int ExecuteNonQuery(IDbTransaction transaction, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            return CreateCommand((Transaction)transaction, commandText, parameters).ExecuteNonQuery();
        }

        public static int ExecuteNonQuery(string connectionString, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                return CreateCommand(connection, null, commandText, parameters).ExecuteNonQuery();
            }
        }

        public static DataSet ExecuteDataset(IDbTransaction transaction, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            return Fill(CreateCommand((Transaction)transaction, commandText, parameters));
        }

        public static DataSet ExecuteDataset(string connectionString, CommandType commandType, string commandText, params IDbDataParameter[] parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                return Fill(CreateCommand(connection, null, commandText, parameters));
            }
        }

        internal static object ExecuteScalar(string connectionString, IDbTransaction transaction, string commandText, IDbDataParameter[] parameters)
        {
            if (transaction != null)
            {
                return CreateCommand((Transaction)transaction, commandText, parameters).ExecuteScalar() ?? DBNull.Value;
            }
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                return CreateCommand(connection, null, commandText, parameters).ExecuteScalar() ?? DBNull.Value;
            }
        }

        private static DataSet Fill(MySqlCommand command)
        {
            DataSet ds = new DataSet();
            new MySqlDataAdapter(command).Fill(ds);
            return ds;
        }

        private static MySqlCommand CreateCommand(Transaction transaction, string commandText, IDbDataParameter[] parameters)
        {
            return CreateCommand(transaction.MySqlConnection, transaction.MySqlTransaction, commandText, parameters);
        }

        private static MySqlCommand CreateCommand(MySqlConnection connection, MySqlTransaction transaction, string commandText, IDbDataParameter[] parameters)
        {
            MySqlCommand command = new MySqlCommand(Translate(commandText), connection, transaction);
            if (parameters != null)
            {
                foreach (IDbDataParameter parameter in parameters)
                {
                    if (parameter != null)
                    {
                        command.Parameters.Add(((MySqlParameter)parameter).Clone());
                    }
                }
            }
            return command;
        }

        /// <summary>
        /// Turns the SQL-Server-only forms into MariaDB's: TOP n, GETDATE(), DATEDIFF(day,a,b),
        /// SCOPE_IDENTITY(), and three-part names db.dbo.table.
        /// </summary>
        internal static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\b\w+\.dbo\.", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"GETDATE\(\)", "NOW()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"SCOPE_IDENTITY\(\)", "LAST_INSERT_ID()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"DATEDIFF\(\s*day\s*,\s*([^,()]+)\s*,\s*([^,()]+(?:\(\))?)\s*\)",
                "DATEDIFF($2,$1)", RegexOptions.IgnoreCase);
            Match top = Regex.Match(sql, @"^(\s*SELECT\s+)TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                sql = top.Groups[1].Value + sql.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            }
            return sql;
        }

        /// <summary>A transaction that remembers its connection, so that it can be closed after a rollback.</summary>
        private sealed class Transaction : IDbTransaction
        {
            internal readonly MySqlConnection MySqlConnection;
            internal readonly MySqlTransaction MySqlTransaction;
            internal bool Ended;

            internal Transaction(MySqlConnection connection, MySqlTransaction transaction)
            {
                MySqlConnection = connection;
                MySqlTransaction = transaction;
            }

            public IDbConnection Connection { get { return MySqlConnection; } }
            public IsolationLevel IsolationLevel { get { return MySqlTransaction.IsolationLevel; } }

            public void Commit()
            {
                Ended = true;
                MySqlTransaction.Commit();
            }

            public void Rollback()
            {
                Ended = true;
                MySqlTransaction.Rollback();
            }

            public void Dispose()
            {
                Ended = true;
                MySqlTransaction.Dispose();
                MySqlConnection.Dispose();
            }
        }
    }
}
