/*
 * Queries and updates the Workflow table, where each row links a CurrentStatus and PermissionName
 * to an ActionName, NextStatus and NextResolution. The GetActions overloads list the rows
 * available from a status, optionally narrowed by permission name. A WorkflowID taken from those
 * rows can then be passed to the scalar lookups to read that row's action name, next status or
 * next resolution. Every query goes through DA_Base, and only the first table of each returned
 * DataSet is used.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;
using Net.LorreNo.DataAccess;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// 工作流表对应的数据访问类
    /// </summary>
    public class WorkflowDA
    {
        /// <summary>
        /// 获取工作流信息
        /// </summary>
        public static DataTable GetWorkflows()
        {
            string sql = "select * from Workflow";
            return DA_Base.RunReturnDataset(sql).Tables[0];
        }

        /// <summary>
        /// 根据主键获取工作流信息
        /// </summary>
        /// <param name="workflowID">工作流id</param>
        public static DataRow GetWorkflow(int workflowID)
        {
            string sql = "select * from Workflow where WorkflowID =@WorkflowID ";
            SqlParameter[] sps = { new SqlParameter("@WorkflowID", workflowID) };
            // Unlike DeptDA.GetDept, an unknown workflowID is not turned into null: indexing
            // Rows[0] on an empty table throws.
            return DA_Base.RunReturnDataset(sql, sps).Tables[0].Rows[0];
        }

        /// <summary>
        /// 获取action的名称
        /// </summary>
        /// <param name="workflowID">工作流id</param>
        public static string GetActionName(int workflowID)
        {
            string sql = "select ActionName from Workflow where WorkflowID =@WorkflowID ";
            SqlParameter[] sps ={new SqlParameter("@WorkflowID",workflowID)};
            object objectValue = DA_Base.ExecuteScalar(sql,sps);
            // A NULL ActionName is turned into an empty string, so callers can compare it without
            // a null check.
            if(objectValue is DBNull)
            {
                return string.Empty;
            }
            else
            {
                // The as operator gives null instead of throwing when the scalar is null, such as
                // when no row matches, or is not a string.
                return objectValue as String;
            }
        }
        
        /// <summary>
        /// 更新workflow表
        /// </summary>
        public static int Update(int workflowId, string currentStatus, string action, string nextStatus)
        {
            // Only CurrentStatus, ActionName and NextStatus are written; PermissionName and
            // NextResolution keep their stored values.
            string sql = "UPDATE workflow SET CurrentStatus=@CurrentStatus,ActionName=@ActionName,NextStatus=@NextStatus WHERE workflowID=@workflowID";
            // SqlClient binds parameters by name, so their order here does not have to match the
            // order in the SQL text.
            SqlParameter[] sps ={
                                    new SqlParameter("@workflowID",workflowId),
                                    new SqlParameter("@CurrentStatus",currentStatus),
                                    new SqlParameter("@ActionName",action),
                                    new SqlParameter("@NextStatus",nextStatus)
                               };

            return DA_Base.ExecuteNonQuery(sql,sps);
        }

        /// <summary>
        /// 通过当前状态和操作权限得到可以进行的下一步操作
        /// </summary>
        public static DataTable GetActions(string currentStatus, string permissionName)
        {
            // Both filters must match, so a row whose PermissionName is NULL is never returned by
            // this overload.
            string sql = "select * from Workflow where CurrentStatus=@CurrentStatus "+
                " and PermissionName=@Permission";
            SqlParameter[] sps = { new SqlParameter("@CurrentStatus", currentStatus),
                                   new SqlParameter("@Permission",permissionName)};

            return DA_Base.RunReturnDataset(sql, sps).Tables[0];
            
        }

        /// <summary>
        /// 通过当前状态来获得下一步的操作
        /// </summary>
        public static DataTable GetActions(string currentStatus)
        {
            // This overload applies no permission filter, so it returns every row for the status,
            // whatever its PermissionName.
            string sql = "select * from Workflow where CurrentStatus=@CurrentStatus";
            SqlParameter[] sps = { new SqlParameter("@CurrentStatus", currentStatus) };

            return DA_Base.RunReturnDataset(sql, sps).Tables[0];


        }

        /// <summary>
        /// 得到下一个状态
        /// </summary>
        public static string GetNextStatus(int workflowID)
        {
            string sql = "select NextStatus from Workflow where workflowID=@workflowID";
            SqlParameter[] sps = { new SqlParameter("@workflowID", workflowID) };
            // The as cast makes a missing row or a NULL NextStatus come back as null rather than
            // throwing.
            return DA_Base.ExecuteScalar(sql, sps) as string;
            
        }
        /// <summary>
        /// 得到下一个合法的解决方案
        /// </summary>
        public static string GetNextResolution(int workflowID)
        {
            string sql = "select NextResolution from Workflow where workflowID=@workflowID";
            SqlParameter[] sps = { new SqlParameter("@workflowID", workflowID) };
            // Like GetNextStatus, a missing row or a NULL NextResolution gives null.
            return DA_Base.ExecuteScalar(sql, sps) as string;
        }
    }
}
