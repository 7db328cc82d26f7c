/*
 * Builds the fixtures tests share: unique names so rows never collide in the shared database, a
 * user, a project with its own company, and a bug with fixed field values. It also offers raw SQL
 * access and column helpers for assertions.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Net.LorreNo.BusinessRules;
using Net.LorreNo.DataAccess;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.Tests
{
    /// <summary>Unique names, the rows that most tests start from, and direct reads of the database.</summary>
    static class Db
    {
        public static string Unique(string prefix)
        {
            // The first 10 of the 32 hex digits of a GUID in N format, appended to the prefix.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        public static string NewUser(string password = "secret1")
        {
            string name = Unique("u") + "@test.example";
            UserDA.Insert(name, password, "Name of " + name, "F", "QA", "", "127.0.0.1");
            return name;
        }

        public static string NewProject(string admin)
        {
            string proNo = Unique("P");
            ProjectBiz.AddPro(proNo, "Project " + proNo, Unique("Co"), null, "A project", admin);
            return proNo;
        }

        public static long NewBug(string proNo, string reporter, string summary = "Crash on save")
        {
            return BugBiz.AddBug(summary, "Crash", "LINUX", "x86", reporter, proNo, "1.0", "b1", "Core",
                "It crashes.", "Major", "", false, "Test", "Manual");
        }

        /// <summary>Runs SQL with the values as @p0, @p1, ...</summary>
        public static DataTable Query(string sql, params object[] values)
        {
            return DA_Base.RunReturnDataset(sql, values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray()).Tables[0];
        }

        public static int Execute(string sql, params object[] values)
        {
            // Returns the affected row count; parameters are named as in Query.
            return DA_Base.ExecuteNonQuery(sql, values.Select((v, i) => new SqlParameter("@p" + i, v)).ToArray());
        }

        public static object[] Column(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => r[column]).ToArray();
        }

        public static long[] BugNos(DataTable bugs)
        {
            // Casts BugNo to long and sorts ascending, so assertions compare against an ordered
            // array whatever order the query used.
            return bugs.Rows.Cast<DataRow>().Select(r => (long)r["BugNo"]).OrderBy(n => n).ToArray();
        }
    }
}
