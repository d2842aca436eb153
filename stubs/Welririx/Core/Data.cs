// Stand-in for the Welririx platform: SQL on PostgreSQL, the provider and the search operatives.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Npgsql;
using Welririx.Core.Data.DB;

namespace Welririx.Core.Data.DB
{
    /// <summary>
    /// The database provider: the connection string from WELRIRIX_DB and, while a transaction
    /// is begun on it, that transaction's connection.
    /// </summary>
    public class DBProvider
    {
        public static string ConnectionString
        {
            get
            {
                return Environment.GetEnvironmentVariable("WELRIRIX_DB")
                    ?? "Host=localhost;Username=welririx;Password=welririx;Database=welririx";
            }
        }

        public NpgsqlTransaction Transaction { get; set; }

        public int GetInt(object value)
        {
            return Converter.CastToInt(value);
        }
    }
}

namespace Welririx.Core.Data
{
    public static class DataServices
    {
        /// <summary>
        /// Runs a statement; parameters are named @p0, @p1... in their order. A statement that
        /// returns rows fills the data set. Without a transaction on the provider it commits by itself.
        /// </summary>
        public static Result ExecSQL(DBProvider provider, string sql, object[] parameters, ref DataSet ds)
        {
            Result res = Result.Success;
            NpgsqlConnection connection = provider.Transaction != null ? provider.Transaction.Connection : null;

            try
            {
                if (connection == null)
                {
                    connection = new NpgsqlConnection(DBProvider.ConnectionString);
                    connection.Open();
                }

                using (NpgsqlCommand cmd = new NpgsqlCommand(sql, connection, provider.Transaction))
                {
                    for (int i = 0; parameters != null && i < parameters.Length; i++)
                        cmd.Parameters.AddWithValue("p" + i, parameters[i] ?? DBNull.Value);

                    ds = new DataSet();
                    new NpgsqlDataAdapter(cmd).Fill(ds);
                }
            }
            catch (Exception ex)
            {
                res = new Result(30200, ResultSeverity.Error, "Database error", ex);
            }
            finally
            {
                if (provider.Transaction == null && connection != null)
                    connection.Dispose();
            }

            return res;
        }
    }

    public enum ComparisonOperator { EqualTo, Equal = EqualTo, NotEqualTo, GreaterThanOrEqualTo, LessThanOrEqualTo, StartsWith }

    public enum Concatinator { And, Or }

    /// <summary>One condition of a WHERE clause.</summary>
    public abstract class DBOperative
    {
        /// <summary>How the condition joins what precedes it.</summary>
        public Concatinator Outer { get; protected set; }

        /// <summary>Renders the condition; a common ID becomes a column through resolve, a constant a parameter.</summary>
        public abstract string Render(Func<string, string> resolve, List<object> parameters);
    }

    /// <summary>Conditions joined with AND (or each item's own concatinator).</summary>
    public class DBOperativeCollection : List<DBOperative>
    {
        public string Render(Func<string, string> resolve, List<object> parameters)
        {
            return Join(this, Concatinator.And, resolve, parameters);
        }

        internal static string Join(IEnumerable<DBOperative> items, Concatinator? inner, Func<string, string> resolve, List<object> parameters)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DBOperative item in items)
            {
                if (sb.Length > 0)
                    sb.Append(" ").Append((inner ?? item.Outer).ToString().ToUpper()).Append(" ");
                sb.Append(item.Render(resolve, parameters));
            }
            return sb.ToString();
        }
    }

    /// <summary>A column named by its common ID against a constant or against another column.</summary>
    public class IDOperativeByCommonID : DBOperative
    {
        private readonly string m_commonId;
        private readonly ComparisonOperator m_op;
        private readonly object m_value;

        public IDOperativeByCommonID(string dbName, string commonId)
            : this(dbName, commonId, ComparisonOperator.EqualTo, null)
        {
        }

        public IDOperativeByCommonID(string dbName, string commonId, ComparisonOperator op, object value)
        {
            m_commonId = commonId;
            m_op = op;
            m_value = value;
        }

        public override string Render(Func<string, string> resolve, List<object> parameters)
        {
            string column = resolve(m_commonId);
            IDOperativeByCommonID other = m_value as IDOperativeByCommonID;
            string right;
            if (other != null)
                right = resolve(other.m_commonId);
            else
            {
                parameters.Add(m_value);
                right = "@p" + (parameters.Count - 1);
            }

            switch (m_op)
            {
                case ComparisonOperator.NotEqualTo: return column + " <> " + right;
                case ComparisonOperator.GreaterThanOrEqualTo: return column + " >= " + right;
                case ComparisonOperator.LessThanOrEqualTo: return column + " <= " + right;
                case ComparisonOperator.StartsWith: return "CAST(" + column + " AS text) ILIKE " + right + " || '%'";
                default: return column + " = " + right;
            }
        }
    }

    /// <summary>A bracketed group: its items joined with inner, the group joined to what precedes it with outer.</summary>
    public class IDOpNestCollection : DBOperative
    {
        private readonly DBOperativeCollection m_items;
        private readonly Concatinator m_inner;

        public IDOpNestCollection(DBOperativeCollection items, Concatinator outer, Concatinator inner)
        {
            m_items = items;
            Outer = outer;
            m_inner = inner;
        }

        public override string Render(Func<string, string> resolve, List<object> parameters)
        {
            return "(" + DBOperativeCollection.Join(m_items, m_inner, resolve, parameters) + ")";
        }
    }
}

namespace Welririx.Core.Data.Paging
{
    /// <summary>The rows a search returned.</summary>
    public class DataTablePager : DataTable
    {
    }

    /// <summary>The view of the rows a grid shows.</summary>
    public class DataViewPager : DataView
    {
        public DataViewPager(DataTable table) : base(table)
        {
        }
    }
}
