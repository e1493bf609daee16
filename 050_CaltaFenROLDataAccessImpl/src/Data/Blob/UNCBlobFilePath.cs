/*
 * Maps relative blob names to full paths under a root folder resolved with the web application's
 * Server.MapPath, and rejects names that would resolve outside that root.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
    using System;
    using System.Collections.Generic;
    using CaltaFen.ROL.DataAccess.Impl.Data.Blob;
    using CaltaFen.Nep.Configuration;
    using System.Web;

    public class UNCBlobFilePath : IBlobFilePath
    {
        private const string PathSpliter = "\\"; 
        #region IBlobFilePath 成员

        /// <summary>
        /// Needs a current HTTP request, since it reads HttpContext.Current; the configured root
        /// can be a virtual path such as "~/blob" or one that starts with a backslash.
        /// </summary>
        public string GetRootFolder()
        {
            string path = BlobFilesUtils.BlobFileConfig.RootPath;
            // A leading backslash is replaced with "~/" before MapPath, so the configured root is
            // mapped from the web application's root.
            if (path.StartsWith(PathSpliter))
            {
                path = "~/" + path.Remove(0, PathSpliter.Length);
            }
            return HttpContext.Current.Server.MapPath(path);
        }

        public string GetFullFileName(string relativeFileName)
        {
            string rootFolder = GetRootFolder();
            if (string.IsNullOrEmpty(rootFolder))
                return string.Empty;

            // One leading "\" is dropped so that Path.Combine does not treat the name as rooted
            // and discard the mapped root.
            if (relativeFileName.StartsWith(PathSpliter))
            {
                relativeFileName = relativeFileName.Remove(0, PathSpliter.Length);
            }
            string fullFileName = System.IO.Path.Combine(rootFolder, relativeFileName);
            EnsureWithinRoot(rootFolder, fullFileName);
            return fullFileName;
        }

        private static void EnsureWithinRoot(string rootFolder, string fullFileName)
        {
            string fullRoot = System.IO.Path.GetFullPath(rootFolder);
            // The trailing separator stops a sibling folder such as "blob2" from passing as inside
            // "blob"; after GetFullPath resolves "..", the name must start with this prefix,
            // compared case-insensitively.
            string rootPrefix = fullRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                ? fullRoot
                : fullRoot + System.IO.Path.DirectorySeparatorChar;
            string fullName = System.IO.Path.GetFullPath(fullFileName);
            if (!fullName.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件相对存储路径无效。");
            }
        }

        #endregion
    }
}
