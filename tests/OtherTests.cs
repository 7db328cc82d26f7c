/*
 * Exercises department, company point, saved search, task, site parameter and log data access
 * against the shared database. Each test makes its own names or ids and reads back what it wrote.
 * Only the point and search tests delete what they create, and only where that delete is itself
 * asserted.
 */
using System;
using System.Data;
using Net.LorreNo.BusinessRules;
using Net.LorreNo.Common.DBMeta;
using Net.LorreNo.DataAccess;
using Xunit;

namespace Net.LorreNo.Tests
{
    /// <summary>
    /// Joining the "db" collection gives the class the one shared StandInFixture and keeps its
    /// tests from running in parallel with the other classes in that collection.
    /// </summary>
    [Collection("db")]
    public class OtherTests
    {
        [Fact]
        public void Departments()
        {
            string parent = Db.Unique("Dept"), child = Db.Unique("Team");
            Assert.Equal(1, DeptDA.InsertDept(parent, "top", 0));
            // InsertDept reports only an affected-row count, so the new id is found by filtering
            // the returned table on the department name.
            int parentId = (int)DeptDA.GetDepts().Tables[0].Select("deptName='" + parent + "'")[0]["deptID"];
            DeptDA.InsertDept(child, "sub", parentId);
            DataTable depts = DeptDA.GetDepts().Tables[0];
            DataRow childRow = depts.Select("deptName='" + child + "'")[0];
            Assert.Equal(parent, childRow["parentName"]);
            // The top-level department was inserted with parent 0, so its parentName is expected
            // to be DBNull rather than an empty string.
            Assert.Equal(DBNull.Value, depts.Select("deptName='" + parent + "'")[0]["parentName"]);

            int childId = (int)childRow["deptID"];
            Assert.Equal(child, DeptDA.GetNamebyID(childId));
            Assert.Equal(1, DeptDA.UpdateDept(childId, child + "X", "renamed", parentId));
            Assert.Equal("renamed", DeptDA.GetDept(childId)["description"]);
            // An id that matches nothing is expected to give null rather than an empty row.
            Assert.Null(DeptDA.GetDept(-1));
        }

        [Fact]
        public void CompanyPoints()
        {
            string company = Db.Unique("Co");
            // Worked balance: created at 100, charged 50 gives 150, minus 30 gives 120.
            Assert.True(PointDA.CreateCompanyPointRecord(company, 100));
            Assert.Equal(1, PointDA.ChargeCompanyPoint(company, 50, "top up"));
            Assert.Equal(150L, PointDA.GetCompanyPoint(company));
            Assert.Equal(1, PointDA.MinusCompanyPoint(company, 30));
            Assert.Equal(120L, PointDA.GetCompanyPoint(company));
            DataTable log = PointDA.GetCompanyPointLog(company);
            // The log is expected to list only the charge of 50, not the creation or the
            // deduction. The values come back boxed, so the expected item must be the long 50L,
            // because a boxed int 50 would not compare equal.
            Assert.Equal(new object[] { 50L }, Db.Column(log, "Point"));
            Assert.Equal("top up", log.Rows[0]["Remark"]);
            Assert.True(PointDA.DeleteCompanyPointRecord(company));
            // A second delete of the same company is expected to report false, since no record is
            // left.
            Assert.False(PointDA.DeleteCompanyPointRecord(company));
        }

        [Fact]
        public void SavedSearches()
        {
            string user = Db.NewUser(), other = Db.NewUser();
            SearchDA.AddSearch("mine", "Status=NEW", user);
            DataTable searches = SearchDA.GetWhoseSearch(user);
            Assert.Equal(new object[] { "Status=NEW" }, Db.Column(searches, "Condition"));
            string searchId = searches.Rows[0]["SearchID"].ToString();
            Assert.True(SearchDA.IsWhoseSearch(user, searchId));
            // Ownership is checked per user, so the same search id is expected to be refused for
            // another user.
            Assert.False(SearchDA.IsWhoseSearch(other, searchId));
            Assert.Equal(1, SearchDA.DeletetSearch(searchId));
            Assert.Empty(SearchDA.GetWhoseSearch(user).Rows);
        }

        [Fact]
        public void Tasks()
        {
            string user = Db.NewUser();
            // Hashing a new Guid gives a project id that is unlikely to be shared with other runs,
            // and Math.Abs keeps it non-negative.
            int proId = Math.Abs(Guid.NewGuid().GetHashCode());
            // Design starts ten days ahead with status Init, and Build started yesterday with
            // status Running. The tests below expect Design among the not-started tasks and Build
            // among the running ones.
            DateTime start = DateTime.Today.AddDays(10);
            Assert.Equal(1, TaskDA.InsertTask(1, proId, 1, "Design", "plan it", start, start.AddDays(5), 8m, 100m, "Init", 0, user));
            TaskDA.InsertTask(2, proId, 1, "Build", "make it", DateTime.Today.AddDays(-1), start.AddDays(9), 16m, 200m, "Running", 0, user);
            DataTable tasks = TaskDA.GetTasksByPro(proId.ToString()).Tables[0];
            Assert.Equal(new object[] { "Design", "Build" }, Db.Column(tasks, "taskName"));

            int design = (int)tasks.Rows[0]["taskID"], build = (int)tasks.Rows[1]["taskID"];
            Assert.Equal(proId.ToString(), TaskBiz.getProIdByTask(design));
            Assert.Contains(design, Db.Column(TaskDA.GetNoStartingTasks().Tables[0], "taskID"));
            Assert.Contains(build, Db.Column(TaskDA.GetRunningTasks().Tables[0], "taskID"));
            // Renaming Design and setting it Closed is expected to move it into the closed list
            // and out of the running list.
            Assert.Equal(1, TaskDA.UpdateTask(1, proId, 1, "Design v2", "plan it", start, start.AddDays(5), 8m, 100m, "Closed", 0, user, design));
            Assert.Equal("Design v2", TaskBiz.GetTaskName(design));
            Assert.Contains(design, Db.Column(TaskDA.GetClosedTasks().Tables[0], "taskID"));
            Assert.DoesNotContain(design, Db.Column(TaskDA.GetRunningTasks().Tables[0], "taskID"));
            Assert.Contains(build, Db.Column(TaskDA.GetAllTask().Tables[0], "taskID"));
        }

        [Fact]
        public void SiteParametersAndLog()
        {
            Assert.Equal(1, ParameterDA.UpdateMaxVisitor(1234));
            Assert.Equal(1234, ParameterDA.GetMaxVisitor());
            // 5000000000 is beyond the int range, so this checks that the visitor total stays
            // 64-bit through the write and the read.
            Assert.Equal(1, ParameterDA.UpdateAllVisitors(5000000000L));
            Assert.Equal(5000000000L, ParameterDA.GetAllVisitors());
            string body = Db.Unique("log");
            Assert.Equal(1, LogDA.AddLog(LogMeta.InformationType, body));
            // AddLog returns only a count, so the new row is found by its body text.
            Assert.Equal(LogMeta.InformationType, Db.Query("select LogType from Log where LogBody=@p0", body).Rows[0]["LogType"]);
        }
    }
}
