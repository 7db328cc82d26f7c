/*
 * Column names for a bug duty row, including planned and actual start and finish. Unlike DutyMeta,
 * the values here are capitalized, for example StartTime where DutyMeta has startTime.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class BugDutyMeta
    {
        public const string DutyIdField = "DutyID";
        public const string UserNameField = "UserName";
        public const string GroupNameField = "GroupName";
        public const string WorkloadField = "Workload";
        public const string StartTimeField = "StartTime";
        public const string FinishTimeField = "FinishTime";
        public const string ProgressRateField = "ProgressRate";
        public const string PlanStartField = "PlanStart";
        public const string PlanFinishField = "PlanFinish";
    }
}
