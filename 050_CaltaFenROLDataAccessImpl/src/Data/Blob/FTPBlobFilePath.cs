namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Collections.Generic;
    using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
    using CaltaFen.Nep.Configuration;

    public class FTPBlobFilePath : IBlobFilePath
    {
        private const string PathSpliter = "/";
        private const string FTPHeader = "ftp://";
        #region IBlobFilePath 成员

        public string GetRootFolder()
        {
            string path = BlobFilesUtils.BlobFileConfig.RootPath;
            if (path.StartsWith(FTPHeader))
            {
                return path;
            }
            return string.Format("{0}{1}", FTPHeader, path);
        }

        public string GetFullFileName(string relativeFileName)
        {
            string rootFolder = GetRootFolder();
            if (string.IsNullOrEmpty(rootFolder))
                return string.Empty;

            if (rootFolder.EndsWith(PathSpliter))
            {
                rootFolder = rootFolder.Remove(rootFolder.LastIndexOf(PathSpliter));
            }

            if (!relativeFileName.StartsWith(PathSpliter))
            {
                relativeFileName = string.Format("{0}{1}", PathSpliter, relativeFileName);
            }
            return string.Format("{0}{1}", rootFolder, relativeFileName);
        }

        #endregion
    }
}
