/*
 * Lists error outcomes. None has the value 3, so default(ErrorType) is DB_Update0Record rather
 * than None.
 */
namespace Net.LorreNo.Common
{
    public enum ErrorType 
    {
        DB_Update0Record,
        PasswordAndUserNotMatch,
        Permission_Forbid,
        None,
        UserNotExist
    }
}
