/*
 * Table and column names for user accounts. They run from login name and password through
 * personal, department, company and office details to registration time, status and last login.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class UserMeta
    {
        public const string UserTable = "Users";
        public const string UserNameField = "UserName";
        public const string UserPassField = "UserPass";
        public const string TrueNameField = "TrueName";
        public const string GenderField = "Gender";

        public const string DepartmentField = "Department";
        public const string RemarkField = "Remark";
        public const string CompanyField = "Company";
        public const string DutyField = "Duty";
        public const string OfficeTelField = "OfficeTel";
        public const string OfficeAddressField = "OfficeAddress";
        public const string InstantMessagerField = "InstantMessager";
        public const string RegTimeField = "RegTime";
        /// <summary>
        /// A user column, separate from BugMeta.StatusField, even though both have the value
        /// Status.
        /// </summary>
        public const string StatusField = "Status";
        public const string LastLoginField = "LastLogin";

       

    }
}
