/*
 * Serves a file-configuration workbook as a download. The workbook's bytes are taken from the
 * session entry named by the "id" query parameter. The response is sent as an xls attachment named
 * after the login name, after which the session entry is removed. The handler is not reusable.
 */
using System.Collections.Generic;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.Nep.Web;
using CaltaFen.Framework.Cache;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel
{
    public class DwonLoadFileConfig : HttpHandler
    {
        protected override void ProcessRequest(IContext context, System.Web.HttpContext httpContext)
        {
            // Without an "id" parameter, the handler returns and writes nothing.
            if (string.IsNullOrEmpty(httpContext.Request.QueryString["id"]))
                return;

            string loginName = Context.GetLoginName(context);
            // For login "u1", the file name is "u1_文件配置信息.xls".
            string FileName = loginName + "_文件配置信息.xls";

            if (string.IsNullOrEmpty(FileName))
                return;

            // The headers are set before the session lookup, so a missing entry still sends these
            // headers with an empty body.
            HttpContext.Current.Response.ContentType = "application/octet-stream";
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName);

            // A missing or expired session entry makes data1 null; nothing is sent then.
            byte[] data1 = (byte[])httpContext.Session[httpContext.Request.QueryString["id"]];
            if (data1 == null)
                return;
            HttpContext.Current.Response.AddHeader("Content-Length", data1.Length.ToString());
            //缓存流中的数据  
            HttpContext.Current.Response.BinaryWrite(data1);
            HttpContext.Current.Response.Flush();
            // Response.End normally aborts the thread, so the session entry is removed before it.
            httpContext.Session.Remove(httpContext.Request.QueryString["id"]);
            HttpContext.Current.Response.End();
        }
        public override bool IsReusable
        {
            get { return false; }
        }
    }
}
