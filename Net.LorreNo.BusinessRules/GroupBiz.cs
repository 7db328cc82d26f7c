/*
 * Joins the names of a user's general groups with semicolons and no trailing separator, such as
 * 'Tester;Processer'; a user with no groups gets an empty string.
 */
namespace Net.LorreNo.BusinessRules
{
    using System.Data;
    using Net.LorreNo.DataAccess;

    /// <summary>
    /// 用户组管理类
    /// </summary>
    public class GroupBiz
    {
        /// <summary>
        /// 取得个人普通组的字符串 e.g>> Tester;Processer等
        /// </summary>
        public static string GetGeneralGroupString(string userName)
        {
            string generalGroups = string.Empty;
            DataTable dataTable = GroupDA.GetGeneralGroups(userName);
            // Empty before the first name, so no leading separator appears.
            string semi = string.Empty;
            foreach (DataRow dataRow in dataTable.Rows)
            {
                generalGroups += semi;
                generalGroups += dataRow["groupName"].ToString();
                semi = ";";
            }
            return generalGroups;
        }
    }
}
