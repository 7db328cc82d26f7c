/*
 * Builds notification mails for bug events and account actions, then hands them to
 * MessageBiz.Notice or queues them with MailDA.InsertMail. The bug-change methods share one
 * pattern: a subject with the bug number and its summary from BugDA, a body that ends in a
 * ShowBug.aspx link on the configured host, and recipients from GetMailTo, which reads the bug's
 * duty rows. AddBugMail instead mails the project's configured recipient list and may also thank a
 * reporter from outside the project. Each method reads its data at call time and keeps no state
 * between calls.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;
using Net.LorreNo.Common;
using Net.LorreNo.Common.Bean;
using Net.LorreNo.DataAccess;

namespace Net.LorreNo.BusinessRules
{ 
    public class MailBiz
    {
        /// <summary>
        /// 负责人发送变化时,进行消息发送
        /// </summary>
        public static bool DutyChange(long bugNo)
        {
            string subject = string.Format("负责人已改,[bug:[{0}] {1}", bugNo, BugDA.GetSummary(bugNo));
            StringBuilder body = new StringBuilder("Bug负责人已改变.\n ");
            body.AppendFormat("详情请看:  https://{1}/BMS/ShowBug.aspx?B={0}", bugNo, Config.Instance.WebHostName);

            // Recipients are the user names of the bug's duty holders; if the bug has none, an
            // empty collection is still passed to Notice.
            Collection<string> mailTos = GetMailTo(bugNo);

            return MessageBiz.Notice(mailTos, subject, body.ToString());
        }

        public static bool AddBugMail(long bugNo)
        {
            BugBean bean = BugDA.GetBugBean(bugNo);
            string subject = string.Format("有新BUG:[{0}] {1}", bugNo,bean.Summary);
            StringBuilder body = new StringBuilder("有新BUG.\n ");
            body.AppendFormat("BugNo: {0},{1}\n", bugNo, bean.Summary);
            body.AppendFormat("详情请见:  https://{1}/BMS/ShowBug.aspx?B={0}", bugNo, Config.Instance.WebHostName);

            // The project option holds a comma-separated recipient string; when it is null or
            // empty no list mail is sent, and result stays false unless the reporter notice below
            // runs.
            string mailTos = ProOptionsDA.GetAddBugSendTo(bean.ProNo);

            bool result = false;
            if (!string.IsNullOrEmpty(mailTos))
            {
                // Each entry is trimmed, so "u1, u2" becomes "u1" and "u2"; a trailing comma
                // leaves an empty entry in the list.
                result = MessageBiz.Notice(new Collection<string>(Array.ConvertAll(mailTos.Split(','), s => s.Trim())), subject, body.ToString());
            }

            //通知Reporter 自己
            if (!ProMemberDA.IsMembers(bean.ProNo, bean.Reporter))
            {
                // The reporter is thanked only when they are not a project member, the project
                // enables this option, and a non-empty template is stored.
                if (ProOptionsDA.IsSendToReporter(bean.ProNo))
                {
                    string reporterBody = ProOptionsDA.GetSendToReporterBody(bean.ProNo);
                    if (!string.IsNullOrEmpty(reporterBody))
                    {
                        subject = "感谢您提交的BUG！";
                        body = new StringBuilder();
                        // The stored template is a composite format string: {0} gets the reporter,
                        // {1} the bug number and {2} the project number; any placeholder index
                        // above 2 makes AppendFormat throw FormatException.
                        body.AppendFormat(reporterBody, bean.Reporter,bean.BugNo,bean.ProNo);

                        // This overwrites result, so when both mails go out the return value
                        // reflects only the reporter notice.
                        result = MessageBiz.Notice(bean.Reporter, subject, body.ToString());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Bug 优先级改变
        /// </summary>
        public static bool PriorityChange(long bugNo, string oldPriority, string newPriority)
        {
            string bugSummary = BugDA.GetSummary(bugNo);

            string subject = string.Format("优先级已改,[bug:{0}]{1}",bugNo,bugSummary);

            StringBuilder body = new StringBuilder();
            body.AppendFormat("BUG优先级[Priority] 从 {0} 改为 {1} .\n", oldPriority, newPriority);
            body.AppendFormat("详情请见:  https://{1}/BMS/ShowBug.aspx?B={0}", bugNo, Config.Instance.WebHostName);

            Collection<string> mailTos = GetMailTo(bugNo);

            return MessageBiz.Notice(mailTos, subject, body.ToString());
        }

        /// <summary>
        /// 计划时间已改,
        /// </summary>
        public static bool PlanTimeChange(long bugNo, DateTime? start, DateTime? finish)
        {
            string subject = string.Format("BUG 计划时间已改,[bug:{0}] {1}", bugNo, BugDA.GetSummary(bugNo));

            StringBuilder body = new StringBuilder();
            // A null start or finish formats as an empty string, so clearing both gives "Plan time
            // have changed to ~"; set dates use the current culture's format.
            body.AppendFormat("Plan time have changed to {0}~{1} \n", start,finish);
            body.Append(string.Format("详情请见:  https://{1}/BMS/ShowBug.aspx?B={0}", bugNo, Config.Instance.WebHostName));

            Collection<string> mailTos = GetMailTo(bugNo);

            return MessageBiz.Notice(mailTos, subject, body.ToString());
        }

        /// <summary>
        /// 状态已改,
        /// </summary>
        /// <param name="bugNo">no.</param>
        /// <param name="status">new Status</param>
        /// <param name="resolution">new Resolution</param>
        public static bool StatusChanged(long bugNo,string status,string resolution)
        {
            string subject = string.Format("状态已改,[BUG:{0}]{1}", bugNo, BugDA.GetSummary(bugNo));
            StringBuilder body = new StringBuilder();
            body.AppendFormat("状态[Status]已改为:{0},决议[Resolution] 已改为:{1}.\n", status, resolution);
            body.Append(string.Format("详情请见:  https://{1}/BMS/ShowBug.aspx?B={0}", bugNo, Config.Instance.WebHostName));

            Collection<string> mailTos = GetMailTo(bugNo);

            return MessageBiz.Notice(mailTos, subject, body.ToString());

        }

        /// <summary>
        /// 得到负责人(或负责组中的成员)
        /// </summary>
        private static Collection<string> GetMailTo(long bugNo)
        {
            Collection<string> mailTos = new Collection<string>();
            DataTable dt = BugDutyDA.GetDuties(bugNo);
            string userName;

            foreach (DataRow dr in dt.Rows)
            {
                // The as cast yields null for a DBNull userName, and that null is still added;
                // duplicates are kept as read, so a name that appears in two duty rows is added
                // twice.
                userName = dr["userName"] as string;

                mailTos.Add(userName);
            }
            return mailTos;
        }

        public static int SendPasswordToMail(string email, string password)
        {
            string subject = "您在 LorreNo.net 的帐号/密码";

            StringBuilder strMessageBody = new StringBuilder();
            strMessageBody.AppendFormat("感谢您使用 HTTP://{0} .\n", Config.Instance.WebHostName);
            strMessageBody.AppendFormat("你在 LorreNo 的帐号密码是：{0},{1}.\n ", email, password);
            strMessageBody.Append("请及时修改您的密码，并将此Mail 删除.Thanks！");
            // The credentials mail is only queued through MailDA.InsertMail, with the email as
            // recipient; unlike SendRegSucessfully it makes no Notice call, and it returns 0
            // whatever the insert does.
            MailDA.InsertMail(email, subject, strMessageBody.ToString());
            return 0;
        }

        /// <summary>
        /// 注册成功
        /// </summary>
        public static int SendRegSucessfully(string userName)
        {
            string subject = string.Format("欢迎加入 http://{0}", Config.Instance.WebHostName);

            StringBuilder strMessageBody = new StringBuilder();
            strMessageBody.AppendFormat("尊敬的 {0} ,恭喜您！\n ", userName);
            strMessageBody.AppendLine();
            strMessageBody.AppendFormat("    您已在 http://{0} 成功的注册了一个帐号! 现在您可以用LorreNo来管理您的Bug了.\n", Config.Instance.WebHostName);
            strMessageBody.AppendLine("希望能给您的工作带来方便! 谢谢！");
            strMessageBody.AppendFormat("立即访问  {0}\n", Config.Instance.WebHostName);
            strMessageBody.AppendLine("============================================");
            strMessageBody.AppendLine("      此致");
            strMessageBody.AppendFormat("      {0}", Config.Instance.WebHostName);
            // The welcome text is both queued under the user name and sent through Notice;
            // Notice's result is discarded, and the method always returns 0.
            MailDA.InsertMail(userName, subject, strMessageBody.ToString());

            MessageBiz.Notice(userName, subject, strMessageBody.ToString());
            return 0;
        }
    }
}
