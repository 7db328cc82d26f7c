/*
 * Account rules: password change, reset and recovery, password checks, group lists, and validation
 * of new user names and passwords. Every public password path ends in the private two-argument
 * ChangePassword; the public overload first verifies the old password, while ResetPassword only
 * checks that the user exists. The validation methods return false with a message in errMsg, and
 * set errMsg to null on success.
 */
namespace Net.LorreNo.BusinessRules
{
    using System;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Security.Cryptography;
    using Net.LorreNo.Common;
    using Net.LorreNo.DataAccess;

    public class UserBiz
    {
        /// <summary>
        /// 更改密码
        /// </summary>
        public static ErrorType ChangePassword(string userName, string oldPWD, string newPWD)
        {
            // Overloads are resolved by argument count: this two-argument call goes to the private
            // method below.
            if (UserBiz.VerifyUserPassword(userName, oldPWD))
            {
                return UserBiz.ChangePassword(userName, newPWD);
            }
            return ErrorType.PasswordAndUserNotMatch;
        }

        /// <summary>
        /// 重设置密码
        /// </summary>
        public static ErrorType ResetPassword(string userName, string newPassword)
        {
            // Reset skips the old-password check and only requires the user to exist.
            if (UserDA.Exist(userName))
                return UserBiz.ChangePassword(userName, newPassword);
            else
                return ErrorType.UserNotExist;
        }
        /// <summary>
        /// 验证密码是否合法
        /// </summary>
        public static bool VerifyUserPassword(string userName, string userPass)
        {
            DataRow dataRow = UserDA.GetUserByName(userName);
            // An unknown user name gives false, the same result as a wrong password.
            if (dataRow != null)
            {
                if (StringUtils.VerifyPassword(userPass, dataRow["UserPass"].ToString()))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 更改密码逻辑
        /// </summary>
        private static ErrorType ChangePassword(string userName, string newPassword)
        {
            return UserDA.ChangePassword(userName, newPassword);
        }

        /// <summary>
        /// 产生新密码
        /// </summary>
        private static string CreatePassword()
        {
            // Four bytes from a cryptographic generator form an Int32; masking with int.MaxValue
            // clears the sign bit, so the password is a decimal string from 0 to 2147483647.
            byte[] bytes = new byte[4];
            RandomNumberGenerator random = RandomNumberGenerator.Create();
            random.GetBytes(bytes);
            return (BitConverter.ToInt32(bytes, 0) & int.MaxValue).ToString();
        }

        /// <summary>
        /// 找回密码
        /// </summary>
        public static bool FindPassword(string email)
        {
            // The email is used as the user name, which CheckUserNameString requires to be an
            // email address; the mail is sent only when the change returns ErrorType.None.
            string newPassword = CreatePassword();
            if (UserBiz.ChangePassword(email, newPassword) == ErrorType.None)
            {
                MailBiz.SendPasswordToMail(email, newPassword);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 取得当前用户的团队
        /// </summary>
        public static Collection<string> GetGroups(string userName)
        {
            DataTable dataTable = GroupDA.GetGeneralGroups(userName);
            Collection<string> collection = new Collection<string>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                collection.Add(dataRow["GroupName"].ToString());
            }
            return collection;
        }

        /// <summary>
        /// 取得当前用户不在的普通团队
        /// </summary>
        public static Collection<string> GetGroupsNotHave(string userName)
        {
            DataTable dataTable = GroupDA.GetGeneralGroupsNotHave(userName);
            Collection<string> collection = new Collection<string>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                collection.Add(dataRow["GroupName"].ToString());
            }
            return collection;
        }
        /// <summary>
        /// 检查用户名是否符合要求
        /// </summary>
        public static bool CheckUserNameString(string userName, out string errMsg)
        {
            // Checks run in order and stop at the first failure: length 1 to 50, no blanks, ASCII
            // only, email format, then not already registered.
            if (userName.Length > 50 || userName.Length == 0)
            {
                errMsg = "错误,用户名不能为空，且用户名最长50位!";
                return false;
            }
            if (StringUtils.HaveBlankChar(userName))
            {
                errMsg = "错误,用户名不能含有空格!";
                return false;
            }
            if (!StringUtils.IsASCIIString(userName))
            {
                errMsg = "错误, 用户名只能含有英文字符!";
                return false;
            }
            if (!StringUtils.IsMatchMailRegex(userName))
            {
                errMsg = "错误,用户名必须是Email地址!";
                return false;
            }
            if (UserDA.Exist(userName.Trim()))
            {
                errMsg = "对不起,您选择的用户名已被其他用户注册了,请重新选择其他用户名,谢谢！";
                return false;
            }
            errMsg = null;
            return true;
        }

        /// <summary>
        /// 检查密码
        /// </summary>
        public static bool CheckPasswordString(string password,out string errMsg)
        {
            // Length is the only rule: 'abcde' fails and 'abcdef' passes.
            if (password.Length < 6)
            {
                errMsg = "错误,密码长度最短为6位!";
                return false;
            }
            errMsg = null;
            return true;
        }
    }
}
