/*
 * Business rules for bug records. Each public method reads the current bug, duty or file data
 * through the data-access classes, applies a rule, writes the change, and usually adds a log entry
 * and sometimes a mail. Update methods fetch the stored bug first and build a text log of
 * old-to-new values, so the log always describes the state before the write; most of them write
 * only when something differs. Duty helpers read the same duty rows to produce display text, total
 * hours and a weighted progress figure. Other methods filter the workflow actions a user may take,
 * cascade deletes, mark duplicates and export a bug to an XML file.
 */
namespace Net.LorreNo.BusinessRules
{
    using System;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Net.LorreNo.Common;
    using Net.LorreNo.Common.Bean;
    using Net.LorreNo.DataAccess;

    /// <summary>
    /// Stateless: every method works only from its arguments and the stored data, so calls can be
    /// made in any order.
    /// </summary>
    public class BugBiz
    {
        /// <summary>
        /// 隐藏构造函数,让所有的方法都以静态方法访问
        /// </summary>
        private BugBiz()
        {
        }

        /// <summary>
        /// 新增BUG
        /// </summary>
        public static long AddBug(string summary, string issueType, string oS,
            string hardware, string reporter, string proNo, string version, string findInBuild,
            string component, string description, string severity, string useCase, bool sporadic,
            string detectedPhase, string detectedMethod)
        {
            // The bug row is inserted first, so the returned number exists before the mail step
            // refers to it.
            long bugNo = BugDA.AddBug(summary, issueType, oS, hardware, reporter,
                proNo, version, findInBuild, component, description, severity,
                useCase, sporadic, detectedPhase, detectedMethod);
            // The mail is built from the stored bug number, so it runs after the insert; the
            // number is then returned unchanged.
            MailBiz.AddBugMail(bugNo);
            return bugNo;
        }

        /// <summary>
        /// 更新BUG基本信息，并记录日志
        /// </summary>
        public static ErrorType UpdateAndLogBugBaseData
            (long bugNo, string summary, string issueType, string description, string severity,
            string version, string component, string os, string processer, string updateUser)
        {
            // Set by any differing field; when it stays false nothing is written and no log entry
            // is made.
            bool isChange = false;
            // The stored bug is read before any write so the log can show the old values.
            BugBean oldBug = BugDA.GetBugBean(bugNo);

            // Each changed field appends one line after the 'Update,' prefix; a new severity, for
            // example, adds 'Severity:old --> new' and a newline.
            StringBuilder logBuilder = new StringBuilder("Update,");

            // String inequality here is ordinal and case-sensitive, so a change in letter case
            // alone counts as a change.
            if (oldBug.Summary != summary)
            {
                logBuilder.AppendFormat("Summary:{0} --> {1}\n", oldBug.Summary, summary);
                isChange = true;
            }
            if (oldBug.IssueType != issueType)
            {
                logBuilder.AppendFormat("IssueType:{0} --> {1}\n", oldBug.IssueType, issueType);
                isChange = true;
            }
            // Only the old description is logged; the new text is in the bug itself after the
            // update.
            if (oldBug.Description != description)
            {
                logBuilder.AppendFormat("Old Description:{0}\n", oldBug.Description);
                isChange = true;
            }
            if (oldBug.Severity != severity)
            {
                logBuilder.AppendFormat("Severity:{0} --> {1}\n", oldBug.Severity, severity);
                isChange = true;
            }
            if (oldBug.Version != version)
            {
                logBuilder.AppendFormat("Version:{0} --> {1}\n", oldBug.Version, version);
                isChange = true;
            }
            if (oldBug.Component != component)
            {
                logBuilder.AppendFormat("Component:{0} --> {1}\n", oldBug.Component, component);
                isChange = true;
            }

            if (oldBug.OS != os)
            {
                logBuilder.AppendFormat("OS:{0} --> {1}\n", oldBug.OS, os);
                isChange = true;
            }
            // The processer argument is compared with, and stored into, the Hardware field.
            if (oldBug.Hardware != processer)
            {
                logBuilder.AppendFormat("Processer:{0} --> {1}\n", oldBug.Hardware, processer);
                isChange = true;
            }

            if (isChange)
            {
                // The log is written after the update whatever error code it returns, and that
                // code is passed back to the caller.
                ErrorType ret = BugDA.UpdateBugBaseData(bugNo, summary, issueType, description,
                    severity, version, component, os, processer, updateUser);

                BugLogDA.InsertLog(bugNo, "BaseInfo", logBuilder.ToString(), updateUser);
                return ret;
            }
            // No field differed, so the stored bug is left as it was.
            return ErrorType.None;
        }

