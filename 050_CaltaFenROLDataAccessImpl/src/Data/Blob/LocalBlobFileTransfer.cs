/*
 * Reads, writes, deletes and checks blob files on the local file system. Each public method goes
 * through GetFullFileName, which rejects an empty path with ArgumentNullException, turns "/" into
 * "\" and lets LocalBlobFilePath build and bound-check the full path. A path that escapes the root
 * therefore throws ArgumentException before any file is touched.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Linq;
    using CaltaFen.Nep.IO;
    using CaltaFen.Nep.Extensions.IO;
    using System.IO;
    using CaltaFen.ROL.DataAccess.Impl.Data.Blob;

    internal class LocalBlobFileTransfer : IBlobFileTransfer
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
            IBlobFilePath blobFilePath = new LocalBlobFilePath();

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
            // A missing file yields null rather than an exception.
            return null;
        }

        public void SaveBlobFiles(string filePath, byte[] fileBytes)
        {
            if (fileBytes == null || fileBytes.Length == 0)
            {
                throw new ArgumentNullException("存储文件不能为空。");
            }

            string fullFileName = GetFullFileName(filePath);

            // Everything before the last "\" is the containing folder, which is created on demand
            // so nested names like "img\2\a.png" can be saved; an existing file is overwritten.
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
            // Returns false both for a missing file and for any exception from File.Delete, so
            // callers cannot tell the two cases apart.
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
