/*
 * Names the Permission table and the GroupPermission table, plus the columns for name, display
 * name and description.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class PermissionMeta
    {
        public const string PermissionTable = "Permission";
        public const string GroupPermissionTable = "GroupPermission";
        public const string PermissionNameField = "PermissionName";
        public const string DisplayNameField = "DisplayName";
        public const string DescriptionField = "Description";
    }
}
