/*
 * Column names for a status transition: current status, action name and next status.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class StatusShiftMeta
    {
        public const string CurrentStatusField = "CurrentStatus";
        public const string ActionField = "ActionName";
        public const string NextStatusField = "NextStatus";
    }
}
