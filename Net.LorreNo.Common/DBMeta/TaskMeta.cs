/*
 * Table and column names for tasks. Several constants differ from their values. descriptionField
 * maps to TaskDesc. planStartField, actualStartField, actualFinishField and planFinishField map to
 * names ending in Time. TypeIDField alone starts with a capital letter.
 */
namespace Net.LorreNo.Common.DBMeta
{
    public class TaskMeta
    {         
        public const string taskTable="Tasks";        
        public const string taskIDField = "taskID";        
        public const string taskNoField = "taskNo";        
        public const string proIDField = "proID";            
        public const string TypeIDField = "TypeID";
        public const string taskNameField = "taskName";        
        public const string descriptionField = "TaskDesc";        
        public const string planStartField = "planStartTime";        
        public const string actualStartField = "actualStartTime";        
        public const string actualFinishField = "actualFinishTime";        
        public const string planFinishField = "planFinishTime";        
        public const string planEffortField = "planEffort";        
        public const string planCostField = "planCost";        
        public const string taskStatusField = "taskStatus";        
        public const string updateUserField = "updateUser";      
        /// <summary>
        /// superiorTask names a column that refers to another task.
        /// </summary>
        public const string superiorTaskField = "superiorTask";      
        public const string regTimeField = "regTime";        
        public const string updateTimeField = "updateTime";         
    }
}
