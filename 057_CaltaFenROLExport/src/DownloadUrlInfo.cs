/*
 * Holds what one download needs: the server file path, the name offered for saving and the
 * DeleteType. All three are set once in the constructor and are read-only afterwards.
 */
using System;
using System.IO;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 下载文件的信息。
    /// </summary>
    internal class DownloadUrlInfo
    {
        public DownloadUrlInfo(string path, string fileName, DeleteType deleteType)
        {
            // Path is required; an empty path throws ArgumentNullException just like null.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            this.Path = path;
            // A given file name is passed through Util.FileUtil.ReplaceInvalidCharsInFilename
            // before it is stored. Without one, the name is the last segment of the path, so
            // "D:\tmp\out.xls" gives "out.xls". A path ending in a separator gives an empty name
            // and throws ArgumentException.
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = Util.FileUtil.ReplaceInvalidCharsInFilename(fileName);
                this.FileName = fileName;
            }
            else
            {
                string tempName = System.IO.Path.GetFileName(path);
                if (string.IsNullOrEmpty(tempName))
                {
                    throw new ArgumentException("下载的文件路径不包括文件名", "path");
                }
                this.FileName = tempName;
            }
            this.DeleteType = deleteType;
        }

        /// <summary>
        /// 下载文件的路径。
        /// </summary>
        public string Path
        {
            get;
            private set;
        }

        /// <summary>
        /// 下载文件对应的文件名。
        /// </summary>
        public string FileName
        {
            get;
            private set;
        }

        /// <summary>
        /// 下载时是否自动删除文件。主要用于临时文件。
        /// </summary>
        public DeleteType DeleteType
        {
            get;
            private set;
        }
    }
}
