/*
 * Stores, reads, deletes and checks blobs on an FTP server. Every public method first rejects an
 * empty relative path with ArgumentNullException and turns backslashes into "/". It then opens a
 * new FTPClient on the root from FTPBlobFilePath.GetRootFolder, using the user name and password
 * from BlobFilesUtils.BlobFileConfig, and passes the relative path to that client. No client is
 * kept between calls, so each call reads the root and credentials from the configuration again.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Linq;
    using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
    using CaltaFen.Nep.Configuration;

    internal class FTPBlobFileTransfer : IBlobFileTransfer
    {
        #region IBlobFileTransfer 成员

        /// <summary>
        /// Returns the raw file bytes, or null when the server reports no such file.
        /// </summary>
        public byte[] LoadBlobFiles(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("文件相对存储路径不能为空。");
            }
            // Windows-style separators are rewritten, so "img\a.png" is sent as "img/a.png", the
            // form used in FTP paths.
            if (filePath.Contains(@"\"))
            {
                filePath = filePath.Replace(@"\", @"/");
            }
            // Stays null when FtpFileExists reports the file as absent, so that case returns null.
            byte[] buffer = null;

            IBlobFilePath blobFilePath = new FTPBlobFilePath();
            string userName = BlobFilesUtils.BlobFileConfig.UserName;
            string password = BlobFilesUtils.BlobFileConfig.Password;

            string rootFolder = blobFilePath.GetRootFolder();
            FTPClient client = new FTPClient(rootFolder, userName, password);
            if (client.FtpFileExists(filePath))
            {
                client.Download(filePath, ref buffer);

            }
            return buffer;
        }

        public void SaveBlobFiles(string filePath, byte[] fileBytes)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("文件相对存储路径不能为空。");
            }
            // Null and zero-length content are both rejected, so an empty file is never uploaded.
            if (fileBytes == null || fileBytes.Length == 0)
            {
                throw new ArgumentNullException("存储文件不能为空。");
            }
            if (filePath.Contains(@"\"))
            {
                filePath = filePath.Replace(@"\", @"/");
            }

            IBlobFilePath blobFilePath = new FTPBlobFilePath();
            string userName = BlobFilesUtils.BlobFileConfig.UserName;
            string password = BlobFilesUtils.BlobFileConfig.Password;

            string rootFolder = blobFilePath.GetRootFolder();
            FTPClient client = new FTPClient(rootFolder, userName, password);
            client.Upload(fileBytes, filePath);
        }

        public bool DeleteBlobFiles(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("文件相对存储路径不能为空。");
            }
            if (filePath.Contains(@"\"))
            {
                filePath = filePath.Replace(@"\", @"/");
            }

            IBlobFilePath blobFilePath = new FTPBlobFilePath();
            string userName = BlobFilesUtils.BlobFileConfig.UserName;
            string password = BlobFilesUtils.BlobFileConfig.Password;

            string rootFolder = blobFilePath.GetRootFolder();
            FTPClient client = new FTPClient(rootFolder, userName, password);
            // ExistFile opens its own client and checks first; because && short-circuits,
            // FtpDelete is called only for a file that exists, and a missing file yields false.
            return ExistFile(filePath) && client.FtpDelete(filePath);
        }

        public bool ExistFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("文件相对存储路径不能为空。");
            }
            if (filePath.Contains(@"\"))
            {
                filePath = filePath.Replace(@"\", @"/");
            }
            IBlobFilePath blobFilePath = new FTPBlobFilePath();
            string userName = BlobFilesUtils.BlobFileConfig.UserName;
            string password = BlobFilesUtils.BlobFileConfig.Password;

            string rootFolder = blobFilePath.GetRootFolder();
            FTPClient client = new FTPClient(rootFolder, userName, password);
            return client.FtpFileExists(filePath);
        }

        #endregion
    }
}
