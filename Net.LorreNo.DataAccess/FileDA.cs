/*
 * Stores uploaded file records in the FileUpload table, links them to bugs through BugFile, and
 * removes both the rows and the stored disk files. Every method builds a parameterized SQL
 * statement and hands it to DA_Base, so the class keeps no state between calls. Deletion runs in a
 * fixed order: DeleteFile removes the disk file first, then the FileUpload row, then its BugFile
 * links, and DeleteBugFiles repeats that for each file of a bug. The company storage total reaches
 * a company by joining files through bugs and projects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Net.LorreNo.DataBase;
using Config = Net.LorreNo.Common.Config;
using System.IO;


namespace Net.LorreNo.DataAccess
{
    public class FileDA
    {
        /// <summary>
        /// Returns the first matching FileUpload row with all its columns, or null when no row has
        /// that number.
        /// </summary>
        public static DataRow GetFile(string fileNo)
        {
            string sqlStr = "select * from fileUpload where fileNo = @fileNo";
            SqlParameter[] para = new SqlParameter[]
			{					  					 
                new SqlParameter("@fileNo",fileNo)
			};
            DataSet ds = DA_Base.RunReturnDataset(sqlStr, para);
            if (ds.Tables[0].Rows.Count > 0)
                return ds.Tables[0].Rows[0];
            return null;
        }
        /// <summary>
        /// A non-string scalar, such as DBNull, becomes null through the as cast, and
        /// DeleteDiskFile treats null as no file on disk.
        /// </summary>
        public static string GetFilePath(string fileNo)
        {
            string sqlStr = "select FileName from FileUpload where FileNo = @FileNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@FileNo",fileNo)
			};
            return DA_Base.ExecuteScalar(sqlStr, para) as string;
        }
        /// <summary>
        /// Stores the file content itself in fileBody and leaves FileSize out of the insert; the
        /// other overload records a size and no body.
        /// </summary>
        public static int UploadAFile(string fileName, string description, byte[] fileBody, string fileType, string uploadUser)
        {
            string sqlStr = "INSERT INTO fileUpload (fileName,fileBody,description,fileType, uploadUser, uploadTime) VALUES (@fileName,@fileBody,@description,@fileType,@uploadUser,GetDate()) ";
            // Appending select @@identity to the same batch makes the scalar result the identity
            // of the new row; SQL Server returns it as numeric, which arrives as decimal, hence
            // the unbox to decimal before narrowing.
            sqlStr += " select @@identity";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@fileName",fileName),
				new SqlParameter("@fileBody",fileBody),
				new SqlParameter("@description",description),
				new SqlParameter("@uploadUser",uploadUser),
				new SqlParameter("@fileType",fileType)
			};
            decimal fileNo = (decimal)DA_Base.ExecuteScalar(sqlStr, para);
            // Convert.ToInt32 throws OverflowException if the identity is above Int32.MaxValue.
            return Convert.ToInt32(fileNo);
        }

        /// <summary>
        /// Records metadata and the size with no body; FileSize is the column that
        /// GetCompanyAllFileSize sums.
        /// </summary>
        public static int UploadAFile(string fileName, long fileSize, string description, string fileType, string uploadUser)
        {
            string sqlStr = "INSERT INTO fileUpload (fileName,FileSize,description,fileType, uploadUser, uploadTime) VALUES (@fileName,@FileSize,@description,@fileType,@uploadUser,GetDate()) ";
            sqlStr += " select @@identity";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@fileName",fileName),
				new SqlParameter("@FileSize",fileSize),
				new SqlParameter("@description",description),
				new SqlParameter("@uploadUser",uploadUser),
				new SqlParameter("@fileType",fileType)
			};
            decimal fileNo = (decimal)DA_Base.ExecuteScalar(sqlStr, para);
            return Convert.ToInt32(fileNo);
        }
        /// <summary>
        /// Returns the number of rows updated, 0 when no file has that number.
        /// </summary>
        public static int UploadFileDesc(string fileNo, string description)
        {
            string sqlStr = "Update FileUpload set Description=@Description where FileNo=@FileNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@FileNo",fileNo),
				new SqlParameter("@Description",description)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        public static int CreateFileBugRelation(long fileNo, long bugNo, string createUser)
        {
            string sqlStr = "INSERT INTO BugFile (FileNo,BugNo,CreateUser,CreateTime) VALUES (@fileNo,@bugNo,@CreateUser,GetDate()) ";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@fileNo",fileNo),
				new SqlParameter("@bugNo",bugNo),
				new SqlParameter("@CreateUser",createUser)
			};
            return DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        /// <summary>
        /// The unbox needs BugNo to be bigint; when a file is linked to several bugs, the first
        /// row's value is returned.
        /// </summary>
        public static long GetBugNo(string fileNo)
        {
            string sqlStr = "select BugNo from BugFile where FileNo=@FileNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@FileNo",fileNo)
			};
            return (long)DA_Base.ExecuteScalar(sqlStr, para);
        }
        /// <summary>
        /// Starts from BugFile and left-joins FileUpload, so a link whose file row is gone still
        /// appears with NULL file columns. Both tables have FileNo; in the filled DataTable the
        /// first one keeps the name FileNo, and that BugFile column is what DeleteBugFiles reads.
        /// </summary>
        public static DataTable GetFiles(long bugNo)
        {
            string sqlStr = "select b.*,f.* from BugFile b left join fileUpload f on b.fileNo=f.fileNo where b.bugNo =@bugNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@bugNo",bugNo)
			};
            return DA_Base.RunReturnDataset(sqlStr, para).Tables[0];
        }
        /// <summary>
        /// 获取指定公司所有文件的总大小
        /// </summary>
        public static long GetCompanyAllFileSize(string companyName)
        {
            // Chains FileUpload to BugFile to Bugs to Projects, so only files linked to a bug of
            // one of the company's projects count, and a file is summed once per link it has.
            string sqlStr = "select sum(f.FileSize) from FileUpload f, BugFile bf,Bugs b,Projects p where f.FileNo=bf.FileNo and bf.BugNo=b.BugNo and b.ProNo=p.ProNo and p.CompanyName=@CompanyName";
            SqlParameter[] para = new SqlParameter[]
            {
                new SqlParameter("@CompanyName",companyName)
            };
            // SUM returns NULL when the company has no files, which counts as 0; the unbox needs
            // FileSize to be bigint.
            object size = DA_Base.ExecuteScalar(sqlStr, para);
            return size == DBNull.Value ? 0 : (long)size;
        }
        /// <summary>
        /// 删除一个Bug的所有附件，同时删除硬盘上的文件
        /// </summary>
        public static bool DeleteBugFiles(long bugNo, out string errMsg)
        {
            // Stops at the first file that fails; files handled before it stay deleted, and errMsg
            // carries the failing file's message.
            DataTable dt = GetFiles(bugNo);
            foreach (DataRow dr in dt.Rows)
            {
                // The unbox needs FileNo to be bigint; the number goes on as text because
                // DeleteFile takes a string.
                long fileNo = (long)dr["FileNo"];
                if (!DeleteFile(fileNo.ToString(), out errMsg))
                    return false;
            }
            errMsg = null;
            return true;
        }
        /// <summary>
        /// 删除一个附件，同时删除硬盘上的文件
        /// </summary>
        public static bool DeleteFile(string fileNo, out string errMsg)
        {
            // The disk file goes first because its name is read from the FileUpload row that
            // DeleteUploadFileRecord removes; if the disk step fails, both rows are kept and
            // errMsg says why.
            if (DeleteDiskFile(fileNo, out errMsg))
            {
                DeleteUploadFileRecord(fileNo);
                DeleteBugFileRecord(fileNo);
            }
            else
            {
                return false;
            }
            return true;
        }
        private static void DeleteUploadFileRecord(string fileNo)
        {
            string sqlStr = "delete FileUpload where FileNo=@FileNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@fileNo",fileNo)
			};
            DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        /// <summary>
        /// 判断是不是附件的创建者
        /// </summary>
        public static bool IsFileCreater(string fileNo, string userName)
        {
            // count(*) comes back as int, so the unbox matches; the result is true when at least
            // one row has this number and this uploader.
            string sqlStr = "select count(*) from FileUpload where FileNo=@FileNo and UploadUser=@UploadUser";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@fileNo",fileNo),
                new SqlParameter("@UploadUser",userName)
			};
            int i = (int)DA_Base.ExecuteScalar(sqlStr, para);
            if (i > 0)
                return true;
            else
                return false;

        }
        private static void DeleteBugFileRecord(string fileNo)
        {
            string sqlStr = "delete BugFile where FileNo=@FileNo";
            SqlParameter[] para = new SqlParameter[]
			{
				new SqlParameter("@FileNo",fileNo)
			};
            DA_Base.ExecuteNonQuery(sqlStr, para);
        }
        /// <summary>
        /// Succeeds without deleting anything when the record has no file name or the file is not
        /// on disk, so DeleteFile still removes the rows in those cases.
        /// </summary>
        private static bool DeleteDiskFile(string fileNo, out string errMsg)
        {
            string filePath = GetFilePath(fileNo);
            if (!string.IsNullOrEmpty(filePath))
            {
                string path = Config.Instance.DirectoryOfUpload + filePath;
                if (File.Exists(path))
                {
                    try
                    {
                        File.Delete(path);
                    }
                    catch (Exception e)
                    {
                        // The message carries the stack trace in place of the exception text.
                        errMsg = string.Format("Delete File {0} Error! {1}", filePath, e.StackTrace);
                        return false;
                    }
                }
            }
            errMsg = null;
            return true;
        }
    }
}
