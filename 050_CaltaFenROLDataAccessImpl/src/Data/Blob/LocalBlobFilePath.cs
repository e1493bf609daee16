/*
 * Maps relative blob names to full paths under a local root folder taken from configuration, and
 * rejects any name that would resolve outside that root.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
    using CaltaFen.Nep.Configuration;

    public class LocalBlobFilePath : IBlobFilePath
    {
        private const string PathSpliter = "\\";
        #region IBlobFilePath 成员

        public string GetRootFolder()
        {
            string rootFolder = BlobFilesUtils.BlobFileConfig.RootPath;
            return Path.Combine(rootFolder, string.Empty);
        }

        public string GetFullFileName(string relativeFileName)
        {
            string rootFolder = GetRootFolder();
            if (string.IsNullOrEmpty(rootFolder))
                return string.Empty;

            // A leading "\" is removed because Path.Combine returns a rooted second argument as it
            // is and drops the root; with root "D:\blob", "\img\a.png" becomes
            // "D:\blob\img\a.png".
            if (relativeFileName.StartsWith(PathSpliter))
            {
                relativeFileName = relativeFileName.Remove(0, PathSpliter.Length);
            }
            string fullFileName = Path.Combine(rootFolder, relativeFileName);
            EnsureWithinRoot(rootFolder, fullFileName);
            return fullFileName;
        }

        private static void EnsureWithinRoot(string rootFolder, string fullFileName)
        {
            string fullRoot = Path.GetFullPath(rootFolder);
            // The root gets a trailing separator so that "D:\blob2\x" does not pass as inside
            // "D:\blob"; GetFullPath resolves "..", so "..\x" becomes "D:\x" and throws
            // ArgumentException.
            string rootPrefix = fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? fullRoot
                : fullRoot + Path.DirectorySeparatorChar;
            string fullName = Path.GetFullPath(fullFileName);
            if (!fullName.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件相对存储路径无效。");
            }
        }

        #endregion
    }
}