        /// <summary>
        /// 更新BUG的优先级，并记录日志
        /// </summary>
        public static ErrorType UpdateAndLogPriority(
            long bugNo, string newPriority, string userName)
        {
            // Reads the current priority so the log and the mail can carry both the old and the
            // new value.
            BugBean bean = BugDA.GetBugBean(bugNo);
            if (bean.Priority != newPriority)
            {
                // Update, log and mail run in that order and only when the priority differs; the
                // log body reads like 'Update,P2-->P1'.
                ErrorType ret = BugDA.UpdateBugPriority(bugNo, newPriority);
                BugLogDA.InsertLog(bugNo, "Priority", string.Format("Update,{0}-->{1}",
                    bean.Priority, newPriority), userName);
                MailBiz.PriorityChange(bugNo, bean.Priority, newPriority);
                return ret;
            }
            return ErrorType.None;
        }

        /// <summary>
        /// 取得BUG责任字符串
        /// </summary>
        public static string GetDutyString(long bugNo)
        {
            // Every duty row of the bug is read once and sorted into four buckets by its
            // GroupName.
            DataTable dataTable = BugDutyDA.GetDuties(bugNo);
            StringBuilder processerString = new StringBuilder("处理人：");
            StringBuilder testerString = new StringBuilder("测试人：");
            StringBuilder validaterString = new StringBuilder("验证人：");
            StringBuilder otherString = new StringBuilder("其他：");

            foreach (DataRow dataRow in dataTable.Rows)
            {
                // The group match ignores case, so 'processer' and 'PROCESSER' both land here;
                // rows that match none of the three named groups go to the last bucket.
                if (string.Compare(dataRow["GroupName"].ToString(), "Processer", true) == 0)
                {
                    // Each entry reads user[hoursH]; user u1 with Workload 4 gives 'u1[4H];'. A
                    // DBNull Workload is appended as empty text, giving 'u1[H];'.
                    processerString.Append(dataRow["userName"]);
                    processerString.Append('[');
                    processerString.Append(dataRow["Workload"]);
                    processerString.Append("H");
                    processerString.Append("];");
                    continue;
                }
                if (string.Compare(dataRow["GroupName"].ToString(), "Tester", true) == 0)
                {
                    testerString.Append(dataRow["userName"].ToString());
                    testerString.Append('[');
                    testerString.Append(dataRow["Workload"]);
                    testerString.Append("H");
                    testerString.Append("];");
                    continue;
                }
                if (string.Compare(dataRow["GroupName"].ToString(), "Validater", true) == 0)
                {
                    validaterString.Append(dataRow["userName"]);
                    validaterString.Append('[');
                    validaterString.Append(dataRow["Workload"]);
                    validaterString.Append("H");
                    validaterString.Append("];");
                    continue;
                }
                otherString.Append(dataRow["userName"]);
                otherString.Append('[');
                otherString.Append(dataRow["Workload"]);
                otherString.Append("H");
                otherString.Append("];");
            }

            // The buckets are joined in fixed order, and empty ones still show their label, so a
            // bug with a single processer row yields that entry followed by the three bare labels.
            processerString
                .Append(testerString)
                .Append(validaterString)
                .Append(otherString);
            return processerString.ToString();
        }

        /// <summary>
        /// 取得BUG总共预估工作量
        /// </summary>
        public static int GetTotalWorkload(long bugNo)
        {
            // Sums Workload over all duty rows; rows with a null Workload add nothing, and a bug
            // with no duty rows gives 0.
            DataTable dataTable = BugDutyDA.GetDuties(bugNo);

            int totalWorkload = 0;

            foreach (DataRow dataRow in dataTable.Rows)
            {
                if (dataRow["Workload"] is DBNull)
                    continue;

                // The unboxing cast requires the column to hold an Int32.
                totalWorkload += (int)dataRow["Workload"];
            }
            return totalWorkload;
        }

