/*
 * Reads, adds and deletes the comment rows of the bugNote table for one bug number. Each method
 * builds a parameterized statement and hands it to DA_Base. AddNote stamps noteTime with the
 * database server's getdate() rather than a client clock.
 */
using System.Data;
using Net.LorreNo.DataBase;
using System.Data.SqlClient;

namespace Net.LorreNo.DataAccess
{
	public class BugNoteDA
	{

		#region 查询评论
		/// <summary>
		/// 查询一个缺陷的所有评论
		/// </summary>
		public static DataTable GetBugNotes(long bugNo)
		{
            string sql = "select  * from bugNote where bugNo=@bugNo";

			SqlParameter[] parameters = {
				new SqlParameter("@bugNo",bugNo)
			};

			// Only the first table of the returned DataSet is used, and it holds every note row
			// for the bug.
			return DA_Base.RunReturnDataset(sql,parameters).Tables[0];
		}
		#endregion

		#region 增加评论
		public static int AddNote(long bugNo,string noteBody,string userName)
		{
            const string sql = "INSERT INTO bugNote(bugNo, noteBody, userName, noteTime) "
                             + "VALUES(@bugNo,@noteBody,@userName,getdate())";
			
            SqlParameter[] prams ={
                                      new SqlParameter("@BugNo", bugNo),
                                      new SqlParameter("@noteBody", noteBody),
                                      new SqlParameter("@userName", userName)
                                  };

			return DA_Base.ExecuteNonQuery(sql,prams);
		}

		#endregion

		#region 删除评论
		/// <summary>
		/// 删除BugNote表中一个缺陷的所有评论
		/// </summary>
		/// <param name="bugNo">缺陷的编号</param>
		public static int DeleteBugNotes(long bugNo)
		{
            // Removes every note of the bug in one statement; a bug with no notes is not an error
            // and simply affects no rows.
            const string sql = "delete BugNote where BugNo=@BugNo";

            SqlParameter[] prams ={
                                      new SqlParameter("@bugNo", bugNo)
                                  };

			return DA_Base.ExecuteNonQuery(sql,prams);
		}
		#endregion
	}
}
