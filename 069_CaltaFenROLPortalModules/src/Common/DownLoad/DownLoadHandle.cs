/*
 * Serves a file download over HTTP. DownLoadConst resolves the request to a file path and name,
 * the whole file is read into memory, and the name is URL-encoded for most browsers. The source
 * file or its folder may then be deleted according to the request's DeleteType before the bytes
 * are sent. Any failure along the way becomes an "Error.txt" attachment holding the exception
 * message and stack trace, so one block of header-writing code at the end serves both the success
 * path and the error path.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Services;
using CaltaFen.ROL.UI.Common.DownLoad;

namespace CaltaFen.ROL.Portal.Modules.Common.DownLoad
{
    /// <summary>
    /// DownLoad 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class DownLoadHandle : IHttpHandler
    {
        /// <summary>
        /// 实现 <see cref="T:System.Web.IHttpHandler"/> 接口的类的实例使用该类进入生命的结束。
        /// </summary>
        /// <returns>如果类的实例被公共使用，则为 true；否则为 false。</returns>
        public bool IsReusable
        {
            // Returning false makes ASP.NET create a fresh handler for each request instead of
            // reusing this instance.
            get { return false; }
        }

        #region IHttpHandler 成员
        /// <summary>
        /// 由于其中的逻辑稍有复杂，修改时做了些注释。
        /// </summary>
        public void ProcessRequest (HttpContext context)
        {
            // These are declared outside the try so the catch can replace filename and bytes, and
            // the shared header code after it still sees them.
            DownloadUrlInfo info = null;
            string filename = string.Empty;
            Byte[] bytes = null;
            try
            {
                //获取下载文件路径及参数
                info = DownLoadConst.GetInfoByRequest(context);
                // Spaces become underscores before any encoding, so "my report.xls" is sent as
                // "my_report.xls".
                filename = info.FileName.Replace(' ', '_');

                //检测文件是否存在
                string savePath = info.Path;
                if (!File.Exists(savePath))
                {
                    // This is caught below like every other failure, so the client receives
                    // Error.txt with this message instead of an HTTP error status.
                    throw new FileNotFoundException("文件不存在。", savePath);
                }

                using (FileStream fs = new FileStream(savePath, FileMode.Open))
                {
                    // An empty file is treated as a generation failure rather than sent as a
                    // zero-byte download.
                    if (fs.Length == 0)
                    {
                        throw new FileLoadException("文件大小为0，可能文件未正常生成！");
                    }
                    // The buffer is sized from the stream length cast to int, and the whole
                    // content stays in memory until it is written to the response.
                    bytes = new Byte[(int) fs.Length];
                    fs.Read(bytes, 0, bytes.Length);
                }

                //检测是否为Firefox浏览器，如果不是，则进行编码
                string s = (HttpContext.Current.Request.ServerVariables["http_user_agent"] ?? string.Empty).ToLower();
                // Firefox浏览器不需进行编码 
                if (s.IndexOf("firefox") == -1)
                {
                    // UTF-8 URL encoding lets non-ASCII names pass through the Content-Disposition
                    // header; spaces are already underscores by this point.
                    filename = System.Web.HttpUtility.UrlEncode(filename, Encoding.UTF8);
                }

                //删除文件。
                switch (info.DeleteType)
                {
                    // Deletion happens only after the bytes are in memory, so the file can be
                    // removed before the response is written.
                    case DeleteType.File:
                        if (File.Exists(savePath))
                            File.Delete(savePath);
                        break;
                    // This recursively removes the whole containing directory, including any other
                    // files in it.
                    case DeleteType.Folder:
                        string folder = Path.GetDirectoryName(savePath);
                        if (!string.IsNullOrEmpty(savePath) && !string.IsNullOrEmpty(folder) &&
                            Directory.Exists(folder))
                            Directory.Delete(folder, true);
                        break;
                    case DeleteType.NoDelete:
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                //输出错误信息
                filename = "Error.txt";
                StringBuilder sb = new StringBuilder();
                sb.Append(ex.Message).AppendLine().Append(ex.StackTrace);
                bytes = Encoding.UTF8.GetBytes(sb.ToString());
            }
            //设置返回头。
            HttpContext.Current.Response.ContentType = DownLoadConst.GetContentTypeByFileName(filename);
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + filename);
            // The length is taken from the buffer, which is either the file content or the UTF-8
            // bytes of the error text.
            HttpContext.Current.Response.AddHeader("Content-Length", bytes.Length.ToString());
            HttpContext.Current.Response.BinaryWrite(bytes);
        }

        #endregion
    }
}
