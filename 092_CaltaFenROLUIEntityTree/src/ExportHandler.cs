/*
 * Serves the export file prepared by ExportEntitysModel. ProcessRequest passes DoRequest to
 * AppUtils.DoRequest. DoRequest reads the object stored in the session under "Export_File" and
 * writes it out, either through the Excel helper's own Send or as a text attachment.
 */
using System;
using System.IO.Compression;
using System.Text;
using System.Web;
using System.Web.SessionState;
using CaltaFen.Nep;
using CaltaFen.ROL.FormDataIO;

namespace CaltaFen.ROL.UI.EntityTree {
    /// <summary>
    /// 数据导出接口
    /// </summary>
    public class ExportHandler : IHttpHandler, IRequiresSessionState
    {
        #region 私有属性
        private IContext IContext { get; set; }
        #endregion

        #region private Methods
        /// <summary>
        /// A missing session entry raises an exception. An entry that is neither an
        /// ExportToExcelHelper nor an IExport produces no output.
        /// </summary>
        private void DoRequest(IContext context, HttpContext httpContext)
        {
            object oFile = httpContext.Session["Export_File"];
            if (oFile == null)
                throw new NullReferenceException("找不到文件");
            if ((oFile as ExportToExcelHelper) != null)
            {
                ExportToExcelHelper export = oFile as ExportToExcelHelper;
                export.Send();
                return;
            }
            IExport export2 = oFile as IExport;
            if (export2 != null)
            {
                export2.Flush();
                string fileName = "实体导出数据";
                fileName += ".txt";
                string ua = HttpContext.Current.Request.Headers["User-Agent"] ?? "";
                // Only user agents containing MSIE get the UTF-8 URL-encoded file name in
                // Content-Disposition; other clients receive the raw name.
                if (ua.Contains("MSIE"))
                    fileName = HttpUtility.UrlEncode(fileName, Encoding.UTF8);
                httpContext.Response.ContentType = "APPLICATION/OCTET-STREAM";
                httpContext.Response.AppendHeader("Content-Disposition", "attachment;   filename=\"" + fileName + "\"");
                // The body is gzip-compressed only when Accept-Encoding mentions gzip. The filter
                // is installed before the bytes are written.
                if ((httpContext.Request.Headers.Get("Accept-Encoding") ?? "").Contains("gzip"))
                {
                    httpContext.Response.Filter = new GZipStream(httpContext.Response.Filter, CompressionMode.Compress);
                    httpContext.Response.AppendHeader("Content-Encoding", "gzip");
                }
                httpContext.Response.BinaryWrite(export2.ToByteArray());
            }

        }

        #endregion

        #region IHttpHandler 成员

        public void ProcessRequest(HttpContext context)
        {
            AppUtils.DoRequest(context.Session, DoRequest, context);
        }

        /// <summary>
        /// Returning false means ASP.NET does not reuse a handler instance for another request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }

        #endregion

    }
}
