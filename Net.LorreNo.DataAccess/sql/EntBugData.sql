-- EntBugData: the tables that the data-access classes query, with the rows that no call creates.
-- Run once on a new database; every statement ends with ';'.

create table Users (
    UserName nvarchar(50) primary key,
    UserPass nvarchar(50),
    TrueName nvarchar(50),
    Gender nvarchar(10),
    Department nvarchar(50),
    Remark nvarchar(255),
    Company nvarchar(100),
    Duty nvarchar(50),
    OfficeTel nvarchar(50),
    OfficeAddress nvarchar(255),
    InstantMessager nvarchar(50),
    RegIP nvarchar(50),
    RegTime datetime,
    Status nvarchar(20),
    LastLogin datetime
);

create table Groups (
    GroupName nvarchar(50) primary key,
    GroupType nvarchar(20),
    GroupDescription nvarchar(255)
);

create table GeneralGroupMembers (
    UserName nvarchar(50),
    GroupName nvarchar(50)
);

create table Permission (
    PermissionName nvarchar(50) primary key,
    DisplayName nvarchar(50),
    Description nvarchar(255)
);

create table GroupPermission (
    GroupName nvarchar(50),
    PermissionName nvarchar(50)
);

create table Projects (
    ProNo nvarchar(50) primary key,
    ProName nvarchar(100),
    CompanyName nvarchar(100),
    Scope nvarchar(50),
    ProType nvarchar(50),
    ProStatus nvarchar(20),
    PlanStart datetime,
    PlanFinish datetime,
    PlanCost decimal(18,2),
    PlanEffort int,
    FactStart datetime,
    FactFinish datetime,
    FactCost decimal(18,2),
    FactEffort int,
    NowSchedule int,
    Description nvarchar(max),
    UpdateUser nvarchar(50),
    UpdateTime datetime,
    ParentProNo nvarchar(50)
);

create table ProMembers (
    ProMemberID int identity(1,1) primary key,
    ProNo nvarchar(50),
    UserName nvarchar(50),
    GroupName nvarchar(50)
);

create table ProOptions (
    ProNo nvarchar(50) primary key,
    AnybodyAddBug nvarchar(1),
    AnybodyCanSeeBug nvarchar(1),
    AllowReporterSeeBug nvarchar(1),
    AnybodyCanSeePro nvarchar(1),
    AddBugSendReporter nvarchar(1),
    AddBugSendMailBody nvarchar(max),
    AddBugSendTo nvarchar(500),
    AllowSelfJoinPro nvarchar(1),
    JoinProPassword nvarchar(50),
    BugRemindDays tinyint,
    BugInitStatus nvarchar(20),
    OnlyDutyChangeStatus nvarchar(1)
);

create table ProOs (
    ProNo nvarchar(50),
    OsName nvarchar(50)
);

create table ProProcesser (
    ProNo nvarchar(50),
    Processer nvarchar(50)
);

create table Version (
    VersionNo int identity(1,1) primary key,
    ProNo nvarchar(50),
    Version nvarchar(50),
    OrderIndex int
);

create table Component (
    ComponentNo int identity(1,1) primary key,
    ProNo nvarchar(50),
    ComponentName nvarchar(100),
    Processer nvarchar(50),
    Tester nvarchar(50),
    Validater nvarchar(50)
);

create table Bugs (
    BugNo bigint identity(1,1) primary key,
    Summary nvarchar(255),
    IssueType nvarchar(50),
    Status nvarchar(20),
    OS nvarchar(50),
    Hardware nvarchar(50),
    Reporter nvarchar(50),
    ProNo nvarchar(50),
    Version nvarchar(50),
    FindInBuild nvarchar(50),
    Component nvarchar(100),
    Description nvarchar(max),
    Severity nvarchar(20),
    Priority nvarchar(20),
    Resolution nvarchar(20),
    Duple nvarchar(255),
    UseCase nvarchar(max),
    Sporadic bit,
    DetectedPhase nvarchar(50),
    DetectedMethod nvarchar(50),
    ReportTime datetime,
    StartTime datetime,
    FinishTime datetime,
    StatusTime datetime,
    UpdateUser nvarchar(50),
    UpdateTime datetime
);

create table BugDuty (
    DutyID int identity(1,1) primary key,
    BugNo bigint,
    UserName nvarchar(50),
    GroupName nvarchar(50),
    Workload int,
    ProgressRate int,
    PlanStart datetime,
    PlanFinish datetime,
    StartTime datetime,
    FinishTime datetime
);

create table BugLog (
    BugLogID int identity(1,1) primary key,
    BugNo bigint,
    LogType nvarchar(50),
    LogBody nvarchar(max),
    LogUser nvarchar(50),
    LogTime datetime
);

create table BugNote (
    BugNoteID int identity(1,1) primary key,
    BugNo bigint,
    NoteBody nvarchar(max),
    UserName nvarchar(50),
    NoteTime datetime
);

create table FileUpload (
    FileNo bigint identity(1,1) primary key,
    FileName nvarchar(255),
    FileSize bigint,
    FileBody varbinary(max),
    Description nvarchar(255),
    FileType nvarchar(50),
    UploadUser nvarchar(50),
    UploadTime datetime
);

create table BugFile (
    FileNo bigint,
    BugNo bigint,
    CreateUser nvarchar(50),
    CreateTime datetime
);

