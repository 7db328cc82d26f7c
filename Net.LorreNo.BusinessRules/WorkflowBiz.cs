/*
 * Applies bug workflow transitions after a permission check: ActionIt calls
 * HaveWorkflowPermission, reads the target status and resolution for the workflow id, and hands
 * the update and its log entry to BugBiz. Permission depends on whether the bug's project limits
 * status changes to duty holders.
 */
using System.Data;
using Net.LorreNo.Common;
using Net.LorreNo.Common.Bean;
using Net.LorreNo.DataAccess;

namespace Net.LorreNo.BusinessRules
{
    /// <summary>
    /// 工作流
    /// </summary>
    public class WorkflowBiz
    {
        /// <summary>
        /// 根据工作流ID,知道下一工作流.进行操作.
        /// </summary>
        public static ErrorType ActionIt(long bugNo, int workflowId, string userName, string note)
        {
            // The check comes first, so a denied user causes no status read and no update.
            if (!HaveWorkflowPermission(bugNo, workflowId, userName))
            {
                return ErrorType.Permission_Forbid;
            }

            string nextStatus = WorkflowDA.GetNextStatus(workflowId);
            string nextResolution = WorkflowDA.GetNextResolution(workflowId);

            return BugBiz.UpdateAndLogStatusResolution(bugNo, nextStatus, nextResolution, userName, note);
        }
        /// <summary>
        /// 看是否有权限实施这项操作.
        /// </summary>
        public static bool HaveWorkflowPermission(long bugNo, int workflowId, string userName)
        {
            BugBean bug = BugDA.GetBugBean(bugNo);

            // When this option is on, site admins and project admins pass before the workflow row
            // is read, and anyone else must belong to the bug's duty group named by the workflow's
            // GroupName; when it is off, any project member passes.
            if (ProOptionsDA.IsOnlyDutyChangeStatus(bug.ProNo))
            {

                if (GroupDA.IsAdmin(userName))
                {
                    return true;
                }

                if (ProMemberDA.IsProAdmin(bug.ProNo, userName))
                {
                    return true;
                }
                DataRow workflow = WorkflowDA.GetWorkflow(workflowId);
                if (BugDutyDA.IsInGroup(bugNo, userName, workflow["GroupName"] as string))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (ProMemberDA.IsMembers(bug.ProNo, userName))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
