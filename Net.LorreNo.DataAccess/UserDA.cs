/*
 * Reads and writes the users table: listing and counting accounts, looking one up by userName,
 * updating profile, contact, status, last-login and password columns, and inserting new
 * registrations. Each method hands a parameterized SQL string to DA_Base and converts the scalar,
 * DataSet or int it gets back. Insert and ChangePassword, the two methods that write userPass,
 * both pass the password through StringUtils.HashPassword first. RegTime and LastLogin come from
 * the server's GetDate(), and GetAllUsers and GetADayRegister read RegTime back.
 */
using System;
using System.Data;
using Net.LorreNo.DataBase;
using System.Data.SqlClient;
using Net.LorreNo.Common;

namespace Net.LorreNo.DataAccess
{
	public class UserDA
	{
        #region 获取所有的用户

        /// <summary>
		/// 获取所有的用户
        /// </summary>
        public static DataTable GetAllUsers()
        {
            // top 200 with RegTime Desc returns the 200 most recently registered users, newest
            // first, and leaves older accounts out of this list.
            const string sql = "select top 200 * from users order by RegTime Desc";

            DataTable dt = DA_Base.RunReturnDataset(sql).Tables[0];
            // AutoNumber is added after the fill, so it exists only in this DataTable and not in
            // the users table. The loop then numbers the rows 1, 2, 3 and so on in RegTime order:
            // the newest user gets 1 and the 200th gets 200.
            dt.Columns.Add("AutoNumber", typeof(int));

            int loop = 1;
            foreach (DataRow row in dt.Rows)
            {
                row.BeginEdit();
                row["AutoNumber"] = loop;
                row.EndEdit();
                loop++;
            }

            return dt;
        }

        #endregion

        #region 获取用户数量

        public static int GetUserCount()
        {
            const string sql = "select count(*) from users";
            // Counts all rows, including users with status 'Closed', unlike GetActiveUser.
            return (int) DA_Base.ExecuteScalar(sql);
        }
        #endregion

        #region 获取某一天的注册量

        public static int GetADayRegister(DateTime aDay)
        {
            // Year, month and day are compared separately, so the time part on both sides is
            // ignored: an aDay at any hour counts every user whose RegTime falls on that calendar
            // date.
            string sql = "select count(*) from Users where year(RegTime)=year(@aDay) and month(RegTime)=month(@aDay) and day(RegTime)=day(@aDay)";

            SqlParameter[] prams = {
                                       new SqlParameter("@aDay",aDay)
                                   };

            return (int)DA_Base.ExecuteScalar(sql, prams);
        }
        #endregion

        #region 获取查询的结果集

        /// <summary>
        /// 获取查询的结果集
        /// </summary>
        public static DataSet GetActiveUser()
        {
            // Excludes every userName that has a row with status 'Closed', so users whose status
            // is null or any other value are still returned.
            string sql = "select * from users where username not in (select username from users where status ='Closed')";
            return DA_Base.RunReturnDataset(sql);
        }
        #endregion 

        #region 获取一个用户的详细信息

        /// <summary>
        /// 获取一个用户的详细信息
        /// </summary>
        public static DataRow  GetUserByName(string userName)
        {
            string sql = "select * from users where userName = @userName";

            SqlParameter[] prams = {
                                       new SqlParameter("@userName",userName)
                                   };

            DataSet dsReturn = DA_Base.RunReturnDataset(sql, prams);

            // A name with no match gives null, so a null result means no such user.
            if (dsReturn.Tables[0].Rows.Count > 0)
            {


                return dsReturn.Tables[0].Rows[0];
            }
            return null;
        }

        #endregion

        #region 判断某个用户是否已经存在

        /// <summary>
        /// 判断某个用户是否已经存在
        /// </summary>
        public static bool  Exist(string userName)
        {
            string sql = "select count(*) as number from users where userName=@userName ";

            SqlParameter[] prams = {
										  new SqlParameter("@userName",userName)
									  };
            int count = (int)DA_Base.ExecuteScalar(sql, prams);

            if (count > 0)
                return true;
            else
                return false;
        }
        #endregion

        #region 更新信息

