/*
 * Reads and writes News rows, which are told apart by their PublishTime. InsertNews stamps new
 * rows with the server time, GetNews and GetTop5News list them newest first, and GetANews fetches
 * one by its exact time. UpdateNews issues an update against the depts table keyed by deptId.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// 新闻的数据库访问类
    /// </summary>
    public class NewsDA
    {
        /// <summary>
        /// 获得某一时间后的所有新闻
        /// </summary>
        /// <param name="afterTime"></param>
        /// <returns></returns>
        public static DataTable GetNews(DateTime afterTime)
        {
            // Keeps only rows strictly later than afterTime, so a news item published at exactly
            // that moment is left out.
            string SQL = "SELECT * FROM News where PublishTime> @AferTime order by PublishTime desc";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@AferTime", afterTime)
			};

            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 获得最前面的5条news
        /// </summary>
        /// <returns></returns>
        public static DataTable GetTop5News()
        {
            // Newest first; fewer than five rows come back when the table holds fewer.
            string SQL = "SELECT top 5 * FROM News order by PublishTime desc";
            return DA_Base.RunReturnDataset(SQL).Tables[0];
        }

        /// <summary>
        /// 获得一个新闻的信息
        /// </summary>
        /// <param name="publishTime"></param>
        /// <returns></returns>
        public static DataRow GetANews(DateTime publishTime)
        {
            // Matches PublishTime exactly, so the caller must pass the stored value with full
            // precision. No match gives null, and several matches give only the first row.
            string SQL = "SELECT * FROM News where PublishTime=@AferTime";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@AferTime", publishTime)
			};
            DataSet set = DA_Base.RunReturnDataset(SQL, Parameters);
            if (set.Tables[0].Rows.Count > 0)
            {
                return set.Tables[0].Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 插入新闻
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static int InsertNews(string body)
        {
            // PublishTime is the server's GetDate() at insert time, which is also the value
            // GetANews later looks up by.
            string SQL = @"INSERT INTO News (PublishTime,Body) VALUES (GetDate(), @Body)";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@Body", body)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 更新部门
        /// </summary>
        /// <param name="deptId"></param>
        /// <param name="deptName"></param>
        /// <param name="description"></param>
        /// <param name="parentDeptId"></param>
        /// <returns></returns>
        public static int UpdateNews(int deptId, string deptName, string description, int parentDeptId)
        {
            // Sets the name, parent and description of the depts row whose deptID equals deptId,
            // and returns the number of rows changed.
            string SQL = @"UPDATE depts SET deptName = @deptName, parentID = @parentID, description = @description WHERE (deptID = @Original_deptID) ";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@deptName", deptName),
				 new SqlParameter( "@parentID", parentDeptId),
				  new SqlParameter( "@description", description),
				   new SqlParameter( "@Original_deptID", deptId)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

    }
}
