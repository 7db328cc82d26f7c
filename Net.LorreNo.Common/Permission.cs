using Net.LorreNo.Common.DBMeta;

namespace Net.LorreNo.Common
{
    /// <summary>
    /// Permission 权限，存储在数据库中的，权限建立后则不会改变
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// 权限结构
        /// </summary>  
        public enum Permissions
        {
            AllPermissions=0,
            BugRead,
            BugAdd,
            BugWrite,
            WorkflowDefine,
            PermissionManage,
            UserManage,
            /// <summary>
            /// 全权权限
            /// </summary>
            Action_All,
            /// <summary>
            /// The role of QA, presons who have this permission can test and close some BugWrite
            /// </summary>
            Action_QA,
            /// <summary>
            /// The role of processer, persons who have this role can fix some problems
            /// </summary>
            Action_Process,
            /// <summary>
            /// The role of manage 
            /// </summary>
            Action_Manage,

        }
    }
}
