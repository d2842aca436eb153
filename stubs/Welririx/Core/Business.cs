// Stand-in for the Welririx platform: the business component base with named transactions, and an applet's component list.
using System.Collections.Generic;
using System.Data;
using Npgsql;
using Welririx.Core.AccessControl;
using Welririx.Core.Data;
using Welririx.Core.Data.DB;

namespace Welririx.Core.Business
{
    public interface IBusinessComponent
    {
        bool ProcessCollectionsRecursively { get; set; }
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    /// <summary>
    /// Base of the business components: holds the user and a connection. Without a begun
    /// transaction each statement commits by itself; a component created with a parent
    /// component shares the parent's connection and so its transaction.
    /// </summary>
    public abstract class BusinessComponent : IBusinessComponent
    {
        private DBProvider m_provider = new DBProvider();
        private string m_transactionName;

        public IAccessUserBase CurrentUser { get; private set; }
        public bool ProcessCollectionsRecursively { get; set; }

        internal void Initialize(IAccessUserBase user, BusinessComponent parent)
        {
            CurrentUser = user;
            if (parent != null)
                m_provider = parent.m_provider;
        }

        public Result BeginTransaction(string name)
        {
            if (m_provider.Transaction != null)
                return Result.Success;

            NpgsqlConnection connection = new NpgsqlConnection(DBProvider.ConnectionString);
            connection.Open();
            m_provider.Transaction = connection.BeginTransaction();
            m_transactionName = name;
            return Result.Success;
        }

        public Result CommitTransaction(string name)
        {
            return EndTransaction(name, true);
        }

        public Result RollBackTransaction(string name)
        {
            return EndTransaction(name, false);
        }

        /// <summary>Ends the transaction when name is the one it was begun under.</summary>
        private Result EndTransaction(string name, bool commit)
        {
            NpgsqlTransaction transaction = m_provider.Transaction;
            if (transaction == null || name != m_transactionName)
                return Result.Success;

            NpgsqlConnection connection = transaction.Connection;
            m_provider.Transaction = null;
            try
            {
                if (commit) transaction.Commit(); else transaction.Rollback();
            }
            catch (NpgsqlException ex)
            {
                return new Result(30201, ResultSeverity.Error, "Transaction " + name + " failed", ex);
            }
            finally
            {
                connection.Dispose();
            }
            return Result.Success;
        }

        /// <summary>Runs a statement with parameters @p0, @p1... on this component's connection.</summary>
        protected Result ExecSQL(string sql, out DataTable table, params object[] parameters)
        {
            DataSet ds = null;
            Result res = DataServices.ExecSQL(m_provider, sql, parameters, ref ds);
            table = res.IsSuccess && ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
            return res;
        }

        /// <summary>Runs a query for one row; NoDataFound (and no row) when it returns none.</summary>
        protected Result LoadRow(string sql, out DataRow row, params object[] parameters)
        {
            DataTable table;
            Result res = ExecSQL(sql, out table, parameters);
            row = table.Rows.Count > 0 ? table.Rows[0] : null;
            return res.IsSuccess && row == null ? Result.NoDataFound : res;
        }
    }

    /// <summary>The components of an applet by their ids.</summary>
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

        public object GetByID(string id)
        {
            object component;
            return m_items.TryGetValue(id, out component) ? component : null;
        }

        public void Add(object component, string id)
        {
            m_items[id] = component;
        }

        public Result Clear()
        {
            m_items.Clear();
            return Result.Success;
        }
    }
}
