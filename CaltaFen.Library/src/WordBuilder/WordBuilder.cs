using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using CaltaFen.Library.WordBuilder.PageDef;

namespace CaltaFen.Library.WordBuilder
{
    /// <summary>
    /// Builds a Word document as Word-flavoured HTML: page sections (each with its own paper and
    /// orientation, begun on a new page), a global style sheet, and the document title. HtmlText is
    /// what a browser previews; SaveAsDoc writes the same text as a .doc file that Word opens.
    /// </summary>
    public class WordBuilder
    {
        private readonly List<PageSection> _sections = new List<PageSection>();
        private readonly StringBuilder _globalStyle = new StringBuilder();
        private readonly bool _showTitle;

        /// <param name="firstSection">the first section (the letter)</param>
        /// <param name="docTitle">the document title: the file names and the HTML title take it</param>
        /// <param name="showTitle">true to head the first section with the title</param>
        public WordBuilder(PageSection firstSection, string docTitle, bool showTitle)
        {
            DocTitle = docTitle;
            _showTitle = showTitle;
            AppendSection(firstSection);
        }

        public string DocTitle { get; private set; }

        /// <summary>Adds a section after the others; it begins on a new page.</summary>
        public void AppendSection(PageSection section)
        {
            _sections.Add(section);
        }

        /// <summary>Adds CSS rules to the document's style sheet.</summary>
        public void AppendGlobalStyle(string style)
        {
            if (!string.IsNullOrEmpty(style))
            {
                _globalStyle.AppendLine(style);
            }
        }

        /// <summary>
        /// Removes from the HTML every element of the tag (with what it holds) whose style
        /// attribute contains the given style text, e.g. the rows "display:none;" hides.
        /// Case and blanks in the style are ignored.
        /// </summary>
        public string FilterHiddenLabel(string html, string tagName, string style)
        {
            if (string.IsNullOrEmpty(html) || string.IsNullOrEmpty(tagName) || string.IsNullOrEmpty(style))
            {
                return html;
            }
            string wanted = Squeeze(style);
            Regex open = new Regex("<" + Regex.Escape(tagName) + @"\b[^>]*>", RegexOptions.IgnoreCase);
            Regex styleAttr = new Regex(@"\bstyle\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
            StringBuilder result = new StringBuilder();
            int pos = 0;
            Match m = open.Match(html, pos);
            while (m.Success)
            {
                Match s = styleAttr.Match(m.Value);
                string value = s.Success ? (s.Groups[2].Success ? s.Groups[2].Value : s.Groups[3].Value) : null;
                if (value != null && Squeeze(value).Contains(wanted))
                {
                    int end = FindElementEnd(html, tagName, m.Index + m.Length);
                    result.Append(html, pos, m.Index - pos);
                    pos = end;
                    m = open.Match(html, pos);
                }
                else
                {
                    m = m.NextMatch();
                }
            }
            result.Append(html, pos, html.Length - pos);
            return result.ToString();
        }

        /// <summary>The position after the closing tag of the element whose opening tag ends at start.</summary>
        private static int FindElementEnd(string html, string tagName, int start)
        {
            Regex tag = new Regex("<(/?)" + Regex.Escape(tagName) + @"\b[^>]*>", RegexOptions.IgnoreCase);
            int depth = 1;
            Match m = tag.Match(html, start);
            while (m.Success)
            {
                depth += m.Groups[1].Value.Length == 0 ? 1 : -1;
                if (depth == 0)
                {
                    return m.Index + m.Length;
                }
                m = m.NextMatch();
            }
            return html.Length;
        }

        private static string Squeeze(string text)
        {
            return Regex.Replace(text, @"\s+", "").ToLowerInvariant();
        }

        /// <summary>The whole document as Word HTML.</summary>
        public string HtmlText
        {
            get
            {
                StringBuilder doc = new StringBuilder();
                doc.AppendLine("<html xmlns:v=\"urn:schemas-microsoft-com:vml\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:w=\"urn:schemas-microsoft-com:office:word\" xmlns=\"http://www.w3.org/TR/REC-html40\">");
                doc.AppendLine("<head>");
                doc.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
                doc.AppendLine("<meta name=\"ProgId\" content=\"Word.Document\">");
                doc.Append("<title>").Append(Encode(DocTitle)).AppendLine("</title>");
                doc.AppendLine("<!--[if gte mso 9]><xml><w:WordDocument><w:View>Print</w:View></w:WordDocument></xml><![endif]-->");
                doc.AppendLine("<style>");
                foreach (PageSection section in _sections)
                {
                    AppendPageStyle(doc, section.Definition);
                }
                doc.Append(_globalStyle);
                doc.AppendLine("</style>");
                doc.AppendLine("</head>");
                doc.AppendLine("<body>");
                for (int i = 0; i < _sections.Count; i++)
                {
                    PageSectionDefinition def = _sections[i].Definition;
                    if (i > 0)
                    {
                        doc.AppendLine("<br clear=\"all\" style=\"page-break-before:always;mso-break-type:section-break\">");
                    }
                    doc.Append("<div class=\"").Append(def.SectionName).AppendLine("\">");
                    if (i == 0 && _showTitle && !string.IsNullOrEmpty(DocTitle))
                    {
                        doc.Append("<h1 style=\"text-align:center\">").Append(Encode(DocTitle)).AppendLine("</h1>");
                    }
                    doc.AppendLine(_sections[i].Html);
                    doc.AppendLine("</div>");
                }
                doc.AppendLine("</body>");
                doc.AppendLine("</html>");
                return doc.ToString();
            }
        }

        private static void AppendPageStyle(StringBuilder doc, PageSectionDefinition def)
        {
            PageDefine page = def.Page;
            double width = def.IsLandscape ? page.Height : page.Width;
            double height = def.IsLandscape ? page.Width : page.Height;
            doc.Append("@page ").Append(def.SectionName).Append(" {")
                .Append("size:").Append(Cm(width)).Append(' ').Append(Cm(height)).Append(';')
                .Append("margin:").Append(Cm(page.MarginTop)).Append(' ').Append(Cm(page.MarginRight)).Append(' ')
                .Append(Cm(page.MarginBottom)).Append(' ').Append(Cm(page.MarginLeft)).Append(';');
            if (def.IsLandscape)
            {
                doc.Append("mso-page-orientation:landscape;");
            }
            if (def.ShowPageNumber)
            {
                doc.Append("mso-page-numbers:1;");
            }
            doc.AppendLine("}");
            doc.Append("div.").Append(def.SectionName).Append(" {page:").Append(def.SectionName).AppendLine(";}");
        }

        private static string Cm(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture) + "cm";
        }

        private static string Encode(string text)
        {
            return System.Net.WebUtility.HtmlEncode(text ?? "");
        }

        /// <summary>Writes the document to the file (UTF-8), making its folder if need be.</summary>
        public void SaveAsDoc(string fileName)
        {
            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            System.IO.File.WriteAllText(fileName, HtmlText, new UTF8Encoding(true));
        }
    }
}