        /// <summary>
        /// 取得bug完成百分比
        /// </summary>
        public static int GetTotalProgressRate(long bugNo)
        {
            // The result is a workload-weighted average percent: the sum of Workload ×
            // ProgressRate divided by the total Workload.
            DataTable dataTable = BugDutyDA.GetDuties(bugNo);
            int progressRate = 0;
            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Rows missing either value add nothing to the numerator, but a row with a
                // Workload and no ProgressRate still counts in the denominator through
                // GetTotalWorkload, so it counts as 0% done.
                if (dataRow["Workload"] is DBNull || dataRow["ProgressRate"] is DBNull)
                    continue;
                progressRate += (int)dataRow["Workload"] * (int)dataRow["ProgressRate"];
            }
            // Reads the duty rows a second time to get the denominator.
            int total = GetTotalWorkload(bugNo);
            // Guards the division when there are no rows or every workload is null.
            if (total == 0)
                return 0;
            // Integer division truncates: workloads 4 and 6 at 50% and 100% give (200 + 600) / 10
            // = 80; workloads 3 and 3 at 50% and 0% give 150 / 6 = 25.
            return progressRate / total;
        }

        /// <summary>
        /// 更新BUG状态、解决方案等信息，并记录日志
        /// </summary>
        public static ErrorType UpdateAndLogStatusResolution
            (long bugNo, string newStatus, string newSolution, string userName, string note)
        {
            // Unlike the other update methods, this one always writes and always logs, even when
            // the status is unchanged.
            BugBean oldBug = BugDA.GetBugBean(bugNo);
            StringBuilder log = new StringBuilder();

            // The status line is always logged; resolution text follows only when the resolution
            // is touched.
            log.AppendFormat("STATUS transitioned to {0},old is {1}.", newStatus, oldBug.Status);

            ErrorType ret;
            // newSolution carries a code: '0' keeps the stored resolution, '-1' clears it to null,
            // and any other value becomes the new resolution.
            if (newSolution == "0")
            {
                ret = BugDA.UpdateBugStatus(bugNo, newStatus);
            }
            else if(newSolution == "-1")
            {
                ret = BugDA.UpdateBugStatusSolution(bugNo, newStatus, null);
                log.AppendFormat("RESOLUTION transitioned to 'NULL', old is {0}.",
                    oldBug.Resolution);
            }
            else
            {
                ret = BugDA.UpdateBugStatusSolution(bugNo, newStatus, newSolution);
                log.AppendFormat("RESOLUTION transitioned to {0}, old is {1}.", newSolution,
                    oldBug.Resolution);
            }
            // An optional note is appended on its own line after the transition text.
            if (!string.IsNullOrEmpty(note))
            {
                log.AppendLine();
                log.Append(note);
            }

            BugLogDA.InsertLog(bugNo, "STATUS", log.ToString(), userName);
            return ret;
        }

        #region 分配工作或者团队开发

        /// <summary>
        /// Inserts the duty, then logs it; the returned value is the result of the log insert, not
        /// of the duty insert.
        /// </summary>
        public static int AddDuty(long bugNo,
                    string userName, int? workload, string groupName, int? progressRate,
            string updateUser)
        {
            BugDutyDA.AddDuty(bugNo, userName, workload,
                        groupName, progressRate);
            string logBody = "Add,User:{0},Group:{1},Workload:{2}PH,Progress:{3}%";
            // Null workload or progress format as empty text, giving 'Workload:PH,Progress:%';
            // with 8 and 0 the body reads 'Add,User:u1,Group:Tester,Workload:8PH,Progress:0%'.
            logBody = string.Format(logBody, userName, groupName, workload, progressRate);
            return BugLogDA.InsertLog(bugNo, "Duty", logBody, updateUser);
        }

