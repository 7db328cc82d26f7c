/*
 * Table and column names for user groups, followed by constant group name values.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class GroupMeta
    {        
        public const string groupTable="Groups";
        public const string groupNameField = "groupName";
        public const string descriptionField = "groupDescription";


        /// <summary>
        /// These are values stored in rows, not column names. ComponentMeta uses the same spellings
        /// Processer, Tester and Validater as column names.
        /// </summary>
        public const string AdminGroup = "Admin";
        public const string ProAdminGroup = "ProAdmin";
        public const string ProcesserGroup = "Processer";
        public const string TesterGroup = "Tester";
        public const string ValidaterGroup = "Validater";
        public const string OthersGroup = "Others";
       
    }
}
