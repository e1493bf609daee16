/*
 * Builds and parses the query string of the download handler URL, and picks an HTTP content type
 * for a download from its file extension. GetDownLoadUrl writes a DownloadUrlInfo's path, file
 * name and delete type into an app-relative URL to DownLoadHandle.ashx. GetInfoByRequest reads the
 * same three parameters back from the handler's request and rebuilds a DownloadUrlInfo. Both
 * methods use the three parameter-name constants, so changing one changes both the written and the
 * read URL.
 */
using System;
using System.Text;
using System.Web;
using System.IO;

namespace CaltaFen.ROL.Export
{
    /// <summary>
    /// 下载时URL中所包含的参数名
    /// </summary>
    internal class DownLoadConst
    {
        private const string UrlPathStr = "Path";
        private const string UrlAutoDeleteStr = "AutoDelete";
        private const string UrlFileName = "FileName";

        /// <summary>
        /// 构造DownLoad的URL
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

            // The URL keeps its leading ~ because this method does not resolve it to an absolute
            // path.
            StringBuilder urlBuilder = new StringBuilder("~/Modules/Common/DownLoad/DownLoadHandle.ashx?");
            // Path and file name are URL-encoded so that separators, spaces or & in them cannot
            // split the query string.
            urlBuilder.Append(UrlPathStr).Append("=").Append(currentContext.Server.UrlEncode(downloadUrlInfo.Path)).Append("&");
            urlBuilder.Append(UrlFileName).Append("=").Append(currentContext.Server.UrlEncode(downloadUrlInfo.FileName)).Append("&");
            // The delete type goes out as the integer of its low byte, so a member with value 1
            // writes AutoDelete=1. GetInfoByRequest reverses these casts.
            urlBuilder.Append(UrlAutoDeleteStr).Append("=").Append((int)(byte)downloadUrlInfo.DeleteType);

            return urlBuilder.ToString();
        }

        /// <summary>
        /// 从请求中得到下载信息。
        /// </summary>
        /// <param name="currentContext"></param>
        /// <returns></returns>
        public static DownloadUrlInfo GetInfoByRequest(HttpContext currentContext)
        {
            if (currentContext == null)
            {
                throw new ArgumentNullException("currentContext");
            }

            // Request[name] searches the query string, form fields, cookies and server variables,
            // so the value may also come from a posted form.
            string autoDeleteStr = currentContext.Request[UrlAutoDeleteStr];
            int intValue = 0;
            DeleteType DeleteType = DeleteType.NoDelete;
            // A missing or non-numeric AutoDelete leaves NoDelete. The byte cast keeps only the
            // low 8 bits in an unchecked context, so "258" becomes 2. No check is made that the
            // result is a defined member.
            if (!string.IsNullOrEmpty(autoDeleteStr)
                && int.TryParse(autoDeleteStr, out intValue))
            {
                DeleteType = (DeleteType)(byte)intValue;
            }

            // The file name is optional. A null or empty value goes on to the DownloadUrlInfo
            // constructor, which then takes the name from the path.
            string fileName = currentContext.Request[UrlFileName];
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = currentContext.Server.UrlDecode(fileName);
            }

            string path = currentContext.Request[UrlPathStr];
            // Path is the only required parameter; its absence throws NullReferenceException here.
            if (string.IsNullOrEmpty(path))
            {
                throw new NullReferenceException("请求URL地址中路径参数为空！");
            }
            path = currentContext.Server.UrlDecode(path);

            return new DownloadUrlInfo(path, fileName, DeleteType); ;
        }

        /// <summary>
        /// 通过文件名，获取不同的ContentType。
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetContentTypeByFileName(string fileName)
        {
            // A null or empty name gets the generic binary type, the same as an unknown extension.
            if (string.IsNullOrEmpty(fileName))
            {
                return "application/octet-stream";
            }
            string extensionName = Path.GetExtension(fileName);
            string contentType;
            // Matching is exact and case-sensitive: "report.XLS" has extension ".XLS" and falls to
            // the default. Only ".jpeg", not ".jpg", maps to image/jpeg.
            switch (extensionName)
            {
                case ".xls":
                    contentType = "application/msexcel";
                    break;
                case ".pdf":
                    contentType = "application/pdf";
                    break;
                case ".txt":
                    contentType = "text/plain";
                    break;
                case ".zip":
                    contentType = "application/zip";
                    break;
                case ".doc":
                    contentType = "application/msword";
                    break;
                case ".ppt":
                    contentType = "application/mspowerpoint";
                    break;
                case ".chm":
                    contentType = "application/mshelp";
                    break;
                case ".xml":
                    contentType = "application/xml";
                    break;
                case ".gif":
                    contentType = "image/gif";
                    break;
                case ".jpeg":
                    contentType = "image/jpeg";
                    break;
                default:
                    contentType = "application/octet-stream";
                    break;
            }
            return contentType;
        }
    }
}
