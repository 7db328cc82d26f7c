/*
 * Internal messaging. A message is stored once and linked to each receiver, and receivers are
 * given as one string split on semicolons, commas and spaces. Send checks every receiver before
 * writing anything, Notice sends from a fixed system sender, and DeleteMsg flags one receiver's
 * copy as deleted, removing the message once no copy remains. GetReceivers and DeleteRepeat
 * produce space-separated lists that the same separators can split again.
 */
namespace Net.LorreNo.BusinessRules
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Net.LorreNo.DataAccess;
    using System.Data;
    using System.Text;

    /// <summary>
    /// 短信消息处理类
    /// </summary>
    public class MessageBiz
    {
        /// <summary>
        /// Sender identity used by Notice.
        /// </summary>
        private const string lorreNoSender = "system@bugtracker.example";

        /// <summary>
        /// 发送消息, 并返回发送失败的收件人
        /// </summary>
        public static string Send(string sender, string receivers, string title, string body)
        {
            //拆分收件人字符串
            char[] charSeparators = new char[] { ';', ',', ' ' };
            string[] receiversArray = receivers.Split(charSeparators, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < receiversArray.Length; i++)
            {
                receiversArray[i] = receiversArray[i].Trim();
            }

            //首先验证所有收件人, 不存在的收件人直接返回出错信息
            foreach (string item in receiversArray)
            {
                // All names are checked before the insert, so an unknown receiver leaves no
                // message behind; the first unknown name is returned.
                if (!UserDA.Exist(item))
                {
                    return item;
                }
            }

            long msgid = MessageDA.Insert(sender, title, body);
            foreach (string item in receiversArray)
            {
                // A failed receiver link returns that name, and links made before it are not
                // removed here; null means every receiver was linked.
                if (MessageDA.InsertReceiver(item, msgid) <= 0)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 系统通知消息
        /// </summary>
        public static bool Notice(Collection<string> receivers, string title, string body)
        {
            bool ret = true;
            foreach (string receiver in receivers)
            {
                // The non-short-circuit &= means every receiver is tried even after a failure; an
                // empty collection returns true.
                ret &= Notice(receiver, title, body);
            }
            return ret;
        }

        /// <summary>
        /// 系统通知消息
        /// </summary>
        public static bool Notice(string receiver, string title, string body)
        {
            bool ret = true;
            // A receiver that does not exist is skipped, and the call still reports true.
            if (UserDA.Exist(receiver))
            {
                long msgid = MessageDA.Insert(lorreNoSender, title, body);
                if (msgid <= 0)
                {
                    ret = false;
                }
                else if (MessageDA.InsertReceiver(receiver, msgid) <= 0)
                {
                    ret = false;
                }
            }
            return ret;
        }

        public static bool DeleteMsg(long msgId, string userName)
        {
            int ret = MessageDA.SetDeletedFlag(msgId, userName);
            // After this user's flag is set, the message row is removed once no receiver copy is
            // left undeleted; the return value reflects only the flag update.
            if (MessageDA.GetNoDeleteCount(msgId) == 0)
            {
                MessageDA.TrueDelete(msgId);
            }
            if (ret > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 【保存成草稿的时候取出该消息的接收人】
        /// </summary>
        public static string GetReceivers(long msgId)
        {
            DataTable datatable = MessageDA.GetReceivers(msgId);
            //获取收件人列表
            StringBuilder builder = new StringBuilder();
            foreach (DataRow row in datatable.Rows)
            {
                // Each receiver is followed by a space, including the last one.
                builder.Append(row["Receiver"]);
                builder.Append(' ');
            }
            return builder.ToString();
        }

        /// <summary>
        /// 处理字符串中的的重复项
        /// </summary>
        public static string DeleteRepeat(string str)
        {
            // Keeps first occurrences in their original order with case-sensitive matching: 'a;b,a
            // b' gives 'a b ', with a trailing space.
            string[] receivers = str.Split(new char[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> noRepeatList = new List<string>();
            foreach (string r in receivers)
            {
                bool isRepeated = false;
                foreach (string n in noRepeatList)
                {
                    if (r == n)
                        isRepeated = true;
                }
                if (!isRepeated)
                    noRepeatList.Add(r);
            }

            //返回一个不重复的
            string ret = string.Empty;
            foreach (string r in noRepeatList)
            {
                ret += r;
                ret += ' ';
            }
            return ret;
        }
    }
}
