/*
 * Looks up a task row by id and returns its task name or its project id column as a string.
 */
namespace Net.LorreNo.BusinessRules
{
    using System.Data;
    using Net.LorreNo.DataAccess;

    public class TaskBiz
    {
        public static string GetTaskName(int taskId)
        {
            DataRow row = TaskDA.GetTaskByID(taskId);
            return row["taskName"].ToString();
        }

        public static string getProIdByTask(int taskId)
        {
            DataRow row = TaskDA.GetTaskByID(taskId);
            return row["proID"].ToString();
        }
    }
}
