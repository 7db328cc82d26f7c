/*
 * Finds the XML settings file. On first use of the class it builds the path of Base.cfg under the
 * bin folder of the application base directory. It then reads that file's first line as the path
 * of the settings file. Config.Instance later loads from this path, and SaveToFile writes the
 * current path back as the whole content of Base.cfg.
 */
using System;
using System.IO;

namespace Net.LorreNo.Common
{
    /// <summary>
    /// 本类为程序运行时的基础配置，包括(Base.cfg)中的文件，主要是指向
    /// 配置文件位置
    /// </summary>
    public class BaseConfig
    {
        /// <summary>
        /// 基础配置文件，只存储Config.Xml文件路径
        /// </summary>
        private static string baseConfigFilePath;
        /// <summary>
        /// Base.Cfg指向的 Config文件
        /// </summary>
        private static string configXmlFilePath;

        /// <summary>
        /// base.Cfg文件专用，指向Config.Xml文件
        /// </summary>
        public static string BaseConfigFilePath
        {
            get { return BaseConfig.baseConfigFilePath; }
            set { BaseConfig.baseConfigFilePath = value; }
        }

        public static string ConfigXmlFilePath
        {
            get { return BaseConfig.configXmlFilePath; }
            set { BaseConfig.configXmlFilePath = value; }
        }

        static BaseConfig()
        {
            // This must be set before the next line runs, because the reader opens
            // BaseConfigFilePath.
            baseConfigFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\bin\\Base.cfg";
            configXmlFilePath = GetConfigXmlFilePathFromBaseConfigFile();
        }

        private static string GetConfigXmlFilePathFromBaseConfigFile()
        {
           

            try
            {
                string[] rs = File.ReadAllLines(BaseConfigFilePath);
                //Base.Config，的第一行是一个Configxml的路径
                return rs[0];
            }
            catch 
            {
                // A missing or unreadable Base.cfg yields null instead of an exception. So does an
                // empty one, where rs[0] is out of range.
                return null;
            }
        }

        public static void SaveToFile()
        {
            File.WriteAllText(BaseConfig.baseConfigFilePath, configXmlFilePath);
        }
    }
}
