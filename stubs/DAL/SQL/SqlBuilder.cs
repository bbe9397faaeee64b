// Stand-in for the SQL builder of the data-access library (Raltafen.Quarofen.DAL.SQL), which
// can't be had. The builders make parameterised MariaDB SQL from their calls and run it through
// cSqlHelper, on the builder's Transaction when one is set, else on a connection of its alias.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Raltafen.Quarofen.DAL.SQL
{
    /// <summary>The spellings of "equal" that the callers use all mean =.</summary>
    public enum Comparison { Equal, Equals, EQUALS, NotEqual, IN, Like }

    public enum LgOperator { OR, Or }

    public enum Sort { ASC, DESC, Descending }

    public interface ISelectDataSourceFace
    {
        string DataBaseAlias { get; set; }
        IDbTransaction Transaction { set; }
        int Top { set; }
        void SelectFromTable(string table);
        void SelectColumn(string column);
        void SelectColumns(params string[] columns);
        void GroupBy(params string[] columns);
        void AddOrderBy(string column, Sort sort);
        WhereClause AddWhere(string field, object value);
        WhereClause AddWhere(string field, Comparison comparison, object value);
        WhereClause AddWhere(string field, Comparison comparison, object value, int isAnd);
        DataSet ExecuteDataSet();
        IDataReader ExecuteReader();
        object ExecuteScalar();
        int ExecuteCount();
    }

    public interface ISelectSQL
    {
        void SelectFromTable(string table);
        void SelectColumns(params string[] columns);
    }

    public interface IInsertDataSourceFace
    {
        string DataBaseAlias { get; set; }
        IDbTransaction Transaction { set; }
        void AddFieldValue(string field, object value);
        int ExecuteNonQuery();
    }

    public interface IUpdateDataSourceFace
    {
        string DataBaseAlias { get; set; }
        string UpdateTable { set; }
        void AddFieldValue(string field, object value);
        WhereClause AddWhere(string field, object value);
        WhereClause AddWhere(string field, Comparison comparison, object value);
        int ExecuteNonQuery();
    }

    public interface IDeleteDataSourceFace
    {
        string DataBaseAlias { get; set; }
        void DeleteFromTable(string table);
        WhereClause AddWhere(string field, object value);
        int ExecuteNonQuery();
    }

    /// <summary>One condition of a WHERE, with the conditions ORed onto it by AddClause.</summary>
    public class WhereClause
    {
        private readonly List<Tuple<string, Comparison, object>> terms = new List<Tuple<string, Comparison, object>>();

        internal WhereClause(string field, Comparison comparison, object value)
        {
            terms.Add(Tuple.Create(field, comparison, value));
        }

        public void AddClause(LgOperator lgOperator, string field, Comparison comparison, object value)
        {
            terms.Add(Tuple.Create(field, comparison, value));
        }

        internal string ToSql(List<IDbDataParameter> parameters)
        {
            return "(" + string.Join(" OR ", terms.Select(t => Term(t.Item1, t.Item2, t.Item3, parameters))) + ")";
        }

        private static string Term(string field, Comparison comparison, object value, List<IDbDataParameter> parameters)
        {
            if (value == null || value == DBNull.Value)
            {
                return field + (comparison == Comparison.NotEqual ? " IS NOT NULL" : " IS NULL");
            }
            if (comparison == Comparison.IN)
            {
                string[] items = value.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (items.Length == 0)
                {
                    return "1=0";
                }
                return field + " IN (" + string.Join(",", items.Select(i => Parameter(i.Trim(), parameters))) + ")";
            }
            string op = comparison == Comparison.NotEqual ? " <> " : comparison == Comparison.Like ? " LIKE " : " = ";
            return field + op + Parameter(value, parameters);
        }

        private static string Parameter(object value, List<IDbDataParameter> parameters)
        {
            string name = "@p" + parameters.Count;
            parameters.Add(cSqlHelper.NewSqlParameter(name, value));
            return name;
        }
    }

    /// <summary>What every builder shares: its alias, its transaction and its WHERE.</summary>
    public abstract class SqlStatement
    {
        private readonly List<WhereClause> wheres = new List<WhereClause>();
        protected readonly List<IDbDataParameter> parameters = new List<IDbDataParameter>();
        protected IDbTransaction transaction;
        protected string connectionString;

        public string DataBaseAlias { get; set; }

        /// <summary>The connection string of the builder's alias, unless one was set outright.</summary>
        protected string Connection { get { return connectionString ?? cSqlHelper.GetConnectionString(DataBaseAlias); } }

        public IDbTransaction Transaction { set { transaction = value; } }

        /// <summary>Plain AddWhere calls are ANDed; DBNull means IS NULL.</summary>
        public WhereClause AddWhere(string field, object value)
        {
            return AddWhere(field, Comparison.Equal, value);
        }

        public WhereClause AddWhere(string field, Comparison comparison, object value)
        {
            WhereClause clause = new WhereClause(field, comparison, value);
            wheres.Add(clause);
            return clause;
        }

        public WhereClause AddWhere(string field, Comparison comparison, object value, bool isAnd)
        {
            return AddWhere(field, comparison, value);
        }

        public WhereClause AddWhere(string field, Comparison comparison, object value, int isAnd)
        {
            return AddWhere(field, comparison, value);
        }

        protected string WhereSql()
        {
            return wheres.Count == 0 ? "" : " WHERE " + string.Join(" AND ", wheres.Select(w => w.ToSql(parameters)));
        }

        protected int RunNonQuery(string sql)
        {
            if (transaction != null)
            {
                return cSqlHelper.ExecuteNonQuery(transaction, CommandType.Text, sql, parameters.ToArray());
            }
            return cSqlHelper.ExecuteNonQuery(Connection, CommandType.Text, sql, parameters.ToArray());
        }
    }

    public class SelectSQL : SqlStatement, ISelectDataSourceFace, ISelectSQL
    {
        private string table;
        private readonly List<string> columns = new List<string>();
        private readonly List<string> groupBy = new List<string>();
        private readonly List<string> orderBy = new List<string>();
        private int top;

        public int Top { set { top = value; } }

        public string ConnectionString { set { connectionString = value; } }

        public void SelectFromTable(string table) { this.table = table; }

        public void SelectColumn(string column) { columns.Add(column); }

        public void SelectColumns(params string[] columns) { this.columns.AddRange(columns); }

        public void SelectCount() { columns.Clear(); columns.Add("COUNT(*)"); }

        public void GroupBy(params string[] columns) { groupBy.AddRange(columns); }

        public void AddOrderBy(string column, Sort sort)
        {
            orderBy.Add(column + (sort == Sort.ASC ? " ASC" : " DESC"));
        }

        private string Sql(string selectList)
        {
            parameters.Clear();
            StringBuilder sql = new StringBuilder("SELECT ").Append(selectList).Append(" FROM ").Append(table);
            sql.Append(WhereSql());
            if (groupBy.Count > 0) sql.Append(" GROUP BY ").Append(string.Join(",", groupBy));
            if (orderBy.Count > 0) sql.Append(" ORDER BY ").Append(string.Join(",", orderBy));
            if (top > 0) sql.Append(" LIMIT ").Append(top);
            return sql.ToString();
        }

        private string Sql()
        {
            return Sql(columns.Count == 0 ? "*" : string.Join(",", columns));
        }

        public DataSet ExecuteDataSet()
        {
            string sql = Sql();
            if (transaction != null)
            {
                return cSqlHelper.ExecuteDataset(transaction, CommandType.Text, sql, parameters.ToArray());
            }
            return cSqlHelper.ExecuteDataset(Connection, CommandType.Text, sql, parameters.ToArray());
        }

        public IDataReader ExecuteReader()
        {
            string sql = Sql();
            if (transaction != null)
            {
                return cSqlHelper.ExecuteReader(transaction, CommandType.Text, sql, parameters.ToArray());
            }
            return cSqlHelper.ExecuteReader(Connection, CommandType.Text, sql, parameters.ToArray());
        }

        /// <summary>The first column of the first row; DBNull when there is none.</summary>
        public object ExecuteScalar()
        {
            return cSqlHelper.ExecuteScalar(transaction == null ? Connection : null, transaction, Sql(), parameters.ToArray());
        }

        /// <summary>How many rows the select gives, whether or not SelectCount was called.</summary>
        public int ExecuteCount()
        {
            return Converter.ToInt32(cSqlHelper.ExecuteScalar(transaction == null ? Connection : null, transaction, "SELECT COUNT(*) FROM (" + Sql("1") + ") c", parameters.ToArray()));
        }
    }

    public class InsertSQL : SqlStatement, IInsertDataSourceFace
    {
        private readonly string table;
        private readonly List<string> fields = new List<string>();

        public InsertSQL(string table) { this.table = table; }

        public void AddFieldValue(string field, object value)
        {
            fields.Add(field);
            parameters.Add(cSqlHelper.NewSqlParameter("@v" + parameters.Count, value));
        }

        public int ExecuteNonQuery()
        {
            return RunNonQuery("INSERT INTO " + table + " (" + string.Join(",", fields) + ") VALUES ("
                + string.Join(",", parameters.Select(p => p.ParameterName)) + ")");
        }
    }

    public class UpdateSQL : SqlStatement, IUpdateDataSourceFace
    {
        private string table;
        private readonly List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();

        public UpdateSQL() { }

        public UpdateSQL(string table) { this.table = table; }

        public string UpdateTable { set { table = value; } }

        public void AddFieldValue(string field, object value)
        {
            values.Add(new KeyValuePair<string, object>(field, value));
        }

        public int ExecuteNonQuery()
        {
            parameters.Clear();
            string set = string.Join(",", values.Select(v =>
            {
                string name = "@v" + parameters.Count;
                parameters.Add(cSqlHelper.NewSqlParameter(name, v.Value));
                return v.Key + "=" + name;
            }));
            return RunNonQuery("UPDATE " + table + " SET " + set + WhereSql());
        }
    }

    public class DeleteSQL : SqlStatement, IDeleteDataSourceFace
    {
        private string table;

        public void DeleteFromTable(string table) { this.table = table; }

        public int ExecuteNonQuery()
        {
            parameters.Clear();
            return RunNonQuery("DELETE FROM " + table + WhereSql());
        }
    }
}
