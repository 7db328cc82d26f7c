/*
 * Reads and writes rows of the bugs table through the static helpers of DA_Base. Each query method
 * builds one SQL statement, attaches SqlParameter values by name, and passes both to
 * RunReturnDataset, ExecuteScalar or ExecuteNonQuery. Results come back as the first table of the
 * result set, a scalar cast to the expected type, or a row count, and GetBugBean builds on GetBug
 * to turn one row into a BugBean. Several lookups join BugDuty, workflow or Projects to pick bugs
 * by responsible user, workflow state or company. Update methods either map the affected-row count
 * to ErrorType.None or DB_Update0Record, or return the raw count. No state is kept between calls.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.Common;
using Net.LorreNo.Common.Bean;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class BugDA
    {
        /// <summary>
        /// Returns every column of the bugs whose Status equals the given value; when none match,
        /// an empty table comes back rather than null.
        /// </summary>
        public static DataTable GetBugsByStatus(string status)
        {
            string query = @"select * from Bugs where status = @status";
            SqlParameter[] p = 
            { 
                new SqlParameter("@status", status)
            };
            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }

        ///<summary>
        /// 获取所有bug数量
        /// </summary>
        public static int GetBugCount()
        {
            string query = @"select count(*) from Bugs";
            // count(*) comes back from SQL Server as an int, so the cast unboxes it directly; no
            // filter is applied, so every bug in the table is counted.
            return (int)DA_Base.ExecuteScalar(query);
        }

        public static int GetCompanyBugCount(string companyName)
        {
            // The join counts a bug once for each Projects row that shares its ProNo and has the
            // given CompanyName; count(b.bugNo) skips rows whose bugNo is NULL.
            string query = @"select count(b.bugNo) from bugs b,Projects p where b.ProNo=p.ProNo and p.CompanyName=@CompanyName";
            SqlParameter[] p =
            { 
                new SqlParameter("@CompanyName", companyName)
            };
            return (int)DA_Base.ExecuteScalar(query, p);

        }

        /// <summary>
        /// 根据项目号查询该项目未关闭Bug
        /// </summary>
        public static DataTable GetProNoClosedBugs(string proNo)
        {
            // Selects bugs of one project whose Status is anything but 'Closed'; a NULL Status
            // fails the != test and is left out too. With no ORDER BY, which rows fill the 2000
            // cap is left to the server.
            string query = @"select TOP 2000 * from Bugs where Status != 'Closed' and ProNo=@ProNo";
            SqlParameter[] p = 
            { 
                new SqlParameter("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }

        public static DataTable GetTop2000BugsByPro(string proNo)
        {
            // Has the same 2000-row cap as the query above but no status filter, so closed bugs
            // are included; GetAllBugsByPro is the uncapped form.
            string query = @"select TOP 2000 * from Bugs where ProNo=@ProNo";
            SqlParameter[] p = 
            { 
                new SqlParameter("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }


        /// <summary>
        /// 查询最近的N个bug
        /// </summary>
        public static DataTable GetTopBugs(int topNumber)
        {
            // The count is formatted into the SQL text instead of being bound as a parameter, and
            // because it is an int the inserted text is a number. For example, 20 gives "select
            // TOP 20 * from Bugs order by ReportTime desc", which returns the 20 most recently
            // reported bugs.
            string TOP = "TOP " + topNumber.ToString();
            string query = string.Format(@"select {0} * from Bugs
            order by ReportTime desc", TOP);
            return DA_Base.RunReturnDataset(query).Tables[0];
        }

        /// <summary>
        /// 返回项目中的所有Bug
        /// </summary>
        public static DataTable GetAllBugsByPro(string proNo)
        {
            // This is the uncapped form of GetTop2000BugsByPro; an unknown proNo yields an empty
            // table rather than null.
            string query = @"select * from Bugs where ProNo=@ProNo";
            SqlParameter[] p = 
            { 
                 new SqlParameter("@ProNo",proNo)         
            };
            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }


        /// <summary>
        /// 返回该用户处理的2000个BUG
        /// </summary>
        public static DataTable GetTop2000BugsByUser(string userName)
        {
            // A bug qualifies if any BugDuty row links it to userName. Because the IN subquery is
            // used instead of a join, each bug appears once even when the user holds several duty
            // rows on it. At most 2000 rows come back, in no fixed order.
            string query = @"select Top 2000 * from bugs where bugNo in (select bugNo from BugDuty where userName = @userName) ";

            SqlParameter[] p = 
            { 

                new SqlParameter("@userName", userName)

            };

            return DA_Base.RunReturnDataset(query, p).Tables[0];

        }


        /// <summary>
        /// 返回该用户未关闭的BUG
        /// </summary>
        public static DataTable GetNoClosedBugs(string userName)
        {
            // Works like GetTop2000BugsByUser, but without the cap and only for bugs whose status
            // is not 'closed'.
            string query = @"select * from bugs where status != 'closed' and bugNo in (select bugNo from BugDuty where userName = @UserName)";

            SqlParameter[] p = 
            { 

                new SqlParameter("@UserName", userName)

            };

            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }


        /// <summary>
        /// 返回该用户为当前处理状态的BUG
        /// </summary>
        public static DataTable GetCurrentBugs(string userName)
        {

            // A bug is current for the user when one of the user's BugDuty rows names a GroupName
            // whose workflow row has CurrentStatus equal to the bug's status. Example: the
            // workflow holds (G, 'Resolved') and the bug has a duty row for the user in group G.
            // The bug is returned while its status is 'Resolved', but not at 'New' unless the
            // workflow also holds (G, 'New'). Several duty or workflow rows can match one bug, so
            // distinct drops the repeated rows the join makes.
            string query = @"select distinct b.* from bugs b,BugDuty d,workflow w where status != 'closed' and b.bugNo =d.bugNo and d.userName =@UserName and w.GroupName=d.GroupName and w.CurrentStatus=b.status";

            SqlParameter[] p = 
            { 

                new SqlParameter("@UserName", userName)

            };

            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }


        /// <summary>
        /// 返回该用户为当前处理状态的BUG数量
        /// </summary>
        public static int GetCurrentBugAmount(string userName)
        {

            // Uses the same join and filters as GetCurrentBugs but counts distinct BugNo, so each
            // bug counts once however many duty or workflow rows match it.
            string query = @"select count(distinct b.BugNo) from bugs b,BugDuty d,workflow w where status != 'closed' and b.bugNo =d.bugNo and d.userName =@UserName and w.GroupName=d.GroupName and w.CurrentStatus=b.status";

            SqlParameter[] p = 
            { 

                new SqlParameter("@UserName", userName)

            };

            return (int)DA_Base.ExecuteScalar(query, p);

        }



        /// <summary>
        /// 返回该用户提交的BUG
        /// </summary>
        public static DataTable GetBugsBySubmit(string reporter)
        {
            // Matches on the Reporter column only; bugs linked to the user only through BugDuty
            // are not included.
            string query = @"select * from bugs where Reporter = @Reporter";

            SqlParameter[] p = 
            { 

                new SqlParameter("@Reporter", reporter)

            };

            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }




        /// <summary>
        /// 获取按项目及状况分组统计的结果
        /// </summary>
        public static DataTable GetBugsStatGroupByProject()
        {
            // Returns one row per ProNo and Status pair, with its count in the number column,
            // sorted by ProNo; the query does not fix the order of statuses within a project.
            string query = @"select ProNo,Status ,count(*)as number from bugs " +
            " group by ProNo,status order by ProNo";
            return DA_Base.RunReturnDataset(query).Tables[0];
        }



        /// <summary>
        /// 返回符合搜索条件的结果集
        /// </summary>
        public static DataTable GetBugsBySearch(string proNo,string keyword, string status, string resolution, string duty)
        {
            // ProNo is always required. Each of the other filters is appended only when its
            // argument is non-empty, so null and "" both mean no restriction on that column.
            string query = @"select * from Bugs where ProNo=@ProNo";
            if (!string.IsNullOrEmpty(status))
            {
                query += " and Status = @Status ";
            }
            if (!string.IsNullOrEmpty(resolution))
            {
                query += " and Resolution = @Resolution ";
            }
            if (!string.IsNullOrEmpty(keyword))
            {
                // Summary is matched with LIKE against the keyword wrapped in % on both sides, so
                // the keyword is found anywhere in the text; any % or _ inside the keyword still
                // act as wildcards.
                query += " and  Summary like @Keyword ";
            }
            if (!string.IsNullOrEmpty(duty))
            {
                query += " and BugNo in (select BugNo from BugDuty where UserName = @UserName) ";
            }
            // All five parameters are attached whether or not the built text refers to them. For
            // example, with status "New" and the other filters empty, the text is "select * from
            // Bugs where ProNo=@ProNo and Status = @Status ", and @Keyword, @UserName and
            // @Resolution go along unused. A null keyword gives '%' + null + '%', which is "%%".
            SqlParameter[] p = 
            { 
                new SqlParameter("@Keyword", '%' + keyword + '%'),
                new SqlParameter("@UserName", duty),
                new SqlParameter("@Status", status),
                new SqlParameter("@Resolution", resolution),
                new SqlParameter("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }

        /// <summary>
        /// 获得bug的摘要
        /// </summary>
        public static string GetSummary(long bugNo)
        {
            string query = @"select Summary from bugs where BugNo=@BugNo";
            SqlParameter[] p = { new SqlParameter("@BugNo", bugNo) };
            // The direct cast expects the scalar to be a string or null; GetProNo and GetDuple use
            // 'as' instead, which turns any non-string result into null.
            return (string)DA_Base.ExecuteScalar(query, p);
        }

        /// <summary>
        /// 获取未处理的BUG
        /// </summary>
        public static DataTable GetNewBugs(string userName)
        {
            // Returns only bugs whose status is 'New' and that have a BugDuty row for the user.
            string query = @"select * from bugs where status = 'New' and BugNo in (select BugNo from BugDuty where UserName = @UserName)";

            SqlParameter[] p = 
            { 
                new SqlParameter("@UserName",userName)
            };

            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }

        /// <summary>
        /// 根据BugNo获取Bug信息,并封装到BugBean中
        /// </summary>
        public static BugBean GetBugBean(long bugNo)
        {
            // Delegates the query to GetBug; a bugNo with no row yields null here rather than an
            // empty bean.
            DataRow row = GetBug(bugNo);
            if (row == null)
            {
                return null;
            }
            BugBean bean = new BugBean();
            bean.BugNo = bugNo;
            // String columns are read with 'as string', so a DBNull column becomes null on the
            // bean. Only the columns listed below are copied; FindInBuild, UseCase, DetectedPhase
            // and DetectedMethod, which AddBug writes, are not read into the bean.
            bean.Description = row["Description"] as string;
            bean.Duple = row["Duple"] as string;
            bean.IssueType = row["IssueType"] as string;
            bean.OS = row["OS"] as string;
            bean.Priority = row["Priority"] as string;
            bean.ProNo = row["ProNo"] as string;
            bean.Hardware = row["Hardware"] as string;
            bean.Summary = row["Summary"] as string;
            bean.Severity = row["Severity"] as string;
            bean.Status = row["Status"] as string;
            bean.Reporter = row["Reporter"] as string;
            bean.Resolution = row["Resolution"] as string;
            bean.Version = row["Version"] as string;
            bean.Component = row["Component"] as string;
            // Value-type columns cannot be read with 'as', so each is checked for DBNull first;
            // when the column is NULL, the property keeps the value it had on the new BugBean.
            if (!(row["Sporadic"] is System.DBNull))
            {
                bean.Sporadic = (bool)row["Sporadic"];
            }
            if (!(row["StartTime"] is System.DBNull))
            {
                bean.StartTime = (System.DateTime)row["StartTime"];
            }
            if (!(row["FinishTime"] is System.DBNull))
            {
                bean.FinishTime = (System.DateTime)row["FinishTime"];
            }
            if (!(row["ReportTime"] is System.DBNull))
            {
                bean.ReportTime = (System.DateTime)row["ReportTime"];
            }
            return bean;
        }

        /// <summary>
        /// 根据bugNo返回Bug的信息
        /// </summary>
        public static DataRow GetBug(long bugNo)
        {
            // Takes the first row of the first table when any row exists, and null otherwise;
            // GetBugBean relies on this null to signal an unknown bug.
            string query = @"select * from bugs where BugNo = @bugNo";
            SqlParameter[] p = 
            { 
                new SqlParameter("@bugNo",bugNo)
            };
            DataSet ds = DA_Base.RunReturnDataset(query, p);
            if (ds.Tables[0].Rows.Count > 0)
            {
                return ds.Tables[0].Rows[0];
            }
            return null;
        }

        /// <summary>
        /// 根据BUG号返回BUG的项目号
        /// </summary>
        public static string GetProNo(long bugNo)
        {
            string query = @"select ProNo from bugs where BugNo = @bugNo";
            SqlParameter[] p = 
            { 
                new SqlParameter("@BugNo",bugNo)
            };
            // 'as string' turns any non-string scalar, such as DBNull, into null, so callers get
            // null both for a missing ProNo value and for a result that is not text.
            return DA_Base.ExecuteScalar(query, p) as string;
        }

        /// <summary>
        /// 根据BugNo返回Bug副本ID
        /// </summary>
        public static string GetDuple(long bugNo)
        {
            string query = @"select duple from bugs where BugNo = @bugNo";
            SqlParameter[] p = 
            { 
                new SqlParameter("@BugNo",bugNo)
            };
            // Follows the same pattern as GetProNo, for the Duple column; UpdateDuple writes this
            // column and stores NULL for an empty value.
            return DA_Base.ExecuteScalar(query, p) as string;
        }

        /// <summary>
        /// 验证BugNo是否存在
        /// </summary>
        public static bool IsExist(long bugNo)
        {
            string query = @"select count(*) from bugs where BugNo = @bugNo";
            SqlParameter[] p = 
            { 
                new SqlParameter("@BugNo",bugNo)
            };
            // count(*) is never NULL, so the int cast always has a value; any count above zero
            // means the number exists.
            int count = (int)DA_Base.ExecuteScalar(query, p);
            if (count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断提交bug的人是否是查询的人
        /// </summary>
        public static bool IsReporter(long bugNo, string userName)
        {
            // Returns true only when the bug exists and its Reporter equals userName; a missing
            // bug and a different reporter both give false.
            string query = @"select count(*) from bugs where BugNo = @BugNo and Reporter=@Reporter";
            SqlParameter[] p = 
            { 
                new SqlParameter("@BugNo",bugNo),
                new SqlParameter("@Reporter",userName)
            };
            int count = (int)DA_Base.ExecuteScalar(query, p);
            if (count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加一个新的Bug并返回该BugNo
        /// </summary>
        public static long AddBug(string summary, string issueType, string oS,
          string hardware, string reporter, string ProNo, string version, string findInBuild, string component, string description, string severity,
          string useCase, bool sporadic, string detectedPhase, string detectedMethod)
        {
            // Status is not taken from the caller but comes from ProOptionsDA.GetBugInitStatus for
            // the project, and ReportTime is set by the server's GetDate(). Priority, Resolution
            // and Duple are not in the column list.
            string strInsert = "Insert into bugs (Summary,IssueType,Status,OS,Hardware,Reporter,ProNo,Version,FindInBuild,Component,Description,Severity,UseCase,Sporadic,DetectedPhase,DetectedMethod,ReportTime)";
            strInsert += " values (@Summary,@IssueType,@Status,@OS,@Hardware,@Reporter,@ProNo,@Version,@FindInBuild,@Component,@Description,@Severity,@UseCase,@Sporadic,@DetectedPhase,@DetectedMethod,GetDate())";
            // The trailing select @@identity returns the identity value just generated, so the
            // same call that inserts the row also yields the new BugNo.
            strInsert += " select @@identity";
            // Parameters are matched to placeholders by name, so their order here can differ from
            // the column list.
            SqlParameter[] sps = {
                                   new SqlParameter("@Severity",severity),//bug的严重程度
                                   new SqlParameter("@Summary",summary),//bug的摘要
                                   new SqlParameter("@Status",ProOptionsDA.GetBugInitStatus(ProNo)),//bug的状况
                                   new SqlParameter("@OS",oS),//操作系统
                                   new SqlParameter("@Reporter",reporter),//发送者
                                   new SqlParameter("@ProNo",ProNo),//产品
                                   new SqlParameter("@Version",version),//版本
                                   new SqlParameter("@Component",component),//组件
                                   new SqlParameter("@Description",description),//详细描述
                                   new SqlParameter("@Hardware",hardware),//硬件平台
                                   new SqlParameter("@IssueType",issueType),//问题类型
                                   new SqlParameter("@UseCase",useCase),//测试用例
                                   new SqlParameter("@Sporadic",sporadic), //是否属于的偶发性Bug
                                   new SqlParameter("@DetectedPhase",detectedPhase),//缺陷发现阶段
                                   new SqlParameter("@DetectedMethod",detectedMethod),//缺陷发现方式
                                   new SqlParameter("@FindInBuild",findInBuild) //发现bug的版本号
                               };
            // @@identity arrives from SQL Server as a numeric value, which unboxes as decimal;
            // Convert.ToInt64 then turns it into the long BugNo.
            decimal ret = (decimal)DA_Base.ExecuteScalar(strInsert, sps);
            return System.Convert.ToInt64(ret);
        }


        /// <summary>
        /// 根据BugNo从数据表bugs删除一个Bug
        /// </summary>
        public static long DeleteBugBase(long bugNo)
        {
            // Removes only the row in bugs and returns the count from ExecuteNonQuery widened to
            // long, which is 0 when no row matched.
            string strDelete = "delete bugs where BugNo=@BugNo";
            SqlParameter[] sps = { new SqlParameter("@BugNo",bugNo) };
            return DA_Base.ExecuteNonQuery(strDelete, sps);
        }


        /// <summary>
        /// 更新数据表bugs中Bug状态,处理码
        /// </summary>
        public static ErrorType UpdateBugStatusSolution(long bugNo, string newStatus, string newResolution)
        {
            string strUpdate = "update bugs set status=@status,Resolution=@Resolution ,StatusTime=GetDate() where bugNo=@bugNo";
            SqlParameter[] sps ={
                                  new SqlParameter ("@bugNo",bugNo),
                                  new SqlParameter("@status",newStatus),
                                  new SqlParameter ("@Resolution",newResolution)
                                };
            // None is returned only when at least one row changed, so a bugNo that does not exist
            // yields DB_Update0Record. StatusTime is stamped with the server clock.
            if (DA_Base.ExecuteNonQuery(strUpdate, sps) > 0)
            {
                return ErrorType.None;
            }
            return ErrorType.DB_Update0Record;
        }


        /// <summary>
        /// 更新数据表bugs中bug的基本数据
        /// </summary>
        public static ErrorType UpdateBugBaseData(long bugNo, string summary, string issueType, string description,
           string severity, string version, string component, string os, string hardware, string updateUser)
        {
            // Overwrites every listed column at once, so a caller changing one field must pass the
            // current values for the rest. UpdateTime is stamped by the server and UpdateUser
            // takes updateUser, while Status, Priority and Resolution are left alone.
            string strUpdate = "update bugs set Summary=@Summary,IssueType=@IssueType,Description=@Description,Severity=@Severity,Version=@Version, Component=@Component,OS=@OS,Hardware=@Hardware,UpdateUser=@UpdateUser,UpdateTime=GetDate() where BugNo=@BugNo";
            SqlParameter[] sps ={
                                  new SqlParameter ("@bugNo",bugNo),
                                  new SqlParameter("@Summary",summary),
                                  new SqlParameter ("@Description",description),
                                  new SqlParameter ("@Version",version),
                                  new SqlParameter ("@Component",component),
                                  new SqlParameter ("@OS",os),
                                  new SqlParameter ("@UpdateUser",updateUser),
                                  new SqlParameter ("@Severity",severity),
                                  new SqlParameter ("@Hardware",hardware),
                                  new SqlParameter ("@IssueType",issueType)
                                };
            // The parameter order differs from the SET list because names do the matching; the
            // count is mapped to an ErrorType in the same way as UpdateBugStatusSolution.
            int ret = DA_Base.ExecuteNonQuery(strUpdate, sps);
            if (ret > 0)
            {
                return ErrorType.None;
            }
            return ErrorType.DB_Update0Record;
        }


        /// <summary>
        /// 更新bug状态
        /// </summary>
        public static ErrorType UpdateBugStatus(long bugNo, string newStatus)
        {
            // Unlike UpdateBugStatusSolution, this changes status alone and touches neither
            // StatusTime nor Resolution.
            string strUpdate = "update bugs set status=@status where bugNo=@bugNo";
            SqlParameter[] sps ={
                                  new SqlParameter ("@bugNo",bugNo),
                                  new SqlParameter("@status",newStatus)
                                };
            if (DA_Base.ExecuteNonQuery(strUpdate, sps) > 0)
            {
                return ErrorType.None;
            }
            return ErrorType.DB_Update0Record;
        }

        /// <summary>
        /// 更新bug优先级
        /// </summary>
        public static ErrorType UpdateBugPriority(long bugNo, string newPriority)
        {
            // Uses the same ErrorType mapping: None when a row changed, and DB_Update0Record when
            // bugNo matched nothing.
            string strUpdate = "update bugs set Priority =@Priority where bugNo = @bugNo";
            SqlParameter[] sps ={
                                  new SqlParameter ("@bugNo",bugNo),
                                  new SqlParameter("@Priority",newPriority)
                                };
            int ret = DA_Base.ExecuteNonQuery(strUpdate, sps);
            if (ret > 0)
            {
                return ErrorType.None;
            }
            return ErrorType.DB_Update0Record;
        }

        /// <summary>
        /// 更新计划时间
        /// </summary>
        public static int UpdatePlanTime(long bugno, System.DateTime? startTime, System.DateTime? finishTime)
        {
            // Both plan times are set in one statement, whereas UpdatePlanStartTime and
            // UpdatePlanFinishTime each leave the other column unchanged. The method returns the
            // affected-row count rather than an ErrorType.
            string appendQuery = "update bugs set StartTime = @startTime,FinishTime = @finishTime where bugno =@bugno";
            SqlParameter[] p = 
            { 
                new SqlParameter ("@bugno",bugno),
                new SqlParameter ("@startTime",startTime),
                new SqlParameter ("@finishTime",finishTime)
            };
            return DA_Base.ExecuteNonQuery(appendQuery, p);
        }

        /// <summary>
        /// Sets StartTime alone, leaves FinishTime as it is, and returns the affected-row count.
        /// </summary>
        public static int UpdatePlanStartTime(long bugno, System.DateTime? startTime)
        {
            string appendQuery = "update bugs set StartTime = @startTime where bugno =@bugno";
            SqlParameter[] p = 
            { 
                new SqlParameter ("@bugno",bugno),
                new SqlParameter ("@startTime",startTime)
            };
            return DA_Base.ExecuteNonQuery(appendQuery, p);
        }

        /// <summary>
        /// Counterpart of UpdatePlanStartTime that sets FinishTime alone.
        /// </summary>
        public static int UpdatePlanFinishTime(long bugno, System.DateTime? finishTime)
        {
            string appendQuery = "update bugs set FinishTime = @FinishTime where bugno =@bugno";
            SqlParameter[] p = 
            { 
                new SqlParameter ("@bugno",bugno),
                new SqlParameter("@FinishTime",finishTime)
            };
            return DA_Base.ExecuteNonQuery(appendQuery, p);
        }

        /// <summary>
        /// 更新Bug副本ID
        /// </summary>
        public static int UpdateDuple(long bugNo, string duple)
        {
            // The second slot starts as null and is always filled by the branch below before the
            // array is passed to ExecuteNonQuery.
            string appendQuery = "update bugs set Duple = @Duple where bugNo =@bugNo";
            SqlParameter[] p = 
            {
                new SqlParameter ("@bugNo",bugNo),
                null
            };
            // null and "" both clear Duple by storing DBNull.Value, so this method writes either a
            // real value or NULL, never an empty string.
            if (string.IsNullOrEmpty(duple))
            {
                p[1] = new SqlParameter("@Duple", System.DBNull.Value);
            }
            else
            {
                p[1] = new SqlParameter("@Duple", duple);
            }
            return DA_Base.ExecuteNonQuery(appendQuery, p);
        }


        /// <summary>
        /// 按bug状态返回bug的统计值
        /// </summary>
        public static DataTable GetStatusSummary(string proNo)
        {
            // Returns one row per distinct status in the project, with its count in number;
            // statuses that no bug has do not appear.
            string appendQuery = "select status ,count(*) as number from bugs " +
              "where ProNo=@ProNo group by status";
            SqlParameter[] p = 
            { 
                new SqlParameter ("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(appendQuery, p).Tables[0];
        }

        /// <summary>
        /// 按bug处理结果返回bug的统计值
        /// </summary>
        public static DataTable GetResolutionSummary(string proNo)
        {
            // Has the same shape, grouped by Resolution; bugs with a NULL Resolution form one
            // group whose key is NULL.
            string appendQuery = "select Resolution ,count(*) as number from bugs " +
              "where ProNo=@ProNo group by Resolution";
            SqlParameter[] p = 
            { 
                new SqlParameter ("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(appendQuery, p).Tables[0];
        }

        /// <summary>
        /// 获得某bug的状况
        /// </summary>
        public static string GetStatus(long bugNo)
        {
            string query = @"select status from bugs where bugNo =@bugNo";
            SqlParameter[] sps ={
                                  new SqlParameter ("@bugNo",bugNo)
                                };
            // Uses the same direct cast as GetSummary, so the stored status string comes back
            // unchanged.
            return (string)DA_Base.ExecuteScalar(query, sps);
        }

        /// <summary>
        /// 返回按报告时间分组的缺陷分布情况
        /// </summary>
        public static DataTable GetBugDistributingByReportMonth(string proNo)
        {
            // The group key joins str(year,4) and str(month,2), and str right-aligns within its
            // width, so month 3 becomes " 3" and month 11 stays "11". Since a space sorts before
            // digits in common collations, ordering by YM as text keeps months in calendar order
            // within a year. BN holds the count, and bugs with NULL reporttime share one NULL key.
            string query = "select count(*) BN ,(str(year(reporttime),4)+str(month(reporttime),2)) YM " +
                " from bugs where proNo=@proNo group by (str(year(reporttime),4)+str(month(reporttime),2)) order by ym";
            SqlParameter[] p = { new SqlParameter("@proNo", proNo) };
            return DA_Base.RunReturnDataset(query, p).Tables[0];
        }
    }
}
