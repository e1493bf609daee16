/*
 * Collects body fragments for a printable HTML page and renders them with VML and office
 * namespaces, a page size taken from Width and Height, and shared table styling. Callers add
 * positioned or flowing HTML blocks and images in display order. Images are also kept in ImgDict,
 * keyed by the same file URL the markup references, so CreateWord can embed them as separate MIME
 * parts. GetHtml then strips table cells hidden with display:none.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.UI.QueryPanel.ExporWord
{
    /// <summary>
    /// Html结构
    /// </summary>
    public class HtmlStructure
    {
        public string Title;

        public int BlocksCount;


        public int Width = 796;


        public int Height = 1126;

        /// <summary>
        /// Keys are the prefixed file URLs, so adding the same name twice makes Dictionary.Add
        /// throw.
        /// </summary>
        public Dictionary<string, Byte[]> ImgDict = new Dictionary<string, Byte[]>();

        List<string> bodyList = new List<string>();

        public HtmlStructure(string title)
        {
            Title = title;
        }

        public void SetWidth(int width)
        {
            Width = width;
        }

        public void AddImg(string name, Byte[] data, int left, int top, int width, int height)
        {
            // The prefix makes the key equal to the src written into the shape, which lets the
            // image part be matched by its location.
            name = "file:///C:/" + name;
            ImgDict.Add(name, data);
            bodyList.Add(string.Format(@"
<v:shape type='#_x0000_t75' style='position:absolute;left:{1};top:{2};width:{3}px;height:{4}px;visibility:visible;mso-wrap-style:square'>
<v:imagedata src='{0}' />
</v:shape>", name, left, top, width, height));
        }

        public void AddImg(string name, Byte[] data)
        {
            name = "file:///C:/" + name;
            ImgDict.Add(name, data);
            bodyList.Add(string.Format(@"
<v:shape type='#_x0000_t75' style='visibility:visible;mso-wrap-style:square'>
<v:imagedata src='{0}' />
</v:shape>", name));
        }

        public void AddHtml(string html, int left, int top, int width, int height)
        {
            // Keeps a right margin: for left 100 and width 700, 100 + 700 + 20 = 820 exceeds the
            // default 796, so Width becomes 100 + 700 + 40 = 840.
            if (left + width + 20 > Width)
            {
                Width = left + width + 40;
            }
            // A GUID in "N" form is 32 hex digits; the "id" prefix keeps the identifier starting
            // with a letter.
            var id = "id" + System.Guid.NewGuid().ToString("N");
            bodyList.Add(string.Format(@"
<!--[if gte vml 1]>
<v:shape id='{0}' style='position:absolute;left:{1};top:{2};text-align:left;margin-left:0;margin-top:0;width:{3}px;height:{4}px;' />
<![endif]-->
<div v:shape='{0}'><div style='background:#FFFFFF;'>{5}</div></div>", id, left, top, width, height, html));
        }

        public void AddHtml(string html)
        {
            var divId = "id" + System.Guid.NewGuid().ToString("N");
            bodyList.Add(string.Format(@"
<div id='{0}'><div style='background:#FFFFFF;'>{1}</div></div>", divId, html));
        }

        public string GetHtml()
        {
            var sb = new StringBuilder();
            sb.AppendLine("<html xmlns:v='urn:schemas-microsoft-com:vml' xmlns:o='urn:schemas-microsoft-com:office:office'  xmlns:w='urn:schemas-microsoft-com:office:word' xmlns='http://www.w3.org/TR/REC-html40'>");
            sb.AppendLine("<head>");
            sb.AppendLine(@"<meta http-equiv=""content-type"" content=""text/html; charset=utf-8"">");
            sb.AppendLine("<title>" + Title + "</title>");
            sb.AppendLine(@"<!--[if gte mso 9]><xml> <w:WordDocument>  <w:View>Print</w:View>  <w:Zoom>100</w:Zoom>  <w:DoNotOptimizeForBrowser/> </w:WordDocument></xml><![endif]-->");
            sb.AppendLine(@"<style>
<!--
  /* Page Definitions */
@page SectionDiv
	{size:" + Width + "px " + Height + @"px;
	margin:20.0px 20.0px 20.0px 20.0px;
	mso-header-margin:20.0px;
	mso-footer-margin:20.0px;
	mso-paper-source:0;
	layout-grid:15.6pt;}
div.SectionDiv
	{page:SectionDiv;}
table {
    background-color: #FFFFFF;
    border-bottom: 1px solid #BCBCBC;
    border-collapse: collapse;
    border-spacing: 0;
    border-width: 0 0 1px;
    font-size: 12px;
    height: 0;
    margin: 0;
    padding: 0;
    table-layout: fixed;
    width: 0;
}
-->
</style>");

            sb.AppendLine(@"</head>");
            sb.AppendLine(@"<body>");
            sb.AppendLine(@"<div class=SectionDiv>");

            foreach (var eItem in bodyList)
            {
                sb.AppendLine(eItem);
            }
             
            sb.AppendLine(@"</div>");
            sb.AppendLine(@"</body>");

            sb.AppendLine(@"</html>");

            // Filtering runs on the complete document, so hidden cells are removed from every
            // added fragment.
            var filterHtml = FilterHtml(sb);
            
            return filterHtml;
        }

        /// <summary>
        /// 过滤HTML,去掉隐藏列
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private static string FilterHtml(StringBuilder text)
        {
            var exportHtml = text.ToString();
            // The non-greedy pattern matches one cell at a time. Without Singleline it cannot
            // match a cell whose content contains a line break.
            var r2 = new System.Text.RegularExpressions.Regex("<td[^>]*>.*?</td>");
            var ms2 = r2.Matches(exportHtml);
            for (var i = 0; i < ms2.Count; i++)
            {
                if (ms2[i].ToString().IndexOf("display:none", StringComparison.Ordinal) > 0)
                {
                    // String.Replace removes every identical copy of that cell at once.
                    exportHtml = exportHtml.Replace(ms2[i].ToString(), "");
                }
                System.Console.WriteLine(ms2[i].Value);
            }
            return exportHtml;
        }

    }
}
