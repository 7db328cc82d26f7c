/*
 * Holds project-level rules: listing a project's administrators, creating a project with default
 * membership and reference lists, deleting a project with all its dependent records, and deciding
 * who may file bugs. Each method calls the data-access classes directly, keyed by project number,
 * and keeps no state.
 */
using System;
using System.Data;
using System.Data.Common;
using Net.LorreNo.DataAccess;

namespace Net.LorreNo.BusinessRules
{
    public class ProjectBiz
    {
        public static string GetProAdmin(string proNo)
        {
            DataTable dt = ProMemberDA.GetProAdmin(proNo);
            string admins = string.Empty;
            string splitStr= string.Empty;
            // Names are joined with commas by adding the separator before every name except the
            // first, so rows u1 and u2 give "u1,u2", and no rows give an empty string.
            foreach (DataRow dr in dt.Rows)
            {
                admins += splitStr;
                admins += dr["UserName"] as string;
                splitStr = ",";
            }

            return admins;
        }

        public static bool DeletePro(string proNo,out string errMsg)
        {
            //删除有关BUG
            DataTable dt = BugDA.GetAllBugsByPro(proNo);
            foreach (DataRow dr in dt.Rows)
            {
                // Bugs are deleted one by one through BugBiz before anything else; on the first
                // failure the method returns false with BugBiz's errMsg, and every later step,
                // including removal of the project row, is left undone.
                if (!BugBiz.DeleteBug((long)dr["BugNo"], out errMsg))
                    return false;
            }

            //删除版本
            ProjectDA.DeleteAllVersions(proNo);
            //删除成员
            ProMemberDA.DeletetAllMembers(proNo);

            //删除模块
            ProjectDA.DeleteAllComponents(proNo);

            //删除proOptions
            ProOptionsDA.DelProOptions(proNo);
            //删除OS
            ProOsDA.DeletetProOs(proNo);
            //删除processer
            ProProcesserDA.DeletetProProcesser(proNo);


            //删除Project
            ProjectDA.DeleteProjectRecord(proNo);


            // errMsg is null only on success, which is reached after the project row itself has
            // been removed last.
            errMsg = null;
            return true;
        }
        /// <returns>成功的数目.</returns>
        public static int AddPro(string proNo, string proName, string companyName,string parentProNo,
                                    string description,string updateUser)
        {
            // The returned count comes only from the project insert; the member and list inserts
            // that follow do not affect it.
            int result = ProjectDA.InsertProject(proNo, proName, companyName, parentProNo, description,updateUser);
            // The creating user becomes the project's first ProAdmin, and the project is seeded
            // with fixed OS and processor choices.
            ProMemberDA.AddProMember(proNo, "ProAdmin", updateUser);
            ProOsDA.AddProOs(proNo, "APPLE");
            ProOsDA.AddProOs(proNo, "DOS");
            ProOsDA.AddProOs(proNo, "LINUX");
            ProOsDA.AddProOs(proNo, "UNIX");
            ProOsDA.AddProOs(proNo, "SARIOR");
            ProOsDA.AddProOs(proNo, "WINDOWS 2000");
            ProOsDA.AddProOs(proNo, "WINDOWS XP");
            ProOsDA.AddProOs(proNo, "WINDOWS 2003");
            ProOsDA.AddProOs(proNo, "WINDOWS NT");
            ProOsDA.AddProOs(proNo, "WINDOWS 98");
            ProProcesserDA.AddProProcesser(proNo, "Alpha64");
            ProProcesserDA.AddProProcesser(proNo, "IA64");
            ProProcesserDA.AddProProcesser(proNo, "UltraSPARC");
            ProProcesserDA.AddProProcesser(proNo, "x86");
            ProProcesserDA.AddProProcesser(proNo, "OTHERS");
            ProProcesserDA.AddProProcesser(proNo, "AMD64");
            ProProcesserDA.AddProProcesser(proNo, "PowerPC");

            return result;
        }

        public static bool HavePermissionOfAddBug(string proNo, string userName)
        {
            // Members may always add bugs, even to a closed project; for anyone else, a status
            // equal to CLOSED (compared case-insensitively) denies first, and only after that does
            // the project's allow-anybody flag decide.
            if (ProMemberDA.IsMembers(proNo, userName))
            {
                return true;
            }
            else if (String.Compare(ProjectDA.GetStatus(proNo), "CLOSED", true) == 0)
            {
                return false;
            }
            else if (ProjectDA.AllowAnybodyAddBug(proNo))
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
