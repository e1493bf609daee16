/*
 * HTTP handler that returns one file from ExportManager.TempAddress as an Excel attachment. The
 * request's DeleteAddress names a subfolder and FileAddress names the file inside it. The combined
 * path is resolved and must lie under the temp root; otherwise the response is 403 and nothing is
 * read.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.IO;
using CaltaFen.ROL.Export;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public partial class DownLoad : IHttpHandler, IRequiresSessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            string file_address = ExportManager.TempAddress;
            string file_name = System.Web.HttpContext.Current.Request["FileAddress"];
            string header_name = file_name;
            string user_agent = System.Web.HttpContext.Current.Request.ServerVariables["http_user_agent"].ToLower();
            if (user_agent.IndexOf("firefox") == -1)
            {
                //firefox不要转，其余(IE7,IE8,chorme)转
                //该方式文件名不能出现空格，否则没有解码
                header_name = HttpUtility.UrlEncode(header_name, System.Text.Encoding.UTF8);
            }
            string delete_name = System.Web.HttpContext.Current.Request["DeleteAddress"];
            string delete_address = Path.Combine(file_address, delete_name);
            string the_way = Path.Combine(delete_address, file_name);
            // Appending exactly one separator after trimming makes the prefix test match whole
            // folder names. With root C:\tmp, C:\tmp2\a.xls fails the check while C:\tmp\sub\a.xls
            // passes.
            string root_address = Path.GetFullPath(file_address).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(the_way).StartsWith(root_address, StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 403;
                return;
            }
            // The whole file is read into a single buffer before any header is written, so the
            // response size equals the file length.
            FileStream stream = new FileStream(the_way, FileMode.Open);
            byte[] fileBytes = new byte[(int)stream.Length];
            stream.Read(fileBytes, 0, fileBytes.Length);
            stream.Close();
            System.Web.HttpContext.Current.Response.ContentType = "application/msexcel";
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + header_name);
            System.Web.HttpContext.Current.Response.BinaryWrite(fileBytes);
            context.Response.Flush();
        }

        /// <summary>
        /// Returning false means a handler instance is not reused for another request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
