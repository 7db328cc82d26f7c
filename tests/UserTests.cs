/*
 * Tests account creation, name and password rules, profile updates, password changes and recovery,
 * groups, permissions and per-user settings. Several checks query the MailWaittingSend and Users
 * tables directly to see queued mail and stored hashes that the public methods do not return.
 * Password recovery is traced end to end: FindPassword queues a mail, and the test extracts the
 * digits from its body and verifies them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Net.LorreNo.BusinessRules;
using Net.LorreNo.Common;
using Net.LorreNo.DataAccess;
using Xunit;

namespace Net.LorreNo.Tests
{
    [Collection("db")]
    public class UserTests
    {
        [Fact]
        public void Accounts()
        {
            string name = Db.Unique("new") + "@test.example", errMsg;
            // The count is read before the insert, so it must rise by exactly one.
            int before = UserDA.GetUserCount();
            Assert.True(UserBiz.CheckUserNameString(name, out errMsg));
            Assert.True(UserBiz.CheckPasswordString("secret1", out errMsg));
            Assert.Equal(1, UserDA.Insert(name, "secret1", "Ann", "F", "QA", "", "127.0.0.1"));
            MailBiz.SendRegSucessfully(name);

            Assert.True(UserBiz.VerifyUserPassword(name, "secret1"));
            Assert.False(UserBiz.VerifyUserPassword(name, "secret2"));
            Assert.Equal(before + 1, UserDA.GetUserCount());
            // Exactly one mail is expected to be queued for the new name after SendRegSucessfully.
            Assert.Single(Db.Query("select * from MailWaittingSend where MailTo=@p0", name).Rows);
            Assert.Equal(1, MessageDA.GetUnreadAmount(name));

            // Stored salted: the same password is stored unlike itself, and a bare SHA1 from before still verifies.
            string other = Db.NewUser("secret1");
            Assert.NotEqual(Db.Query("select UserPass from Users where UserName=@p0", name).Rows[0][0], Db.Query("select UserPass from Users where UserName=@p0", other).Rows[0][0]);
            Db.Execute("update Users set UserPass=@p0 where UserName=@p1", StringUtils.SHA1("secret1"), other);
            Assert.True(UserBiz.VerifyUserPassword(other, "secret1"));
        }

        [Fact]
        public void CheckUserNameString_GivesEachBadNameItsMessage()
        {
            var messages = new List<string>();
            // Five bad names: empty, containing a space, non-ASCII, not an e-mail address, and the
            // name Db.NewUser() returns. Each is expected to give a different message.
            foreach (string bad in new[] { "", "a b@test.example", "\u00fc@test.example", "not-an-email", Db.NewUser() })
            {
                string errMsg;
                Assert.False(UserBiz.CheckUserNameString(bad, out errMsg));
                messages.Add(errMsg);
            }
            Assert.Equal(5, messages.Distinct().Count());
            string tooLong;
            UserBiz.CheckUserNameString(new string('a', 40) + "@test.example", out tooLong);
            // 40 letters plus the 13 of "@test.example" make 53 characters. That name is expected
            // to give the same message as the empty name.
            Assert.Equal(messages[0], tooLong);
        }

        [Fact]
        public void CheckPasswordString_NeedsSixCharacters()
        {
            string errMsg;
            // Five characters fail and six pass, so six is the minimum, and errMsg is null on
            // success.
            Assert.False(UserBiz.CheckPasswordString("12345", out errMsg));
            Assert.NotNull(errMsg);
            Assert.True(UserBiz.CheckPasswordString("123456", out errMsg));
            Assert.Null(errMsg);
        }

        [Fact]
        public void UserDA_UpdatesReadBack_AndClosedUsersAreNotActive()
        {
            int today = UserDA.GetADayRegister(DateTime.Now);
            string user = Db.NewUser(), closed = Db.NewUser();
            // The count taken before the two users were created is expected to rise by exactly
            // two.
            Assert.Equal(today + 2, UserDA.GetADayRegister(DateTime.Now));
            Assert.Equal(1, UserDA.UpdateBaseInfo(user, "Ann Lee", "F", "lead"));
            Assert.Equal(1, UserDA.UpdateConnectInfo(user, "Co", "QA", "Lead", "im", "123", "Street 1"));
            // These two calls return the affected count as the string "1", not an int.
            Assert.Equal("1", UserDA.UpdateLastLogin(user));
            Assert.Equal("1", UserDA.UpdateUserStatus("Closed", closed));

            DataRow row = UserDA.GetUserByName(user);
            Assert.Equal("Street 1", row["OfficeAddress"]);
            Assert.IsType<DateTime>(row["LastLogin"]);
            Assert.Equal("Ann Lee", UserDA.GetTrueName(user));
            Assert.True(UserDA.Exist(user));
            // An unknown name is expected to give null, not an empty row.
            Assert.Null(UserDA.GetUserByName("nobody" + user));

            string[] active = Db.Column(UserDA.GetActiveUser().Tables[0], "UserName").Cast<string>().ToArray();
            Assert.Contains(user, active);
            Assert.DoesNotContain(closed, active);
            DataTable all = UserDA.GetAllUsers();
            Assert.Contains(user, Db.Column(all, "UserName"));
            // AutoNumber is expected to run 1, 2, 3 and so on over the rows in order, with no
            // gaps.
            Assert.Equal(Enumerable.Range(1, all.Rows.Count).Cast<object>(), Db.Column(all, "AutoNumber"));
        }

        [Fact]
        public void Passwords()
        {
            string user = Db.NewUser("secret1");
            Assert.Equal(ErrorType.None, UserBiz.ChangePassword(user, "secret1", "secret2"));
            Assert.True(UserBiz.VerifyUserPassword(user, "secret2"));
            // After the change to secret2, the old password secret1 no longer matches, giving
            // PasswordAndUserNotMatch.
            Assert.Equal(ErrorType.PasswordAndUserNotMatch, UserBiz.ChangePassword(user, "secret1", "secret3"));
            // ResetPassword takes no old password, but it reports UserNotExist for an unknown
            // name.
            Assert.Equal(ErrorType.None, UserBiz.ResetPassword(user, "secret4"));
            Assert.True(UserBiz.VerifyUserPassword(user, "secret4"));
            Assert.Equal(ErrorType.UserNotExist, UserBiz.ResetPassword("nobody" + user, "secret5"));

            Assert.True(UserBiz.FindPassword(user));
            string body = (string)Db.Query("select Body from MailWaittingSend where MailTo=@p0", user).Rows[0]["Body"];
            // The new password is taken as the digits that follow the user name and a comma in the
            // mail body.
            string password = Regex.Match(body, Regex.Escape(user) + @",(\d+)").Groups[1].Value;
            Assert.True(UserBiz.VerifyUserPassword(user, password));
            Assert.False(UserBiz.FindPassword("nobody" + user));
        }

        [Fact]
        public void Groups()
        {
            string user = Db.NewUser(), group = Db.Unique("G"), renamed = Db.Unique("R");
            Assert.Equal(1, GroupDA.AddGroup(group, "General", "first"));
            // Update renames the group and replaces its description in one call.
            Assert.Equal(1, GroupDA.Update(group, renamed, "second"));
            Assert.Equal("second", GroupDA.GetGroupByName(renamed)["GroupDescription"]);
            Assert.Contains(renamed, UserBiz.GetGroupsNotHave(user));

            GroupDA.InsertGeneralGroupMember(renamed, user);
            // With one general group, the group string is just that group's name.
            Assert.Equal(renamed, GroupBiz.GetGeneralGroupString(user));
            Assert.Equal(new[] { renamed }, UserBiz.GetGroups(user));
            Assert.DoesNotContain(renamed, UserBiz.GetGroupsNotHave(user));
            Assert.Equal(new object[] { user }, Db.Column(GroupDA.GetGroupMembers(renamed).Tables[0], "UserName"));
            Assert.DoesNotContain(user, Db.Column(GroupDA.GetNotInGroupMembers(renamed).Tables[0], "UserName"));

            Assert.Equal(1, GroupDA.RemoveGeneralGroupMember(renamed, user));
            Assert.False(GroupDA.IsAdmin(user));
            // Membership of the group named Admin is what IsAdmin is expected to detect.
            GroupDA.InsertGeneralGroupMember("Admin", user);
            Assert.True(GroupDA.IsAdmin(user));
        }

        [Fact]
        public void Permissions()
        {
            string user = Db.NewUser(), group = Db.Unique("G"), proGroup = Db.Unique("PG");
            GroupDA.AddGroup(group, "General", "");
            GroupDA.AddGroup(proGroup, "Project", "");
            Assert.Equal(1, PermissionDA.AddPermissionToGroup("BugRead", group));
            // Adding the same permission twice is expected to return 0 the second time.
            Assert.Equal(0, PermissionDA.AddPermissionToGroup("BugRead", group));
            GroupDA.InsertGeneralGroupMember(group, user);
            string proNo = Db.NewProject(Db.NewUser());
            ProMemberDA.AddProMember(proNo, proGroup, user);
            PermissionDA.AddPermissionToGroup("Action_QA", proGroup);

            // The user's permissions are expected to list the general group's BugRead first, then
            // the project one in the form project number, dot, permission.
            Assert.Equal(new[] { "BugRead", PermissionBiz.GetProPermissionString(proNo, "Action_QA") },
                PermissionBiz.GetPermissionByUser(user));
            Assert.Equal(proNo + ".Action_QA", PermissionBiz.GetProPermissionString(proNo, "Action_QA"));
            Assert.Single(PermissionDA.GetPermissionsByGroup(group).Rows);
            // Every permission except BugRead is expected to be outside the group.
            Assert.Equal(PermissionDA.GetPermissions().Tables[0].Rows.Count - 1, PermissionDA.GetPermissionsNotInGroup(group).Rows.Count);
            Assert.Equal(1, PermissionDA.RemovePermissionFromGroup("BugRead", group));
            Assert.False(PermissionDA.IsExisted("BugRead", group));
        }

        [Fact]
        public void UserSettings()
        {
            string user = Db.NewUser();
            Assert.Null(UserSettingDA.GetFocusBug(user));
            UserSettingDA.SetFocusBug(user, 42);
            // The focus bug comes back as a long, so 42L is expected. Setting null clears it back
            // to null.
            Assert.Equal(42L, UserSettingDA.GetFocusBug(user));
            UserSettingDA.SetFocusBug(user, null);
            Assert.Null(UserSettingDA.GetFocusBug(user));
            Assert.NotNull(UserSettingDA.GetSetting(user));

            // A second row for the user is refused by the database, and the error is swallowed.
            UserSettingDA.InsertSetting(user);
            Assert.Single(Db.Query("select * from UserSetting where UserName=@p0", user).Rows);
        }
    }
}
