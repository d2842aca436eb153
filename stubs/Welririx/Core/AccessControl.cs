// Stand-in for the Welririx platform: the signed-in user, read from the welririx schema (a sign-in stand-in, nothing more).
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core.Data;
using Welririx.Core.Data.DB;

namespace Welririx.Core.AccessControl
{
    public interface IAccessUserBase
    {
        Employee Employee { get; }
        DBProvider GetProvider();
        bool HasRight(int rightNo);
        bool HasAccess(List<string> accessPath);
    }

    public class Employee
    {
        public string EmployeeID { get; set; } = "";

        /// <summary>Loads the employee by its id; an unknown id gives NoDataFound.</summary>
        public Result Load()
        {
            DataSet ds = null;
            Result res = DataServices.ExecSQL(new DBProvider(), "SELECT 1 FROM welririx.employee WHERE employeeid = @p0",
                new object[] { EmployeeID }, ref ds);
            return res.IsSuccess && ds.Tables[0].Rows.Count == 0 ? Result.NoDataFound : res;
        }

        public override string ToString()
        {
            return EmployeeID;
        }
    }

    public class AccessUser : IAccessUserBase
    {
        private readonly List<int> m_rights = new List<int>();
        private readonly List<string> m_access = new List<string>();

        public string UserName { get; private set; }
        public Employee Employee { get; private set; }

        /// <summary>Signs a user of welririx.users in with its rights and access paths.</summary>
        public static Result SignIn(string userName, out AccessUser user)
        {
            user = null;
            DataSet ds = null;
            Result res = DataServices.ExecSQL(new DBProvider(),
                "SELECT u.employeeid, r.rightno, NULL AS path FROM welririx.users u LEFT JOIN welririx.userright r ON r.username = u.username WHERE u.username = @p0 " +
                "UNION ALL SELECT NULL, NULL, path FROM welririx.useraccess WHERE username = @p0", new object[] { userName }, ref ds);
            if (res.IsSuccess)
            {
                if (ds.Tables[0].Rows.Count == 0)
                    return new Result(30300, ResultSeverity.Error, "Unknown user " + userName);

                user = new AccessUser { UserName = userName, Employee = new Employee() };
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    if (row["employeeid"] != DBNull.Value) user.Employee.EmployeeID = row["employeeid"].ToString();
                    if (row["rightno"] != DBNull.Value) user.m_rights.Add(Converter.CastToInt(row["rightno"]));
                    if (row["path"] != DBNull.Value) user.m_access.Add(row["path"].ToString());
                }
                res = user.Employee.Load();
            }
            return res;
        }

        public DBProvider GetProvider()
        {
            return new DBProvider();
        }

        public bool HasRight(int rightNo)
        {
            return m_rights.Contains(rightNo);
        }

        /// <summary>Access to a path such as Inventory Control/Stock Area/MAIN.</summary>
        public bool HasAccess(List<string> accessPath)
        {
            return m_access.Contains(string.Join("/", accessPath));
        }
    }
}
