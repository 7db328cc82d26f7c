/*
 * Writes one Log row with a type, a body and the server's current time, and returns the row count
 * DA_Base reports.
 */
using Net.LorreNo.DataBase;
using System.Data.SqlClient;

namespace Net.LorreNo.DataAccess
{
    public class LogDA
    {
        public static int AddLog(string type, string body)
        {
            string sqlStr = "INSERT INTO Log (LogType,LogBody,LogTime) VALUES (@LogType,@LogBody,GetDate()) ";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@LogType",type),
				new SqlParameter("@LogBody",body)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
    }
}
