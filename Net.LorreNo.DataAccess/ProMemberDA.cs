/*
 * Reads and changes proMembers rows, each tying a user name to a project number and a group name;
 * 'ProAdmin' is the group that marks project administrators. Listing queries join users so that
 * profile columns come back with each membership. IsProAdmin, IsLastProAdmin and GetProAdmin all
 * count or list ProAdmin rows, so SetProMemberGroup and the delete methods change what those
 * checks report.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class ProMemberDA
    {
        public static DataTable GetProMembers(string proNo)
        {
            // The left join keeps members that have no matching users row, with their user columns
            // NULL; rows are sorted by user name.
            string sqlStr = "select m.ProNo,m.UserName,m.GroupName,u.* from proMembers m left join users u on  m.userName = u.userName where m.ProNo =@ProNo order by m.UserName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@ProNo",proNo)
			};
            return DA_Base.RunReturnDataset(sqlStr, para).Tables[0];
        }
        public static bool IsMembers(string proNo, string userName)
        {
            string sqlStr = "select count(*) from proMembers where ProNo =@ProNo and UserName=@UserName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@ProNo",proNo),
                new SqlParameter("@userName",userName)
			};
            // count(*) arrives as int; any count above zero means the user is in the project,
            // whatever the group.
            int i = (int)DA_Base.ExecuteScalar(sqlStr, para);
            if (i == 0)
                return false;
            else
                return true;
        }
        public static bool IsProAdmin(string proNo, string userName)
        {
            // The group must equal the literal 'ProAdmin'; any other group name counts as not an
            // admin.
            string sqlStr = "select count(*) from proMembers where ProNo =@ProNo and userName=@userName and GroupName='ProAdmin'";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@ProNo",proNo),
                new SqlParameter("@userName",userName)
			};
            int i = (int)DA_Base.ExecuteScalar(sqlStr, para);
            if (i == 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// 判断是不是最后一个管理员
        /// </summary>
        public static bool IsLastProAdmin(string proNo)
        {
            string sqlStr = "select count(*) from proMembers where ProNo =@ProNo and GroupName='ProAdmin'";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@ProNo",proNo)
			};
            int i = (int)DA_Base.ExecuteScalar(sqlStr, para);
            // True for one admin and also for none: 1 gives true, 0 gives true, 2 gives false. It
            // does not tell whether a particular user is that admin.
            if (i <= 1)
                return true;
            else
                return false;
        }

        public static DataSet GetProMembers(string proNo, string groupName)
        {
            // An inner join, so members without a users row are dropped; unlike the one-argument
            // overload, it returns the whole DataSet with no ordering.
            string sqlStr = "select m.ProNo,u.* from proMembers m ,users u where m.userName = u.userName and ProNo =@ProNo and GroupName =@GroupName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@proNo",proNo),
                new SqlParameter("@GroupName",groupName)
			};
            return DA_Base.RunReturnDataset(sqlStr, para);
        }
        public static DataSet GetNotInProMembers(string proNo, string groupName)
        {
            // Returns users outside this one group, which includes members of the same project who
            // are in other groups. Under SQL rules, a NULL userName in the subquery makes NOT IN
            // match no user.
            string sqlStr = "select * from users where userName not in (select userName from proMembers where  ProNo =@proNo and GroupName =@groupName)";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@proNo",proNo),
                new SqlParameter("@GroupName",groupName)
			};
            return DA_Base.RunReturnDataset(sqlStr, para);
        }
        public static DataTable GetByMember(string userName)
        {
            string sqlStr = "select * from ProMembers where UserName=@UserName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@UserName",userName)
			};
            // Lists every project and group the user belongs to.
            return DA_Base.RunReturnDataset(sqlStr, para).Tables[0];
        }
        public static DataTable GetProAdmin(string proNo)
        {
            string sqlStr = "select * from ProMembers where GroupName='ProAdmin' and ProNo=@ProNo";
            SqlParameter[] para = new SqlParameter[]
            {                
                new SqlParameter("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(sqlStr, para).Tables[0];
        }

        public static void AddProMember(string proNo, string groupName, string userName)
        {
            string sqlStr = "insert into proMembers (proNo,groupName,userName) values (@proNo ,@groupName ,@userName)";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@proNo",proNo),
				new SqlParameter("@GroupName",groupName),
				new SqlParameter("@userName",userName)
			};
            DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        public static void SetProMemberGroup(string proNo, string userName, string groupName)
        {
            // Changes the group of an existing membership; nothing is inserted when the user is
            // not a member.
            string sqlStr = "update ProMembers set GroupName=@GroupName where ProNo=@proNo and UserName=@UserName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@ProNo",proNo),
				new SqlParameter("@GroupName",groupName),
				new SqlParameter("@UserName",userName)
			};
            DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        /// <summary>
        /// Returns rows removed, 0 when the user was not in the project.
        /// </summary>
        public static int DeletetProMember(string proNo, string userName)
        {
            string sqlStr = "delete from proMembers where proNo =@proNo and userName =@userName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@proNo",proNo),
				new SqlParameter("@userName",userName)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        public static int DeletetAllMembers(string proNo)
        {
            // Removes every membership of the project, admins included, and returns how many went.
            string sqlStr = "delete from proMembers where ProNo =@proNo ";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@proNo",proNo)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
    }
}
