namespace Net.LorreNo.Common.DBMeta
{
    public class ProjectMeta
    {

        /// <summary>
        /// 表名
        /// </summary>
        public const string projectTabel = "projects";


        #region 定义数据库字段
        /// <summary>
        /// 项目ID字段
        /// </summary>
        public const string ProNoField = "ProNo";
        /// <summary>
        /// 项目名字段
        /// </summary>
        public const string ProNameField = "ProName";
        /// <summary>
        /// 起草的公司名
        /// </summary>
        public const string CompanyNameField = "CompanyName";
        /// <summary>
        /// 项目规模
        /// </summary>
        public const string ScopeField = "Scope";
        /// <summary>
        /// 项目类型
        /// </summary>
        public const string ProTypeField = "ProType";
        /// <summary>
        /// 项目状态
        /// </summary>
        public const string ProStatusField = "ProStatus";

        /// <summary>
        /// 计划开始时间
        /// </summary>
        public const string PlanStartField = "PlanStart";
        public const string PlanFinishField = "PlanFinish";
        public const string PlanCostField = "PlanCost";
        public const string PlanEffortField = "PlanEffort";

        /// <summary>
        /// 实际开始字段
        /// </summary>
        public const string FactStartField = "FactStart";
        public const string FactFinishField = "FactFinish";
        public const string FactCostField = "FactCost";
        public const string FactEffortField = "FactEffort";
        public const string NowScheduleField = "NowSchedule";
       

        /// <summary>
        /// 关于项目描述字段
        /// </summary>
        public const string DescriptionField = "Description";

        /// <summary>
        /// 起草人字段
        /// </summary>
        public const string UpdateUserField = "UpdateUser";
        /// <summary>
        /// 起草时间字段
        /// </summary>
        public const string UpdateTimeField = "UpdateTime";

        /// <summary>
        /// 父项目ID字段
        /// </summary>
        public const string ParentProNoField = "ParentProNo";
        #endregion

        /// <summary>
        /// 项目激活状态
        /// </summary>
        public const string StaActived = "ACTIVED";
        /// <summary>
        /// 项目关闭
        /// </summary>
        public const string StaClosed = "CLOSED";
    }
}
