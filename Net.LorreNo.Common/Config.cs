/*
 * Holds the application settings, which XmlSerializer saves to and loads from an XML file, and
 * hands out one shared instance. Instance loads lazily from the path BaseConfig read out of
 * Base.cfg, and SaveConfig writes an object back. Deserialization runs the constructor first and
 * then overwrites only the elements present in the file, so the constructor's values act as
 * defaults. The connection string is kept as a plain string for serialization, and
 * ConnectionStringBuilder parses or rebuilds it on each access.
 */
using System.Xml.Serialization;
using System.IO;
using System.Data.SqlClient;

namespace Net.LorreNo.Common
{
    public class Config
    {
        /// <summary>
        /// Config类被设计为单件使用
        /// </summary>
        private static Config instance;

        /// <summary>
        /// 数据文件存储的位置，必须和，db.ConnectionString中的
        /// AttachDbFilename一致，否则数据库会找不到
        /// 这有一个坑爹的地方，SQL Server Express Edition，恩，是，你没看错我也
        /// 没听错，这的确是微软的产品
        /// 对于AttachDbFilename属性为Express Edition同Compact Edition(手机版，笔记本版）不兼容
        /// 自己调试发现，如果只想用Attach方式连接Native数据库，而需要同时兼容同CEdition数据库的话
        /// 就不用写AttachDbFilename属性，然后在Open事件前，把Attach属性放到ConnectionString中，测试成功
        /// </summary>
        private string directoryOfDatabase;
        private string directoryOfUpload;
        private string webHostName;

     

        private string webTitle;
        private string webDescription;

        private string dbConnectionString;
      
        /// <summary>
        /// Permission.Xml files的位置
        /// </summary>
        private string directoryOfTemplate;

        /// <summary>
        /// smtp server 配置信息
        /// </summary>
        private SMTP smtp;
        /// <summary>
        /// False unless the file or a caller sets it.
        /// </summary>
        private bool sSL=false;

		/// <summary>
		/// Sets a default connection string that uses integrated security and a user instance and
		/// attaches the data file by path. It also sets a default host name and default SMTP
		/// settings. The directory, title and description fields stay null until they are set.
		/// </summary>
		public Config()
		{
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = @".\SQLEXPRESS";
            builder.AttachDBFilename 
                = @"E:\DEVELOP\SVN_Bug\EnterpriseBug\Bug\bin\EntBugData.mdf";
            builder.IntegratedSecurity = true;
            builder.UserInstance = true;

            this.dbConnectionString = builder.ToString();
                
            this.webHostName = "tracker.example";             

            this.smtp = new SMTP();
        }

        public string WebTitle
        {
            get { return webTitle; }
            set { webTitle = value; }
        }

        public string WebDescription
        {
            get { return webDescription; }
            set { webDescription = value; }
        }

        public string DirectoryOfDatabase
        {
            get { return directoryOfDatabase; }
            set { directoryOfDatabase = value; }
        }     

        public string DirectoryOfUpload
        {
            get { return directoryOfUpload; }
            set { directoryOfUpload = value; }
        }

        public string DirectoryOfTemplate
        {
            // Reading this changes the stored field itself: C:\tpl becomes C:\tpl\ and stays that
            // way, so callers can append a file name directly. Null or empty is returned
            // unchanged.
            get 
            {
                //检查如果路径的最后一个不是\则加上
                if(!string.IsNullOrEmpty(directoryOfTemplate) && directoryOfTemplate[directoryOfTemplate.Length-1]!='\\')
                    directoryOfTemplate+='\\';
                return directoryOfTemplate; 
            }
            set { directoryOfTemplate = value; }
        }

        /// <summary>
        /// 用于"生成并导出SQL脚本"
        /// </summary>
        public string DatabaseMainFilePath
        {
            // Joins with a backslash: for D:\data this yields D:\data\EntBugData.mdf. A null
            // directory gives \EntBugData.mdf, because concatenating null adds nothing.
            get { return directoryOfDatabase + "\\EntBugData.mdf"; }
        }
        
        /// <summary>
        /// 用于"生成并导出SQL脚本"
        /// </summary>
        public string DatabaseLogFilePath
        {
            // Built the same way as DatabaseMainFilePath, from the same directory.
            get { return directoryOfDatabase + "\\EntBugData_log.ldf"; }
        }

        public bool SSL
        {
            get { return sSL; }
            set { sSL = value; }
        }

        /// <summary>
        /// 以前的SMTP类可以类比成Web工程 web.config中的SMTP类
        /// </summary>
        public SMTP Smtp
        {
            get { return smtp; }
            set { smtp = value; }
        }

        public string WebHostName
        {
            get { return webHostName; }
            set { webHostName = value; }
        }

        /// <summary>
        /// 数据库连接字符串，因为要方便配置，还要穿成字符串，以保存在config.xml文件中
        /// </summary>
        public string DatabaseConnectionString
        {
            get { return dbConnectionString; }
            set { dbConnectionString = value; }
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        [XmlIgnore()]
        public SqlConnectionStringBuilder ConnectionStringBuilder
        {
            get {
                // Builds a fresh builder on each read, so changing properties on the returned
                // object leaves the stored string as it was. Assign the builder back through the
                // setter to keep the changes.
                return new SqlConnectionStringBuilder(dbConnectionString);
            }
            set {
                // Only the string form is kept, and XmlIgnore keeps this property out of the XML.
                // Passing null throws here when ToString is called.
                dbConnectionString = value.ToString();
            }
        }
       
        /// <summary>
        /// 在Config.xml文件中读取，最后会产生一个Config类的实例
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static Config LoadInstanceFromXml(string filePath)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Config));
            System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(filePath);
            try
            {
                // With no resolver, the reader does not fetch external entities or DTD references
                // while deserializing.
                reader.XmlResolver = null;
                return (Config)serializer.Deserialize(reader);
            }
            finally
            {
                // Runs in finally, so the file handle is released even when the XML does not fit
                // the Config shape and Deserialize throws.
                reader.Close();
            }
        }

        /// <summary>
        /// 对Configg类的序列化
        /// </summary>
        /// <param name="path"></param>
        public void SaveConfig(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Config));
            // FileMode.Open requires the file to exist already; a missing file throws instead of
            // being created.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Write);
            try
            {
                fs.SetLength(0); //这样，如果Coding文件比原来的短，也能保证文件正确写入
                serializer.Serialize(fs, this);
            }
            finally
            {
                fs.Close();
            }
        }

        public static Config Instance
        {
            get
            {
                // The first read loads from BaseConfig.ConfigXmlFilePath, which was fixed when
                // BaseConfig's static constructor ran. Later reads return the same object, even
                // after SaveConfig writes a file.
                if (instance == null)
                {                  
                    instance=
                        LoadInstanceFromXml(BaseConfig.ConfigXmlFilePath);
                }
                return instance;
            }
        }

    }
}
