/*
 * Column names for bug notes. The key is BugNoteID, which the nested BugMeta.BugNoteMeta lacks.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class BugNoteMeta
    {
        public const string BugNoField = "BugNo";
        public const string NoteIdField = "BugNoteID";
        public const string NoteBodyField = "NoteBody";
        public const string NoteUserField = "UserName";
        public const string NoteTimeField = "NoteTime";
    }
}
