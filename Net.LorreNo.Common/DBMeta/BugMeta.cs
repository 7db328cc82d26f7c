/*
 * Holds the bug table's column names as string constants. It also nests sets of status values and
 * resolution values, note column names and a priority enumeration.
 */
using System;


namespace Net.LorreNo.Common.DBMeta
{
    /// <summary>
    /// Bug的数据库表
    /// </summary>
    public class BugMeta
    {
        /// <summary>
        /// Names the key column, which matches BugBean.BugNo.
        /// </summary>
        public const string BugNoField = "BugNo";
        public const string SummaryField = "Summary";
        public const string OSField = "OS";
        public const string IssueTypeField = "IssueType";
        public const string HardwareField = "Hardware";
        public const string DescriptionField = "Description";
        public const string StatusField = "Status";
        public const string SeverityField = "Severity";
        public const string StartTimeField = "StartTime";
        public const string FinishTimeField = "FinishTime";
        public const string ComponentField = "Component";
        public const string ProNoField = "ProNo";
        public const string VersionField = "Version";
        public const string ResolutionField = "Resolution";
        public const string PriorityField = "Priority";

        public const string ReporterField = "Reporter";
        public const string ReportTimeField = "ReportTime";
        public const string DupleField = "Duple";

        public const string UseCaseField = "UseCase";
        public const string SporadicField = "Sporadic";
        public const string DetectedPhaseField = "DetectedPhase";
        public const string DetectedMethodField = "DetectedMethod";
        public const string FindInBuildField = "FindInBuild";


        /// <summary>
        /// Bug的状态
        /// </summary>
        public class BugStatus
        {
            /// <summary>
            /// The values are uppercase strings, and == on strings in C# is case-sensitive, so
            /// "New" would not equal New.
            /// </summary>
            public const string New = "NEW";
            public const string ReOpened = "REOPENED";
            public const string Closed = "CLOSED";
            public const string UnConfirmed = "UNCONFIRMED";
            public const string ASSIGNED = "ASSIGNED";
            public const string VERIFIED = "VERIFIED";
            public const string RESOLVED = "RESOLVED";
        }

        /// <summary>
        /// Bug的解决方案，就是Workflow 定义里的Resultion字段
        /// </summary>
        public class BugSolution
        {
            /// <summary>
            /// Like BugStatus these are plain uppercase strings, and BugBean.Resolution stores them
            /// without any check.
            /// </summary>
            public const string INVALID = "INVALID";
            public const string FIXED = "FIXED";
            public const string WONTFIX = "WONTFIX";
            public const string DUPLICATE = "DUPLICATE";
            public const string WORKSFORME = "WORKSFORME";
            public const string MOVED = "MOVED";
        }

        /// <summary>
        /// Inside BugMeta, this nested class hides the separate DBMeta.BugNoteMeta, whose values
        /// differ: here they are bugNo and userName, there BugNo, BugNoteID and NoteBody. Code
        /// inside BugMeta must use the full name to reach the other class.
        /// </summary>
        public class BugNoteMeta
        {
            public const string bugNoField = "bugNo";
            public const string noteBodyField = "noteBody";
            public const string userName = "userName";
            public const string noteTimeField = "noteTime";
        }

        public enum BugPriority
        {
            /// <summary>
            /// Starts at 0, so (int)P1 is 0 and (int)P5 is 4.
            /// </summary>
            P1=0,
            P2,
            P3,
            P4,
            P5
        }
    }
}
