/*
 * Exercises the bug-tracking layer against a real database. Each test creates its own users,
 * project and bugs through the Db helpers. It then calls BugBiz, BugDA, BugDutyDA, WorkflowBiz,
 * FileBiz and related classes, and checks the stored rows, logs, messages and files. Because the
 * database is shared across tests, checks are scoped to freshly created names or measured against
 * a count read first. Flow and LogTypes are lookups used by several tests, and DatedPath rebuilds
 * the upload path layout that FileBiz.CreateFilePath is expected to return.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Net.LorreNo.BusinessRules;
using Net.LorreNo.Common;
using Net.LorreNo.DataAccess;
using Xunit;

namespace Net.LorreNo.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection do not run in parallel, so these database tests never
    /// interleave with MessageTests, which uses the same collection name.
    /// </summary>
    [Collection("db")]
    public class BugTests
    {
        /// <summary>
        /// Returns the WorkflowID of the named action available from a status. If the status has no
        /// such action, the [0] index throws and the test fails at this lookup.
        /// </summary>
        static int Flow(string status, string action)
        {
            return (int)WorkflowDA.GetActions(status).Select("ActionName='" + action + "'")[0]["WorkflowID"];
        }

        /// <summary>
        /// Returns the LogType of each log row of a bug, sorted, so assertions do not depend on the
        /// order GetLogs returns rows in.
        /// </summary>
        static string[] LogTypes(long bugNo)
        {
            return Db.Column(BugLogDA.GetLogs(bugNo), "LogType").Cast<string>().OrderBy(t => t).ToArray();
        }

        [Fact]
        public void ReportABug()
        {
            // Two users are put on the add-bug notification list and the reporter is kept apart,
            // so each unread count reflects only this test.
            string admin = Db.NewUser(), first = Db.NewUser(), second = Db.NewUser(), reporter = Db.NewUser();
            string proNo = Db.NewProject(admin);
            // With these options a new bug starts as NEW, while a default project elsewhere in
            // this class yields UNCONFIRMED. The thanks template takes the reporter, bug number
            // and project number in that order.
            ProOptionsDA.UpdateProOptions(proNo, "Y", "Y", "Y", "Y", null, "NEW", "N");
            ProOptionsDA.UpdateReMailBody(proNo, "Y", "Thanks {0} for bug {1} in {2}");
            // AddBugSendTo is written with raw SQL as a comma-and-space list, the same separator
            // MessageBiz.Send accepts in MessageTests.
            Db.Execute("update ProOptions set AddBugSendTo=@p0 where ProNo=@p1", first + ", " + second, proNo);

            long bugNo = Db.NewBug(proNo, reporter);
            Assert.Equal("NEW", BugDA.GetStatus(bugNo));
            // Each listed user gets exactly one unread message for the new bug.
            Assert.Equal(1, MessageDA.GetUnreadAmount(first));
            Assert.Equal(1, MessageDA.GetUnreadAmount(second));
            // The thanks body is the template with the reporter name, the numeric bug number and
            // the project number filled in.
            Assert.Equal(string.Format("Thanks {0} for bug {1} in {2}", reporter, bugNo, proNo),
                MessageDA.GetUnreadMessages(reporter).Rows[0]["Body"]);
        }

        [Fact]
        public void AddBug_ThanksOnlyAReporterWhoIsNoMember_WhenEnabled()
        {
            string admin = Db.NewUser(), outsider = Db.NewUser();
            string proNo = Db.NewProject(admin);
            // With the thanks flag off, a report from a non-member sends nothing.
            ProOptionsDA.UpdateReMailBody(proNo, "N", "Thanks");
            Db.NewBug(proNo, outsider);
            Assert.Equal(0, MessageDA.GetUnreadAmount(outsider));
            // With the flag on, the admin who created the project reports a bug and still receives
            // nothing.
            ProOptionsDA.UpdateReMailBody(proNo, "Y", "Thanks");
            Db.NewBug(proNo, admin);
            Assert.Equal(0, MessageDA.GetUnreadAmount(admin));
            // The outsider's second report starts as UNCONFIRMED and brings the outsider's count
            // to exactly one, so the report made while the flag was off left no message.
            Assert.Equal("UNCONFIRMED", BugDA.GetStatus(Db.NewBug(proNo, outsider)));
            Assert.Equal(1, MessageDA.GetUnreadAmount(outsider));
        }

        [Fact]
        public void FindAndCountBugs()
        {
            string admin = Db.NewUser(), processer = Db.NewUser();
            string proNo = Db.NewProject(admin);
            // The global count is read first, so the later check only needs the three new bugs,
            // whatever other tests left in the shared database.
            int total = BugDA.GetBugCount();
            long b1 = Db.NewBug(proNo, admin, "alpha crash"), b2 = Db.NewBug(proNo, admin, "beta hang"),
                b3 = Db.NewBug(proNo, processer, "gamma crash");
            // b1 gets two duties for the same user. The per-user lists below still expect b1 once,
            // so they must not repeat a bug per duty.
            BugDutyDA.AddDuty(b1, processer, 1, "Processer", 0);
            BugDutyDA.AddDuty(b1, processer, 1, "Tester", 0);
            BugDutyDA.AddDuty(b2, processer, 1, "Processer", 0);
            // b2 becomes NEW and b3 CLOSED while b1 keeps its starting status, giving one bug per
            // state for the filters below.
            BugDA.UpdateBugStatus(b2, "NEW");
            BugDA.UpdateBugStatus(b3, "CLOSED");

            Assert.Equal(total + 3, BugDA.GetBugCount());
            // NewProject gives each project a unique company name, so the company count is exactly
            // the three bugs here.
            Assert.Equal(3, BugDA.GetCompanyBugCount(ProjectDA.GetCompanyNameByProNo(proNo)));
            // BugNos sorts the numbers, so these comparisons ignore the order each query returns.
            Assert.Equal(new[] { b1, b2, b3 }, Db.BugNos(BugDA.GetAllBugsByPro(proNo)));
            Assert.Equal(new[] { b1, b2, b3 }, Db.BugNos(BugDA.GetTop2000BugsByPro(proNo)));
            Assert.Equal(new[] { b1, b2 }, Db.BugNos(BugDA.GetProNoClosedBugs(proNo)));
            // The status filter finds the stored CLOSED value when passed as Closed.
            Assert.Contains(b3, Db.BugNos(BugDA.GetBugsByStatus("Closed")));
            // b3 is missing from the processer's lists because the processer only reported it and
            // holds no duty on it; GetBugsBySubmit is where it appears.
            Assert.Equal(new[] { b1, b2 }, Db.BugNos(BugDA.GetTop2000BugsByUser(processer)));
            Assert.Equal(new[] { b1, b2 }, Db.BugNos(BugDA.GetNoClosedBugs(processer)));
            // Only b2 has status NEW.
            Assert.Equal(new[] { b2 }, Db.BugNos(BugDA.GetNewBugs(processer)));
            Assert.Equal(new[] { b1, b2 }, Db.BugNos(BugDA.GetCurrentBugs(processer)));
            Assert.Equal(BugDA.GetCurrentBugs(processer).Rows.Count, BugDA.GetCurrentBugAmount(processer));
            Assert.Equal(new[] { b3 }, Db.BugNos(BugDA.GetBugsBySubmit(processer)));
            // Searching for CRASH finds both summaries containing crash, so the text match ignores
            // case; the empty strings leave the other filters open.
            Assert.Equal(new[] { b1, b3 }, Db.BugNos(BugDA.GetBugsBySearch(proNo, "CRASH", "", "", "")));
            // Adding the lowercase status and the processer leaves only b1: b2 is NEW, and b3 is
            // closed with no duty for the processer.
            Assert.Equal(new[] { b1 }, Db.BugNos(BugDA.GetBugsBySearch(proNo, "crash", "unconfirmed", null, processer)));
            // GetTopBugs caps the rows at the count given; the database holds at least the three
            // bugs above.
            Assert.Equal(2, BugDA.GetTopBugs(2).Rows.Count);

            Assert.Equal("beta hang", BugDA.GetBugBean(b2).Summary);
            // An unknown bug number yields a null bean rather than an exception.
            Assert.Null(BugDA.GetBugBean(-1));
            Assert.Equal(proNo, BugDA.GetProNo(b1));
            Assert.True(BugDA.IsReporter(b3, processer));
            Assert.False(BugDA.IsReporter(b1, processer));
            Assert.False(BugDA.IsExist(-1));
        }

        [Fact]
        public void Statistics()
        {
            string admin = Db.NewUser(), processer = Db.NewUser();
            string proNo = Db.NewProject(admin);
            long b1 = Db.NewBug(proNo, admin), b2 = Db.NewBug(proNo, admin), b3 = Db.NewBug(proNo, admin);
            // b3 is closed as FIXED, while b1 and b2 stay UNCONFIRMED with no resolution.
            BugDA.UpdateBugStatusSolution(b3, "CLOSED", "FIXED");
            BugDutyDA.AddDuty(b1, processer, 1, "Processer", 0);
            BugDutyDA.AddDuty(b2, processer, 1, "Processer", 0);
            // These duties only feed GetDutySummary: two for the processer and one for admin.
            BugDutyDA.AddDuty(b3, admin, 1, "Tester", 0);

            // The grouping covers every project, so it is narrowed to this one. Ordering by status
            // flattens the rows into CLOSED 1, UNCONFIRMED 2.
            DataRow[] byProject = BugDA.GetBugsStatGroupByProject().Select("ProNo='" + proNo + "'");
            Assert.Equal(new object[] { "CLOSED", 1, "UNCONFIRMED", 2 },
                byProject.OrderBy(r => r["Status"]).SelectMany(r => new[] { r["Status"], r["number"] }));
            Assert.Equal(2, BugDA.GetStatusSummary(proNo).Select("Status='UNCONFIRMED'")[0]["number"]);
            // Bugs without a resolution are counted under a null Resolution rather than dropped.
            Assert.Equal(2, BugDA.GetResolutionSummary(proNo).Select("Resolution is null")[0]["number"]);
            Assert.Equal(1, BugDA.GetResolutionSummary(proNo).Select("Resolution='FIXED'")[0]["number"]);

            DataTable months = BugDA.GetBugDistributingByReportMonth(proNo);
            // YM is the year in four characters followed by the month right-aligned in two, so a
            // single-digit month gets a leading space, not a zero. Row 0 is the current month
            // because all three bugs were just reported.
            Assert.Equal(string.Format("{0,4}{1,2}", DateTime.Now.Year, DateTime.Now.Month), months.Rows[0]["YM"]);
            Assert.Equal(3, months.Rows[0]["BN"]);

            DataTable duties = BugDutyDA.GetDutySummary(proNo);
            // The summary is expected in descending Number order: the processer with 2 before
            // admin with 1.
            Assert.Equal(new object[] { processer, admin }, Db.Column(duties, "UserName"));
            Assert.Equal(new object[] { 2, 1 }, Db.Column(duties, "Number"));
        }

        [Fact]
        public void EditABugWithItsHistory()
        {
            string admin = Db.NewUser(), processer = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin, "old summary");
            // The processer's duty is what the unread count below is checked against.
            BugDutyDA.AddDuty(bugNo, processer, 2, "Processer", 0);

            Assert.Equal(ErrorType.None, BugBiz.UpdateAndLogBugBaseData(bugNo, "new summary", "Crash", "It crashes.",
                "Major", "1.0", "Core", "LINUX", "x86", admin));
            Assert.Equal("new summary", BugDA.GetSummary(bugNo));
            // Row 0 is the only log so far. Its body names the field with the old and new values
            // joined by an arrow.
            Assert.Contains("Summary:old summary --> new summary", (string)BugLogDA.GetLogs(bugNo).Rows[0]["LogBody"]);

            Assert.Equal(ErrorType.None, BugBiz.UpdateAndLogPriority(bugNo, "P1", admin));
            Assert.Equal("P1", BugDA.GetBugBean(bugNo).Priority);
            // Only the finish time is read back here; the start time is checked after it is
            // cleared below.
            BugBiz.UpdatePlanTime(bugNo, new DateTime(2026, 3, 1), new DateTime(2026, 3, 9), admin);
            Assert.Equal(new DateTime(2026, 3, 9), BugDA.GetBugBean(bugNo).FinishTime);
            // Three logged edits, one log type each, compared in sorted order.
            Assert.Equal(new[] { "BaseInfo", "Plan Time", "Priority" }, LogTypes(bugNo));
            // After the three logged edits, the duty holder has two unread messages.
            Assert.Equal(2, MessageDA.GetUnreadAmount(processer));

            // The DA setters return the number of rows changed and accept null to clear a time.
            Assert.Equal(1, BugDA.UpdatePlanStartTime(bugNo, null));
            Assert.Equal(1, BugDA.UpdatePlanFinishTime(bugNo, new DateTime(2026, 4, 1)));
            Assert.Null(BugDA.GetBugBean(bugNo).StartTime);
            Assert.Equal(new DateTime(2026, 4, 1), BugDA.GetBugBean(bugNo).FinishTime);
        }

        [Fact]
        public void Edits_WithoutAChange_WriteNoLog()
        {
            string admin = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin, "same");
            // Setting the plan time first makes the identical call below a no-change edit. The
            // baseline log count is taken after it.
            BugBiz.UpdatePlanTime(bugNo, new DateTime(2026, 3, 1), null, admin);
            int logs = BugLogDA.GetLogs(bugNo).Rows.Count;

            // The summary and fields equal those NewBug used, so nothing differs.
            Assert.Equal(ErrorType.None, BugBiz.UpdateAndLogBugBaseData(bugNo, "same", "Crash", "It crashes.",
                "Major", "1.0", "Core", "LINUX", "x86", admin));
            // A null priority is passed; like the other two calls, it must leave the log count
            // unchanged.
            BugBiz.UpdateAndLogPriority(bugNo, null, admin);
            BugBiz.UpdatePlanTime(bugNo, new DateTime(2026, 3, 1), null, admin);
            Assert.Equal(logs, BugLogDA.GetLogs(bugNo).Rows.Count);
            // Updating a missing bug reports DB_Update0Record instead of throwing.
            Assert.Equal(ErrorType.DB_Update0Record, BugDA.UpdateBugPriority(-1, "P1"));
        }

        [Fact]
        public void Duties()
        {
            string admin = Db.NewUser(), processer = Db.NewUser(), tester = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin);
            // AddDuty returns the rows inserted. Workload and progress may be null, as the Others
            // duty shows.
            Assert.Equal(1, BugBiz.AddDuty(bugNo, processer, 4, "Processer", 50, admin));
            BugBiz.AddDuty(bugNo, tester, 6, "Tester", 100, admin);
            BugBiz.AddDuty(bugNo, admin, null, "Others", null, admin);

            // GetDutyString lists groups in a fixed order, each label followed by its members with
            // workload and an H. The Validater group appears with no members, and a null workload
            // prints as empty brackets.
            Assert.Equal(string.Format("处理人：{0}[4H];测试人：{1}[6H];验证人：其他：{2}[H];", processer, tester, admin),
                BugBiz.GetDutyString(bugNo));
            // 4 + 6 + null gives 10, so a null workload counts as zero.
            Assert.Equal(10, BugBiz.GetTotalWorkload(bugNo));
            // 80 matches the workload-weighted progress (4×50 + 6×100) / 10, not the plain mean of
            // 50 and 100, which would be 75.
            Assert.Equal(80, BugBiz.GetTotalProgressRate(bugNo));

            DataTable duties = BugDutyDA.GetDuties(bugNo);
            // Duty ids are found by user name among the bug's duty rows.
            int testerDuty = (int)duties.Select("UserName='" + tester + "'")[0]["DutyID"];
            int processerDuty = (int)duties.Select("UserName='" + processer + "'")[0]["DutyID"];
            // Moving the tester to Validater is logged as Group:Tester-->Validater.
            Assert.Equal(1, BugBiz.UpdateDuty(testerDuty, tester, 6, "Validater", 100, admin));
            Assert.Equal("Validater", BugDutyDA.GetDuty(testerDuty)["GroupName"]);
            Assert.Equal(1, BugBiz.DeletDuty(processerDuty, admin));
            Assert.Equal(2, BugDutyDA.GetDuties(bugNo).Rows.Count);
            string[] bodies = Db.Column(BugLogDA.GetLogs(bugNo), "LogBody").Cast<string>().ToArray();
            // Five logs come from three adds, one update and one delete, so each BugBiz duty call
            // writes one log.
            Assert.Equal(5, bodies.Length);
            Assert.Contains(bodies, b => b.Contains("Group:Tester-->Validater"));
            Assert.Contains(string.Format("Delete,User:{0},Group:Processer", processer), bodies);

            // After the change, the tester, still on the bug, gets one notification.
            Assert.True(MailBiz.DutyChange(bugNo));
            Assert.Equal(1, MessageDA.GetUnreadAmount(tester));
        }

        [Fact]
        public void Duties_RoleChecksAndListsOfWhatIsMissing()
        {
            string admin = Db.NewUser(), member = Db.NewUser(), idle = Db.NewUser();
            string proNo = Db.NewProject(admin);
            ProMemberDA.AddProMember(proNo, "Tester", member);
            ProMemberDA.AddProMember(proNo, "Tester", idle);
            // full gets all three duty groups, partial only a tester, and closed none but a CLOSED
            // status.
            long full = Db.NewBug(proNo, admin), partial = Db.NewBug(proNo, admin), closed = Db.NewBug(proNo, admin);
            BugDutyDA.AddDuty(full, admin, 1, "Processer", 0);
            BugDutyDA.AddDuty(full, member, 1, "Tester", 0);
            BugDutyDA.AddDuty(full, member, 1, "Validater", 0);
            BugDutyDA.AddDuty(partial, member, 1, "Tester", 0);
            BugDA.UpdateBugStatus(closed, "CLOSED");

            // Each Have check looks at one group only, so partial's lone Tester duty satisfies
            // neither of the other two.
            Assert.True(BugDutyDA.HaveProcesser(full) && BugDutyDA.HaveTester(full) && BugDutyDA.Havevalidater(full));
            Assert.False(BugDutyDA.HaveProcesser(partial) || BugDutyDA.Havevalidater(partial));
            Assert.True(BugDutyDA.IsInGroup(full, member, "Validater"));
            Assert.False(BugDutyDA.IsInGroup(partial, member, "Validater"));
            // GetOnesGroups returns every group a user holds on a bug; member holds two on full.
            Assert.Equal(new object[] { "Tester", "Validater" }, Db.Column(BugDutyDA.GetOnesGroups(full, member), "GroupName"));
            Assert.True(BugDutyDA.DutyIsExist(partial, member));
            Assert.False(BugDutyDA.DutyIsExist(partial, admin));
            // GetDutyProcesser returns a DataSet, so the names come from its first table.
            Assert.Equal(new object[] { admin }, Db.Column(BugDutyDA.GetDutyProcesser(full).Tables[0], "UserName"));
            // Closed bugs are left out of the no-duty list, so only partial appears even though
            // closed has no duty either.
            Assert.Equal(new[] { partial }, Db.BugNos(BugDutyDA.GetNoDutyBugs(proNo)));
            // Project members without a duty on partial are admin and idle but not member. Both
            // sides are sorted, so row order does not matter.
            Assert.Equal(new object[] { admin, idle }.OrderBy(n => n),
                Db.Column(BugDutyDA.GetNoDutyUsers(partial, proNo).Tables[0], "UserName").OrderBy(n => n));
            // Returns the number of duty rows deleted. With no duties left, the progress rate is
            // 0.
            Assert.Equal(3, BugDutyDA.DeleteBugDuties(full));
            Assert.Equal(0, BugBiz.GetTotalProgressRate(full));
        }

        [Fact]
        public void Workflow()
        {
            string admin = Db.NewUser(), member = Db.NewUser(), outsider = Db.NewUser();
            string proNo = Db.NewProject(admin);
            ProMemberDA.AddProMember(proNo, "Tester", member);
            long bugNo = Db.NewBug(proNo, admin);
            BugDutyDA.AddDuty(bugNo, member, 1, "Tester", 0);

            // On an UNCONFIRMED bug, a project tester with a duty gets Confirm and Invalid, and
            // someone outside the project gets nothing.
            Assert.Equal(new object[] { "Confirm", "Invalid" }, Db.Column(BugBiz.GetActions(bugNo, member), "ActionName"));
            Assert.Empty(BugBiz.GetActions(bugNo, outsider).Rows);
            // Flow finds the WorkflowID by status and action name, so the test does not depend on
            // stored ids.
            Assert.Equal(ErrorType.None, WorkflowBiz.ActionIt(bugNo, Flow("UNCONFIRMED", "Confirm"), member, "seen"));
            Assert.Equal("NEW", BugDA.GetStatus(bugNo));
            // The transition is logged with the new status first, then the old one.
            Assert.Contains("STATUS transitioned to NEW,old is UNCONFIRMED.", (string)BugLogDA.GetLogs(bugNo).Rows[0]["LogBody"]);
            // An outsider is refused with Permission_Forbid and the status stays NEW.
            Assert.Equal(ErrorType.Permission_Forbid, WorkflowBiz.ActionIt(bugNo, Flow("NEW", "Accept"), outsider, null));
            Assert.Equal("NEW", BugDA.GetStatus(bugNo));

            // StatusChanged returns true, and the duty holder then has one unread message.
            Assert.True(MailBiz.StatusChanged(bugNo, "NEW", null));
            Assert.Equal(1, MessageDA.GetUnreadAmount(member));
        }

        [Fact]
        public void GetActions_InDutyOnlyMode_FollowTheDutyGroup()
        {
            string admin = Db.NewUser(), tester = Db.NewUser(), processer = Db.NewUser(), sysAdmin = Db.NewUser();
            string proNo = Db.NewProject(admin);
            ProMemberDA.AddProMember(proNo, "Tester", tester);
            ProMemberDA.AddProMember(proNo, "Processer", processer);
            GroupDA.InsertGeneralGroupMember("Admin", sysAdmin);
            // The last option turns on the duty-only mode named by the test; with these options
            // bugs also start as NEW.
            ProOptionsDA.UpdateProOptions(proNo, "N", "N", "N", "N", null, "NEW", "Y");
            long bugNo = Db.NewBug(proNo, admin);
            BugDutyDA.AddDuty(bugNo, processer, 1, "Processer", 0);
            BugDutyDA.AddDuty(bugNo, tester, 1, "Tester", 0);

            // In this mode the action list follows the user's duty group: the processer gets
            // Accept, and the tester, whose duty is Tester, gets nothing.
            Assert.Equal(new object[] { "Accept" }, Db.Column(BugBiz.GetActions(bugNo, processer), "ActionName"));
            Assert.Empty(BugBiz.GetActions(bugNo, tester).Rows);
            // The project admin and a member of the general Admin group each get one action
            // without holding any duty.
            Assert.Single(BugBiz.GetActions(bugNo, admin).Rows);
            Assert.Single(BugBiz.GetActions(bugNo, sysAdmin).Rows);

            int accept = Flow("NEW", "Accept");
            // HaveWorkflowPermission gives the same answer ActionIt enforces: the tester gets
            // Permission_Forbid, while the processer's Accept moves NEW to ASSIGNED.
            Assert.False(WorkflowBiz.HaveWorkflowPermission(bugNo, accept, tester));
            Assert.True(WorkflowBiz.HaveWorkflowPermission(bugNo, accept, sysAdmin));
            Assert.Equal(ErrorType.Permission_Forbid, WorkflowBiz.ActionIt(bugNo, accept, tester, null));
            Assert.Equal(ErrorType.None, WorkflowBiz.ActionIt(bugNo, accept, processer, null));
            Assert.Equal("ASSIGNED", BugDA.GetStatus(bugNo));
        }

        [Fact]
        public void UpdateAndLogStatusResolution_KeepsClearsOrSetsTheResolution()
        {
            string admin = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin);
            // The resolution argument has three forms: a value sets it, "0" keeps the current one
            // and "-1" clears it to null.
            BugBiz.UpdateAndLogStatusResolution(bugNo, "RESOLVED", "FIXED", admin, null);
            Assert.Equal("FIXED", BugDA.GetBugBean(bugNo).Resolution);
            BugBiz.UpdateAndLogStatusResolution(bugNo, "VERIFIED", "0", admin, null);
            Assert.Equal("FIXED", BugDA.GetBugBean(bugNo).Resolution);
            Assert.Equal("VERIFIED", BugDA.GetStatus(bugNo));
            // Reopening with -1 clears FIXED. The log records the status change, then the
            // resolution change with 'NULL' for the cleared value.
            BugBiz.UpdateAndLogStatusResolution(bugNo, "REOPENED", "-1", admin, "again");
            Assert.Null(BugDA.GetBugBean(bugNo).Resolution);
            string[] logs = Db.Column(BugLogDA.GetLogs(bugNo), "LogBody").Cast<string>().ToArray();
            Assert.Contains(logs, l => l.StartsWith("STATUS transitioned to REOPENED,old is VERIFIED.RESOLUTION transitioned to 'NULL', old is FIXED."));
            // A missing bug again yields DB_Update0Record.
            Assert.Equal(ErrorType.DB_Update0Record, BugDA.UpdateBugStatusSolution(-1, "NEW", null));

            // The Reopen flow stores -1 as its next resolution, which clears the resolution when
            // that flow runs.
            DataRow flow = WorkflowDA.GetWorkflow(Flow("RESOLVED", "Reopen"));
            Assert.Equal("-1", WorkflowDA.GetNextResolution((int)flow["WorkflowID"]));
            Assert.Equal("REOPENED", WorkflowDA.GetNextStatus((int)flow["WorkflowID"]));
            Assert.Equal("Reopen", WorkflowDA.GetActionName((int)flow["WorkflowID"]));
            // With Action_QA as the second argument, two RESOLVED actions are returned.
            Assert.Equal(2, WorkflowDA.GetActions("RESOLVED", "Action_QA").Rows.Count);
            // Writes the same status, action and next status back, so the shared workflow rows
            // stay as other tests expect while the call still reports one row.
            Assert.Equal(1, WorkflowDA.Update((int)flow["WorkflowID"], "RESOLVED", "Reopen", "REOPENED"));
        }

        [Fact]
        public void Duplicates()
        {
            string admin = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin);
            // A comma list of bug numbers marks the bug RESOLVED with resolution DUPLICATE and
            // stores the list text unchanged.
            Assert.True(BugBiz.SetDuple(bugNo, "17,18"));
            Assert.Equal("RESOLVED", BugDA.GetStatus(bugNo));
            Assert.Equal("DUPLICATE", BugDA.GetBugBean(bugNo).Resolution);
            Assert.Equal("17,18", BugDA.GetDuple(bugNo));
            // An empty list undoes this: the status becomes REOPENED, and the resolution and
            // duplicate list both become null.
            BugBiz.SetDuple(bugNo, "");
            Assert.Equal("REOPENED", BugDA.GetStatus(bugNo));
            Assert.Null(BugDA.GetBugBean(bugNo).Resolution);
            Assert.Null(BugDA.GetDuple(bugNo));
        }

        [Fact]
        public void Notes()
        {
            string admin = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin);
            Assert.Equal(1, BugNoteDA.AddNote(bugNo, "first", admin));
            BugNoteDA.AddNote(bugNo, "second", admin);
            // Notes come back in the order they were added.
            Assert.Equal(new object[] { "first", "second" }, Db.Column(BugNoteDA.GetBugNotes(bugNo), "NoteBody"));
            // Returns the number of notes removed.
            Assert.Equal(2, BugNoteDA.DeleteBugNotes(bugNo));
            Assert.Empty(BugNoteDA.GetBugNotes(bugNo).Rows);
        }

        /// <summary>
        /// Rebuilds the layout CreateFilePath is expected to return: a leading backslash, then
        /// year, month and day without zero padding, then the file name.
        /// </summary>
        static string DatedPath(string fileName)
        {
            DateTime now = DateTime.Now;
            return string.Format("\\{0}\\{1}\\{2}\\{3}", now.Year, now.Month, now.Day, fileName);
        }

        [Fact]
        public void Attachments()
        {
            string admin = Db.NewUser(), name = Db.Unique("trace");
            string proNo = Db.NewProject(admin);
            long bugNo = Db.NewBug(proNo, admin);
            // The path is relative to the upload directory; the test writes the file there itself
            // before recording it.
            string path = FileBiz.CreateFilePath(name + ".log");
            Assert.Equal(DatedPath(name + ".log"), path);
            File.WriteAllText(Config.Instance.DirectoryOfUpload + path, "0123456789");
            // The company total is still zero while the file exists on disk, so it sums recorded
            // sizes, not files on disk.
            Assert.Equal(0L, FileDA.GetCompanyAllFileSize(ProjectDA.GetCompanyNameByProNo(proNo)));

            // The size 10 matches the ten characters written and becomes the company total below.
            string fileNo = FileBiz.UploadFile(path, 10, "trace", "text/plain", admin, bugNo).ToString();
            Assert.Equal(bugNo, FileDA.GetBugNo(fileNo));
            Assert.Equal(path, FileDA.GetFilePath(fileNo));
            Assert.True(FileDA.IsFileCreater(fileNo, admin));
            Assert.Equal(1, FileDA.UploadFileDesc(fileNo, "new text"));
            Assert.Equal("new text", FileDA.GetFile(fileNo)["Description"]);
            Assert.Equal(10L, FileDA.GetCompanyAllFileSize(ProjectDA.GetCompanyNameByProNo(proNo)));
            Assert.Equal(admin, FileDA.GetFiles(bugNo).Rows[0]["CreateUser"]);

            string errMsg;
            // DeleteFile removes both the file on disk and its row.
            Assert.True(FileDA.DeleteFile(fileNo, out errMsg));
            Assert.False(File.Exists(Config.Instance.DirectoryOfUpload + path));
            Assert.Null(FileDA.GetFile(fileNo));
            Assert.Empty(FileDA.GetFiles(bugNo).Rows);
        }

        [Fact]
        public void CreateFilePath_NumbersATakenName()
        {
            // With name.png and name0.png both taken, the next path puts the first free number
            // before the extension, here 1.
            string name = Db.Unique("shot");
            File.WriteAllText(Config.Instance.DirectoryOfUpload + FileBiz.CreateFilePath(name + ".png"), "");
            File.WriteAllText(Config.Instance.DirectoryOfUpload + DatedPath(name + "0.png"), "");
            Assert.Equal(DatedPath(name + "1.png"), FileBiz.CreateFilePath(name + ".png"));
        }

        [Fact]
        public void DeleteABug()
        {
            string admin = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin);
            string path = FileBiz.CreateFilePath(Db.Unique("dump") + ".bin");
            File.WriteAllText(Config.Instance.DirectoryOfUpload + path, "x");
            // The bug gets a file on disk, a duty with its log, and a note, so the delete has
            // every kind of dependent row to remove.
            FileBiz.UploadFile(path, 1, "dump", "application/octet-stream", admin, bugNo);
            BugBiz.AddDuty(bugNo, admin, 1, "Processer", 0, admin);
            BugNoteDA.AddNote(bugNo, "note", admin);

            string errMsg;
            // DeleteBug removes the bug along with its uploaded file on disk, file rows, logs,
            // duties and notes.
            Assert.True(BugBiz.DeleteBug(bugNo, out errMsg));
            Assert.False(BugDA.IsExist(bugNo));
            Assert.False(File.Exists(Config.Instance.DirectoryOfUpload + path));
            Assert.Empty(FileDA.GetFiles(bugNo).Rows);
            Assert.Empty(BugLogDA.GetLogs(bugNo).Rows);
            Assert.Empty(BugDutyDA.GetDuties(bugNo).Rows);
            Assert.Empty(BugNoteDA.GetBugNotes(bugNo).Rows);
        }

        [Fact]
        public void ExportABug()
        {
            string admin = Db.NewUser();
            long bugNo = Db.NewBug(Db.NewProject(admin), admin, "export me");
            DateTime start = new DateTime(2026, 5, 1, 8, 30, 0);
            BugBiz.UpdatePlanTime(bugNo, start, start.AddDays(2), admin);
            BugBiz.AddDuty(bugNo, admin, 3, "Processer", 10, admin);
            // The file row points at a path that is never written; the export only reads the row.
            int fileNo = FileBiz.UploadFile("\\a.txt", 5, "a file", "text/plain", admin, bugNo);

            // CreateXmlFile returns only the file name; the file itself is written to the template
            // directory.
            Assert.Equal("bug" + bugNo + ".xml", BugBiz.CreateXmlFile(bugNo));
            XmlDocument document = new XmlDocument();
            using (Stream xml = File.OpenRead(Config.Instance.DirectoryOfTemplate + "bug" + bugNo + ".xml"))
                document.Load(xml);
            Assert.Equal("export me", document.SelectSingleNode("/Bug/BaseInfo/Summary").InnerText);
            // Times are exported as DateTime.ToString() in the current culture, so the expected
            // text is built the same way.
            Assert.Equal(start.ToString(), document.SelectSingleNode("/Bug/BaseInfo/StartTime").InnerText);
            Assert.Equal(start.AddDays(2).ToString(), document.SelectSingleNode("/Bug/BaseInfo/FinishTime").InnerText);
            Assert.Equal(admin, document.SelectSingleNode("/Bug/Duties/Duty/@User").Value);
            Assert.Equal(fileNo.ToString(), document.SelectSingleNode("/Bug/Files/File/@Id").Value);
            // Two logs: the plan time change and the added duty.
            Assert.Equal(2, document.SelectNodes("/Bug/Logs/Log").Count);
        }
    }
}