        public static int UpdateDuty(int dutyId,
                    string userName, int? workload, string groupName, int? progressRate,
            string updateUser)
        {
            bool isChanged = false;
            // The stored duty row supplies the old values for the log and the bug number the log
            // is filed under.
            DataRow oldDutyRow = BugDutyDA.GetDuty(dutyId);
            StringBuilder builder = new StringBuilder("Update,");
            // User and group always appear in the log, as old-->new when changed or as the current
            // value otherwise; workload and progress appear only when changed.
            if (userName != oldDutyRow["UserName"] as string)
            {
                builder.AppendFormat(
                    "User:{0}-->{1} \n",
                    oldDutyRow["UserName"], userName);
                isChanged = true;
            }
            else
            {
                builder.AppendFormat(
                    "User:{0} \n",
                    oldDutyRow["UserName"]);
            }

            if (groupName != oldDutyRow["GroupName"] as string)
            {
                builder.AppendFormat(
                    "Group:{0}-->{1} \n",
                    oldDutyRow["GroupName"], groupName);
                isChanged = true;
            }
            else
            {
                builder.AppendFormat(
                    "Group:{0} \n",
                    oldDutyRow["GroupName"]);
            }

            // A DBNull column becomes null through 'as int?', so a stored null and a null argument
            // compare equal and are not logged.
            if (workload != oldDutyRow["Workload"] as int?)
            {
                builder.AppendFormat(
                    "Workload:{0}-->{1} \n",
                    oldDutyRow["Workload"], workload);
                isChanged = true;
            }

            if (progressRate != oldDutyRow["ProgressRate"] as int?)
            {
                builder.AppendFormat(
                    "Progress:{0}-->{1} \n",
                    oldDutyRow["ProgressRate"], progressRate);
                isChanged = true;
            }

            // The update runs whether or not any field differs; only the log depends on isChanged.
            int ret = BugDutyDA.UpdateDuty(
                dutyId, userName, workload, groupName, progressRate);

            if (isChanged)
            {
                // The unboxing cast needs the BugNo column to hold an Int64.
                BugLogDA.InsertLog(
                    (long)oldDutyRow["BugNo"], "Duty", builder.ToString(), updateUser);
            }
            return ret;
        }

        public static int DeletDuty(int dutyId, string delUser)
        {
            // The row is read before deletion so the log can name the user and group and find the
            // bug number after the row is gone.
            DataRow dutyRow = BugDutyDA.GetDuty(dutyId);
            string logBody = string.Format("Delete,User:{0},Group:{1}",
                dutyRow["UserName"], dutyRow["GroupName"]);
            BugDutyDA.DeleteDuty(dutyId);
            return BugLogDA.InsertLog((long)dutyRow["BugNo"], "Duty", logBody, delUser);
        }

        #endregion

        /// <summary>
        /// 通过bug当前的状态, 取得可以执行操作列表
        /// </summary>
        /// <returns> 返回workflow表的若干行 </returns>
        /// <remarks>
        /// 这里要取得状态转化图
        /// </remarks>
        public static DataTable GetActions(long bugNo, string userName)
        {

            // Actions come from the workflow rows for the bug's current status; the rest of the
            // method only removes rows and never adds them.
            BugBean bugBean = BugDA.GetBugBean(bugNo);
            DataTable dtWorkflow = WorkflowDA.GetActions(bugBean.Status);

            //如果是非指定模式, 项目成员可执行全部动作项, 其他人无动作项.
            if (!ProOptionsDA.IsOnlyDutyChangeStatus(bugBean.ProNo))
            {
                // Membership decides all or nothing; rows are cleared rather than returning null,
                // so callers always get a table with the workflow columns.
                if (ProMemberDA.IsMembers(bugBean.ProNo, userName))
                    return dtWorkflow;
                dtWorkflow.Rows.Clear();
                return dtWorkflow;
            }
            //系统管理员可以执行所有动作
            if (GroupDA.IsAdmin(userName))
                return dtWorkflow;
            // Project administrators, like system administrators, bypass the group filter.
            if (ProMemberDA.IsProAdmin(bugBean.ProNo, userName))
                return dtWorkflow;

            //指定模式下, 只有在指定组中的才能执行workflow指定的动作
            for (int i = dtWorkflow.Rows.Count - 1; i >= 0; i--)
            {
                // Rows are walked from the end so RemoveAt does not shift rows not yet visited; a
                // row stays only if the user holds a duty on this bug in that row's GroupName.
                DataRow dataRow = dtWorkflow.Rows[i];
                if (!BugDutyDA.IsInGroup(bugNo, userName, dataRow["GroupName"] as string))
                {
                    dtWorkflow.Rows.RemoveAt(i);
                }
            }
            return dtWorkflow;
        }
        /// <summary>
        /// 删除BUG
        /// </summary>
        public static bool DeleteBug(long bugNo, out string errMsg)
        {
            //删除BUG的附件
            if (!FileDA.DeleteBugFiles(bugNo, out errMsg))
                return false;

            // Reached only after the attachments were removed; if that step fails, false is
            // returned with its message and nothing else is deleted.
            BugLogDA.DeleteBugLog(bugNo);
            BugDutyDA.DeleteBugDuties(bugNo);
            BugNoteDA.DeleteBugNotes(bugNo);

            // The bug's own row goes last, after the logs, duties and notes that refer to its
            // number.
            BugDA.DeleteBugBase(bugNo);
            return true;
        }

