/*
 * HTTP handler that sends one file from the wizard's temporary folder as a download. The file is
 * read fully into memory and written with an attachment header.
 */
using System.Web;
using System.Web.Services;
using CaltaFen.ROL.UI.Model.Types;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]

    public class DownLoad : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            string download = HttpContext.Current.Request["FileAddress"];
            string dir = ResultContainerModel.TempFolder();
            // Path.GetFileName drops any directory part of FileAddress, so the name is always
            // resolved inside the temporary folder.
            string path = System.IO.Path.Combine(dir, System.IO.Path.GetFileName(download));
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);
            byte[] bytes = new byte[(int)fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();
            HttpContext.Current.Response.ContentType = "application/octet-stream";
            //通知浏览器下载文件而不是打开   
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + HttpUtility.UrlEncode(download, System.Text.Encoding.UTF8));
            HttpContext.Current.Response.BinaryWrite(bytes);
            HttpContext.Current.Response.Flush();
            HttpContext.Current.Response.End();
        }

        public bool IsReusable
        {
            get
            {
                // False makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
