/*
 * Turns a DownloadUrlInfo into a query string for the common download handler, and reads one back
 * from a request. GetDownLoadUrl writes the path, file name and delete type under the constant
 * parameter names, and GetInfoByRequest reads the same names back. The two methods must therefore
 * change together. GetContentTypeByFileName chooses the response content type from the file
 * extension.
 */
using System;
using System.Text;
using System.Web;

using CaltaFen.Framework;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Util;
using System.IO;

namespace CaltaFen.ROL.UI.Common.DownLoad
{
    /// <summary>
    /// 系统生成的文件通用下载类常量管理类
    /// </summary>
    public class DownLoadConst
    {
        #region const

        /// <summary>
        /// URL参数-文件的路径
        /// </summary>
        private const string UrlPathStr = "Path";

        /// <summary>
        /// URL参数-是否自动删除文件
        /// </summary>
        private const string UrlAutoDeleteStr = "AutoDelete";

        /// <summary>
        /// URL参数-文件名
        /// </summary>
        private const string UrlFileName = "FileName";


        #endregion

        #region public methods
        /// <summary>
        /// 获取下载请求的URL全路径并对相关参数进行编码
        /// </summary>
        /// <param name="downloadUrlInfo"></param>
        /// <param name="currentContext"></param>
        /// <returns></returns>
        public static string GetDownLoadUrl(DownloadUrlInfo downloadUrlInfo, HttpContext currentContext)
        {
            if (downloadUrlInfo == null)
            {
                throw new ArgumentNullException("downloadUrlInfo");
            }
            if (currentContext == null)
            {
                throw new ArgumentNullException("currentContext");
            }
            // The path is application-relative ("~/"), so the caller must resolve it before it
            // reaches the browser.
            StringBuilder sb = new StringBuilder(@"~/Modules/Common/DownLoad/DownLoadHandle.ashx?");
            // Path and file name are URL-encoded so characters such as '&' or '=' cannot break the
            // query string.
            sb.Append(UrlPathStr).Append("=").Append(currentContext.Server.UrlEncode(downloadUrlInfo.Path)).Append("&");
            sb.Append(UrlFileName).Append("=").Append(currentContext.Server.UrlEncode(downloadUrlInfo.FileName)).Append("&");
            // The delete type is written as its numeric byte value, which GetInfoByRequest parses
            // back.
            sb.Append(UrlAutoDeleteStr).Append("=").Append((byte)downloadUrlInfo.DeleteType);
            return sb.ToString();
        }

        /// <summary>
        /// 通过请求获取下载请求的信息
        /// </summary>
        /// <param name="currentContext">当前Web请求上下文</param>
        public static DownloadUrlInfo GetInfoByRequest(HttpContext currentContext)
        {
            if (currentContext == null)
            {
                throw new ArgumentNullException("currentContext");
            }
            string autoDeleteStr = currentContext.Request[UrlAutoDeleteStr];
            int tempIntValue = 0;
            DeleteType deleteType = DeleteType.NoDelete;
            // A missing or non-numeric value leaves NoDelete.
            if (!string.IsNullOrEmpty(autoDeleteStr) && int.TryParse(autoDeleteStr, out tempIntValue))
            {
                // The parsed int is narrowed to byte first; in the default unchecked context 300
                // becomes 44.
                deleteType = (DeleteType)(byte)tempIntValue;
            }

            string fileName = currentContext.Request[UrlFileName];
            // The file name is optional, because DownloadUrlInfo falls back to the name taken from
            // the path.
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = currentContext.Server.UrlDecode(fileName);
            }

            string path = currentContext.Request[UrlPathStr];
            // The path is required; without it there is nothing to serve.
            if (string.IsNullOrEmpty(path))
            {
                throw new NullReferenceException("请求URL地址中路径参数为空！");
            }
            path = currentContext.Server.UrlDecode(path);
            // The constructor also strips invalid characters from the file name.
            return new DownloadUrlInfo(path, fileName, deleteType);
        }

        /// <summary>
        /// 通过文件名后缀获取内容类型
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetContentTypeByFileName(string fileName)
        {
            // With no name there is no extension to go on, so the generic binary type is used.
            if (string.IsNullOrEmpty(fileName))
            {
                return "application/octet-stream";
            }
            // GetExtension keeps the leading dot, which the cases below match.
            string fileExt = Path.GetExtension(fileName);
            string rtnStr;
            // Matching is exact and case-sensitive, so ".XLS" or ".jpg" fall to the default.
            switch (fileExt)
            {
                case ".xls":
                    rtnStr = "application/msexcel";
                    break;
                case ".pdf":
                    rtnStr = "application/pdf";
                    break;
                case ".txt":
                    rtnStr = "text/plain";
                    break;
                case ".zip":
                    rtnStr = "application/zip";
                    break;
                case ".doc":
                    rtnStr = "application/msword";
                    break;
                case ".ppt":
                    rtnStr = "application/mspowerpoint";
                    break;
                case ".chm":
                    rtnStr = "application/mshelp";
                    break;
                case ".xml":
                    rtnStr = "application/xml";
                    break;
                case ".gif":
                    rtnStr = "image/gif";
                    break;
                case ".jpeg":
                    rtnStr = "image/jpeg";
                    break;
                default:
                    rtnStr = "application/octet-stream";
                    break;
            }
            return rtnStr;
        }
        #endregion
    }
}
