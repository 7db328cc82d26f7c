/*
 * Tests project creation and its defaults, updates read back through GetProByNo, cascading
 * deletion, membership and joining by password, project options and their fallbacks, permission to
 * add bugs, and the version, component, OS and processor lists. Each test makes a new user and
 * project, so asserted counts refer to that project alone. Options written through ProOptionsDA
 * are read back through both ProOptionsDA and ProjectDA.
 */
using System;
using System.Data;
using Net.LorreNo.BusinessRules;
using Net.LorreNo.DataAccess;
using Xunit;

namespace Net.LorreNo.Tests
{
    [Collection("db")]
    public class ProjectTests
    {
        [Fact]
        public void Projects()
        {
            string admin = Db.NewUser();
            string proNo = Db.NewProject(admin);
            Assert.True(ProjectDA.IsExist(proNo));
            Assert.Equal(admin, ProjectBiz.GetProAdmin(proNo));
            // A new project is expected to come with ten OS rows and seven processor rows already
            // attached, and a later test relies on the seven.
            Assert.Equal(10, ProOsDA.GetProOses(proNo).Rows.Count);
            Assert.Equal(7, ProProcesserDA.GetProProcesser(proNo).Rows.Count);

            // The arguments after the number are the name, the parent project number, the size,
            // the description and the acting user.
            Assert.Equal(1, ProjectDA.UpdateProject(proNo, "Renamed", "PARENT", "Large", "New text", admin));
            Assert.Equal(1, ProjectDA.UpdatePlan(proNo, 40, 1234.5m, new DateTime(2026, 1, 1), new DateTime(2026, 2, 1), admin));
            // Null cost and finish are expected to be stored as DBNull, which the FactCost check
            // below reads back.
            Assert.Equal(1, ProjectDA.UpdateFact(proNo, 50, null, new DateTime(2026, 1, 2), null, admin));
            Assert.Equal(1, ProjectDA.UpdateProjectStatus(proNo, "CLOSED"));
            Assert.Equal(1, ProjectDA.UpdateProNowSchedule(proNo, 70));
            // One row read after all five updates must show the effects of each of them.
            DataRow row = ProjectDA.GetProByNo(proNo);
            Assert.Equal("PARENT", row["ParentProNo"]);
            Assert.Equal(1234.5m, row["PlanCost"]);
            Assert.Equal(new DateTime(2026, 2, 1), row["PlanFinish"]);
            Assert.Equal(DBNull.Value, row["FactCost"]);
            Assert.Equal(70, row["NowSchedule"]);
            Assert.Equal("CLOSED", ProjectDA.GetStatus(proNo));
            Assert.Equal("Renamed", ProjectDA.GetProNameByNo(proNo));

            // The company is taken from the project itself, and it is expected to own only this
            // one project.
            string company = ProjectDA.GetCompanyNameByProNo(proNo);
            Assert.Equal(1, ProjectDA.GetProCountOfCompany(company));
            Assert.Single(ProjectDA.GetProByCompany(company).Rows);
            Assert.Equal(1, ProjectDA.GetProAmountOfMember(admin));
            Assert.Single(ProjectDA.GetProByMember(admin).Rows);
            Assert.Contains(proNo, Db.Column(ProjectDA.GetAllProjects().Tables[0], "ProNo"));
            // GetProjectCount is expected to equal the number of rows GetAllProjects returns.
            Assert.Equal(ProjectDA.GetAllProjects().Tables[0].Rows.Count, ProjectDA.GetProjectCount());
        }

        [Fact]
        public void DeletePro_RemovesAllThatHangsOnTheProject()
        {
            string admin = Db.NewUser();
            string proNo = Db.NewProject(admin);
            // A bug, a version, a component and an options row are attached first, so the delete
            // has something of each kind to remove.
            long bugNo = Db.NewBug(proNo, admin);
            ProjectDA.InsertVersion(proNo, "1.0", "1");
            ProjectDA.InsertComponent(proNo, "UI", admin, admin, admin);
            ProOptionsDA.InsertProOptions(proNo);

            string errMsg;
            // Success comes back as the return value, and errMsg holds any failure text, which
            // this test does not read.
            Assert.True(ProjectBiz.DeletePro(proNo, out errMsg));
            Assert.False(ProjectDA.IsExist(proNo));
            Assert.False(BugDA.IsExist(bugNo));
            Assert.Empty(ProMemberDA.GetProMembers(proNo).Rows);
            Assert.Empty(ProOsDA.GetProOses(proNo).Rows);
            Assert.Empty(ProProcesserDA.GetProProcesser(proNo).Rows);
            Assert.Empty(ProjectDA.GetVersions(proNo).Rows);
            Assert.Empty(ProjectDA.GetComponents(proNo).Rows);
            // Once the project is gone, the options lookup is expected to give null, not an empty
            // row.
            Assert.Null(ProOptionsDA.GetProOptions(proNo));
        }

