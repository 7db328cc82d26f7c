/*
 * Reads and writes rows of the depts table by building parameterised SQL and passing it to the
 * DA_Base helpers. The list query joins each department to its parent's name, and the single-row
 * lookup returns null when no department matches. Inserts and updates write name, parent and
 * description together and return whatever DA_Base.ExecuteNonQuery reports.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    /// <summary>
    /// 部门对应的数据访问类
    /// </summary>
    public class DeptDA
    {
        /// <summary>
        /// 得到所有的部门信息
        /// </summary>
        /// <returns>DataSet</returns>
        public static DataSet GetDepts()
        {
            // The self-join uses a left outer join so that departments with no matching parent row
            // still appear, with parentName left null, instead of being dropped from the list.
            string sql = "SELECT d.*,p.deptName as parentName FROM depts d "+
                " left outer join depts p on d.parentID = p.deptID";
            return DA_Base.RunReturnDataset(sql);
        }
        /// <summary>
        /// 根据部门ID得到某个部门的信息
        /// </summary>
        /// <param name="deptID">部门ID值</param>
        /// <returns> 数据行</returns>
        public static DataRow GetDept(int deptID)
        {
            string sql = "SELECT * FROM depts where deptID =@deptID";

            SqlParameter[] sps ={new SqlParameter("@deptID",deptID)};

            DataSet retSet = DA_Base.RunReturnDataset(sql,sps);
            // Only the first table of the returned set is read, and a missing department gives
            // null rather than an exception, so callers must check for null before using the row.
            if(retSet.Tables[0].Rows.Count > 0)
            {
                return retSet.Tables[0].Rows[0];
            }
            else
            {
                return null;	
            }
        }  
         
        /// <summary>
        /// 根据ID值得到部门名称
        /// </summary>
        public static string GetNamebyID(int deptID)
        {
            string sql = "SELECT deptName FROM depts where deptID =@deptID";
            SqlParameter[] sps ={new SqlParameter("@deptID",deptID)};
            // The direct cast yields null if the scalar is null, but throws InvalidCastException
            // if it is a DBNull, such as a department whose deptName is NULL.
            return (string)DA_Base.ExecuteScalar(sql,sps);
        }

        /// <summary>
        /// 插入部门
        /// </summary>
        /// <param name="deptName">部门名称</param>
        /// <param name="description">描述</param>
        /// <param name="parentDeptId">父Id</param>
        /// <returns>返回影响数</returns>
        public static int InsertDept(string deptName,string description,int parentDeptId)
        {
            // deptID is not supplied, so the database has to generate it; parentID is an int
            // parameter, so a value is always written and never NULL.
            string sql = "INSERT INTO depts(deptName, parentID, description) VALUES (@deptName, @parentID, @description)";
            SqlParameter[] sps ={
                                    new SqlParameter("@deptName",deptName),
                                    new SqlParameter("@parentID",parentDeptId),
                                    new SqlParameter("@description",description)};
            // The result is passed straight through from DA_Base.ExecuteNonQuery without checking
            // it.
            return DA_Base.ExecuteNonQuery(sql,sps);
        }

        /// <summary>
        /// 更新部门
        /// </summary>
        /// <param name="deptId">部门Id</param>
        /// <param name="deptName">部门名称</param>
        /// <param name="description">描述</param>
        /// <param name="parentDeptId">父Id</param>
        public static int UpdateDept(int deptId,string deptName,string description,int parentDeptId)
        {
            // All three columns are overwritten, so a caller changing only the name must still
            // pass the current description and parent; a deptId with no row updates nothing.
            string sql = "UPDATE depts SET deptName = @deptName, parentID = @parentID, description = @description WHERE (deptID = @Original_deptID) ";
            SqlParameter[] sps ={
                                    new SqlParameter("@deptName",deptName),
                                    new SqlParameter("@parentID",parentDeptId),
                                    new SqlParameter("@description",description),
                                    new SqlParameter("@Original_deptID",deptId)};
            return DA_Base.ExecuteNonQuery(sql,sps);   
        }
    }
}
