/*
 * Reads and writes the BugDuty table, where each row links one user to one bug under a group name,
 * with optional workload and progress figures, and is keyed by DutyId. Each method builds one
 * parameterized SQL statement and hands it to DA_Base, then returns a table, a data set, a row, an
 * affected-row count or a boolean taken from a count. The group names 'Processer', 'Tester' and
 * 'Validater' are written as literals in several queries, so a row only counts for those checks
 * when AddDuty or UpdateDuty stored exactly that string. Lookups join Users to add TrueName, and
 * project-level queries reach bugs through Bugs.ProNo or ProMembers.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// 缺陷责任人的数据库访问类
    /// </summary>
    public class BugDutyDA
    {
        /// <summary>
        /// 用于获得某个产品下各个成员的缺陷责任数目汇总表
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static DataTable GetDutySummary(string proNo)
        {
            // Counts duty rows, not distinct bugs, per user across every bug of the project,
            // largest first. A user who is both Processer and Tester on two bugs gets Number 4.
            // Users with no duty rows in the project do not appear.
            string SQL = "select UserName ,count(*) as Number from BugDuty where BugNo in (select BugNo from Bugs where ProNo=@ProNo) group by userName order by Number desc";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@ProNo", proNo)
			};
            // Only the first table of the returned set is used, since the statement has a single
            // select.
            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 增加缺陷责任人
        /// </summary>
        /// <param name="bugNo"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static int AddDuty(long bugNo, string userName, int? workload, string groupName, int? progressRate)
        {
            // No check for an existing row is made here; DutyIsExist is the check for a bug and
            // user pair, so calling AddDuty twice gives two rows for the same person.
            string SQL = "Insert into BugDuty (BugNo,userName,workload,groupName,progressRate) values (@BugNo,@userName,@workload,@groupName,@progressRate)";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@BugNo", bugNo),
				new SqlParameter( "@userName", userName),
                 new SqlParameter( "@workload", workload),
                  new SqlParameter( "@groupName", groupName),
                   new SqlParameter( "@progressRate", progressRate)
			};
            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 根据缺陷号获得责任人。
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static DataTable GetDuties(long bugNo)
        {
            // The left join keeps duties whose userName has no Users row, and their TrueName comes
            // back null.
            string SQL = "select BugDuty.*,Users.TrueName from BugDuty left join Users on BugDuty.userName=Users.userName where BugNo =@bugNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo)
			};

            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 检测缺陷是否有处理人
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static bool HaveProcesser(long bugNo)
        {
            // Only rows whose GroupName is exactly 'Processer' are counted.
            string SQL = "select count(*) from BugDuty where GroupName='Processer' and BugNo = @bugNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo)
			};

            // The count(*) scalar is unboxed straight to int, which matches the int type SQL
            // Server gives count(*). Any positive count, such as two processers, gives true.
            int count = (int)DA_Base.ExecuteScalar(SQL, Parameters);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 检测缺陷是否有测试人
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static bool HaveTester(long bugNo)
        {
            // Same pattern as HaveProcesser, with the group literal 'Tester'.
            string SQL = "select count(*) from BugDuty where GroupName='Tester' and BugNo = @bugNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo)
			};

            int count = (int)DA_Base.ExecuteScalar(SQL, Parameters);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 检测缺陷是否有认证人
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static bool Havevalidater(long bugNo)
        {
            // Same pattern for 'Validater'. These three literals also appear in GetNoDutyBugs, so
            // their spelling must stay in step across both places.
            string SQL = "select count(*) from BugDuty where GroupName='Validater' and BugNo = @bugNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo)
			};

            int count = (int)DA_Base.ExecuteScalar(SQL, Parameters);
            if (count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 获得某个责任人
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static DataSet GetDutyProcesser(long bugNo)
        {
            // Unlike GetDuties, this is an inner join written in the where clause, so a Processer
            // row whose userName has no Users row is left out. The whole data set is returned with
            // the rows in its first table, and it holds several rows when a bug has more than one
            // Processer.
            string SQL = "select BugDuty.*,Users.TrueName from BugDuty,Users where BugDuty.userName= Users.userName and GroupName='Processer' and BugNo = @bugNo ";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo)
			};
            return DA_Base.RunReturnDataset(SQL, Parameters);
        }

        /// <summary>
        /// 获得某个缺陷下某人的所在工作组
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static DataTable GetOnesGroups(long bugNo, string userName)
        {
            // Yields one GroupName row per duty the user holds on the bug. A user who is Tester
            // and Validater on it gets two rows, and a user with no duty gets an empty table.
            string SQL = "select GroupName from BugDuty where BugNo = @bugNo and UserName=@UserName";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo),
				 new SqlParameter( "@UserName", userName)
			};
            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 判断某个人是否在一个工作组下。
        /// </summary>
        /// <param name="bugNo"></param>
        /// <param name="userName"></param>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static bool IsInGroup(long bugNo, string userName, string groupName)
        {
            // All three columns must match. With bug 7, user a and group 'Tester', only a's Tester
            // rows on bug 7 are counted, and any count above zero gives true.
            string SQL = "select count(*) from BugDuty where BugNo = @bugNo and UserName=@UserName and GroupName=@GroupName";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo),
				 new SqlParameter( "@UserName", userName),
				  new SqlParameter( "@GroupName", groupName)
			};
            int number = (int)DA_Base.ExecuteScalar(SQL, Parameters);
            if (number > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 返回系统参数X值
        /// </summary>
        /// <param name="paramValue"></param>
        /// <returns></returns>
        public static DataSet GetParameterOS(int paramValue)
        {
            // Looks up rows of the parameters table by their paramValue and returns the whole data
            // set.
            string SQL = "select * from parameters where paramValue= @paramValue";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@paramValue", paramValue)
			};
            return DA_Base.RunReturnDataset(SQL, Parameters);
        }

        #region 缺少责任人处理

        /// <summary>
        /// 获得没有责任人的缺陷
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static DataTable GetNoDutyBugs(string proNo)
        {
            // Selects open bugs of the project that miss at least one of the three roles. Because
            // the three not-in tests are joined by OR, a bug with a Processer and a Tester but no
            // Validater is still listed. Bugs whose status is 'Closed' are skipped whatever their
            // duties.
            string SQL = "select * from bugs where status!='Closed' and ProNo=@ProNo and (bugNo not in(select BugNo from bugduty where GroupName='Processer') OR bugNo not in(select BugNo from BugDuty where GroupName='Tester') or BugNo not in(select BugNo from bugduty where GroupName='Validater'))";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@ProNo", proNo)
			};
            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 删除某个缺陷下的所有责任人
        /// </summary>
        /// <param name="bugNo"></param>
        /// <returns></returns>
        public static int DeleteBugDuties(long bugNo)
        {
            // Removes every duty row of the bug in one statement and returns how many were
            // deleted, which is zero when the bug had none.
            string SQL = "delete bugDuty where bugNo=@bugNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 获得没有责任的的人
        /// </summary>
        /// <param name="bugNo"></param>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static DataSet GetNoDutyUsers(long bugNo, string proNo)
        {
            // Lists Users rows for project members who hold no duty of any group on this bug. A
            // member with even one duty row on it, in any group, is excluded.
            string SQL = "select * from users where userName in( select userName from ProMembers where ProNo=@ProNo and userName not in (select userName from BugDuty where bugNo =@bugNo))";

            SqlParameter[] Parameters = new SqlParameter[]{
				   new SqlParameter( "@bugNo", bugNo),
				  new SqlParameter( "@ProNo", proNo)
			};
            return DA_Base.RunReturnDataset(SQL, Parameters);
        }

        #endregion

        #region 编辑责任人

        /// <summary>
        /// 缺陷的责任人是否已经存在
        /// </summary>
        /// <param name="bugNo"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static bool DutyIsExist(long bugNo, string userName)
        {
            string SQL = "select * from BugDuty where BugNo = @bugNo and userName = @userName";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@bugNo", bugNo),
				new SqlParameter( "@userName", userName)
			};

            // ExecuteScalar reduces the select * to a single object, and the check below takes
            // null to mean that no duty row exists for this bug and user.
            object duty = DA_Base.ExecuteScalar(SQL, Parameters);
            if (duty == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 根据责任ID获得相关信息
        /// </summary>
        /// <param name="dutyID"></param>
        /// <returns></returns>
        public static DataRow GetDuty(int dutyID)
        {
            string SQL = "select BugDuty.*,Users.TrueName from BugDuty left join Users on BugDuty.userName = Users.userName where DutyId = @DutyID";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@DutyID", dutyID)
			};

            // Precondition: dutyID must match a row, because Rows[0] on an empty table throws
            // instead of returning null.
            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0].Rows[0];
        }

        /// <summary>
        /// 更新一个责任人
        /// </summary>
        /// <param name="dutyId"></param>
        /// <param name="userName"></param>
        /// <param name="workload"></param>
        /// <returns></returns>
        public static int UpdateDuty(int dutyId, string userName, int? workload, string groupName, int? progressRate)
        {
            // Rewrites every editable column of the duty in one statement, including UserName, so
            // a duty can be moved to another user. It returns the number of rows changed, which is
            // zero for an unknown id.
            string SQL = "update BugDuty set UserName=@UserName, workload = @workload,groupName =@groupName,progressRate =@progressRate where DutyId=@DutyID";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@UserName", userName),
				 new SqlParameter( "@workload", workload),
				   new SqlParameter( "@groupName", groupName),
				   new SqlParameter( "@progressRate", progressRate),
				new SqlParameter( "@DutyID", dutyId)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 删除一个缺陷的责任人
        /// </summary>
        /// <param name="dutyID"></param>
        /// <returns></returns>
        public static int DeleteDuty(int dutyID)
        {
            // Deletes a single duty by its id, whereas DeleteBugDuties clears all duties of a bug.
            string SQL = "delete from BugDuty where dutyID=@dutyID";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@dutyID", dutyID)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        #endregion

    }
}
