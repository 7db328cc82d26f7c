/*
 * Keeps the log of a bug in the BugLog table: InsertLog appends one entry, GetLogs reads all
 * entries of a bug in time order, and DeleteBugLog removes them all at once. Each call is a single
 * parameterized statement run through DA_Base.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// 缺陷日志的数据库访问类
    /// </summary>
    public class BugLogDA
    {
        /// <summary>
        /// 新增日志
        /// </summary>
        /// <param name="bugNo"></param>
        /// <param name="logType"></param>
        /// <param name="logBody"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static int InsertLog(long bugNo, string logType, string logBody, string userName)
        {
            // LogTime comes from the database server's GetDate(), not from the caller, so entry
            // times follow the server clock.
            string SQL = "INSERT INTO BugLog (BugNo,LogType, LogBody, LogUser, LogTime) VALUES (@BugNo,@LogType,@LogBody,@LogUser, GetDate()) ";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@bugNo", bugNo),
				new SqlParameter( "@LogType", logType),
				new SqlParameter( "@LogBody", logBody),
				new SqlParameter( "@LogUser", userName)
			};
            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 根据缺陷号获得所有关于这个缺陷的操作记录
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static DataTable GetLogs(long bugNo)
        {
            // Ordered by LogTime ascending, so the oldest entry comes first.
            string SQL = "select * from bugLog where bugNo=@bugNo order by LogTime";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@bugNo", bugNo)
			};
            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 删除某个缺陷下的所有日志
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static int DeleteBugLog(long bugNo)
        {
            // Deletes every log entry of the bug and returns the number removed.
            string SQL = "delete bugLog where bugNo=@bugNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }
    }
}
