/*
 * Handles uploaded attachments. UploadFile records a file and links it to a bug, and
 * CreateFilePath picks an unused relative path for an upload under a year\month\day folder. The
 * returned path begins with a backslash and is relative to the configured upload directory.
 */
namespace Net.LorreNo.BusinessRules
{
    using System;
    using System.IO;
    using Net.LorreNo.DataAccess;
    using Net.LorreNo.Common;

    /// <summary>
    /// 文件管理类
    /// </summary>
    public class FileBiz
    {
        /// <summary>
        /// 用户上传文件
        /// </summary>
        public static int UploadFile(
                            string fileName
                            , long fileSize
                            , string description
                            , string fileType
                            , string uploadUser
                            , long bugNo)
        {
            // The file number from the insert is needed for the bug link, so the two calls must
            // stay in this order.
            int sn = FileDA.UploadAFile(fileName, fileSize, description, fileType, uploadUser);
            //创建BugFile的关系
            FileDA.CreateFileBugRelation(sn, bugNo, uploadUser);
            return sn;
        }

        public static string CreateFilePath(string originalFileName)
        {
            // Month and day are not zero-padded, so month 3 gives the folder '3'.
            string path = string.Format("\\{0}\\{1}\\{2}\\"
                , DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            string relativePath = path + Path.GetFileName(originalFileName);
            //文件名（不包含后缀）
            string justFileName = Path.GetFileNameWithoutExtension(originalFileName);
            //文件后缀
            string extension = Path.GetExtension(originalFileName);
            
            int index = 0;
            // Tries the plain name first, then puts a counter before the extension: if 'log.txt'
            // exists, the next tries are 'log0.txt', 'log1.txt' and so on.
            while (File.Exists(Config.Instance.DirectoryOfUpload + relativePath))
            {
                relativePath = string.Format("{0}{1}{2}{3}",
                                path,
                                justFileName, 
                                index, extension);
                index++;
            }
            // The date folder is created if missing, so the returned path can be written to
            // directly.
            if (!Directory.Exists(Config.Instance.DirectoryOfUpload + path))
            {
                Directory.CreateDirectory(Config.Instance.DirectoryOfUpload+path);
            }
            return relativePath;
        }
    }
}