        [Fact]
        public void MembersAndJoining()
        {
            string admin = Db.NewUser(), member = Db.NewUser();
            string proNo = Db.NewProject(admin);
            ProMemberDA.AddProMember(proNo, "Tester", member);
            Assert.True(ProMemberDA.IsMembers(proNo, member));
            // Membership as Tester must not count as project admin.
            Assert.False(ProMemberDA.IsProAdmin(proNo, member));
            Assert.Equal(new object[] { member }, Db.Column(ProMemberDA.GetProMembers(proNo, "Tester").Tables[0], "UserName"));
            // GetNotInProMembers is filtered by group, so the Tester is expected among the users
            // outside ProAdmin.
            Assert.Contains(member, Db.Column(ProMemberDA.GetNotInProMembers(proNo, "ProAdmin").Tables[0], "UserName"));
            Assert.Single(ProMemberDA.GetByMember(member).Rows);

            // The existing member is moved into ProAdmin rather than added again, so the member
            // count stays at two: the creator and this member.
            ProMemberDA.SetProMemberGroup(proNo, member, "ProAdmin");
            Assert.True(ProMemberDA.IsProAdmin(proNo, member));
            Assert.Equal(2, ProMemberDA.GetProMembers(proNo).Rows.Count);
            Assert.Equal(1, ProMemberDA.DeletetProMember(proNo, member));
            Assert.False(ProMemberDA.IsMembers(proNo, member));

            // The flag "Y" allows joining, and ValifyJoinPro then accepts only the exact password,
            // not a prefix of it.
            ProOptionsDA.UpdateJoinProPassword(proNo, "Y", "open sesame");
            Assert.True(ProjectDA.ValifyJoinPro(proNo, "open sesame"));
            Assert.False(ProjectDA.ValifyJoinPro(proNo, "open"));
            // A search on the project number minus its first three characters is expected to find
            // this project and no other.
            Assert.Equal(new object[] { proNo }, Db.Column(ProjectDA.Search(proNo.Substring(3)), "ProNo"));
        }

        [Fact]
        public void LastProAdmin_AndSelfJoin_FollowTheirRules()
        {
            string admin = Db.NewUser(), second = Db.NewUser();
            string proNo = Db.NewProject(admin);
            // The creator is the only admin, so the project counts as being down to its last
            // admin.
            Assert.True(ProMemberDA.IsLastProAdmin(proNo));
            ProMemberDA.AddProMember(proNo, "ProAdmin", second);
            Assert.False(ProMemberDA.IsLastProAdmin(proNo));
            // DeletetAllMembers returns the number of rows removed, here two. With no admin left,
            // IsLastProAdmin is still expected to be true.
            Assert.Equal(2, ProMemberDA.DeletetAllMembers(proNo));
            Assert.True(ProMemberDA.IsLastProAdmin(proNo));

            // The right password is refused while self-joining is not allowed, and such a project is not found.
            ProOptionsDA.UpdateJoinProPassword(proNo, "N", "open sesame");
            Assert.False(ProjectDA.ValifyJoinPro(proNo, "open sesame"));
            Assert.Empty(ProjectDA.Search(proNo).Rows);
        }

        [Fact]
        public void ProjectOptions()
        {
            string proNo = Db.NewProject(Db.NewUser());
            // There is no options row yet, but the getters are expected to give defaults: status
            // UNCONFIRMED and three remind days.
            Assert.Null(ProOptionsDA.GetProOptions(proNo));
            Assert.Equal("UNCONFIRMED", ProOptionsDA.GetBugInitStatus(proNo));
            Assert.Equal(3, ProOptionsDA.GetBugRemindDays(proNo));

            // The remind days, 5, and the initial status, "NEW", are read back directly. The Y/N
            // flags are checked through the boolean getters of both classes.
            Assert.Equal(1, ProOptionsDA.UpdateProOptions(proNo, "Y", "N", "y", "N", 5, "NEW", "Y"));
            Assert.Equal("NEW", ProOptionsDA.GetBugInitStatus(proNo));
            Assert.Equal(5, ProOptionsDA.GetBugRemindDays(proNo));
            Assert.True(ProOptionsDA.IsOnlyDutyChangeStatus(proNo));
            Assert.True(ProjectDA.AllowAnybodyAddBug(proNo));
            Assert.False(ProjectDA.AllowAnybodySeeBug(proNo));
            Assert.True(ProjectDA.AllowReporterSeeBug(proNo));
            Assert.False(ProjectDA.AllowAnybodySeePro(proNo));

            // The send-to-reporter flag and its mail body are set by one call.
            Assert.Equal(1, ProOptionsDA.UpdateReMailBody(proNo, "Y", "Thanks"));
            Assert.True(ProOptionsDA.IsSendToReporter(proNo));
            Assert.Equal("Thanks", ProOptionsDA.GetSendToReporterBody(proNo));
            Assert.Equal(1, ProOptionsDA.DelProOptions(proNo));
            Assert.False(ProOptionsDA.ExistProOptions(proNo));
        }

