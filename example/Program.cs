// The example: plays the setup host, then runs a short scenario through the back end's classes.
// Usage: mono Example.exe "<connection string of the database>"   (run.sh starts the SQL Server
// stand-in and passes its address)
using System;
using System.Collections;
using System.Configuration.Install;
using System.Data;
using System.IO;
using LorreNoSetupAction;
using Net.LorreNo.BusinessRules;
using Net.LorreNo.Common;
using Net.LorreNo.DataAccess;

namespace Example
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // The setup host: ConfigData.exe stands in this folder's bin\ and writes bin\Base.cfg,
            // where BaseConfig looks.
            LorreNoInstaller installer = new LorreNoInstaller();
            // Set after parsing: Mono's InstallContext lowercases the values that it parses.
            installer.Context = new InstallContext();
            // BaseDirectory ends with a directory separator, which Install relies on when it
            // appends the tool's relative path directly.
            installer.Context.Parameters["targetdir"] = AppDomain.CurrentDomain.BaseDirectory;
            // Install starts ConfigData.exe and waits for it to exit, so Config.xml and Base.cfg
            // exist once this returns; the empty Hashtable serves as the saved state.
            installer.Install(new Hashtable());
            Console.WriteLine("Installed, Base.cfg points at " + BaseConfig.ConfigXmlFilePath);

            // The connection string from the command line replaces the one ConfigData wrote, and
            // it is saved back into the Config.xml that Base.cfg points at.
            Config.Instance.DatabaseConnectionString = args[0];
            Config.Instance.SaveConfig(BaseConfig.ConfigXmlFilePath);
            Console.WriteLine("Database reachable: " + Utilities.CheckDatabaseConnection(args[0]));

            string alice = "alice@example.org", bob = "bob@example.org", errMsg;
            foreach (string user in new[] { alice, bob })
            {
                // A user is inserted and mailed only when both the name check and the password
                // check pass; the password is verified for each user either way.
                if (UserBiz.CheckUserNameString(user, out errMsg) && UserBiz.CheckPasswordString("secret1", out errMsg))
                {
                    UserDA.Insert(user, "secret1", user.Split('@')[0], "F", "Developer", "", "127.0.0.1");
                    MailBiz.SendRegSucessfully(user);
                }
                Console.WriteLine("Registered {0}: password verifies {1}", user, UserBiz.VerifyUserPassword(user, "secret1"));
            }

            // alice is passed as the project's creator, and bob joins the project afterwards in
            // the role Processer.
            ProjectBiz.AddPro("DEMO", "Demo project", "Example Co", null, "A project of the example", alice);
            ProMemberDA.AddProMember("DEMO", "Processer", bob);
            Console.WriteLine("Project DEMO added, ProAdmin: " + ProjectBiz.GetProAdmin("DEMO"));

            // AddBug returns the new bug's number, which every later step uses to address this
            // bug.
            long bugNo = BugBiz.AddBug("Login page crashes", "Crash", "LINUX", "x86", alice, "DEMO", "1.0", "build 7",
                "Login", "Clicking Login with an empty name crashes the page.", "Critical", "", false, "Test", "Manual");
            Console.WriteLine("Bug {0} reported, status {1}", bugNo, BugDA.GetStatus(bugNo));

            BugBiz.AddDuty(bugNo, bob, 4, "Processer", 0, alice);
            MailBiz.DutyChange(bugNo);
            Console.WriteLine("Duties: " + BugBiz.GetDutyString(bugNo));

            DataTable actions = BugBiz.GetActions(bugNo, bob);
            foreach (DataRow action in actions.Rows)
                Console.WriteLine("Action offered to {0}: {1} -> {2}", bob, action["ActionName"], action["NextStatus"]);
            // The first action offered to bob is taken; Rows[0] throws if GetActions returned no
            // row.
            DataRow taken = actions.Rows[0];
            // The chosen row's WorkflowID selects the transition. The status is read again
            // afterwards, so the mail and the output both show the new status.
            ErrorType result = WorkflowBiz.ActionIt(bugNo, (int)taken["WorkflowID"], bob, "Seen it happen.");
            MailBiz.StatusChanged(bugNo, BugDA.GetStatus(bugNo), BugDA.GetBugBean(bugNo).Resolution);
            Console.WriteLine("{0} taken: {1}, status now {2}", taken["ActionName"], result, BugDA.GetStatus(bugNo));

            foreach (DataRow log in BugLogDA.GetLogs(bugNo).Rows)
                Console.WriteLine("Log [{0}] {1}: {2}", log["LogType"], log["LogUser"], log["LogBody"]);

            string xmlFile = BugBiz.CreateXmlFile(bugNo);
            // The returned name is appended directly to DirectoryOfTemplate to locate the exported
            // file and read its size.
            Console.WriteLine("Exported {0} ({1} bytes)", xmlFile, new FileInfo(Config.Instance.DirectoryOfTemplate + xmlFile).Length);

            foreach (string user in new[] { alice, bob })
                foreach (DataRow message in MessageDA.GetInputBoxMessages(user).Rows)
                    Console.WriteLine("Message to {0} from {1}: {2}", user, message["Sender"], message["Title"]);
        }
    }
}
