/*
 * Page that streams a cached log as a downloadable text attachment. The guid query parameter
 * selects the cache entry, whose description and content are joined, with HTML line breaks turned
 * into CRLF. A missing parameter or an expired entry writes a client-side alert script instead of
 * a file.
 */
using System;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.Export;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.LogInfoModel
{
    public class DownLoadLog : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            var guid = Convert.ToString(Request.QueryString["guid"]);
            if (string.IsNullOrEmpty(guid))
            {
                Response.Write(@"<script>
                                jAlert('传入参数为空!');
                                </script>");
                return;
            }
            var theMager = LoginfoCacheManager.CreateInstance();
            var theCache = theMager.Get(guid);
            if (theCache == null)
            {
                Response.Write(@"<script>
                                jAlert('日志缓存过期!');
                                </script>");
                return;
            }
            string sOutPutfileName = theCache.OutPutDownLoadFileOutPutName;

            Response.Clear();                       //测试没有这两句不能读取到内容而能将文件产生
            Response.Buffer = false;
            Response.ContentType = "application/octet-stream";
            string logcontent = "";
            if (theCache.ShowLogDescription != null)
            {
                // All three spellings of the break tag are replaced. The description, when
                // present, comes before the log body with no separator between them.
                logcontent += theCache.ShowLogDescription.Replace("<br/>", "\r\n").Replace("<br />", "\r\n").Replace("<br>", "\r\n");
            }
            if (theCache.LogContent != null)
            {
                logcontent +=theCache.LogContent.Replace("<br/>", "\r\n").Replace("<br />", "\r\n").Replace("<br>", "\r\n");
            }
            char[] wcchartBlogFormat = logcontent.ToCharArray();

            //以下为处理文件名编码问题.如果文件名存在空格,.处理后,空格会编码造成类似%20的乱码
            string browser = HttpContext.Current.Request.ServerVariables["http_user_agent"].ToLower();
            // Browsers other than Firefox get the file name UTF-8 URL-encoded, while Firefox
            // receives it unchanged.
            if (browser.IndexOf("firefox") == -1)
            {
                sOutPutfileName = HttpUtility.UrlEncode(sOutPutfileName, System.Text.Encoding.UTF8);
            }
            Response.AppendHeader("content-disposition", "attachment;filename=" + sOutPutfileName);
            Response.Write(wcchartBlogFormat, 0, wcchartBlogFormat.Length);
            // Response.End stops the page, so nothing else is appended to the file body.
            Response.End();
        }

    }
}
