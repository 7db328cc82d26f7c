/*
 * Column names for workflow rows. Each row pairs a current status, an action and a group with the
 * next status and the next resolution.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class WorkflowMeta
    {
        public const string WorkflowID = "WorkflowID";
        public const string CurrentStatus = "CurrentStatus";
        public const string ActionName = "ActionName";
        public const string GroupName = "GroupName";
        public const string NextStatus = "NextStatus";
        public const string NextResolution = "NextResolution";
    }
}
