/*
 * Handles data access for projects and the tables keyed by a project number: the Projects row
 * itself, its ProOptions flags, its version list and its component list, plus lookups by member
 * and by company. Every method builds a SQL string with SqlParameter values and passes it to
 * DA_Base, which runs it and returns a DataSet, a scalar or an int. Reads hand back a DataTable,
 * DataRow, DataSet, bool, count or string, and writes return the DA_Base.ExecuteNonQuery result
 * unchanged. No state is kept between calls, and no method here calls another, so clearing a
 * project together with its versions and components takes separate calls.
 */
using System;
using System.Data;
using Net.LorreNo.DataBase;
using System.Data.SqlClient;


namespace Net.LorreNo.DataAccess
{
	public class ProjectDA
	{
		#region Project操作

        /// <summary>
        /// 获取项目数量
        /// </summary>
        public static int GetProjectCount()
        {
            string sql = "select count(*) from projects";
            // count(*) comes back from SQL Server as an int, so the boxed scalar unboxes with a
            // direct (int) cast; the same holds for the other count queries in this class.
            return (int)DA_Base.ExecuteScalar(sql);
        }

        /// <summary>
        /// 允许任何人提交软件缺陷
        /// </summary>
        public static bool AllowAnybodyAddBug(string proNo)
        {
            // Reads one flag from the project's ProOptions row. DBNull gives false, and so does a
            // null scalar, because (string)null is null and string.Equals then returns false. Only
            // 'Y' or 'y' gives true; any other text, such as 'N', gives false.
            string sql = "select AnybodyAddBug from ProOptions where ProNo=@ProNo";
            SqlParameter[] prams = {
                                      new SqlParameter("@ProNo",proNo)
                              };
            object obj = DA_Base.ExecuteScalar(sql, prams);
            if (obj is DBNull)
            {
                return false;
            }

            // InvariantCultureIgnoreCase lets 'y' count as well as 'Y', and the result is the same
            // under every thread culture.
            if (string.Equals((string)obj, "Y", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 允许任何游客查看缺陷
        /// </summary>
        public static bool AllowAnybodySeeBug(string proNo)
        {
            // Makes the same decision as AllowAnybodyAddBug, applied to the AnybodyCanSeeBug
            // column: only a case-insensitive 'Y' yields true, and DBNull or null yields false.
            string sql = "select AnybodyCanSeeBug from ProOptions where ProNo=@ProNo";
            SqlParameter[] prams = {
                                      new SqlParameter("@ProNo",proNo)
                              };
            object obj = DA_Base.ExecuteScalar(sql, prams);
            if (obj is DBNull)
            {
                return false;
            }

            if (string.Equals((string)obj, "Y", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 允许提交者查看提交的缺陷
        /// </summary>
        public static bool AllowReporterSeeBug(string proNo)
        {
            // Makes the same decision as AllowAnybodyAddBug, applied to the AllowReporterSeeBug
            // column: only a case-insensitive 'Y' yields true, and DBNull or null yields false.
            string sql = "select AllowReporterSeeBug from ProOptions where ProNo=@ProNo";
            SqlParameter[] prams = {
                                      new SqlParameter("@ProNo",proNo)
                              };
            object obj = DA_Base.ExecuteScalar(sql, prams);

            if (obj is DBNull)
            {
                return false;
            }

            if (string.Equals((string)obj, "Y", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 允许任何人查看项目信息
        /// </summary>
        public static bool AllowAnybodySeePro(string proNo)
        {
            // Makes the same decision as AllowAnybodyAddBug, applied to the AnybodyCanSeePro
            // column: only a case-insensitive 'Y' yields true, and DBNull or null yields false.
            string sql = "select AnybodyCanSeePro from ProOptions where ProNo=@ProNo";
            SqlParameter[] prams = {
                                      new SqlParameter("@ProNo",proNo)
                              };
            object obj = DA_Base.ExecuteScalar(sql, prams);

            if (obj is DBNull)
            {
                return false;
            }

            if (string.Equals((string)obj, "Y", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// 获取当前的所有项目
        /// </summary>
        public static DataSet GetAllProjects()
        {
            const string sql = "select * from projects";
                
            // Returns the whole DataSet, unlike the per-company and per-member lookups below,
            // which return only Tables[0].
            return  DA_Base.RunReturnDataset(sql);
        }

        /// <summary>
        /// 根据项目编号,获取项目信息
        /// </summary>
        /// <param name="proNo">项目编号</param>
        public static DataRow GetProByNo(string proNo)
        {
            string sql = "select * from  Projects " +
                " where proNo = @proNo";
            SqlParameter[] prams ={
                new SqlParameter("@proNo",proNo)
            };


            DataSet ds = DA_Base.RunReturnDataset(sql,prams);

            // An unknown project number yields an empty first table, and the method then returns
            // null instead of a row, so a null result means no such project.
            if (ds.Tables[0].Rows.Count == 0)
                return null;
            return ds.Tables[0].Rows[0];
		}

        /// <summary>
        /// 验证是否能自行加入这个项目
        /// </summary>
        public static bool ValifyJoinPro(string proNo,string joinProPassword)
        {
            // Counts ProOptions rows where AllowSelfJoinPro is 'Y' and both the project number and
            // the join password match. Any condition failing, such as an unknown project,
            // self-joining switched off or a wrong password, gives 0 and so false.
            string sql = "select count(*) from  ProOptions " +
                " where AllowSelfJoinPro='Y'and ProNo = @ProNo and JoinProPassword =@JoinProPassword";
            SqlParameter[] prams ={
                new SqlParameter("@proNo",proNo),
                new SqlParameter("@JoinProPassword",joinProPassword)
            };


            int count = (int)DA_Base.ExecuteScalar(sql,prams);
            if(count>0)
                return true;
            else
                return false;
        }


		/// <summary>
        /// 根据项目编号,取得项目的名称
		/// </summary>
        /// <param name="proNo">项目编号</param>
        public static string GetProNameByNo(string proNo)
		{
            string sql = "select ProName from  Projects " +
                " where proNo = @proNo";
			SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo)
			                      };


			// The direct (string) cast throws InvalidCastException if ProName is DBNull; if the
			// scalar is null, the cast lets it through as null.
			return (string)DA_Base.ExecuteScalar(sql,prams);
		}

        /// <summary>
        /// 获取项目所属公司的名字
        /// </summary>
        public static string GetCompanyNameByProNo(string proNo)
        {
            string sql = "select companyName from  Projects " +
                " where proNo = @proNo";
            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo)
                                  };


            // Uses 'as string', so DBNull or a null scalar both come back as null rather than
            // throwing, unlike the direct cast in GetProNameByNo.
            return DA_Base.ExecuteScalar(sql,prams) as string;
          
        }

        /// <summary>
        /// 修改项目
        /// </summary>
        public static int UpdateProject(string proNo, string proName, string parentProNo,
            string scope, string description, string updateUser)
        {
            // Rewrites name, parent, scope, description and UpdateUser for one project in a single
            // statement. Status and the plan and actual figures are changed through
            // UpdateProjectStatus, UpdatePlan and UpdateFact, and companyName is not touched.
            string sql = "Update Projects set proName=@proName,parentProNo=@parentProNo,Scope=@Scope,Description=@Description ,UpdateUser=@UpdateUser " +
                            "where proNo =@proNo ";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@proName", proName),                              
                                      new SqlParameter("@Scope", scope),
                                      new SqlParameter("@parentProNo", parentProNo),
                                      new SqlParameter("@description", description),
                                      new SqlParameter("@updateUser", updateUser)                                                                          
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);

		}


        /// <summary>
        /// 删除项目记录
        /// </summary>
		public static int DeleteProjectRecord(string proNo)
		{
            // Deletes only the Projects row; ProOptions, ProMembers, version and component rows
            // keyed by the same ProNo are not touched by this statement, and DeleteAllVersions and
            // DeleteAllComponents are not called from here.
            string sql = "delete projects where ProNo =@ProNo " ;

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo)
                                  };

            return DA_Base.ExecuteNonQuery(sql,prams);
		}


        /// <summary>
        /// 修改计划数据
        /// </summary>
        public static int UpdatePlan(string proNo,int? planEffort,decimal? planCost,DateTime? planStart,DateTime? planFinish,string updateUser)
        {
            // Writes all four plan fields plus UpdateUser together, so a caller changing one field
            // must pass the current values of the others or they are overwritten.
            string sql = "update projects set planEffort=@planEffort,planCost=@planCost "
                         + ",planStart=@planStart ,planFinish=@planFinish,UpdateUser=@UpdateUser where proNo =@proNo ";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@planEffort",planEffort),
                                      new SqlParameter("@planCost",planCost),
                                      new SqlParameter("@planStart",planStart),
                                      new SqlParameter("@planFinish",planFinish),
                                      new SqlParameter("@updateUser", updateUser)                                                                                                 
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        /// <summary>
        /// 修改实际数据
        /// </summary>
        public static int UpdateFact(string proNo,int? factEffort,decimal? factCost,DateTime? factStart,DateTime? factFinish,string updateUser)
        {
            // Mirrors UpdatePlan for the Fact* columns, so the planned and actual figures of the
            // same project are stored side by side and updated independently; again all four
            // values are overwritten at once.
            string sql = "update projects set FactEffort=@FactEffort,FactCost=@FactCost "
                         + ",FactStart=@FactStart ,FactFinish=@FactFinish,UpdateUser=@UpdateUser where ProNo =@ProNo ";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@FactEffort",factEffort),
                                      new SqlParameter("@FactCost",factCost),
                                      new SqlParameter("@FactStart",factStart),
                                      new SqlParameter("@FactFinish",factFinish),
                                      new SqlParameter("@UpdateUser", updateUser)                                                                                                         
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

		/// <summary>
		/// 修改项目的状态
		/// </summary>
        public static int UpdateProjectStatus(string proNo, string proStatus)
        {
            // Overwrites the status text that InsertProject first sets to 'Actived', which
            // GetStatus reads back. Unlike UpdateProject, UpdatePlan and UpdateFact, this update
            // leaves UpdateUser unchanged.
            string sql = "update projects set proStatus = @proStatus where proNo = @proNo";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@proStatus", proStatus)
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

		/// <summary>
		/// 修改当前进度
        /// </summary>
        public static int UpdateProNowSchedule(string proNo,int? nowSchedule)
        {
            // Sets only NowSchedule, again without touching UpdateUser; nowSchedule is passed as
            // the parameter value as it is.
            string sql = "update Projects set NowSchedule = @NowSchedule where ProNo = @ProNo";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@NowSchedule", nowSchedule)
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }


        /// <summary>
        /// 判断某个项目是否已经存在
        /// </summary>
        public static bool IsExist(string proNo)
        {
            string sql = "select count(*) as number from Projects where ProNo=@ProNo ";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo", proNo)
                                  };

            int count = (int)DA_Base.ExecuteScalar(sql, prams);

            // Any count above zero means true, so the result does not depend on ProNo being unique
            // in Projects.
            if (count > 0)
                return true;
            else
                return false;
        }

        #region 增加项目

        /// <summary>
        /// 增加项目
        /// </summary>
        public static int InsertProject(string proNo,string proName,
            string companyName, string parentProNo,
            string description, string updateUser)
        {
            // New projects get proStatus 'Actived' from the SQL literal, not from a parameter.
            // This statement creates no ProOptions row, so ValifyJoinPro counts 0 and returns
            // false for the new project until such a row exists.
            string sql = "INSERT INTO Projects(proNo, proName, companyName,ParentProNo,description,updateUser, proStatus) "+
                "VALUES(@proNo,@proName,@companyName,@ParentProNo,@description,@updateUser,'Actived')";

            // The array order differs from the column list, which does not matter because
            // SqlClient binds parameters by name.
            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@proName", proName),                                  
                                      new SqlParameter("@ParentProNo", parentProNo),
                                      new SqlParameter("@description", description),
                                      new SqlParameter("@updateUser", updateUser),                                                                          
                                      new SqlParameter("@companyName", companyName)
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        #endregion

        #endregion

        #region 获取一个人的项目列表
        /// <summary>
        /// 获取一个用户的参与的项目列表
        /// </summary>
        public static DataTable GetProByMember(string userName)
        {
            // Selects full project rows whose ProNo appears in ProMembers for the user. IN makes
            // each project appear once, even if the user has several ProMembers rows for it.
            string sql = "select * from projects where ProNo in (select ProNo from ProMembers where UserName=@UserName)";

            SqlParameter[] prams ={
                new SqlParameter("@UserName",userName)
            };

            return DA_Base.RunReturnDataset(sql,prams).Tables[0];
        }

        /// <summary>
        /// 获取一个用户参与的项目数量
        /// </summary>
        public static int GetProAmountOfMember(string userName)
        {
            // Uses the same subquery as GetProByMember, so for the same user this count equals the
            // row count of that table.
            string sql = "select count(*) from projects where ProNo in (select ProNo from ProMembers where UserName=@UserName)";
            SqlParameter[] prams ={
                new SqlParameter("@UserName",userName)
            };
            return (int)DA_Base.ExecuteScalar(sql, prams);
        }

        #endregion

        #region 获取一个公司(团队)底下的项目
        /// <summary>
        /// 获取这个公司的项目列表
        /// </summary>
        /// <param name="companyName">公司名</param>
        public static DataTable GetProByCompany(string companyName)
        {
            // Matches companyName by equality, so the exact name must be given, subject to the
            // column's collation.
            string sql = "select * from projects where companyName =@companyName";

            SqlParameter[] prams ={
                new SqlParameter("@companyName",companyName)
            };

            return DA_Base.RunReturnDataset(sql,prams).Tables[0];
        }

        /// <summary>
        /// 获取这个公司下的项目数量
        /// </summary>
        public static int GetProCountOfCompany(string companyName)
        {
            string sql = "select count(*) from projects where companyName =@companyName";

            SqlParameter[] prams ={
                new SqlParameter("@companyName",companyName)
            };

            return (int)DA_Base.ExecuteScalar(sql,prams);
        }

        #endregion

        #region 搜索功能
        /// <summary>
        /// 搜索项目 在web方法里过滤
        /// </summary>
        public static DataTable Search(string keyword)
        {
            // Wraps the keyword in % on both sides, so 'AB' becomes '%AB%' and matches any ProNo
            // containing AB. A % or _ inside the keyword also acts as a LIKE wildcard.
            keyword = string.Format("%{0}%",keyword);
            // Only projects whose ProOptions row has AllowSelfJoinPro='Y' are returned, so
            // projects that cannot be joined do not appear in results. The keyword is matched
            // against ProNo, not the project name.
            string sql = "select p.* from ProOptions po left join  projects p on p.ProNo=po.ProNo" +
                         " where po.AllowSelfJoinPro='Y' and po.ProNo like @ProNo";

            SqlParameter[] prams =
            {
                new SqlParameter("@ProNo",keyword)
            };

            return DA_Base.RunReturnDataset(sql,prams).Tables[0];
        }

        #endregion

        #region 获取项目状态
        /// <summary>
        /// 获取项目的状态
        /// </summary>
        public static string GetStatus(string proNo)
        {
            string sql = "select ProStatus from Projects where ProNo=@ProNo";
            SqlParameter[] prams ={
                new SqlParameter("@ProNo",proNo)
            };

            // 'as string' turns a missing or DBNull status into null instead of throwing.
            return DA_Base.ExecuteScalar(sql,prams) as string;
        }
        #endregion

        #region 缺陷版本-新增、修改、删除、查询等

        #region 新增缺陷版本
        public static DataTable GetVersions(string proNo)
        {
            // Rows come back ordered by OrderIndex, the value InsertVersion stores with each
            // version.
            string sql = "Select * from version where ProNo=@ProNo order by OrderIndex";
            SqlParameter[] prams =
            {
                new SqlParameter("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(sql,prams).Tables[0];
        }


        /// <summary>
        /// orderIndex arrives as a string and is sent as a string parameter. versionNo, which
        /// DeleteVersion keys on, is not set by this statement.
        /// </summary>
        public static int InsertVersion(string proNo,string newVersion,string orderIndex)
        {
            string sql = "INSERT INTO version (proNo,version,OrderIndex) VALUES(@proNo,@version,@OrderIndex)";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@version", newVersion),
                                       new SqlParameter("@OrderIndex", orderIndex)
                                      
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        #endregion

        #region 删除缺陷版本


        public static int DeleteVersion(string proNo, int versionNo)
        {
            // Both ProNo and versionNo must match, so a versionNo belonging to another project
            // deletes nothing.
            string sql = "delete from version where ProNo=@ProNo and versionNo=@versionNo";
            SqlParameter[] prams =
            {
                new SqlParameter("@versionNo",versionNo),
                new SqlParameter("@ProNo",proNo)
            };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        /// <summary>
        /// Removes every version row of the project in one statement, whatever their versionNo.
        /// </summary>
        public static int DeleteAllVersions(string proNo)
        {
            string sql = "delete from version where ProNo=@ProNo";
            SqlParameter[] prams ={
                 new SqlParameter("@ProNo",proNo)
            };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }
        #endregion

        #endregion

        #region 缺陷部件-新增、修改、删除、查询等

        #region 新增缺陷部件
        /// <summary>
        /// Stores one component of a project with its processer, tester and validater values;
        /// componentNo is not supplied here, and UpdateComponent, DeleteComponent and GetComponent
        /// key on it later.
        /// </summary>
        public static int InsertComponent(string proNo,string componentName,string processer,string tester,string validater)
        {
            string sql =
                "INSERT INTO Component (proNo,ComponentName,processer,tester,Validater) VALUES(@proNo,@ComponentName,@processer,@tester,@validater)";

            SqlParameter[] prams ={
                                      new SqlParameter("@proNo",proNo),
                                      new SqlParameter("@ComponentName", componentName),
                                       new SqlParameter("@processer", processer),
                                       new SqlParameter("@tester", tester),
                                       new SqlParameter("@validater", validater)

                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }
        #endregion

        #region 修改缺陷部件

        /// <summary>
        /// 修改缺陷部件基本信息,包括 处理、测试、验证人
        /// </summary>
        public static int UpdateComponent(int componentNo, string componentName, string processer, string tester,
                                          string validater)
        {
            // The row is identified by componentNo alone, so its project cannot be changed here,
            // and all four columns are overwritten on every call.
            string sql = "Update Component set ComponentName=@ComponentName,"+
                "Processer=@processer,Tester=@Tester,Validater=@Validater where componentNo=@componentNo";

            SqlParameter[] prams ={
                                      new SqlParameter("@componentNo",componentNo),
                                      new SqlParameter("@ComponentName", componentName),
                                      new SqlParameter("@processer", processer),
                                      new SqlParameter("@Tester", tester),
                                      new SqlParameter("@Validater", validater)
                                  };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        #endregion

        #region 删除缺陷部件

        public static int DeleteComponent(int componentNo)
        {
            // Keyed by componentNo alone, whereas DeleteVersion also requires ProNo.
            string sql = "delete from component where componentNo=@componentNo";
            SqlParameter[] prams ={
                 new SqlParameter("@componentNo",componentNo)
            };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }


        public static int DeleteAllComponents(string proNo)
        {
            // Clears every component of the project at once.
            string sql = "delete from component where ProNo=@ProNo";
            SqlParameter[] prams ={
                 new SqlParameter("@ProNo",proNo)
            };

            return DA_Base.ExecuteNonQuery(sql, prams);
        }

        #endregion

        #region 查询缺陷部件
        public static DataTable GetComponents(string proNo)
        {
            // Unlike GetVersions, this query has no ORDER BY, so the row order is whatever the
            // server returns.
            string sql = "Select * from component where ProNo=@ProNo";
            SqlParameter[] prams =
            {
                new SqlParameter("@ProNo",proNo)
            };
            return DA_Base.RunReturnDataset(sql, prams).Tables[0];
        }

        public static DataRow GetComponent(int componentNo)
        {
            string sql = "Select * from component where ComponentNo=@ComponentNo";
            SqlParameter[] prams =
            {
                new SqlParameter("@ComponentNo",componentNo)
            };
            // With no matching componentNo, Rows[0] throws IndexOutOfRangeException rather than
            // returning null as GetProByNo does.
            return DA_Base.RunReturnDataset(sql, prams).Tables[0].Rows[0];
        }
        #endregion

        #endregion

	}
}