        /// <summary>
        /// 更新基本信息
        /// </summary>
        public static int UpdateBaseInfo(string userName,string trueName,string gender,string remark)
        {
            // Overwrites trueName, Gender and remark together, so a field that should stay the
            // same must be passed with its current value.
            string sql = "update Users set trueName = @trueName ,Gender=@Gender ,remark=@remark where userName =@userName ";

            SqlParameter[] prams = {
                                        new SqlParameter("@userName", userName),
                                       new SqlParameter("@trueName",trueName),
                                       new SqlParameter("@Gender",gender),
                                       new SqlParameter("@remark",remark)
                                   };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        /// <summary>
        /// 更新联系方式信息
        /// </summary>
        public static int UpdateConnectInfo(string userName,string company,string department,string duty,
            string instantMessager,string officeTel,string officeAddress)
        {
            // Writes all six contact columns at once for the user, so each must be supplied.
            string sql =
                "update users set company=@company ,department=@department ,duty=@duty "
                + ",instantMessager=@instantMessager,officeTel=@officeTel,officeAddress=@officeAddress "
                + " where userName=@userName ";
            SqlParameter[] prams ={
                                      new SqlParameter("@userName",userName),
                                      new SqlParameter("@company", company),
                                      new SqlParameter("@department", department),
                                      new SqlParameter("@duty",duty),
                                      new SqlParameter("@instantMessager", instantMessager),
                                      new SqlParameter("@officeTel", officeTel),
                                      new SqlParameter("@officeAddress",officeAddress)
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        /// <summary>
		/// 更新成员状态
        /// </summary>
        public static string UpdateUserStatus(string status, string userName)
        {
            string sql = "update users set status = @status where userName = @userName";
            SqlParameter[] prams ={
                                      new SqlParameter("@status", status),
                                      new SqlParameter("@userName", userName)
                                  };
            // The int from DA_Base.ExecuteNonQuery is returned as text, for example "1" rather
            // than 1.
            return DA_Base.ExecuteNonQuery(sql, prams).ToString();
        }


        /// <summary>
        /// 更新最后登陆时间
        /// </summary>
        public static string UpdateLastLogin(string userName)
        {
            // LastLogin takes the database server's clock through GetDate(), not the caller's
            // time; the result is again the ExecuteNonQuery int as a string.
            string sql = "update users set LastLogin =GetDate()  where userName = @userName";

            SqlParameter[] prams ={
                                      new SqlParameter("@userName", userName)
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams).ToString();
        }

        /// <summary>
		/// 更改口令
        /// </summary>
        public static ErrorType ChangePassword(string userName, string newPassword)
        {
            string sql = "update users set userPass = @userPass where userName = @userName";

            // Hashing happens here before the parameter is built, so callers pass the plain new
            // password; Insert uses the same StringUtils.HashPassword.
            string password = StringUtils.HashPassword(newPassword);

            SqlParameter[] prams ={


                                      new SqlParameter("@userPass", password), //密码加盐散列
                                      new SqlParameter("@userName", userName)
                                  };

            int effected = DA_Base.ExecuteNonQuery(sql,prams);

            // Zero updated rows, such as for an unknown userName, map to
            // ErrorType.DB_Update0Record, and any positive count maps to ErrorType.None.
            if(effected>0)
            return ErrorType.None;
            else
            return ErrorType.DB_Update0Record;
        }

        /// <summary>
		/// 根据用户名获取真名
        /// </summary>
        public static string GetTrueName(string userName)
        {
            string sql = "select TrueName from users where userName = @userName";

            SqlParameter[] prams = {
                                       new SqlParameter("@userName",userName)
                                   };

            // The direct cast throws InvalidCastException when TrueName is DBNull, while a null
            // scalar stays null.
            return (string)DA_Base.ExecuteScalar(sql, prams);
        }



        #endregion

        #region 插入注册的新用户

        /// <summary>
        /// 插入注册的新用户
        /// </summary>
        public static int Insert(string userName, string userPass, string trueName, string gender, string duty,
                         string remark, string regIP)
        {
            // The plain userPass never reaches a SQL parameter; only the HashPassword result is
            // stored in the userPass column, through the @userPassword parameter.
            string password = StringUtils.HashPassword(userPass);

            // regTime is filled by GetDate() on the server, and GetAllUsers sorts by it while
            // GetADayRegister counts by it; status and LastLogin are not set by this insert.
            string sql = "INSERT INTO users (userName,userPass,trueName,Gender,duty,remark,RegIP,regTime ) " +
                         "VALUES (@userName,@userPassword,@trueName,@Gender,@duty,@remark,@RegIP,GetDate()) ";

            SqlParameter[] prams = {
                                       new SqlParameter("@userName",userName),
                                       new SqlParameter("@userPassword", password), //密码加盐散列
                                       new SqlParameter("@trueName", trueName),
                                       new SqlParameter("@Gender", gender),
                                       new SqlParameter("@duty", duty),
                                       new SqlParameter("@remark", remark),
                                       new SqlParameter("@RegIP", regIP)
                                   };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        #endregion 
    }
}
