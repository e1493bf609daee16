using System;
using System.IO;
using System.Web;

namespace CaltaFen.ROL.UI.Controls.Grid
{
    /// <summary>
    /// 把表单样式写成页面按地址读取的静态样式文件：表单表格的 HTML 包在一个标明表单号与主题的
    /// 容器中，主题的样式表按应用的虚拟路径引用。
    /// </summary>
    public static class FormStyleProvider
    {
        public static void WriteFormStyle(HttpContext context, FormStyle style, String theme, TextWriter writer)
        {
            string appPath = context == null ? "/" : context.Request.ApplicationPath;
            if (!appPath.EndsWith("/"))
                appPath += "/";
            writer.Write("<div class='FormStyle' formId='{0}' theme='{1}'>", HttpUtility.HtmlAttributeEncode(style.FormId), HttpUtility.HtmlAttributeEncode(theme));
            writer.Write("<link rel='stylesheet' type='text/css' href='{0}App_Themes/{1}/AppTheme.css' />", appPath, HttpUtility.UrlPathEncode(theme));
            writer.Write(style.Content);
            writer.Write("</div>");
        }
    }
}
