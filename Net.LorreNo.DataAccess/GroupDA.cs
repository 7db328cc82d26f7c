/*
 * Manages groups and the membership of general groups. A groups row carries a groupType, and the
 * queries here use the values 'General' and 'Project'. GeneralGroupMembers links a userName to a
 * groupName, and IsAdmin is simply membership of the group named 'Admin'. The member queries come
 * in pairs, one for who is in and one for who is not. Each method runs one parameterized statement
 * through DA_Base.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class GroupDA
    {
        /// <summary>
        /// 获得所有的groups
        /// </summary>
        /// <returns></returns>
        public static DataTable GetAllGroups()
        {
            // Returns groups of every type, General and Project alike.
            string SQL = @"select * from groups";
            return DA_Base.RunReturnDataset(SQL).Tables[0];
        }

        /// <summary>
        /// 获得所有的gengeral的工作组
        /// </summary>
        /// <returns></returns>
        public static DataTable GetGeneralGroups()
        {
            string SQL = @"select * from groups where groupType='General'";
            return DA_Base.RunReturnDataset(SQL).Tables[0];
        }

        /// <summary>
        /// This overload reads GeneralGroupMembers rather than groups, so its rows are the user's
        /// memberships, not full group records.
        /// </summary>
        public static DataTable GetGeneralGroups(string userName)
        {
            string SQL = @"select * from GeneralGroupMembers where UserName=@userName";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@userName", userName)
			};

            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 这个人是否是admin
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static bool IsAdmin(string userName)
        {
            // Admin rights rest only on a GeneralGroupMembers row with GroupName 'Admin'. A count
            // above zero, even from duplicate rows, gives true.
            string SQL = @"select count(*) from GeneralGroupMembers where UserName=@userName and GroupName='Admin'";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@userName", userName)
			};
            int number = (int)DA_Base.ExecuteScalar(SQL, Parameters);
            if (number > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获得所有Project的工作组
        /// </summary>
        /// <returns></returns>
        public static DataSet GetProjectGroups()
        {
            // Unlike the other list methods, this returns the whole data set rather than its first
            // table.
            string SQL = @"select * from groups where groupType='Project'";
            return DA_Base.RunReturnDataset(SQL);
        }

        /// <summary>
        /// 更新Group
        /// </summary>
        /// <param name="oldGroupName"></param>
        /// <param name="newGroupName"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public static int Update(string oldGroupName, string newGroupName, string description)
        {
            // Renames a group by matching its old name. Only the groups row is changed by this
            // statement, so GeneralGroupMembers rows that name the old group are not touched here.
            // It returns the number of groups rows changed, which is zero when oldGroupName is
            // unknown.
            string SQL = @"update groups set groupName=@newGroupName, groupDescription =@Description where groupName=@oldGroupName";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@newGroupName", newGroupName),
				 new SqlParameter( "@oldGroupName", oldGroupName),
				  new SqlParameter( "@description", description)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 获得某个GegeralGroup下的成员
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static DataSet GetGroupMembers(string groupName)
        {
            // Joins users to GeneralGroupMembers, so a member whose userName has no users row is
            // not returned. Each row holds the user's columns plus groupName.
            string SQL = @"select u.*,m.groupName from GeneralGroupMembers m,users u where m.userName = u.userName and  groupName=@groupName";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@groupName", groupName)
			};

            return DA_Base.RunReturnDataset(SQL, Parameters);
        }

        /// <summary>
        /// 获得某个GegeralGroup之外的成员
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static DataSet GetNotInGroupMembers(string groupName)
        {
            // The complement of GetGroupMembers: every user with no membership row for the group,
            // including users who belong to no group at all.
            string SQL = @"select * from Users where UserName not in (select UserName from GeneralGroupMembers where GroupName = @GroupName)";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@groupName", groupName)
			};

            return DA_Base.RunReturnDataset(SQL, Parameters);
        }

        /// <summary>
        /// 获得一个用户不属于的GegeralGroup
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static DataTable GetGeneralGroupsNotHave(string userName)
        {
            // Offers only General groups, minus those the user already belongs to. A user in no
            // group gets every General group.
            string SQL = @"select * from  groups where GroupType='General' and groupName not in (select groupName from GeneralGroupMembers where userName = @userName)";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@userName", userName)
			};
            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0];
        }

        /// <summary>
        /// 为一个GeneralGroup 增加一个人
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static int InsertGeneralGroupMember(string groupName, string userName)
        {
            // Adds a membership row without looking for an existing one. GetGeneralGroupsNotHave
            // and GetNotInGroupMembers are the queries that list only pairs not yet present.
            string SQL = "insert into GeneralGroupMembers (userName,groupName) values (@userName, @groupName)";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@groupName", groupName),
				new SqlParameter( "@userName", userName)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 为一个GeneralGroup 删除一个人
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static int RemoveGeneralGroupMember(string groupName, string userName)
        {
            // Both names must match. Every matching row is removed and the count is returned.
            string SQL = "delete from GeneralGroupMembers where userName=@userName and groupName =@groupName";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@groupName", groupName),
				new SqlParameter( "@userName", userName)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }

        /// <summary>
        /// 通过group名字获得group信息
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static DataRow GetGroupByName(string groupName)
        {
            string SQL = @"select * from groups where groupName = @groupName";

            SqlParameter[] Parameters = new SqlParameter[]{
				 new SqlParameter( "@groupName", groupName)
			};
            // Precondition: the group must exist, because Rows[0] on an empty table throws rather
            // than returning null.
            return DA_Base.RunReturnDataset(SQL, Parameters).Tables[0].Rows[0];
        }

        /// <summary>
        /// Add a group
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="groupType"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public static int AddGroup(string groupName, string groupType, string description)
        {
            // The stored groupType decides whether GetGeneralGroups or GetProjectGroups lists the
            // group, since they filter on 'General' and 'Project'.
            string SQL = "insert into groups (groupName,groupType,groupDescription) values (@groupName,@groupType,@description)";

            SqlParameter[] Parameters = new SqlParameter[]{
				new SqlParameter( "@groupName", groupName),
                new SqlParameter( "@groupType", groupType),
                new SqlParameter( "@description", description)
			};

            return DA_Base.ExecuteNonQuery(SQL, Parameters);
        }
    }

}