        [Fact]
        public void ProOptions_RowWithoutValues_GivesTheDefaults()
        {
            string proNo = Db.NewProject(Db.NewUser());
            // A row written without values is expected to give the same defaults as having no row,
            // and its flags are expected to read as false.
            ProOptionsDA.InsertProOptions(proNo);
            Assert.Equal("UNCONFIRMED", ProOptionsDA.GetBugInitStatus(proNo));
            Assert.Equal(3, ProOptionsDA.GetBugRemindDays(proNo));
            Assert.False(ProOptionsDA.IsOnlyDutyChangeStatus(proNo));
            Assert.False(ProjectDA.AllowAnybodyAddBug(proNo));
        }

        [Fact]
        public void HavePermissionOfAddBug_FollowsMembershipClosedAndAnybodyAddBug()
        {
            string admin = Db.NewUser(), outsider = Db.NewUser();
            string proNo = Db.NewProject(admin);
            Assert.True(ProjectBiz.HavePermissionOfAddBug(proNo, admin));
            Assert.False(ProjectBiz.HavePermissionOfAddBug(proNo, outsider));
            // Opening the project with null remind days and status is expected to let an outsider
            // add bugs.
            ProOptionsDA.UpdateProOptions(proNo, "Y", "N", "N", "N", null, null, "N");
            Assert.True(ProjectBiz.HavePermissionOfAddBug(proNo, outsider));
            // Closing the project, here spelled "Closed", is expected to withdraw that right from
            // the outsider but not from the admin.
            ProjectDA.UpdateProjectStatus(proNo, "Closed");
            Assert.False(ProjectBiz.HavePermissionOfAddBug(proNo, outsider));
            Assert.True(ProjectBiz.HavePermissionOfAddBug(proNo, admin));
        }

        [Fact]
        public void VersionsComponentsOsAndProcessers()
        {
            string proNo = Db.NewProject(Db.NewUser());
            ProjectDA.InsertVersion(proNo, "2.0", "2");
            ProjectDA.InsertVersion(proNo, "10.0", "10");
            ProjectDA.InsertVersion(proNo, "1.0", "1");
            DataTable versions = ProjectDA.GetVersions(proNo);
            // The versions were inserted as 2.0, 10.0, 1.0 with keys "2", "10", "1" and are
            // expected back as 1.0, 2.0, 10.0. That is numeric order; a text sort would put 10.0
            // before 2.0.
            Assert.Equal(new object[] { "1.0", "2.0", "10.0" }, Db.Column(versions, "Version"));
            // Row 0 is now 1.0, so deleting its VersionNo leaves two versions.
            Assert.Equal(1, ProjectDA.DeleteVersion(proNo, (int)versions.Rows[0]["VersionNo"]));
            Assert.Equal(2, ProjectDA.GetVersions(proNo).Rows.Count);

            Assert.Equal(1, ProjectDA.InsertComponent(proNo, "UI", "p", "t", "v"));
            int componentNo = (int)ProjectDA.GetComponents(proNo).Rows[0]["ComponentNo"];
            // Components are updated, read and deleted by their number alone, without the project
            // number.
            Assert.Equal(1, ProjectDA.UpdateComponent(componentNo, "Core", "p2", "t2", "v2"));
            Assert.Equal("t2", ProjectDA.GetComponent(componentNo)["Tester"]);
            Assert.Equal(1, ProjectDA.DeleteComponent(componentNo));
            Assert.Empty(ProjectDA.GetComponents(proNo).Rows);

            ProOsDA.AddProOs(proNo, "BEOS");
            Assert.Contains("BEOS", Db.Column(ProOsDA.GetProOses(proNo), "OsName"));
            Assert.Equal(1, ProOsDA.DeletetProOs(proNo, "BEOS"));
            ProProcesserDA.AddProProcesser(proNo, "RISC-V");
            Assert.Contains("RISC-V", Db.Column(ProProcesserDA.GetProProcesser(proNo), "Processer"));
            Assert.Equal(1, ProProcesserDA.DeletetProProcesser(proNo, "RISC-V"));
            // After RISC-V is removed, the call without a name is expected to delete the seven
            // default processors and return 7.
            Assert.Equal(7, ProProcesserDA.DeletetProProcesser(proNo));

            // The global OS list is expected to hold exactly these three names, in this order.
            Assert.Equal(new object[] { "Windows", "Linux", "Mac OS" }, Db.Column(ParameterDA.GetOsList().Tables[0], "ParamName"));
            Assert.Contains("Linux", Db.Column(BugDutyDA.GetParameterOS(2).Tables[0], "ParamName"));
        }
    }
}
