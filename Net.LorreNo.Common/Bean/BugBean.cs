/*
 * Carries one bug's data as plain get/set properties whose names mirror the column constants in
 * BugMeta, such as BugNo, Summary and FindInBuild. No property validates or converts its value, so
 * status, priority and resolution are free strings and the three times may stay null.
 */
using System;

namespace Net.LorreNo.Common.Bean
{
    /// <summary>
    /// Bug的数据对象
    /// </summary>
    public class BugBean
    {
        /// <summary>
        /// 主键
        /// </summary>
        private long bugNo;
               
        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime? startTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime? finishTime;

        /// <summary>
        /// 报告时间
        /// </summary>
        private DateTime? reportTime;

        /// <summary>
        /// 是否偶发Bug
        /// </summary>
        private bool sporadic;

       
       
        #region 常规的字符串

        /// <summary>
        /// 摘要
        /// </summary>
        private string summary;

        /// <summary>
        /// 所属项目
        /// </summary>
        private string proNo;

        /// <summary>
        /// 报告者
        /// </summary>
        private string reporter;

        /// <summary>
        /// 描述
        /// </summary>
        private string description;

        /// <summary>
        /// 状态
        /// </summary>
        private string status;

        /// <summary>
        /// 软件问题分类
        /// </summary>
        private string issueType;

        /// <summary>
        /// 操作系统
        /// </summary>
        private string oS;

        /// <summary>
        /// 硬件
        /// </summary>
        private string hardware;

        /// <summary>
        /// 软件影响程度
        /// </summary>
        private string severity;

        /// <summary>
        /// 优先级
        /// </summary>
        private string priority;

        /// <summary>
        /// 解决办法
        /// </summary>
        private string resolution;

        /// <summary>
        /// 重复Bug
        /// </summary>
        private string duple;

        /// <summary>
        /// 软件版本
        /// </summary>
        private string version;
        

        /// <summary>
        /// 所属组件
        /// </summary>
        private string component;

       
        /// <summary>
        /// 重现步骤,存储在数据库中的NText
        /// </summary>
        private string useCase;

        /// <summary>
        /// 发现阶段
        /// </summary>
        private string detectedPhase;
        /// <summary>
        /// 发现方法
        /// </summary>
        private string detectedMethod;
        /// <summary>
        /// 发现问题的版本
        /// </summary>
        private string findInBuild;

        /// <summary>
        /// A long; a new BugBean holds 0 here until a key is assigned.
        /// </summary>
        public long BugNo
        {
            get { return bugNo; }
            set { bugNo = value; }
        }

        /// <summary>
        /// FindInBuild, DetectedMethod and DetectedPhase pair with the same-named column constants
        /// in BugMeta.
        /// </summary>
        public string FindInBuild
        {
            get { return findInBuild; }
            set { findInBuild = value; }
        }
        public string DetectedMethod
        {
            get { return detectedMethod; }
            set { detectedMethod = value; }
        }
        public string DetectedPhase
        {
            get { return detectedPhase; }
            set { detectedPhase = value; }
        }
        public string UseCase
        {
            get { return useCase; }
            set { useCase = value; }
        }
        /// <summary>
        /// A plain bool defaults to false, so a bug counts as not sporadic unless this is set.
        /// </summary>
        public bool Sporadic
        {
            get { return sporadic; }
            set { sporadic = value; }
        }
        public string Summary
        {
            get { return summary; }
            set { summary = value; }
        }
        /// <summary>
        /// Holds the project key as a string, in the column named by ProjectMeta.ProNoField.
        /// </summary>
        public string ProNo
        {
            get { return proNo; }
            set { proNo = value; }
        }
        /// <summary>
        /// Kept as a string; ReportTime holds the matching time.
        /// </summary>
        public string Reporter
        {
            get { return reporter; }
            set { reporter = value; }
        }
        /// <summary>
        /// Free text; nothing here limits it to the BugMeta.BugStatus values such as NEW or CLOSED.
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
        /// <summary>
        /// StartTime, FinishTime and ReportTime are nullable, so null stands for a time never
        /// recorded, which is distinct from DateTime.MinValue.
        /// </summary>
        public DateTime? StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }
        public DateTime? FinishTime
        {
            get { return finishTime; }
            set { finishTime = value; }
        }
        public string IssueType
        {
            get { return issueType; }
            set { issueType = value; }
        }
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Duple
        {
            get { return duple; }
            set { duple = value; }
        }
        /// <summary>
        /// A string, while ComponentMeta names both a ComponentNo and a ComponentName column; which
        /// of the two is kept here is up to the caller.
        /// </summary>
        public string Component
        {
            get { return component; }
            set { component = value; }
        }
        public string Version
        {
            get { return version; }
            set { version = value; }
        }
        public string OS
        {
            get { return oS; }
            set { oS = value; }
        }
        public string Hardware
        {
            get { return hardware; }
            set { hardware = value; }
        }
        /// <summary>
        /// Severity and Priority are separate free strings, and no ordering between values is
        /// enforced here.
        /// </summary>
        public string Severity
        {
            get { return severity; }
            set { severity = value; }
        }
        public DateTime? ReportTime
        {
            get { return reportTime; }
            set { reportTime = value; }
        }
        /// <summary>
        /// A string, while BugMeta.BugPriority is an enum starting at P1 = 0; nothing here converts
        /// between the two.
        /// </summary>
        public string Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        
        #endregion
        /// <summary>
        /// Declared after the region ends but behaves like the other string properties; a value
        /// such as BugMeta.BugSolution.FIXED is stored exactly as given.
        /// </summary>
        public string Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }
       
       
    }
}
