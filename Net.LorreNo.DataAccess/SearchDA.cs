/*
 * Stores saved searches in CustomSearch, each holding a summary, a condition and the owning user
 * name. GetWhoseSearch lists one user's searches, IsWhoseSearch tests whether a search ID belongs
 * to a user, and DeletetSearch removes a search by ID alone without looking at the owner.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class SearchDA
    {
        public static DataTable GetWhoseSearch(string userName)
        {
            // Returns all columns of the user's searches, sorted by ProNo.
            string sqlStr = "select * from CustomSearch where  UserName=@UserName order by ProNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@UserName",userName)
			};
            return DA_Base.RunReturnDataset(sqlStr, para).Tables[0];
        }
        /// <summary>
        /// 判断该搜索是否是指定用户自定义的
        /// </summary>
        public static bool IsWhoseSearch(string userName, string searchID)
        {
            string sqlStr = "select count(*) from CustomSearch where SearchID=@SearchID and UserName=@UserName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@UserName",userName),
                new SqlParameter("@SearchID",searchID)
			};
            // count(*) arrives as int; the result is true only when a row has both this ID and
            // this owner, and an unknown ID gives false.
            int i = (int)DA_Base.ExecuteScalar(sqlStr, para);
            if (i > 0)
                return true;
            else
                return false;
        }

        public static int DeletetSearch(string searchId)
        {
            string sqlStr = "delete  from CustomSearch where  searchId=@searchId ";
            SqlParameter[] para = new SqlParameter[]
			{
                new SqlParameter("@searchId",searchId)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        public static void AddSearch(string summary, string condition, string userName)
        {
            // Returns nothing, so the caller gets neither a row count nor the new search's ID.
            string sqlStr = "insert into CustomSearch (Summary,Condition,UserName) values (@Summary,@Condition ,@UserName)";
            SqlParameter[] para = new SqlParameter[]
			{
                new SqlParameter("@Condition",condition),
                new SqlParameter("@userName",userName),
                new SqlParameter("@Summary",summary)
			};
            DA_Base.ExecuteNonQuery(sqlStr, para);
        }

    }
}
