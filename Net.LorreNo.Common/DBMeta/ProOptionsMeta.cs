/*
 * Table and column names for option settings kept per project.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class ProOptionsMeta
    {
        /// <summary>
        /// 表名
        /// </summary>
        public const string ProOptionsTabel = "ProOptions";


        /// <summary>
        /// This block names columns for who may add or see bugs and projects, mail sent on bug add,
        /// and joining a project with a password.
        /// </summary>
        public const string AnybodyAddBugField = "AnybodyAddBug";
        public const string AnybodyCanSeeBugField = "AnybodyCanSeeBug";
        public const string AllowReporterSeeBugField = "AllowReporterSeeBug";
        public const string AnybodyCanSeeProField = "AnybodyCanSeePro";
        public const string AddBugSendReporterField = "AddBugSendReporter";
        public const string AddBugSendMailBodyField = "AddBugSendMailBody";
        public const string AllowSelfJoinProField = "AllowSelfJoinPro";
        public const string JoinProPasswordField = "JoinProPassword";

        /// <summary>
        /// These three columns are named for reminder days, an initial bug status, and limiting
        /// status changes to the duty holder.
        /// </summary>
        public const string BugRemindDaysField = "BugRemindDays";
        public const string BugInitStatusField = "BugInitStatus";
        public const string OnlyDutyChangeStatusField = "OnlyDutyChangeStatus";

            
    }
}
