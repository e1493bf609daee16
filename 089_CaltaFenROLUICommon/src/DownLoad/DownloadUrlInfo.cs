/*
 * Holds an immutable description of one download: the file's path, the name offered to the client
 * and what to do with the file afterwards. The constructor requires a path and always fills in a
 * file name.
 */
using System;
using System.Web;
using System.IO;

using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Util;

namespace CaltaFen.ROL.UI.Common.DownLoad
{
    /// <summary>
    /// 下载URL的定义
    /// </summary>
    public class DownloadUrlInfo
    {
        #region construct

        /// <summary>
        /// 非静态类的构造方法
        /// </summary>
        /// <param name="path">文件的绝对路径</param>
        /// <param name="fileName">文件的文件名(可为空）</param>
        /// <param name="deleteType">获取下载文件后是否自动删除文件</param>
        public DownloadUrlInfo(string path, string fileName, DeleteType deleteType = DeleteType.NoDelete)
        {
            // The path is the one required value.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            this.Path = path;

            // A supplied name is cleaned of invalid file-name characters.
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = FileUtil.ReplaceInvalidCharsInFilename(fileName);
                this.FileName = fileName;
            }
            else
            {
                // Otherwise the name comes from the path: "C:\tmp\report.xls" gives "report.xls",
                // while a path ending in a separator gives an empty name and the exception below.
                string tempName = System.IO.Path.GetFileName(path);
                if (string.IsNullOrEmpty(tempName))
                {
                    throw new ArgumentException("下载的文件路径不包括文件名", "path");
                }
                this.FileName = tempName;
            }

            // Defaults to NoDelete when the caller passes no delete type.
            this.DeleteType = deleteType;
        }
        #endregion

        #region public properties

        /// <summary>
        /// 文件的绝对路径
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// 下载文件的时候给下载方的文件名
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 获取下载文件后的删除方式
        /// </summary>
        public DeleteType DeleteType { get; private set; }
        #endregion
    }
}
