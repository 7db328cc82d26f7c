/*
 * Static methods that read and write the Tasks table through DA_Base, binding every caller value
 * as a named SqlParameter. Queries hand back a whole DataSet, or one DataRow for a single id, and
 * writes return the affected row count from ExecuteNonQuery. UpdateTask and InsertTask share one
 * column mapping, with taskDesc filled from @description and updateTime from the server clock. The
 * class holds no state, so each call is independent and no call order is required.
 */
using System;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;
using System.Data;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// Project tasks; taskStatus values 'Init' and 'Closed' are relied on by the filter queries
    /// below.
    /// </summary>
    public class TaskDA
    {
        /// <summary>
        /// There is no ORDER BY, so rows come back in whatever order the server chooses.
        /// </summary>
        public static DataSet GetAllTask()
        {
            string sqlStr = "select * from Tasks";
            return DA_Base.RunReturnDataset(sqlStr);
        }

        public static DataSet GetTasksByPro(string proNo)
        {
            // The SQL filters on the proID column; the array names the parameter @ProNo, which
            // binds to @proNo in the text under SQL Server's case-insensitive default, as in
            // ProProcesserDA.
            string sqlStr = "select * from Tasks where proID =@proNo";
            SqlParameter[] para = new SqlParameter[]
            {
                new SqlParameter("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(sqlStr, para);
        }

        public static DataRow GetTaskByID(int taskID)
        {
            string sqlStr = "select * from Tasks where taskID = @taskID";
            SqlParameter[] parms = new SqlParameter[]
            {
                new SqlParameter("@taskID" , taskID)
            };
            // Throws when no task has this id, because Rows[0] does not exist.
            return DA_Base.RunReturnDataset(sqlStr, parms).Tables[0].Rows[0];
        }
        /// <summary>
        /// taskNo is a plain column value, and the row to update is selected only by the last
        /// argument, taskid.
        /// </summary>
        public static int UpdateTask(
            int taskNo,
            int proId,
            int typeId,
            string taskName,
            string taskDescription,
            DateTime planStartTime,
            DateTime planFinishTime,
            decimal planEffort,
            decimal planCost,
            string taskStatus,
            int superiorTask,
            string updateUser,
            int taskid)
        {
            // updateTime is set from the server clock, not from the caller.
            string sqlstr = "update Tasks set taskNo = @taskNo ,proID=@proID ,TypeID=@TypeID ,taskName=@taskName ,taskDesc=@description  ,planStartTime=@planStart ,planFinishTime=@planFinish ,planEffort=@planEffort ,planCost=@planCost ,taskStatus=@taskStatus  ,superiorTask=@superiorTask,updateUser=@updateUser,updateTime =GetDate() where taskID =@taskID ";
            // The array order differs from the SQL text, but each value binds by name. For
            // example, @planStart fills planStartTime and @planFinish fills planFinishTime
            // wherever they sit in the array.
            SqlParameter[] parms = new SqlParameter[]{
                new SqlParameter("@taskID" , taskid),
                new SqlParameter("@taskNo" , taskNo),
                new SqlParameter("@proID" , proId),
                new SqlParameter("@TypeID" , typeId),
                new SqlParameter("@taskName" , taskName),
                new SqlParameter("@description" , taskDescription),
                new SqlParameter("@planStart" , planStartTime),
                new SqlParameter("@planFinish" , planFinishTime),
                new SqlParameter("@planEffort" , planEffort),
                new SqlParameter("@planCost" , planCost),
                new SqlParameter("@taskStatus" , taskStatus),
                new SqlParameter("@superiorTask" , superiorTask),
                new SqlParameter("@updateUser" , updateUser)};

            // Returns 0 when no row has this taskid, which is how a caller can tell that the task
            // was missing.
            return DA_Base.ExecuteNonQuery(sqlstr, parms);
        }
        /// <summary>
        /// Uses the same column mapping as UpdateTask, but taskID is not supplied.
        /// </summary>
        public static int InsertTask(
            int taskNo,
            int proId,
            int typeId,
            string taskName,
            string taskDescription,
            DateTime planStartTime,
            DateTime planFinishTime,
            decimal planEffort,
            decimal planCost,
            string taskStatus,
            int superiorTask,
            string updateUser)
        {
            // No identity is returned here; the result is only the number of rows inserted.
            string sqlstr = "INSERT INTO tasks ( taskNo, proID,TypeID,taskName,taskDesc,planStartTime,planFinishTime,planEffort,planCost,taskStatus,superiorTask,updateUser,updateTime) VALUES ( @taskNo, @proID,@TypeID,@taskName,@description,@planStart,@planFinish,@planEffort,@planCost,@taskStatus,@superiorTask,@updateUser,GetDate())";

            // updateUser comes first here, but it still binds by name like the others.
            SqlParameter[] parms = new SqlParameter[]{
                new SqlParameter("@updateUser" ,  updateUser),
                new SqlParameter("@taskNo" , taskNo),
                new SqlParameter("@proID" , proId),
                new SqlParameter("@TypeID" , typeId),
                new SqlParameter("@taskName" , taskName),
                new SqlParameter("@description" , taskDescription),
                new SqlParameter("@planStart" , planStartTime),
                new SqlParameter("@planFinish" , planFinishTime),
                new SqlParameter("@planEffort" , planEffort),
                new SqlParameter("@planCost" , planCost),
                new SqlParameter("@taskStatus" , taskStatus),
                new SqlParameter("@superiorTask" , superiorTask)};

            return DA_Base.ExecuteNonQuery(sqlstr, parms);
        }

        /// <summary>
        /// Together with GetClosedTasks and GetNoStartingTasks, this splits tasks by status. A task
        /// that is neither Closed nor Init and has a future planStartTime appears in none of the
        /// three. A NULL taskStatus or planStartTime makes the comparison unknown, so such rows are
        /// dropped here too.
        /// </summary>
        public static DataSet GetRunningTasks()
        {
            // Keeps tasks that are neither Closed nor Init and whose planned start is now or
            // earlier, compared with the server time; tasks that start later are left out.
            string sqlstr = "select * from tasks where taskStatus != 'Closed' and taskStatus != 'Init' and planStartTime <= GetDate()";
            return DA_Base.RunReturnDataset(sqlstr);
        }

        public static DataSet GetClosedTasks()
        {
            // This is an exact string match. Whether case or trailing spaces matter depends on the
            // column's collation.
            string sqlstr = "select * from tasks where taskStatus = 'Closed' ";
            return DA_Base.RunReturnDataset(sqlstr);
        }

        public static DataSet GetNoStartingTasks()
        {
            // Init tasks are returned whatever their planStartTime, even when that time has
            // already passed.
            string sqlstr = "select * from tasks where taskStatus = 'Init' ";
            return DA_Base.RunReturnDataset(sqlstr);
        }
    }
}
