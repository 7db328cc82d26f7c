/*
 * One instance serves every class in the "db" collection and is disposed after they have all run.
 * The server must print its port before the Config file can be written, and
 * BaseConfig.ConfigXmlFilePath is set only once that file exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using Net.LorreNo.Common;
using Xunit;

namespace Net.LorreNo.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in with the schema and points Config at it, with the upload and
    /// template folders in a temporary folder. Tests share the database and use unique names.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        /// <summary>
        /// The root is the first ancestor of the test output folder that contains a stubs folder.
        /// The server and schema paths are built from it.
        /// </summary>
        public static string Root = FindRoot(AppDomain.CurrentDomain.BaseDirectory);
        readonly Process server;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "lorreno-" + Guid.NewGuid().ToString("N"));

        public StandInFixture()
        {
            // The server gets port 0 and the schema script as arguments, and it reports the port
            // it actually took on standard output.
            server = Process.Start(new ProcessStartInfo("dotnet",
                string.Format("\"{0}/stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll\" 0 \"{0}/Net.LorreNo.DataAccess/sql/EntBugData.sql\"", Root))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // This blocks until the first output line arrives, and its third space-separated word
            // is taken as the port.
            string port = server.StandardOutput.ReadLine().Split(' ')[2];
            Directory.CreateDirectory(Folder);
            Config config = new Config();
            config.DatabaseConnectionString = ConnectionString(port);
            config.DirectoryOfUpload = Path.Combine(Folder, "upload");
            config.DirectoryOfTemplate = Path.Combine(Folder, "template");
            string path = Path.Combine(Folder, "Config.xml");
            // An empty file is created first, so SaveConfig writes into an existing file.
            File.WriteAllText(path, string.Empty);
            config.SaveConfig(path);
            BaseConfig.ConfigXmlFilePath = path;
        }

        public static string ConnectionString(string port)
        {
            return "Data Source=127.0.0.1," + port + ";User ID=sa;Password=standin;Initial Catalog=EntBugData;Connect Timeout=5";
        }

        static string FindRoot(string dir)
        {
            // If no ancestor has a stubs folder, the walk reaches the filesystem root, where
            // GetDirectoryName gives null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/', '\\'));
            return dir;
        }

        public void Dispose()
        {
            // The process is killed before the folder is deleted.
            server.Kill();
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Ties the name "db" to StandInFixture, so xUnit creates one instance for all classes marked
    /// with that collection.
    /// </summary>
    [CollectionDefinition("db")]
    public class DatabaseCollection : ICollectionFixture<StandInFixture>
    {
    }
}
