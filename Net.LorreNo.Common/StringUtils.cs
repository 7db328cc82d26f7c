/*
 * Small string helpers for input checks and password hashing. HashPassword produces a salted
 * PBKDF2 value. VerifyPassword checks a password against either that form or an older unsalted
 * SHA1 hex form, which SHA1 supplies.
 */
using System.Linq;
using System.Text;

namespace Net.LorreNo.Common
{
    public class StringUtils
    {
        /// <summary>
        /// 判断一个字符串的字符是否存在？空字符
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool HaveBlankChar(string s)
        {
            // Only the space character counts: tabs and other whitespace do not, an empty string
            // returns false, and a null string throws.
            foreach (char c in s)
            {
                if (c == ' ')
                    return true;
            }
            return false;
        }

        public static string SHA1(string Ori_string)
        {
            // Each char is cast to one byte, so the input holds one byte per character.
            byte[] data = new byte[Ori_string.Length];
            int index = 0;
            foreach (char c in Ori_string)
            {
                data[index] = (byte)c;
                index++;
            }

            System.Security.Cryptography.SHA1 ShaEncoder = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            byte[] Result = ShaEncoder.ComputeHash(data);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Result)
            {
                string hex = b.ToString("x");
                // ToString("x") drops a leading zero, so 0x0a gives a, which is padded to 0a. The
                // 20-byte hash therefore always becomes 40 hex characters.
                if (hex.Length == 1)
                {
                    hex = "0" + hex;
                }
                sb.Append(hex);

            }
            return sb.ToString();
        }

        /// <summary>
        /// 口令加盐后用PBKDF2散列，存成"盐:散列"(Base64)
        /// </summary>
        public static string HashPassword(string password)
        {
            // Twelve random bytes encode to 16 Base64 characters, and the Base64 alphabet has no
            // colon, so the first colon in the stored value always ends the salt.
            byte[] salt = new byte[12];
            System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(salt);
            return System.Convert.ToBase64String(salt) + ":" + DerivePassword(password, salt);
        }

        /// <summary>
        /// 口令是否和存下的散列一致；没有盐的旧散列按SHA1比较
        /// </summary>
        public static bool VerifyPassword(string password, string stored)
        {
            int split = stored.IndexOf(':');
            // A value with no colon is taken as the older format and compared with the
            // 40-character hex from SHA1.
            if (split < 0)
                return stored == SHA1(password);
            byte[] salt = System.Convert.FromBase64String(stored.Substring(0, split));
            return stored.Substring(split + 1) == DerivePassword(password, salt);
        }

        private static string DerivePassword(string password, byte[] salt)
        {
            using (System.Security.Cryptography.Rfc2898DeriveBytes pbkdf2 = new System.Security.Cryptography.Rfc2898DeriveBytes(
                password, salt, 10000, System.Security.Cryptography.HashAlgorithmName.SHA256))
            {
                // 10000 SHA256 rounds yield 20 bytes, which encode to a 28-character Base64
                // string. HashPassword and VerifyPassword must both go through this method,
                // because a different count or length would stop stored hashes from matching.
                return System.Convert.ToBase64String(pbkdf2.GetBytes(20));
            }
        }

        /// <summary>
        /// Check One string is Ascii string
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool IsASCIIString(string s)
        {
            foreach (char c in s)
            {
                // Any char above 127 fails; an empty string passes.
                if (c > 127)
                {
                    return false;
                }                
            }
            return true;
        }

        /// <summary>
        /// 是否匹配邮件地址的正则表达式
        /// </summary>
        /// <param name="mail"></param>
        /// <returns></returns>
        public static bool IsMatchMailRegex(string mail)
        {
            System.Text.RegularExpressions.Regex reg 
                = new System.Text.RegularExpressions.Regex(@"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            return reg.IsMatch(mail);
        }
    }
}