        /// <summary>
        /// BUG对应的测试公司名字
        /// </summary>
        public static string GetCompanyName(long bugNo)
        {
            // Two lookups: bug to project number, then project number to company name.
            string proNo = BugDA.GetProNo(bugNo);
            return ProjectDA.GetCompanyNameByProNo(proNo);
        }

        /// <summary>
        /// 设置重复错误状态
        /// </summary>
        /// <param name="bugNo">当前BUGNO</param>
        /// <param name="dupleList">和该bug重复的BUG列表</param>
        public static bool SetDuple(long bugNo, string dupleList)
        {
            // The duplicate list is stored first, then the status follows from it: an empty or
            // null list reopens the bug and clears its resolution, and a non-empty one resolves it
            // as DUPLICATE. No log entry is written, and the result is always true.
            BugDA.UpdateDuple(bugNo, dupleList);
            if (String.IsNullOrEmpty(dupleList))
            {
                BugDA.UpdateBugStatusSolution(bugNo, "REOPENED", null);
            }
            else
            {
                BugDA.UpdateBugStatusSolution(bugNo, "RESOLVED", "DUPLICATE");
            }
            return true;
        }

        /// <summary>
        /// 创建XML文件
        /// </summary>
        public static string CreateXmlFile(long bugNo)
        {
            // All four reads happen before building starts, so the file reflects one pass over the
            // bug, its duties, files and logs.
            DataTable dtFiles = FileDA.GetFiles(bugNo);
            DataRow theBug = BugDA.GetBug(bugNo);
            DataTable dtDuties = BugDutyDA.GetDuties(bugNo);
            DataTable dtLog = BugLogDA.GetLogs(bugNo);

            XmlDocument document = new XmlDocument();
            // The declaration is appended first so it precedes the root element, which is attached
            // at the end once complete.
            XmlNode declarationNode = document.CreateXmlDeclaration("1.0", "UTF-8", "yes");
            document.AppendChild(declarationNode);

            XmlElement bugElement = document.CreateElement("Bug");
            bugElement.SetAttribute("BugNo", bugNo.ToString());
            bugElement.SetAttribute("ProNo", theBug["ProNo"] as string);
            bugElement.SetAttribute("Reporter", theBug["Reporter"] as string);
            // Non-string columns go through ToString, so a DBNull time becomes an empty value;
            // string columns use 'as string'.
            bugElement.SetAttribute("ReportTime", theBug["ReportTime"].ToString());

            XmlElement baseInfoElement = document.CreateElement("BaseInfo");
            bugElement.AppendChild(baseInfoElement);
            XmlElement nodeElement;

            nodeElement = document.CreateElement("Component");
            nodeElement.InnerText = theBug["Component"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Description");
            nodeElement.InnerText = theBug["Description"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Duple");
            nodeElement.InnerText = theBug["Duple"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("FinishTime");
            nodeElement.InnerText = theBug["FinishTime"].ToString();
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("IssueType");
            nodeElement.InnerText = theBug["IssueType"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("OS");
            nodeElement.InnerText = theBug["OS"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Priority");
            nodeElement.InnerText = theBug["Priority"] as string;
            baseInfoElement.AppendChild(nodeElement);

            // The Processer element carries the Hardware column, matching how
            // UpdateAndLogBugBaseData maps processer.
            nodeElement = document.CreateElement("Processer");
            nodeElement.InnerText = theBug["Hardware"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Resolution");
            nodeElement.InnerText = theBug["Resolution"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Severity");
            nodeElement.InnerText = theBug["Severity"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("StartTime");
            nodeElement.InnerText = theBug["StartTime"].ToString();
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Status");
            nodeElement.InnerText = theBug["Status"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Summary");
            nodeElement.InnerText = theBug["Summary"] as string;
            baseInfoElement.AppendChild(nodeElement);

            nodeElement = document.CreateElement("Version");
            nodeElement.InnerText = theBug["Version"] as string;
            baseInfoElement.AppendChild(nodeElement);

            XmlElement dutiesElement = document.CreateElement("Duties");
            bugElement.AppendChild(dutiesElement);

            foreach (DataRow row in dtDuties.Rows)
            {
                nodeElement = document.CreateElement("Duty");
                nodeElement.SetAttribute("Id", row["DutyID"].ToString());
                nodeElement.SetAttribute("User", row["UserName"] as string);
                nodeElement.SetAttribute("Group", row["GroupName"] as string);
                nodeElement.SetAttribute("Workload", row["Workload"].ToString());
                nodeElement.SetAttribute("ProgressRate", row["ProgressRate"].ToString());
                nodeElement.SetAttribute("PlanStart", row["PlanStart"].ToString());
                nodeElement.SetAttribute("PlanFinish", row["PlanFinish"].ToString());
                nodeElement.SetAttribute("StartTime", row["StartTime"].ToString());
                nodeElement.SetAttribute("FinishTime", row["FinishTime"].ToString());
                dutiesElement.AppendChild(nodeElement);
            }

            XmlElement filesElement = document.CreateElement("Files");
            bugElement.AppendChild(filesElement);
            foreach (DataRow row in dtFiles.Rows)
            {
                nodeElement = document.CreateElement("File");
                nodeElement.SetAttribute("Id", row["FileNo"].ToString());
                nodeElement.SetAttribute("Path", row["FileName"] as string);
                nodeElement.SetAttribute("Size", row["FileSize"].ToString());
                nodeElement.SetAttribute("CreateUser", row["CreateUser"] as string);
                nodeElement.SetAttribute("CreateTime", row["CreateTime"].ToString());
                // Each File element also gets a URL attribute built from its FileNo.
                nodeElement.SetAttribute("URL", string.Format(@"http://bugtracker.example/Comm/ShowAttachment.aspx?FileNo={0}", row["FileNo"]));
                nodeElement.SetAttribute("Description", row["Description"] as string);
                filesElement.AppendChild(nodeElement);
            }

            XmlElement logsElement = document.CreateElement("Logs");
            bugElement.AppendChild(logsElement);
            foreach (DataRow row in dtLog.Rows)
            {
                nodeElement = document.CreateElement("Log");
                nodeElement.SetAttribute("Id", row["BugLogID"].ToString());
                nodeElement.SetAttribute("User", row["LogUser"] as string);
                nodeElement.SetAttribute("Type", row["LogType"] as string);
                nodeElement.SetAttribute("LogTime", row["LogTime"].ToString());
                // The log body goes in the element text, and XmlDocument escapes markup characters
                // in it when saving.
                nodeElement.InnerText = row["LogBody"] as string;

                logsElement.AppendChild(nodeElement);
            }

            document.AppendChild(bugElement);

            // The template directory is created on demand so Save does not fail on a missing
            // folder.
            if (!Directory.Exists(Config.Instance.DirectoryOfTemplate))
            {
                Directory.CreateDirectory(Config.Instance.DirectoryOfTemplate);
            }
            // Saved as bug{n}.xml, joined to the directory with a backslash; only the bare file
            // name is returned, such as 'bug42.xml' for bug 42, so callers combine it with the
            // template directory themselves.
            document.Save(string.Format(@"{0}\bug{1}.xml", Config.Instance.DirectoryOfTemplate, bugNo));
            return string.Format("bug{0}.xml", bugNo);
        }

        public static void UpdatePlanTime(long bugno, DateTime? dtStart, DateTime? dtFinish, string user)
        {
            bool isChange = false;
            // Plan times are compared as nullable DateTime values, so setting or clearing a time
            // counts as a change.
            BugBean bean = BugDA.GetBugBean(bugno);
            StringBuilder logBuilder = new StringBuilder("Update,");

            if (bean.StartTime != dtStart)
            {
                logBuilder.AppendFormat("Start Time:{0}-->{1} \n", bean.StartTime, dtStart);
                isChange = true;
            }
            if (bean.FinishTime != dtFinish)
            {
                logBuilder.AppendFormat("Finish Time:{0}-->{1}\n", bean.FinishTime, dtFinish);
                isChange = true;
            }

            // Update, log and mail happen only when at least one time differs.
            if (isChange)
            {
                BugDA.UpdatePlanTime(bugno, dtStart, dtFinish);
                BugLogDA.InsertLog(bugno, "Plan Time", logBuilder.ToString(), user);
                MailBiz.PlanTimeChange(bugno, dtStart, dtFinish);
            }
        }
    }
}
