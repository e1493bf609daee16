/*
 * Gives callers a new UploadPlugin for each request for one, so each caller has its own unit-tree
 * cache and settings snapshot. It also serves a download handler that sends the file at the path
 * in the "Path" request value as an attachment and then deletes it.
 */
using CaltaFen.Nep;
using System;
using System.IO;
using System.Web;
using System.Web.Services;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    public class UploadPluginManager
    {
        /// <summary>
        /// A new instance each time, so cached unit trees are never shared between callers.
        /// </summary>
        public static IUploadPlugin NewInstance(IContext context)
        {
            return new UploadPlugin(context);
        }
    }

    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class DownLoadUserFile : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            string path = HttpContext.Current.Request["Path"];
            // When no file exists at the path, nothing is written to the response.
            if (File.Exists(path))
            {
                // The download name is the text after the last '/'.
                string fileName = path.Substring(path.LastIndexOf('/') + 1);
                byte[] file;

                using (FileStream stream = new FileStream(path, FileMode.Open))
                {
                    file = new byte[(int)stream.Length];
                    stream.Read(file, 0, file.Length);
                }

                HttpContext.Current.Response.Buffer = true;
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.Charset = "utf-8";
                HttpContext.Current.Response.HeaderEncoding = System.Text.Encoding.GetEncoding("utf-8");
                HttpContext.Current.Response.ContentEncoding = System.Text.Encoding.UTF8;
                HttpContext.Current.Response.ContentType = "application/octet-stream";
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment;filename=\"" + fileName + "\"");

                if (file.Length > 0)
                {
                    HttpContext.Current.Response.BinaryWrite(file);
                }
                HttpContext.Current.Response.Flush();
                // The file is deleted after the response is flushed and before it is ended.
                File.Delete(path);
                HttpContext.Current.Response.End();
            }
        }

        public bool IsReusable
        {
            get
            {
                // false asks ASP.NET for a new handler instance for every request.
                return false;
            }
        }
    }

}