create table Workflow (
    WorkflowID int identity(1,1) primary key,
    CurrentStatus nvarchar(20),
    ActionName nvarchar(50),
    GroupName nvarchar(50),
    PermissionName nvarchar(50),
    NextStatus nvarchar(20),
    NextResolution nvarchar(20)
);

create table Messages (
    MessageID bigint identity(1,1) primary key,
    Sender nvarchar(50),
    Title nvarchar(255),
    Body nvarchar(max),
    SendTime datetime
);

create table MsgReceiver (
    MessageID bigint,
    Receiver nvarchar(50),
    Readed bit,
    Recycle bit,
    Deleted bit,
    Mailed bit
);

create table MailWaittingSend (
    MailId int identity(1,1) primary key,
    MailFrom nvarchar(100),
    MailTo nvarchar(max),
    Cc nvarchar(max),
    Bcc nvarchar(max),
    Subject nvarchar(255),
    Body nvarchar(max),
    SendErrorCount int,
    CreateTime datetime
);

create table Log (
    LogID int identity(1,1) primary key,
    LogType nvarchar(20),
    LogBody nvarchar(max),
    LogTime datetime
);

create table News (
    NewsID int identity(1,1) primary key,
    PublishTime datetime,
    Body nvarchar(max)
);

create table depts (
    deptID int identity(1,1) primary key,
    deptName nvarchar(50),
    parentID int,
    description nvarchar(255)
);

create table parameters (
    ParamID int identity(1,1) primary key,
    ParamType nvarchar(50),
    ParamName nvarchar(50),
    ParamValue nvarchar(50)
);

create table CompanyPoint (
    CompanyName nvarchar(100) primary key,
    Point bigint
);

create table ComPointLog (
    LogID int identity(1,1) primary key,
    CompanyName nvarchar(100),
    Point bigint,
    Remark nvarchar(255),
    LogTime datetime
);

create table CustomSearch (
    SearchID int identity(1,1) primary key,
    Summary nvarchar(255),
    Condition nvarchar(max),
    UserName nvarchar(50),
    ProNo nvarchar(50)
);

create table Tasks (
    taskID int identity(1,1) primary key,
    taskNo int,
    proID int,
    TypeID int,
    taskName nvarchar(100),
    TaskDesc nvarchar(max),
    planStartTime datetime,
    planFinishTime datetime,
    actualStartTime datetime,
    actualFinishTime datetime,
    planEffort decimal(18,2),
    planCost decimal(18,2),
    taskStatus nvarchar(20),
    superiorTask int,
    updateUser nvarchar(50),
    regTime datetime,
    updateTime datetime
);

create table UserSetting (
    UserName nvarchar(50) primary key,
    FocusBug bigint
);

-- Permission.Permissions
insert into Permission (PermissionName, DisplayName) values
    ('AllPermissions', 'All permissions'),
    ('BugRead', 'Read bugs'),
    ('BugAdd', 'Add bugs'),
    ('BugWrite', 'Edit bugs'),
    ('WorkflowDefine', 'Define the workflow'),
    ('PermissionManage', 'Manage permissions'),
    ('UserManage', 'Manage users'),
    ('Action_All', 'Every workflow action'),
    ('Action_QA', 'Test and close'),
    ('Action_Process', 'Fix'),
    ('Action_Manage', 'Manage');

-- GroupMeta
insert into Groups (GroupName, GroupType, GroupDescription) values
    ('Admin', 'General', 'System administrators'),
    ('ProAdmin', 'Project', 'Project administrators'),
    ('Processer', 'Project', 'Fix bugs'),
    ('Tester', 'Project', 'Test fixes'),
    ('Validater', 'Project', 'Validate and close'),
    ('Others', 'Project', 'Other members');

-- The bug life cycle of BugMeta.BugStatus. NextResolution: '0' keeps, '-1' clears.
insert into Workflow (CurrentStatus, ActionName, GroupName, PermissionName, NextStatus, NextResolution) values
    ('UNCONFIRMED', 'Confirm', 'Tester', 'Action_QA', 'NEW', '0'),
    ('UNCONFIRMED', 'Invalid', 'Tester', 'Action_QA', 'RESOLVED', 'INVALID'),
    ('NEW', 'Accept', 'Processer', 'Action_Process', 'ASSIGNED', '0'),
    ('ASSIGNED', 'Fix', 'Processer', 'Action_Process', 'RESOLVED', 'FIXED'),
    ('ASSIGNED', 'Won''t fix', 'Processer', 'Action_Process', 'RESOLVED', 'WONTFIX'),
    ('RESOLVED', 'Verify', 'Tester', 'Action_QA', 'VERIFIED', '0'),
    ('RESOLVED', 'Reopen', 'Tester', 'Action_QA', 'REOPENED', '-1'),
    ('VERIFIED', 'Close', 'Validater', 'Action_Manage', 'CLOSED', '0'),
    ('REOPENED', 'Accept', 'Processer', 'Action_Process', 'ASSIGNED', '0'),
    ('CLOSED', 'Reopen', 'Validater', 'Action_Manage', 'REOPENED', '-1');

-- The OS list (its value is the number that BugDutyDA.GetParameterOS looks up) and the visitor counters.
insert into parameters (ParamType, ParamName, ParamValue) values
    ('OS', 'Windows', '1'),
    ('OS', 'Linux', '2'),
    ('OS', 'Mac OS', '3'),
    ('MaxVisitor', 'MaxVisitor', '0'),
    ('AllVisitors', 'AllVisitors', '0');
