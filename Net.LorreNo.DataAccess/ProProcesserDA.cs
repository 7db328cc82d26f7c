/*
 * Maintains ProProcesser rows, pairs of project number and processer, with a query for one
 * project's rows, an insert, and deletes for a single pair or for the whole project, all run
 * through DA_Base.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class ProProcesserDA
    {
        /// <summary>
        /// Returns all columns of the project's rows, with no ordering.
        /// </summary>
        public static DataTable GetProProcesser(string proNo)
        {
            string sqlStr = "select * from ProProcesser where ProNo =@ProNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@proNo",proNo)
			};
            return DA_Base.RunReturnDataset(sqlStr, para).Tables[0];
        }
        public static void AddProProcesser(string proNo, string processer)
        {
            string sqlStr = "insert into ProProcesser (ProNo,Processer) values (@ProNo ,@Processer)";
            SqlParameter[] para = new SqlParameter[]
			{
                new SqlParameter("@proNo",proNo),
				new SqlParameter("@Processer",processer)
			};
            DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        /// <summary>
        /// Removes only the given pair; returns rows removed, 0 when the pair is absent.
        /// </summary>
        public static int DeletetProProcesser(string proNo, string processer)
        {
            string sqlStr = "delete from ProProcesser where proNo =@proNo and Processer =@Processer";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@ProNo",proNo),
                new SqlParameter("@Processer",processer)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        /// <summary>
        /// Removes every processer of the project at once and returns how many rows went.
        /// </summary>
        public static int DeletetProProcesser(string proNo)
        {
            string sqlStr = "delete from ProProcesser where proNo =@proNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@ProNo",proNo)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }

    }
}
