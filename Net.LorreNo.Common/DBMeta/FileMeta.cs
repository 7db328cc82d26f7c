/*
 * Column names for uploaded file records. BugFileMeta uses the same FileNo name to link a file to
 * a bug.
 */
namespace Net.LorreNo.Common.DBMeta
{        
    public class FileMeta
    {
        public const string FileNoField = "FileNo";
        public const string FileNameField = "FileName";
        public const string FileSizeField = "FileSize";
        public const string DescriptionField = "Description";
        public const string CreateUserField = "CreateUser";
        public const string CreateTimeField = "CreateTime";
    }
}
