/*
 * Static helpers that run SQL against the database named by Config.Instance's connection string.
 * Each call opens its own connection, runs one command built by CreateCommand and disposes the
 * connection before returning, so no connection or transaction spans two calls. The overloads
 * without parameters pass null, which CreateCommand treats as no parameters at all.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.Common;

namespace Net.LorreNo.DataBase
{
    /// <summary>
    /// 数据访问的基类，每次调用打开一个连接到Config中的数据库，执行后关闭
    /// </summary>
    public class DA_Base
    {
        public static DataSet RunReturnDataset(string sql)
        {
            return RunReturnDataset(sql, null);
        }

        public static DataSet RunReturnDataset(string sql, SqlParameter[] parameters)
        {
            using (SqlConnection con = new SqlConnection(Config.Instance.DatabaseConnectionString))
            {
                SqlDataAdapter adapter = new SqlDataAdapter(CreateCommand(con, sql, parameters));
                DataSet ds = new DataSet();
                // Fill opens the still-closed connection itself and closes it again, which is why
                // no Open call comes first; the filled DataSet stays usable after the connection
                // is disposed.
                adapter.Fill(ds);
                return ds;
            }
        }

        public static object ExecuteScalar(string sql)
        {
            return ExecuteScalar(sql, null);
        }

        public static object ExecuteScalar(string sql, SqlParameter[] parameters)
        {
            using (SqlConnection con = new SqlConnection(Config.Instance.DatabaseConnectionString))
            {
                SqlCommand cmd = CreateCommand(con, sql, parameters);
                con.Open();
                // The first column of the first row is returned, or null when the query yields no
                // row.
                return cmd.ExecuteScalar();
            }
        }

        public static int ExecuteNonQuery(string sql, SqlParameter[] parameters)
        {
            using (SqlConnection con = new SqlConnection(Config.Instance.DatabaseConnectionString))
            {
                SqlCommand cmd = CreateCommand(con, sql, parameters);
                con.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 数组中的null项被跳过；值为null的参数按SQL的NULL(DBNull)传送
        /// </summary>
        private static SqlCommand CreateCommand(SqlConnection con, string sql, SqlParameter[] parameters)
        {
            SqlCommand cmd = new SqlCommand(sql, con);
            if (parameters != null)
            {
                foreach (SqlParameter p in parameters)
                {
                    if (p == null)
                        continue;
                    if (p.Value == null)
                        p.Value = DBNull.Value;
                    // A parameter that already belongs to another SqlParameterCollection makes Add
                    // throw, so each SqlParameter object can serve only one call.
                    cmd.Parameters.Add(p);
                }
            }
            return cmd;
        }
    }
}
