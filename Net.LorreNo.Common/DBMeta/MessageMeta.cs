/*
 * Column names for messages between a Sender and a Receiver, with Readed, Recycle and Mailed
 * columns beside the title, body and send time.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class MessageMeta
    {
        public const string MessageIDField = "MessageID";
        public const string SenderField = "Sender";
        public const string SendTimeField = "SendTime";
        public const string ReceiverField = "Receiver";
        public const string TitleField = "Title";
        public const string BodyField = "Body";
        public const string ReadedField = "Readed";
        public const string RecycleField = "Recycle";
        public const string MailedField = "Mailed";
    }
}
