using System;
using System.Reflection;
using System.Data.SqlClient;

namespace Net.LorreNo.Common
{
    public class Utilities
    {
        /// <summary>
        /// Check the Database is Connect or not
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool CheckDatabaseConnection(string connectionString)
        {
            // A malformed connection string makes the SqlConnection constructor throw before the
            // try, so that case reaches the caller instead of returning false.
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                try
                {
                    //尝试连接数据库
                    con.Open();
                    // Leaving the using block closes the connection again, so the test only shows
                    // that Open succeeded.
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <returns></returns>
        public static string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetCopyright()
        {
            object[] copyrights = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (copyrights.Length > 0)
            {
                AssemblyCopyrightAttribute copyright = copyrights[0] as AssemblyCopyrightAttribute;
                return copyright.Copyright;
            }
            else
            {
                return string.Empty;
            }
        }  

       
    }
}
