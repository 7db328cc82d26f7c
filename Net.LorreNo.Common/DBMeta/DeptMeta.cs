/*
 * Table and column names for departments. The parentID and parentName columns refer to a parent
 * entry.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class DeptMeta
    {
        public const string deptTable = "depts";
        public const string deptIDField = "deptID";
        public const string deptNameField = "deptName";
        public const string parentIDField = "parentID";
        public const string parentNameField = "parentName";
        public const string descriptionField = "description";
    }
}
