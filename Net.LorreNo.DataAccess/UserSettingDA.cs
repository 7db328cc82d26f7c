using System;
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class UserSettingDA
    {
        /// <summary>
        /// Get someone's UserSetting
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static DataRow GetSetting(string userName)
        {
            // Null when the user has no UserSetting row yet.
            string SQL = "select * from UserSetting where userName = @userName";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@userName", userName)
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
        /// Get some one's focus BugNo
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static long? GetFocusBug(string userName)
        {
            string SQL = "select FocusBug from UserSetting where userName = @userName";

            // The name differs from @userName in the SQL only by case.
            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@UserName", userName)
			};
            object bugNo = DA_Base.ExecuteScalar(SQL, Parameters);
            // Null covers both a missing row and a row whose FocusBug is unset. The cast below
            // assumes the column is bigint.
            if (bugNo == null || bugNo is DBNull)
            {
                return null;
            }
            else
            {
                return (long)bugNo;
            }
        }

        /// <summary>
        /// Set some one's focus Bug
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="bugNo"></param>
        public static void SetFocusBug(string userName, long? bugNo)
        {
            string SQL = "Update UserSetting set FocusBug=@BugNo  where userName = @userName";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@UserName", userName),
				 new SqlParameter( "@BugNo", bugNo)
			};

            // No row updated means the user has no setting yet. After inserting, it calls itself
            // again to apply the value, but only when the row now exists.
            if (DA_Base.ExecuteNonQuery(SQL, Parameters) <= 0)
            {
                //If no record found, then insert
                InsertSetting(userName);
                // An insert that quietly fails so ends the recursion.
                if (GetSetting(userName) != null)
                    SetFocusBug(userName, bugNo);
            }
        }

        /// <summary>
        /// Insert some one's UserSetting
        /// </summary>
        public static void InsertSetting(string userName)
        {
            string SQL = "Insert UserSetting (UserName) values (@UserName)";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@UserName", userName)
			};
            // Insert errors are swallowed, so a duplicate row from a concurrent insert does not
            // throw.
            try
            {
                DA_Base.ExecuteNonQuery(SQL, Parameters);
            }
            catch
            {
            }
        }

    }
}
