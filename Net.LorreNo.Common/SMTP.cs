/*
 * Holds the SMTP server, port, sender address and login that Mail reads for every message; it is
 * serialized as part of Config.
 */
namespace Net.LorreNo.Common
{
    public class SMTP
    {
        private string credentialPassword;
        private string mailSender;
        private string smtpServer;
        private int smtpPort;
        private string smtpCredential;

        /// <summary>
        /// XmlSerializer builds the object with this constructor first, so these defaults remain
        /// for any element missing from the Smtp section of the XML. The default port is 25, the
        /// plain SMTP port.
        /// </summary>
        public SMTP()
        {
            credentialPassword = "<SMTP_PASSWORD>";
            mailSender = "admin@mail.example";
            smtpServer = "smtp.sohu.com";
            smtpPort = 25;
            smtpCredential = "<SMTP_USER>";
        }

        public string SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; }
        }
        public int SmtpPort
        {
            get { return smtpPort; }
            set { smtpPort = value; }
        }
        public string SmtpCredential
        {
            get { return smtpCredential; }
            set { smtpCredential = value; }
        }

        public string CredentialPassword
        {
            get { return credentialPassword; }
            set { credentialPassword = value; }
        }
        public string MailSender
        {
            get { return mailSender; }
            set { mailSender = value; }
        }
    }
}
