/*
 * Sends plain mail through an SMTP server whose settings are read from Config.Instance.Smtp at
 * send time. SendAtBackground wraps the arguments in a Mail object and runs its Send on a new
 * thread, so the caller does not wait for the server.
 */
using System;
using System.Net.Mail;
using System.Threading;
using System.Net;

namespace Net.LorreNo.Common
{
    public class Mail
    {
        private string subject;
        private string body;
        private string[] mailTo;

        public Mail(string[] mailTo, string subject, string body)
        {
            this.mailTo = mailTo;        
            this.subject = subject;
            this.body = body;
        }

        public void Send()
        {
            Send(mailTo, subject, body);
        }

        public static void SendAtBackground(string[] mailTo,string subject, string body)
        {
            Mail m =new Mail(mailTo, subject, body);
            // A new Thread is a foreground thread by default, so the process waits for an
            // unfinished send before it exits.
            Thread t = new Thread(new ThreadStart(m.Send));
            t.Start();
        }


        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="mailTo"></param>
        /// <returns></returns>
        private static bool Send(string[] mailTo, string subject, string body)
        {            
            using (MailMessage mailMessage = new MailMessage())
            try
            {
                mailMessage.From = new MailAddress(Config.Instance.Smtp.MailSender);

                // Each entry is added as a separate recipient. An address the collection rejects
                // throws and lands in the catch below, so no mail is sent at all.
                foreach (string mail in mailTo)
                {
                    mailMessage.To.Add(mail);
                }
            
                mailMessage.Subject = subject;
                mailMessage.Body = body;                            
                
                using (SmtpClient smtpClient = new SmtpClient(Config.Instance.Smtp.SmtpServer, Config.Instance.Smtp.SmtpPort))
                {
                    smtpClient.Credentials = new NetworkCredential(Config.Instance.Smtp.SmtpCredential, Config.Instance.Smtp.CredentialPassword);

                    smtpClient.Send(mailMessage);
                }
            }
            catch (Exception )
            {
                
            }           

            // Returned whatever happened above, because every exception is caught and discarded.
            return true;
        }
    }
}
