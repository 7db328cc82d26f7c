/*
 * Keeps a per-recipient mailbox over two tables: Messages holds one row per message, and
 * MsgReceiver holds one row per recipient with its own Readed, Recycle and Deleted flags. Every
 * query treats a NULL flag as false, so a recipient row freshly added by InsertReceiver counts as
 * unread, not recycled and not deleted. InsertReceiver needs the message id that Insert returns,
 * so a message is stored first and its recipients are added after. The flag setters touch only the
 * calling user's recipient row, while TrueDelete and DeleteMsgReceivers remove the rows of every
 * recipient. All SQL runs through DA_Base with named parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class MessageDA
    {
        #region 得到收件箱数据集
        public static DataTable GetUnreadMessages(string userName)
        {
            // Unread inbox: each recipient row is joined to its message and kept only when it is
            // not read, not recycled and not deleted, newest SendTime first; the returned rows
            // carry the columns of both tables.
            string sql = "SELECT * FROM MsgReceiver r,Messages m where (Readed is null or Readed='False') and (Recycle is null or Recycle='False') and (Deleted='False' or Deleted is null) and Receiver=@Receiver and r.MessageID=m.MessageID order by SendTime desc";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@Receiver", userName) };
            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }

        public static int GetUnreadAmount(string userName) {
            // Counts the same rows that GetUnreadMessages lists, but it reads only MsgReceiver
            // because no message column is needed for a count.
            string sql = "SELECT count(*) FROM MsgReceiver where (Readed is null or Readed='False') and (Recycle is null or Recycle='False') and (Deleted='False' or Deleted is null) and Receiver=@Receiver";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@Receiver", userName) };
            return (int)DA_Base.ExecuteScalar(sql, parameters);
        }

        public static DataTable GetReadedMessages(string userName)
        {
            // Readed must equal 'True' exactly, so a row whose Readed is NULL never shows here;
            // Deleted is not tested in this list.
            string sql = "SELECT * FROM MsgReceiver r,Messages m where Readed='True' and (Recycle='False' or Recycle is null) and Receiver=@Receiver and r.MessageID=m.MessageID order by SendTime desc";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@Receiver", userName) };

            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }

        public static DataTable GetRecycleMessages(string userName)
        {
            // Recycle bin: rows flagged Recycle and not Deleted, read or unread alike.
            string sql = "SELECT * FROM MsgReceiver r,Messages m where Recycle='True' and (Deleted='False' or Deleted is null) and Receiver=@Receiver and r.MessageID=m.MessageID order by SendTime desc";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@Receiver", userName) };

            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }
        public static DataTable GetInputBoxMessages(string userName)
        {
            // Whole inbox: every row that is neither recycled nor deleted, whatever its Readed
            // flag.
            string sql = "SELECT * FROM MsgReceiver r,Messages m where (Recycle='False' or Recycle is null) and (Deleted='False' or Deleted is null) and Receiver=@Receiver and r.MessageID=m.MessageID order by SendTime desc";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@Receiver", userName) };

            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }
        #endregion

        #region 得到一条消息
        public static DataRow GetMessage(long id, string userName)
        {
            // The Receiver filter means a user gets no row for a message sent only to others.
            string sql = "SELECT * FROM MsgReceiver r,Messages m where r.MessageID=@ID and r.MessageID=M.MessageID and Receiver=@Receiver";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id), new SqlParameter("@Receiver", userName) };
            DataSet ds = DA_Base.RunReturnDataset(sql, parameters);
            // No match, whether from a wrong id or a user who is not a recipient, yields null, so
            // callers must check before use.
            if (ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];

            return null;
        }
        #endregion

        public static DataTable GetReceivers(long msgId)
        {
            // Returns every recipient row of the message, whatever its flags.
            string sql = "SELECT * FROM MsgReceiver where MessageID=@ID";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", msgId) };
            return DA_Base.RunReturnDataset(sql, parameters).Tables[0];
        }

        public static long Insert(string sender, string title, string body)
        {
            string sql = "INSERT INTO Messages (Sender,Title,Body,SendTime) VALUES (@Sender,@Title,@Body,GetDate())";
            // The appended select returns the new identity value in the same batch; @@identity
            // comes back as numeric, so it is unboxed as decimal and then converted to long.
            sql += " select @@identity";
            SqlParameter[] parameters = new SqlParameter[]{
                    new SqlParameter("@Body",body),
                    new SqlParameter("@Sender",sender),
                    new SqlParameter("@Title",title)
            };

            decimal id = (decimal)DA_Base.ExecuteScalar(sql, parameters);

            return Convert.ToInt64(id);
        }

        public static int InsertReceiver(string receiver, long messageId)
        {
            // The flags are left NULL, which every list query reads as false, so the new row shows
            // as unread in the recipient's inbox.
            string sql = "INSERT INTO MsgReceiver (Receiver,MessageId) VALUES (@Receiver,@MessageId)";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@Receiver", receiver), new SqlParameter("@MessageId", messageId) };
            return DA_Base.ExecuteNonQuery(sql, parameters);
        }
        /// <summary>
        /// 设置收件人看此消息的标志
        /// </summary>
        public static int SetReadFlag(long id, string userName)
        {
            // Returns the count of rows changed, which is 0 when the user is not a recipient of
            // that message.
            string sql = "update msgReceiver set Readed=1 where MessageID=@ID and Receiver=@Receiver";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id), new SqlParameter("@Receiver", userName) };
            return DA_Base.ExecuteNonQuery(sql, parameters);
        }

        public static int SetDeletedFlag(long id, string userName)
        {
            // Soft delete for this recipient only: the Messages row and the other recipients' rows
            // stay, and GetNoDeleteCount counts the rows still without this flag.
            string sql = "update MsgReceiver set Deleted=1 where MessageID=@ID and Receiver=@Receiver";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id), new SqlParameter("@Receiver", userName) };
            return DA_Base.ExecuteNonQuery(sql, parameters);
        }
        /// <summary>
        /// 将消息从数据库中删除
        /// </summary>
        public static int TrueDelete(long id)
        {
            // Recipient rows go first, then the message; only the count from the Messages delete
            // is returned (1 or 0), and the recipient count is dropped.
            string sql = "delete MsgReceiver where MessageID=@ID";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id) };
            DA_Base.ExecuteNonQuery(sql, parameters);

            sql = "delete Messages where MessageID=@ID";
            parameters = new SqlParameter[] { new SqlParameter("@ID", id) };

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }

        public static int GetNoDeleteCount(long id)
        {
            // Counts recipients whose Deleted is NULL or false; 0 means every recipient row is
            // flagged or none remain.
            string sql = "select count(*) from MsgReceiver where MessageID=@ID and (Deleted='False' or Deleted is null)";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id) };
            return (int)DA_Base.ExecuteScalar(sql, parameters);
        }

        public static int DeleteMsgReceivers(long id)
        {
            // Removes every recipient row of the message but leaves the Messages row in place.
            string sql = "delete MsgReceiver where MessageID=@ID";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id) };

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }

        public static int Move2RecycleBin(long id, string userName)
        {
            // Only Recycle changes, so the row leaves the inbox lists and appears in
            // GetRecycleMessages with its Readed flag kept.
            string sql = "update MsgReceiver set Recycle=1 where MessageID=@ID and Receiver=@UserName";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id), new SqlParameter("@UserName", userName) };

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }

        public static int RecycleMessage(long id, string userName)
        {
            // Restores from the bin: with Recycle false the row meets the inbox filters again,
            // unless Deleted is set.
            string sql = "update MsgReceiver set Recycle='False' where MessageID=@ID and Receiver=@UserName";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", id), new SqlParameter("@UserName", userName) };

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }

        public static long GetNextMessage(long old, string userName, bool forward)
        {
            // Candidates are this user's unread, non-recycled rows, ordered by MessageID rather
            // than by SendTime; Deleted is not tested here.
            string sql = "select top 1 MessageID from  MsgReceiver where (Recycle='False' or Recycle is null) and (Readed is null or Readed='False') and Receiver=@UserName";
            // Forward looks at lower ids and sorts them descending, so top 1 is the nearest
            // smaller id: with old=10 and unread ids 3, 7 and 12, forward gives 7 and backward
            // gives 12.
            if (forward)
                sql += " and MessageID<@ID";
            else
                sql += " and MessageID>@ID";
            if (forward)
                sql += " order by MessageID desc";
            else
                sql += " order by MessageID";

            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ID", old), new SqlParameter("@UserName", userName) };

            object newId = DA_Base.ExecuteScalar(sql, parameters);
            // A null scalar is turned into -1, the value meaning there is no next message.
            if (newId == null)
                return -1;

            return (long)newId;
        }
    }
}
