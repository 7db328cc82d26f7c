/*
 * Queues mail by inserting rows into MailWaittingSend with the server time; no mail is sent here.
 * Both shorter overloads pass their input to the five-argument InsertMail with Cc and Bcc set to
 * null.
 */
using System.Data.SqlClient;
using Net.LorreNo.DataBase;
using System.Collections.ObjectModel;

namespace Net.LorreNo.DataAccess
{
    public class MailDA
    {
        public static int InsertMail(string tos, string cc, string bcc, string subject, string body)
        {
            string sqlStr = "Insert into MailWaittingSend (MailTo,Cc,Bcc,Subject,Body,CreateTime) Values (@MailTo,@Cc,@Bcc,@Subject,@Body,GetDate())";
            SqlParameter[] para = new SqlParameter[]
            {
                new SqlParameter("@MailTo",tos),
                new SqlParameter("@Cc" , cc),
                new SqlParameter("@Bcc" , bcc),
                new SqlParameter("@Subject" , subject),
                new SqlParameter("@Body" , body)
            };

            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }

        public static int InsertMail(Collection<string> toAddress, string subject, string body)
        {
            string mailTo = null;
            foreach (string s in toAddress)
            {
                mailTo += s;
                mailTo += ';';
            }

            return InsertMail(mailTo, null, null, subject, body);
        }

        public static int InsertMail(string toAddress, string subject, string body)
        {
            return InsertMail(toAddress, null, null, subject, body);
        }
    }
}
