/*
 * Table and column names for mail that is waiting to be sent. They cover sender, To, Cc and Bcc,
 * subject, body, creation time and a count of failed send attempts.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class MailWaittingSendMeta
    {
        public const string MailIdField="MailId";
        public const string MailFromField="MailFrom";
        public const string MailToField="MailTo";
        public const string CcField="Cc";
        public const string BccField="Bcc";
        public const string SubjectField="Subject";
        public const string BodyField="Body";
        public const string SendErrorCountField="SendErrorCount";
        public const string CreateTimeField="CreateTime";

        public const string MailWaittingSendTable = "MailWaittingSend";

    }
}
