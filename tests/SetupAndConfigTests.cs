/*
 * Checks the installer action and the Config class. SetupAction runs LorreNoInstaller.Install on
 * the test's base folder and reads back the Base.cfg written under bin. It then expects Uninstall
 * to throw. Configuration round-trips a Config through a file and checks CheckDatabaseConnection
 * against the fixture's database and against a closed port.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Net;
using System.Net.Sockets;
using LorreNoSetupAction;
using Net.LorreNo.Common;
using Xunit;

namespace Net.LorreNo.Tests
{
    [Collection("db")]
    public class SetupAndConfigTests
    {
        readonly StandInFixture fixture;

        public SetupAndConfigTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SetupAction()
        {
            // The host's part, as the example plays it: ConfigData.exe stands in the folder's bin\.
            string folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
            // The old Base.cfg is removed first, so the read below can only see what Install
            // wrote.
            File.Delete(Path.Combine(folder, "bin", "Base.cfg"));
            LorreNoInstaller installer = new LorreNoInstaller();
            installer.Context = new InstallContext();
            installer.Context.Parameters["targetdir"] = folder;
            installer.Install(new Hashtable());

            // LoadInstanceFromXml is given the first line of Base.cfg as its path.
            Config config = Config.LoadInstanceFromXml(File.ReadAllLines(Path.Combine(folder, "bin", "Base.cfg"))[0]);
            Assert.Equal(Path.Combine(folder, "Upload"), config.DirectoryOfUpload);
            Assert.Contains("AttachDbFilename=" + config.DatabaseMainFilePath, config.DatabaseConnectionString);

            ApplicationException e = Assert.Throws<ApplicationException>(() => installer.Uninstall(null));
            Assert.Equal("Uninstall Fail!", e.Message);
        }

        [Fact]
        public void Configuration()
        {
            string path = Path.Combine(fixture.Folder, "RoundTrip.xml");
            Config config = new Config();
            config.WebTitle = "Bugs";
            config.DirectoryOfTemplate = "/srv/templates";
            config.Smtp.SmtpPort = 2525;
            // A longer file is written first, so the save must replace all of it for the load
            // below to succeed.
            File.WriteAllText(path, new string('x', 5000));
            config.SaveConfig(path);

            Config loaded = Config.LoadInstanceFromXml(path);
            Assert.Equal("Bugs", loaded.WebTitle);
            Assert.Equal(2525, loaded.Smtp.SmtpPort);
            Assert.Equal(config.DatabaseConnectionString, loaded.DatabaseConnectionString);
            // A backslash is expected to be appended to the template directory on the round trip,
            // even when the path uses forward slashes.
            Assert.Equal("/srv/templates\\", loaded.DirectoryOfTemplate);
            new Config().SaveConfig(path);
            // A fresh Config saved over the same file is expected to load with a null template
            // directory, not a lone separator.
            Assert.Null(Config.LoadInstanceFromXml(path).DirectoryOfTemplate);

            Assert.True(Utilities.CheckDatabaseConnection(Config.Instance.DatabaseConnectionString));
            // Binding port 0 and then stopping yields a port number with nothing listening on it,
            // so a connection there is expected to fail.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            string port = ((IPEndPoint)closed.LocalEndpoint).Port.ToString();
            closed.Stop();
            Assert.False(Utilities.CheckDatabaseConnection(StandInFixture.ConnectionString(port)));

            Assert.Equal("1.0.0.0", Utilities.GetVersion());
            Assert.Contains("LorreNo", Utilities.GetCopyright());
        }
    }
}
