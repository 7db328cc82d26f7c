/*
 * Column names that link a bug to an attached file by BugNo and FileNo, together with the creator
 * and the creation time.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class BugFileMeta
    {
        public const string BugNoField = "BugNo";
        public const string FileNoField = "FileNo";
        public const string CreateUserField = "CreateUser";
        public const string CreateTimeField = "CreateTime";
    }
}
