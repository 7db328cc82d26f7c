/*
 * Builds the permission names a user holds. Direct permissions appear as bare names, while
 * permissions that come from the user's role in a project are prefixed with that project number,
 * as 'ProNo.PermissionName'. Checks compare these strings case-insensitively against a Permissions
 * enum name.
 */
namespace Net.LorreNo.BusinessRules
{
    using System.Collections.ObjectModel;
    using System.Data;
    using Net.LorreNo.Common;
    using Net.LorreNo.DataAccess;

    public class PermissionBiz
    {
        public PermissionBiz()
        {
        }

        /// <summary>
        /// True when any held permission equals the enum value's name, ignoring case;
        /// project-prefixed entries never equal a bare enum name.
        /// </summary>
        private static bool HavePermission(string username, Permission.Permissions permission)
        {
            Collection<string> list = GetPermissionByUser(username);
            foreach (string str in list)
            {
                if (string.Compare(str, permission.ToString(), true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static Collection<string> GetPermissions(string groupName)
        {
            DataTable permissionsByGroup = PermissionDA.GetPermissionsByGroup(groupName);
            Collection<string> collection = new Collection<string>();
            foreach (DataRow row in permissionsByGroup.Rows)
            {
                collection.Add(row["PermissionName"].ToString());
            }
            return collection;
        }

        public static Collection<string> GetPermissionByUser(string userName)
        {
            Collection<string> collection = new Collection<string>();
            DataTable table = PermissionDA.GetPermissionsByUser(userName);
            foreach (DataRow row in table.Rows)
            {
                collection.Add(row["PermissionName"].ToString());
            }
            //获取对应项目中, 该用户的角色对应的权限码
            table = ProMemberDA.GetByMember(userName);
            // Each project membership row adds every permission of its role group, so project 'P1'
            // with a role permission 'X' adds 'P1.X'; duplicates are kept.
            foreach (DataRow row in table.Rows)
            {
                string groupName = row["GroupName"] as string;
                DataTable dtPermissions = PermissionDA.GetPermissionsByGroup(groupName);
                foreach (DataRow row2 in dtPermissions.Rows)
                {
                    collection.Add(
                        GetProPermissionString(
                            row["ProNo"] as string,
                            row2["PermissionName"] as string));
                }
            }
            return collection;
        }

        /// <summary>
        /// 拼接ProNo,和权限码
        /// </summary>
        public static string GetProPermissionString(
            string proNo,
            string permissionName)
        {
            return string.Format("{0}.{1}", proNo, permissionName);
        }
    }
}
