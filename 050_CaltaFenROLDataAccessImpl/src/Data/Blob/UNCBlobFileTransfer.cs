/*
 * Reads, writes, deletes and checks blob files under the root that UNCBlobFilePath maps from the
 * web application. GetFullFileName is the common first step: it rejects an empty path, converts
 * "/" to "\" and returns the bound-checked full path. Every operation therefore needs a current
 * HTTP request and throws ArgumentException for a name outside the root.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Linq;
    using CaltaFen.Nep.IO;
    using CaltaFen.Nep.Extensions.IO;
    using System.IO;
    using CaltaFen.ROL.DataAccess.Impl.Data.Blob;

    internal class UNCBlobFileTransfer : IBlobFileTransfer
    {
        private string GetFullFileName(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("文件相对存储路径不能为空。");
            }
            if (filePath.Contains("/"))
            {
                filePath = filePath.Replace("/", "\\");
            }
            IBlobFilePath blobFilePath = new UNCBlobFilePath();

            string fullFileName = blobFilePath.GetFullFileName(filePath);
            return fullFileName;
        }
        #region IBlobFileTransfer 成员

        public byte[] LoadBlobFiles(string filePath)
        {
            string fullFileName = GetFullFileName(filePath);

            if (File.Exists(fullFileName))
            {
                byte[] buffer = File.ReadAllBytes(fullFileName);
                return buffer;
            }
            // Null, not an exception, signals that the file is absent.
            return null;
        }

        public void SaveBlobFiles(string filePath, byte[] fileBytes)
        {
            if (fileBytes == null || fileBytes.Length == 0)
            {
                throw new ArgumentNullException("存储文件不能为空。");
            }

            string fullFileName = GetFullFileName(filePath);

            // The folder part before the last "\" is created if it is missing, so saving
            // "docs\2\a.pdf" also creates "docs\2"; an existing file is replaced.
            string subFolder = fullFileName.Substring(0, fullFileName.LastIndexOf("\\"));
            if (!Directory.Exists(subFolder))
            {
                Directory.CreateDirectory(subFolder);
            }
            File.WriteAllBytes(fullFileName, fileBytes);
        }

        public bool DeleteBlobFiles(string filePath)
        {

            string fullFileName = GetFullFileName(filePath);
            // A missing file and any failure while deleting both give false; true means
            // File.Delete completed.
            if (!File.Exists(fullFileName))
            {
                return false;
            }
            try
            {
                File.Delete(fullFileName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }


        public bool ExistFile(string filePath)
        {
            string fullFileName = GetFullFileName(filePath);
            return File.Exists(fullFileName);
        }

        #endregion
    }
}
