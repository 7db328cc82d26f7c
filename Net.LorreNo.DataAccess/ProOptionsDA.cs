/*
 * Holds per-project settings in ProOptions, keyed by proNo. Readers fall back when the row or the
 * column value is missing: GetBugInitStatus gives 'UNCONFIRMED', GetBugRemindDays gives 3, the 'Y'
 * flags give false and the text getters give null. Each writer first calls ExistProOptions and
 * InsertProOptions so that the row exists, then runs an UPDATE on it; without that step the update
 * would match no row and change nothing. Flags are stored as strings and read as true only for
 * 'Y', in either case.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// Bug Online的配置信息的数据库访问类
    /// </summary>
    public class ProOptionsDA
    {
        /// <summary>
        /// 判断某个产品是否有配置信息
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static bool ExistProOptions(string proNo)
        {
            string SQL = "select count(*) from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};
            // The count(*) scalar is unboxed straight to int, and any positive count gives true.
            int count = (int)DA_Base.ExecuteScalar(SQL, Parameters);
            if (count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获得某个产品的ProOptions
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static DataRow GetProOptions(string proNo)
        {
            string SQL = "select * from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};

            // The caller must handle a null return when the project has no options row. If several
            // rows exist, only the first is returned.
            DataTable table = DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
            if (table.Rows.Count > 0)
            {
                return table.Rows[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得某个产品的BugInit Status
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static string GetBugInitStatus(string proNo)
        {
            string SQL = "select BugInitStatus from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};

            // The as cast turns a DBNull or a missing row into null, and both null and an empty
            // string fall back to 'UNCONFIRMED'.
            string status = DA_Base.ExecuteScalar(SQL, Parameters) as string;
            if (string.IsNullOrEmpty(status))
            {
                return "UNCONFIRMED";
            }
            else
            {
                return status;
            }
        }

        /// <summary>
        /// 获得某个产品的BugRemindDays
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static int GetBugRemindDays(string proNo)
        {
            string SQL = "select BugRemindDays from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};
            object o = DA_Base.ExecuteScalar(SQL, Parameters);

            // Null means there is no options row and DBNull means a row with no value; both give
            // the default of 3 days.
            if (o == null || o is System.DBNull)
            {
                return 3;
            }
            else
            {
                // The boxed value is unboxed as byte, so the column must come back as a byte (SQL
                // Server tinyint), and any other type throws InvalidCastException. The byte widens
                // to int for the return.
                return (byte)o;
            }
        }

        /// <summary>
        /// 获得某个产品的AddBugSendtoXMail是一个，分隔的字符串
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static string GetAddBugSendTo(string proNo)
        {
            string SQL = "select AddBugSendTo from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};

            // Returns the stored string without splitting it, or null for a missing row or a
            // DBNull value.
            return DA_Base.ExecuteScalar(SQL, Parameters) as string;
        }

        /// <summary>
        /// 是否向bug提交人发送邮件
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static bool IsSendToReporter(string proNo)
        {
            string SQL = "select AddBugSendReporter from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};

            string isSend = DA_Base.ExecuteScalar(SQL, Parameters) as string;
            // string.Compare with ignoreCase true matches both 'Y' and 'y'. A null value compares
            // as less than 'Y', so a missing row or DBNull gives false, as does any other text.
            if (string.Compare(isSend, "Y", true) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 某个产品的OnlyDutyChangeStatus
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static bool IsOnlyDutyChangeStatus(string proNo)
        {
            string SQL = "select OnlyDutyChangeStatus from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};

            string onlyDuty = DA_Base.ExecuteScalar(SQL, Parameters) as string;
            // Same rule as IsSendToReporter: only 'Y' or 'y' means true.
            if (string.Compare(onlyDuty, "Y", true) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获得某个产品的发送给Reporter的邮件模板
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static string GetSendToReporterBody(string proNo)
        {
            string SQL = "select AddBugSendMailBody from  ProOptions  where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@proNo", proNo)
			};

            // Returns the template text unchanged, or null when there is no row or no value.
            return DA_Base.ExecuteScalar(SQL, Parameters) as string;
        }

        /// <summary>
        /// 删除某个产品的配置信息
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static int DelProOptions(string proNo)
        {
            // Removes the project's options, so later reads fall back to their defaults until a
            // writer creates the row again.
            string SQL = @"delete from ProOptions where ProNo=@ProNo";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@ProNo", proNo)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 更新用户自由加入项目的密码
        /// </summary>
        /// <param name="proNo"></param>
        /// <param name="allowSelfJoinPro"></param>
        /// <param name="joinProPassword"></param>
        /// <returns></returns>
        public static int UpdateJoinProPassword(string proNo, string allowSelfJoinPro, string joinProPassword)
        {
            // Creating the row first is what lets the update below take effect for a project that
            // never had options. The check and the insert are separate statements.
            if (!ExistProOptions(proNo)) InsertProOptions(proNo);

            string SQL = @"update ProOptions set AllowSelfJoinPro=@AllowSelfJoinPro,JoinProPassword=@JoinProPassword where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
                new SqlParameter( "@proNo", proNo),
				new SqlParameter( "@AllowSelfJoinPro", allowSelfJoinPro),
				new SqlParameter( "@JoinProPassword", joinProPassword)
			};

            // Returns the number of rows changed by the update, not counting the insert.
            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 插入一个产品的配置记录，使用默认值。
        /// </summary>
        /// <param name="proNo"></param>
        /// <returns></returns>
        public static int InsertProOptions(string proNo)
        {
            // Only ProNo is supplied, so every other column takes whatever default the database
            // defines.
            string SQL = "Insert into ProOptions (ProNo) values (@ProNo)";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@ProNo", proNo)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 更新提交人通知信息
        /// </summary>
        /// <param name="proNo"></param>
        /// <param name="addBugSendReporter"></param>
        /// <param name="addBugSendMailBody"></param>
        /// <returns></returns>
        public static int UpdateReMailBody(string proNo, string addBugSendReporter, string addBugSendMailBody)
        {
            // Same ensure-then-update order as UpdateJoinProPassword.
            if (!ExistProOptions(proNo)) InsertProOptions(proNo);

            string SQL = @"update ProOptions set AddBugSendReporter=@AddBugSendReporter,AddBugSendMailBody=@AddBugSendMailBody where proNo = @proNo";

            SqlParameter[] Parameters = new SqlParameter[]{
                new SqlParameter( "@proNo", proNo),
				new SqlParameter( "@AddBugSendMailBody", addBugSendMailBody),
				new SqlParameter( "@AddBugSendReporter", addBugSendReporter)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 更新某个产品的配置信息
        /// </summary>
        /// <param name="proNo"></param>
        /// <param name="anybodyAddBug"></param>
        /// <param name="anybodyCanSeeBug"></param>
        /// <param name="allowReporterSeeBug"></param>
        /// <param name="anybodyCanSeePro"></param>
        /// <param name="bugRemindDays"></param>
        /// <param name="bugInitStatus"></param>
        /// <param name="onlyDutyChangeStatus"></param>
        /// <returns></returns>
        public static int UpdateProOptions(string proNo, string anybodyAddBug, string anybodyCanSeeBug, string allowReporterSeeBug, string anybodyCanSeePro, short? bugRemindDays, string bugInitStatus, string onlyDutyChangeStatus)
        {
            // Same ensure-then-update order. All seven settings are overwritten at once, so a
            // caller that wants to change one must pass the current values of the rest.
            if (!ExistProOptions(proNo)) InsertProOptions(proNo);

            string SQL = @"update ProOptions set AnybodyAddBug=@AnybodyAddBug, AnybodyCanSeeBug=@AnybodyCanSeeBug,AllowReporterSeeBug=@AllowReporterSeeBug,AnybodyCanSeePro=@AnybodyCanSeePro,BugRemindDays=@BugRemindDays,BugInitStatus=@BugInitStatus,OnlyDutyChangeStatus=@OnlyDutyChangeStatus  where proNo = @proNo";

            // Parameters are bound by name, so their order in this array need not follow the SQL
            // text.
            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@ProNo", proNo),
				new SqlParameter( "@AnybodyAddBug", anybodyAddBug),
				new SqlParameter( "@AnybodyCanSeeBug", anybodyCanSeeBug),
                new SqlParameter( "@AnybodyCanSeePro", anybodyCanSeePro),
				 new SqlParameter( "@BugRemindDays", bugRemindDays),
                  new SqlParameter( "@BugInitStatus", bugInitStatus),
                new SqlParameter( "@AllowReporterSeeBug", allowReporterSeeBug),
                  new SqlParameter( "@OnlyDutyChangeStatus", onlyDutyChangeStatus)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }
    }
}
