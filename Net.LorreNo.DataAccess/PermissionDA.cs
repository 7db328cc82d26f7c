/*
 * Manages permissions granted to groups through the GroupPermission table, which links group names
 * to permission names. Users get permissions only through their groups in GeneralGroupMembers. The
 * read methods return rows of Permission. Adding a grant first asks IsExisted, so a
 * group/permission pair is inserted once.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class PermissionDA
    {
        public static DataSet GetPermissions()
        {
            string sql = "select * from Permission";

            return DA_Base.RunReturnDataset(sql);
        }

        public static DataTable GetPermissionsByGroup(string groupName)
        {
            // The IN subquery returns each matching Permission row once, even if the link table
            // held the same pair twice.
            string sql = "select * from Permission  where PermissionName in (select PermissionName from GroupPermission where groupName=@groupName)";
            SqlParameter[] parameters = new SqlParameter[1]{
               new SqlParameter("@groupName",groupName)};

            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }

        public static DataTable GetPermissionsByUser(string userName)
        {
            // Two levels of nesting: user to groups, groups to permission names; a permission
            // granted through several groups still appears only once in the result.
            string sql="select * from permission where permissionName in (select distinct PermissionName from groupPermission where groupName in (select groupName from GeneralGroupMembers where userName =@userName))";
            SqlParameter[] parameters = new SqlParameter[1]{
                new SqlParameter("@UserName",userName)};

            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }

        public static DataTable GetPermissionsNotInGroup(string groupName)
        {
            // The complement of GetPermissionsByGroup: a group with no grants gets every
            // permission back.
            string sql = "select * from Permission where PermissionName not in (select PermissionName from GroupPermission where groupName = @groupName )";
            SqlParameter[] parameters = new SqlParameter[1]{
               new SqlParameter("@groupName",groupName)};

            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }

        public static int AddPermissionToGroup(string permission, string groupName)
        {
            // Returns 0 when the pair already exists; otherwise it returns the insert's row count,
            // normally 1.
            if (!IsExisted(permission, groupName))
            {
                string sql = "insert into GroupPermission (groupName,PermissionName) values (@groupName ,@PermissionName)";
                SqlParameter[] parameters = new SqlParameter[] { 
                    new SqlParameter("@groupName", groupName), 
                    new SqlParameter("@PermissionName", permission) };

                return DA_Base.ExecuteNonQuery(sql, parameters);
            }
            return 0;
        }

        public static int RemovePermissionFromGroup(string permission, string groupName)
        {
            // Deleting a pair that does not exist affects 0 rows and is not an error.
            string sql = "delete from GroupPermission where groupName =@groupName and PermissionName =@PermissionName";
            SqlParameter[] parameters = new SqlParameter[] { 
                    new SqlParameter("@groupName",groupName),
                    new SqlParameter("@PermissionName",permission)};

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }

        public static bool IsExisted(string permission, string groupName)
        {
            string sql = "select count(*) from GroupPermission where PermissionName = @PermissionName and groupName =@groupName";
            SqlParameter[] parameters = new SqlParameter[] { 
                    new SqlParameter("@groupName",groupName),
                    new SqlParameter("@PermissionName",permission) };

            // Any count above zero means the pair is granted.
            int num = (int)DA_Base.ExecuteScalar(sql, parameters);
            if (num > 0)
                return true;
            else
                return false;
        }
    }
}
