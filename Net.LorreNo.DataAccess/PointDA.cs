/*
 * Keeps company point balances in CompanyPoint rows matched by company name, plus a ComPointLog
 * history. Reads, debits and credits each run as separate statements through DA_Base. Only
 * ChargeCompanyPoint writes a log entry, after its update, and GetCompanyPointLog reads those
 * entries back newest first.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class PointDA
    {
        public static long GetCompanyPoint(string companyName)
        {
            string sqlStr = "select Point from CompanyPoint where companyName = @companyName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@companyName",companyName)
			};
            // The unbox needs Point to be bigint.
            return (long)DA_Base.ExecuteScalar(sqlStr, para);
        }
        public static int MinusCompanyPoint(string companyName, long point)
        {
            // Subtracts inside the database in one statement, so the balance is never read into
            // memory first; returns rows updated, 0 for an unknown company.
            string sqlStr = "Update CompanyPoint set Point=Point-@Point where companyName = @companyName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@companyName",companyName),
				new SqlParameter("@Point",point)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        public static int ChargeCompanyPoint(string companyName, long point, string remark)
        {
            string sqlStr = "Update CompanyPoint set Point=Point+@Point where companyName = @companyName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@companyName",companyName),
				new SqlParameter("@Point",point)
			};
            // The update's row count is discarded. The method returns the log insert's count, so a
            // company with no CompanyPoint row still gets a log entry and a nonzero result.
            DA_Base.ExecuteNonQuery(sqlStr, para);
            //插记录
            sqlStr = "insert ComPointLog (CompanyName,Point,Remark,LogTime) values ( @CompanyName,@Point,@Remark,GetDate())";
            para = new SqlParameter[]
			{
				new SqlParameter("@CompanyName",companyName),
				new SqlParameter("@Point",point),
				new SqlParameter("@Remark",remark)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        public static bool CreateCompanyPointRecord(string companyName, long point)
        {
            string sqlStr = "Insert CompanyPoint (companyName,Point) values (@CompanyName,@Point)";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@companyName",companyName),
				new SqlParameter("@Point",point)
			};
            // True when the insert reports at least one row.
            if (DA_Base.ExecuteNonQuery(sqlStr, para) > 0)
                return true;
            else
                return false;
        }
        public static bool DeleteCompanyPointRecord(string companyName)
        {
            string sqlStr = "Delete CompanyPoint where CompanyName=@CompanyName";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@companyName",companyName)
			};
            // True only when at least one row was removed, so an unknown company gives false.
            if (DA_Base.ExecuteNonQuery(sqlStr, para) > 0)
                return true;
            else
                return false;
        }
        public static DataTable GetCompanyPointLog(string companyName)
        {
            string sqlStr = "Select * from ComPointLog where CompanyName = @CompanyName order by LogTime desc";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@CompanyName",companyName)
			};
            return DA_Base.RunReturnDataset(sqlStr, para).Tables[0];
        }
    }
}
