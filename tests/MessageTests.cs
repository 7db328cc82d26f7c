/*
 * Tests internal messages, the mail queue, SMTP sending and news against the shared database, in
 * the db collection so they run apart from the bug tests. Message tests create their own users and
 * read back each user's unread, read, recycled and inbox lists. SendMail points the configured
 * SMTP server at SmtpListener, a loopback server on a free port that records each client session,
 * and waits on its queue for the two mails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Net.LorreNo.BusinessRules;
using Net.LorreNo.Common;
using Net.LorreNo.DataAccess;
using Xunit;

namespace Net.LorreNo.Tests
{
    [Collection("db")]
    public class MessageTests
    {
        [Fact]
        public void InternalMessages()
        {
            string sender = Db.NewUser(), first = Db.NewUser(), second = Db.NewUser();
            // Send returns the receivers it could not find, and with one unknown name the known
            // receiver gets nothing either.
            Assert.Equal("nobody@test.example", MessageBiz.Send(sender, first + ";nobody@test.example", "Lost", "body"));
            Assert.Equal(0, MessageDA.GetUnreadAmount(first));
            // When every receiver exists, Send returns null.
            Assert.Null(MessageBiz.Send(sender, first + ", " + second, "Hello", "body"));
            long id = (long)MessageDA.GetUnreadMessages(first).Rows[0]["MessageID"];
            // GetReceivers joins the names, each followed by a space.
            Assert.Equal(first + " " + second + " ", MessageBiz.GetReceivers(id));

            // Read, recycle and restore each change one receiver's row: a read message leaves the
            // unread count, and a recycled one leaves the inbox until RecycleMessage puts it back.
            Assert.Equal(1, MessageDA.SetReadFlag(id, first));
            Assert.Equal(0, MessageDA.GetUnreadAmount(first));
            Assert.Single(MessageDA.GetReadedMessages(first).Rows);
            Assert.Equal(1, MessageDA.Move2RecycleBin(id, first));
            Assert.Single(MessageDA.GetRecycleMessages(first).Rows);
            Assert.Empty(MessageDA.GetInputBoxMessages(first).Rows);
            Assert.Equal(1, MessageDA.RecycleMessage(id, first));
            Assert.Single(MessageDA.GetInputBoxMessages(first).Rows);

            // Deleting for one receiver keeps the message for the other; once the last receiver
            // deletes it, no receiver rows remain.
            Assert.True(MessageBiz.DeleteMsg(id, first));
            Assert.Empty(MessageDA.GetInputBoxMessages(first).Rows);
            Assert.Equal("Hello", MessageDA.GetMessage(id, second)["Title"]);
            Assert.True(MessageBiz.DeleteMsg(id, second));
            Assert.Null(MessageDA.GetMessage(id, second));
            Assert.Empty(MessageDA.GetReceivers(id).Rows);
        }

        [Fact]
        public void GetNextMessage_WalksUnreadMessagesBothWays()
        {
            string user = Db.NewUser();
            long[] ids = new long[4];
            for (int i = 0; i < 4; i++)
            {
                // The user sends to themselves, and ids are read back by title because Send
                // returns no id.
                MessageBiz.Send(user, user, "m" + i, "");
                ids[i] = (long)MessageDA.GetUnreadMessages(user).Select("Title='m" + i + "'")[0]["MessageID"];
            }
            // true steps to the earlier-sent unread message and false to the later one; -1 means
            // no unread message in that direction.
            Assert.Equal(ids[2], MessageDA.GetNextMessage(ids[3], user, true));
            Assert.Equal(ids[1], MessageDA.GetNextMessage(ids[0], user, false));
            Assert.Equal(-1, MessageDA.GetNextMessage(ids[0], user, true));
            // Read messages are skipped, so once m0 is read nothing unread lies before m1.
            MessageDA.SetReadFlag(ids[0], user);
            Assert.Equal(-1, MessageDA.GetNextMessage(ids[1], user, true));
        }

        [Fact]
        public void Notice_PassesOverAnUnknownUser_AndDeleteRepeatKeepsEachNameOnce()
        {
            // Notice to an unknown user still returns true but writes no receiver row.
            Assert.True(MessageBiz.Notice("nobody@test.example", "t", "b"));
            Assert.Empty(Db.Query("select * from MsgReceiver where Receiver=@p0", "nobody@test.example").Rows);
            // DeleteRepeat splits on ';', ',' and spaces, keeps first occurrences in order and
            // ends each name with a space.
            Assert.Equal("a b c ", MessageBiz.DeleteRepeat("a;b, a c;b"));
        }

        [Fact]
        public void SendMail()
        {
            string to = Db.Unique("m") + "@test.example";
            // InsertMail queues one row whose MailTo ends every address with ';'.
            Assert.Equal(1, MailDA.InsertMail(new Collection<string> { to, "cc@test.example" }, "Queued", "body"));
            Assert.Single(Db.Query("select * from MailWaittingSend where MailTo=@p0", to + ";cc@test.example;").Rows);
            // The queued password mail has the address and password joined by a comma in its body.
            MailBiz.SendPasswordToMail(to, "4711");
            Assert.Contains(to + ",4711", (string)Db.Query("select Body from MailWaittingSend where MailTo=@p0", to).Rows[0]["Body"]);

            using (SmtpListener smtp = new SmtpListener())
            {
                // Points the shared SMTP settings at the listener for both sends.
                Config.Instance.Smtp.SmtpServer = "127.0.0.1";
                Config.Instance.Smtp.SmtpPort = smtp.Port;
                new Mail(new[] { to }, "Sent now", "body one").Send();
                // The background send is expected second, after the direct Send returns; each
                // TryTake waits up to 20 seconds.
                Mail.SendAtBackground(new[] { to }, "Sent later", "body two");
                string first, second;
                Assert.True(smtp.Messages.TryTake(out first, 20000));
                Assert.True(smtp.Messages.TryTake(out second, 20000));
                Assert.Contains("RCPT TO:<" + to + ">", first);
                Assert.Contains("Subject: Sent now", first);
                Assert.Contains("Subject: Sent later", second);
            }
        }

        /// <summary>A small SMTP server on loopback that keeps what each client sent.</summary>
        class SmtpListener : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which is read back after Start.
            /// </summary>
            readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// Holds one entry per client session with every line the client sent.
            /// </summary>
            public readonly BlockingCollection<string> Messages = new BlockingCollection<string>();
            public readonly int Port;

            public SmtpListener()
            {
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                // Accepting runs on a background thread so it cannot keep the test process alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            void Serve()
            {
                // Stopping the listener makes the blocking accept throw, and the catches below end
                // the thread quietly.
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            NetworkStream stream = client.GetStream();
                            StreamReader reader = new StreamReader(stream);
                            StreamWriter writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
                            StringBuilder received = new StringBuilder();
                            writer.WriteLine("220 ready");
                            string line;
                            // Replies 250 to each command. After DATA it reads lines until the
                            // lone '.' that ends the message, then replies 250 once.
                            while ((line = reader.ReadLine()) != null && !line.StartsWith("QUIT"))
                            {
                                received.AppendLine(line);
                                if (line.StartsWith("DATA"))
                                {
                                    writer.WriteLine("354 go on");
                                    while ((line = reader.ReadLine()) != ".")
                                        received.AppendLine(line);
                                }
                                writer.WriteLine("250 ok");
                            }
                            // QUIT or a closed connection ends the session, which is then queued
                            // whole.
                            writer.WriteLine("221 bye");
                            Messages.Add(received.ToString());
                        }
                    }
                }
                catch (SocketException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }

            public void Dispose()
            {
                listener.Stop();
            }
        }

        [Fact]
        public void News()
        {
            string older = Db.Unique("news"), newer = Db.Unique("news");
            Assert.Equal(1, NewsDA.InsertNews(older));
            // The pause gives the two news items distinct publish times, so the newer one sorts
            // first.
            Thread.Sleep(20);
            NewsDA.InsertNews(newer);
            DataTable top = NewsDA.GetTop5News();
            Assert.Equal(new object[] { newer, older }, new[] { top.Rows[0]["Body"], top.Rows[1]["Body"] });

            DateTime published = (DateTime)top.Rows[1]["PublishTime"];
            Assert.Equal(older, NewsDA.GetANews(published)["Body"]);
            // GetNews returns only news published after the given time, leaving out the item
            // published at it.
            Assert.Equal(new object[] { newer }, Db.Column(NewsDA.GetNews(published), "Body"));
        }
    }
}
