/*
 * Writes a form's table HTML inside a div that carries the form ID and theme, preceded by a link
 * to the theme's stylesheet under the application root. WriteXsltFormStyle reuses that output as
 * the body of an XSLT template matching /root, so the same markup serves both plain and
 * transformed rendering.
 */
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
            // ApplicationPath is "/" at the site root but "/app" in a subfolder, so a slash is
            // added, giving hrefs like /app/App_Themes/Blue/AppTheme.css.
            if (!appPath.EndsWith("/"))
                appPath += "/";
            writer.Write("<div class='FormStyle' formId='{0}' theme='{1}'>", HttpUtility.HtmlAttributeEncode(style.FormId), HttpUtility.HtmlAttributeEncode(theme));
            writer.Write("<link rel='stylesheet' type='text/css' href='{0}App_Themes/{1}/AppTheme.css' />", appPath, HttpUtility.UrlPathEncode(theme));
            // Content is written without encoding, so it must already be HTML, and well-formed XML
            // when it sits inside the XSLT stylesheet.
            writer.Write(style.Content);
            writer.Write("</div>");
        }

        /// <summary>
        /// 写成 XSLT 样式表：作用于表单数据的 XML（root），输出与 WriteFormStyle 相同的容器，
        /// 其中的表格（style.Content）由数据填充；xsl 为表格所用的模板。
        /// </summary>
        public static void WriteXsltFormStyle(HttpContext context, FormStyle style, String theme, TextWriter writer, String xsl)
        {
            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            writer.Write("<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">");
            writer.Write("<xsl:output method=\"html\" encoding=\"UTF-8\"/>");
            writer.Write("<xsl:template match=\"/root\">");
            WriteFormStyle(context, style, theme, writer);
            writer.Write("</xsl:template>");
            // The template text follows the /root template, so it must consist of top-level XSLT
            // elements.
            writer.Write(xsl);
            writer.Write("</xsl:stylesheet>");
        }
    }
}
