using System;
using System.IO;
using Npgsql;
using Welririx.Core.AccessControl;
using Welririx.Core.Data.DB;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Inventory.Tests
{
    /// <summary>
    /// Base of the tests: loads the schemas and the sample data anew, signs in jsmith (or the given user)
    /// and gives a host to drive the applets through, as the console does.
    /// </summary>
    public abstract class Database
    {
        protected AppletHost Host { get; private set; }
        protected AccessUser User { get; private set; }

        /// <summary>
        /// Every test reloads the one shared database, which is why parallel test runs are disabled
        /// for the assembly.
        /// </summary>
        protected Database()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Each script is sent whole through Scalar as one command holding many statements, in
            // this order.
            foreach (string file in new[] { "welririx.sql", "Database/inventory.sql", "sample.sql" })
                Scalar(File.ReadAllText(Path.Combine(dir, file)));
            SignIn("jsmith");
        }

        protected void SignIn(string userName)
        {
            AccessUser user;
            // A failed sign-in fails the test before any host exists.
            Assert.True(AccessUser.SignIn(userName, out user).IsSuccess);
            User = user;
            // A new host per sign-in leaves the previous user's screens behind.
            Host = new AppletHost(user);
        }

        protected static object Scalar(string sql)
        {
            // A new connection per query means reads see only committed data, not work inside an
            // open named transaction.
            using (NpgsqlConnection connection = new NpgsqlConnection(DBProvider.ConnectionString))
            {
                connection.Open();
                using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        protected static string StatusOf(int auditKey)
        {
            return (string)Scalar("SELECT status FROM inventory.stkadt WHERE adtno = " + auditKey);
        }

        protected void AssertShown(string line)
        {
            Assert.Contains(line, Host.Output);
        }

        /// <summary>Runs the command that opens the adjustment dialog, fills it in and saves.</summary>
        protected void Adjust(string command, string costMethod, string unitCost)
        {
            Host.Invoke(command);
            // The command must have opened the adjustment dialog before its fields are set.
            Assert.Equal("Welririx.Inventory.Audits.AdjustAuditsApplet", Host.Current.GetType().FullName);
            Host.SetValue("rbUnitCost", costMethod);
            // An empty cost leaves the cost to the chosen costing method.
            Host.SetValue("ebUnitCost", unitCost);
            Host.Invoke("SaveAdjustment");
        }

        /// <summary>The last line shown that starts so.</summary>
        protected string Last(string start)
        {
            return Host.Output.FindLast(l => l.StartsWith(start));
        }
    }
}
