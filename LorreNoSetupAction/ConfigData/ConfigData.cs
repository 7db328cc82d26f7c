/*
 * Runs as a separate program during setup. It builds a Config whose database, upload and template
 * folders lie under the install folder given as the first argument, and saves it as Config.xml in
 * the database folder. It then writes bin\Base.cfg under the install folder, pointing at that
 * Config.xml.
 */
using System.Data.SqlClient;
using System.IO;
using Net.LorreNo.Common;

namespace LorreNoSetupAction
{
    /// <summary>
    /// 安装时由LorreNoInstaller启动，参数为安装目录（前面带一个引号）；
    /// 在该目录下写入Config.xml，并写入指向它的bin\Base.cfg
    /// </summary>
    public class ConfigData
    {
        public static void Main(string[] args)
        {
            string dir = args[0].Trim('"');

            Config config = new Config();
            config.DirectoryOfDatabase = Path.Combine(dir, "BugData");
            config.DirectoryOfUpload = Path.Combine(dir, "Upload");
            config.DirectoryOfTemplate = Path.Combine(dir, "Template");
            //AttachDbFilename必须和DirectoryOfDatabase一致
            SqlConnectionStringBuilder builder = config.ConnectionStringBuilder;
            builder.AttachDBFilename = config.DatabaseMainFilePath;
            config.ConnectionStringBuilder = builder;

            // The database folder must exist before Config.xml is created in it; CreateDirectory
            // does nothing when the folder already exists.
            Directory.CreateDirectory(config.DirectoryOfDatabase);
            string configXmlFilePath = Path.Combine(config.DirectoryOfDatabase, "Config.xml");
            //SaveConfig只打开已有的文件
            File.WriteAllText(configXmlFilePath, string.Empty);
            config.SaveConfig(configXmlFilePath);

            //ConfigData在bin下运行，所以Base.cfg的位置由安装目录给出
            BaseConfig.BaseConfigFilePath = Path.Combine(dir, "bin", "Base.cfg");
            BaseConfig.ConfigXmlFilePath = configXmlFilePath;
            BaseConfig.SaveToFile();
        }
    }
}
