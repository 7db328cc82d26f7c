/*
 * Column names for bug log entries; the key column is BugLogID, even though the constant is named
 * LogIDField.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class BugLogMeta
    {
        public const string LogIDField = "BugLogID";
        public const string TypeField="LogType";
        public const string BodyField="LogBody";
        public const string UserField="LogUser";
        public const string LogTimeField="LogTime";

        

    }
}
