/*
 * Column names for project membership rows. Note userName in lowercase, unlike UserName in
 * UserMeta.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class ProMemberMeta
    {
        public const string ProMemberIDField = "ProMemberID";
        public const string UserNameField = "userName";
        public const string GroupNameField = "GroupName";
    }
}
