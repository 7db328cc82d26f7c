/*
 * Reads and writes rows of the parameters table, each picked out by paramType: the list of OS
 * rows, plus the MaxVisitor and AllVisitors counters, which are kept as text in ParamValue and
 * parsed back into numbers.
 */
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;

namespace Net.LorreNo.DataAccess
{
    public class ParameterDA
    {
        public static DataSet GetOsList()
        {
            // Returns the whole DataSet of OS rows, sorted by ParamValue.
            string sql = "Select * from parameters where paramType = 'OS' Order by ParamValue";

            return DA_Base.RunReturnDataset(sql);
        }

        public static int GetMaxVisitor()
        {
            string sql = "select ParamValue from parameters where paramType = 'MaxVisitor'";

            // The as-cast gives null for a missing row or a non-string value; TryParse then leaves
            // 0, and text such as "abc" also yields 0.
            string t = DA_Base.ExecuteScalar(sql) as string;
            int i;
            int.TryParse(t, out i);

            return i;
        }

        public static int UpdateMaxVisitor(int maxVisitor)
        {
            // Only updates an existing row: if no MaxVisitor row exists, 0 rows are affected and
            // nothing is inserted.
            string sql = "update Parameters set ParamValue=@ParamValue  where paramType = 'MaxVisitor'";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ParamValue", maxVisitor) };

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }

        public static long GetAllVisitors()
        {
            string sql = "select ParamValue from parameters where paramType = 'AllVisitors'";

            string t = DA_Base.ExecuteScalar(sql) as string;
            long i;
            // Same parse rule as the MaxVisitor getter, widened to long; an absent or unparsable
            // value gives 0.
            long.TryParse(t, out i);

            return i;
        }

        public static int UpdateAllVisitors(long allVisitors)
        {
            string sql = "update Parameters set ParamValue=@ParamValue  where paramType = 'AllVisitors'";
            SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@ParamValue", allVisitors) };

            return DA_Base.ExecuteNonQuery(sql, parameters);
        }
    }
}
