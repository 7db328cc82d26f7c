/*
 * Table and column names for the Duty table, which ties a UserName or GroupName to a bug by BugNo,
 * with workload, times and progress.
 */
namespace Net.LorreNo.Common.DBMeta
{
    /// <summary>
    /// 与Bug负责数据库表Duty
    /// </summary>
    public class DutyMeta
    {
        public const string DutyTable = "Duty";

        public const string DutyIDField = "DutyID";
        public const string BugNoField = "BugNo";
        public const string UserNameField = "UserName";
        public const string GroupNameField = "GroupName";
        public const string workloadField = "Workload";
        /// <summary>
        /// These and progressRate start in lowercase, unlike the matching constants in BugDutyMeta,
        /// which use StartTime, FinishTime and ProgressRate.
        /// </summary>
        public const string startTimeField = "startTime";
        public const string finishTimeField = "finishTime";
        /// <summary>
        /// 进度，范围0-100
        /// </summary>
        public const string progressRateField = "progressRate";

    }
}
