/*
 * Keeps the ProOs table, which links a project number to operating system names. It lists a
 * project's rows, adds one pairing, removes one pairing, or removes all rows of a project.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// 项目操作系统类
    /// </summary>
	public class ProOsDA
	{
        /// <summary>
        /// 得到项目操作系统的数据集
        /// </summary>
		public static DataTable GetProOses(string proNo)
		{
            // Returns every OS row of the project; a project with none gives an empty table.
            string sql = "select * from ProOs where ProNo =@ProNo";
            SqlParameter[] parameters = new SqlParameter[]{ 
										   new SqlParameter("@proNo",proNo)};

			return DA_Base.RunReturnDataset(sql,parameters).Tables[0];
		}
        
        /// <summary>
        /// 增加项目操作系统
        /// </summary>
		public static void AddProOs(string proNo, string osName)
		{
			// No existence check is made before inserting, and the affected-row count is
			// discarded.
			string sql = "insert into ProOs (ProNo,OsName) values (@ProNo ,@OsName)";
			SqlParameter[] parameters = new SqlParameter[]{ 
										   new SqlParameter("@proNo",proNo),
										   new SqlParameter("@OsName",osName)};
             DA_Base.ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// 删除项目操作系统
        /// </summary>
		public static int DeletetProOs(string proNo, string osName)
		{
			// Removes one project/OS pairing and returns how many rows were deleted, 0 if the pair
			// was absent.
			string sql = "delete from ProOs where proNo =@proNo and OsName =@OsName";
			SqlParameter[] parameters = new SqlParameter[]{
										   new SqlParameter("@ProNo",proNo),
										   new SqlParameter("@OsName",osName)};

             return DA_Base.ExecuteNonQuery(sql, parameters);
        }
        /// <summary>
        /// 删除项目操作系统
        /// </summary>
        public static int DeletetProOs(string proNo)
        {
            // Removes every OS row of the project; the returned count equals the number of rows
            // that project had.
            string sql = "delete from ProOs where proNo =@ProNo";
            SqlParameter[] parameters = new SqlParameter[]{
										   new SqlParameter("@ProNo",proNo)};

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }
	}
}
