/*
 * Entry points that turn HTML into a PDF written to a caller-supplied stream, by two routes. The
 * HtmlData methods save the HTML to a GUID-named file under \temp and pass that path to HtmlToPdf,
 * which screenshots it; the file is deleted afterwards. The Html and Url methods parse the markup
 * with iTextSharp's HtmlWorker instead, using a style sheet that registers the SimHei system font
 * with Identity-H encoding so Chinese text can render. The Print variants add a script asking the
 * viewer to print and close, and hide the viewer's menus and toolbars.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using iTextSharp.text;
using iTextSharp.text.html;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;

namespace CaltaFen.Library.Imports.Pdf
{
    public class PdfGenerator
    {
        /// <summary>
        /// 生成打印Pdf
        /// </summary>
        /// <param name="htmlData">Html数据</param>
        /// <param name="pdfName">Pdf名称</param>
        /// <param name="outputStream">输出流</param>
        public static void GeneratePdfPrintFromHtmlData(string htmlData, string pdfName, Stream outputStream)
        {
            HtmlToPdf htmlToPdf = new HtmlToPdf();
            // A rooted path without a drive letter, so \temp resolves on the current drive.
            string pdfDirectory = @"\temp";
            // A GUID in format N (32 hex digits, no dashes) keeps concurrent calls from sharing
            // one HTML file.
            string htmlPath = Path.Combine(pdfDirectory, Guid.NewGuid().ToString("N") + ".html");
            if (!Directory.Exists(pdfDirectory))
            {
                Directory.CreateDirectory(pdfDirectory);
            }

            htmlToPdf.SaveStaticHtml(htmlData, htmlPath);
            // An empty name becomes Export.pdf and a name without an extension gets .pdf, e.g.
            // report becomes report.pdf; HtmlToPdf uses only this path's directory, as the place
            // for its temporary bitmaps.
            if (string.IsNullOrEmpty(pdfName))
            {
                pdfName = "Export.pdf";
            }
            else
            {
                if (string.IsNullOrEmpty(Path.GetExtension(pdfName)))
                {
                    pdfName = string.Format("{0}.pdf", pdfName);
                }
            }
            string path = Path.Combine(pdfDirectory, pdfName);
            try
            {
                htmlToPdf.PrintPdf(htmlPath, path, outputStream); //执行转换
            }
            finally
            {
                // The temporary HTML file is removed whether or not the conversion throws.
                System.IO.File.Delete(htmlPath);
            }
        }

        /// <summary>
        /// 生成Pdf
        /// </summary>
        /// <param name="htmlData">Html数据</param>
        /// <param name="pdfName">Pdf名称</param>
        /// <param name="outputStream">输出流</param>
        public static void GeneratePdfFromHtmlData(string htmlData, string pdfName, Stream outputStream)
        {
            // Same steps as GeneratePdfPrintFromHtmlData but calls CreatPdf, so the PDF carries no
            // print script.
            HtmlToPdf htmlToPdf = new HtmlToPdf();
            string pdfDirectory = @"\temp";
            string htmlPath = Path.Combine(pdfDirectory, Guid.NewGuid().ToString("N") + ".html");
            if (!Directory.Exists(pdfDirectory))
            {
                Directory.CreateDirectory(pdfDirectory);
            }

            htmlToPdf.SaveStaticHtml(htmlData, htmlPath);
            if (string.IsNullOrEmpty(pdfName))
            {
                pdfName = "Export.pdf";
            }
            else
            {
                if (string.IsNullOrEmpty(Path.GetExtension(pdfName)))
                {
                    pdfName = string.Format("{0}.pdf", pdfName);
                }
            }
            string path = Path.Combine(pdfDirectory, pdfName);
            try
            {
                htmlToPdf.CreatPdf(htmlPath, path, outputStream); //执行转换
            }
            finally
            {
                System.IO.File.Delete(htmlPath);
            }
        }

        /// <summary>
        /// 生成Pdf
        /// </summary>
        /// <param name="htmlGetUrl">Url地址</param>
        /// <param name="outputStream">输出流</param>
        public static void GeneratePdfFromUrl(string htmlGetUrl, Stream outputStream)
        {
            // Fetches the page over HTTP and streams it, read as UTF-8, into GeneratePdfFromHtml.
            HttpWebRequest htmlRequest = (HttpWebRequest)WebRequest.Create(htmlGetUrl);
            // Inside an ASP.NET request, forwards the browser's user agent and sends the process's
            // default credentials; outside a request, the call goes out with default settings.
            if(HttpContext.Current != null)
            {
                htmlRequest.UserAgent = HttpContext.Current.Request.UserAgent;
                htmlRequest.CookieContainer = new CookieContainer();
                htmlRequest.Credentials = CredentialCache.DefaultCredentials;
            }
            WebResponse htmlResponse = htmlRequest.GetResponse();
            Stream htmlStream = htmlResponse.GetResponseStream();
            StreamReader htmlReader = new StreamReader(htmlStream, System.Text.Encoding.UTF8);
            try
            {
                GeneratePdfFromHtml(htmlReader, outputStream);
            }
            finally
            {
                // Releases the HTTP reader, stream and response even when conversion fails.
                htmlReader.Close();
                htmlStream.Close();
                htmlResponse.Close();
            }
        }

        /// <summary>
        /// 生成打印Pdf
        /// </summary>
        /// <param name="htmlReader">Html阅读器</param>
        /// <param name="outputStream">Pdf输出流</param>
        public static void GeneratePdfPrintFormHtml(TextReader htmlReader, Stream outputStream)
        {
            // Margins are 30 left and right and 50 top and bottom; unlike HtmlToPdf, CloseStream
            // is not set to false here.
            Document pdfDocument = new Document(PageSize.A4, 30, 30, 50, 50);
            PdfWriter writer = PdfWriter.GetInstance(pdfDocument, outputStream);
            pdfDocument.Open();
            try
            {
                StyleSheet ss = new StyleSheet();
                // The fonts folder is a sibling of the system directory, e.g. C:\Windows\System32
                // gives C:\Windows\fonts.
                string fontPath = Path.Combine(Path.GetDirectoryName(Environment.SystemDirectory), "fonts");
                // Registration must happen before parsing so the SIMHEI face named in the tag
                // styles below can be resolved.
                FontFactory.Register(Path.Combine(fontPath, "simhei.ttf"));
                ss.LoadTagStyle("ol", "leading", "16,0");
                ss.LoadTagStyle("li", "face", "SIMHEI"); //中文，当然使用中文字体啦
                ss.LoadTagStyle("body", "size", "9px"); //主体字体大小
                ss.LoadTagStyle("span", "size", "9px"); //span字体大小
                // Class styles: elements with class sf become blue bold, and those with class
                // classic become red italic.
                ss.LoadStyle("sf", "color", "blue");
                ss.LoadStyle("sf", "b", "");
                ss.LoadStyle("classic", "color", "red");
                ss.LoadStyle("classic","i","");

                ss.LoadTagStyle("td", "face", "SIMHEI"); //中文，当然使用中文字体啦
                // Identity-H encoding addresses glyphs through the font directly, which lets
                // Chinese characters in cells and body text be shown.
                ss.LoadTagStyle("td", "encoding", "Identity-H");
                ss.LoadTagStyle("td", "leading", "18,0");

                ss.LoadTagStyle("body", "face", "SIMHEI"); //中文，当然使用中文字体啦
                ss.LoadTagStyle("body", "encoding", "Identity-H");
                ss.LoadTagStyle("body", "leading", "10,0");

                //转换生成
                var styleArray = HtmlWorker.ParseToList(htmlReader, ss);
                // Adds the top-level elements produced by HtmlWorker in document order.
                for (int i = 0; i < styleArray.Count; i++)
                {
                    pdfDocument.Add((IElement)styleArray[i]);
                }

                // Document-level script that runs when the PDF opens, asking the viewer to print
                // and then close it.
                writer.AddJavaScript("this.print();this.closeDoc();");
                writer.AddViewerPreference(PdfName.Hidemenubar, new PdfBoolean(true));
                writer.AddViewerPreference(PdfName.Hidetoolbar, new PdfBoolean(true));
                writer.AddViewerPreference(PdfName.Hidewindowui, new PdfBoolean(true));
            }
            finally
            {
                // Closing flushes the PDF even if parsing throws.
                pdfDocument.Close();
            }
        }

        /// <summary>
        /// 生成Pdf
        /// </summary>
        /// <param name="htmlReader">Html阅读器</param>
        /// <param name="outputStream">Pdf输出流</param>
        public static void GeneratePdfFromHtml(TextReader htmlReader, Stream outputStream)
        {
            // Same style sheet and parsing as GeneratePdfPrintFormHtml, without the print script
            // and viewer preferences.
            Document pdfDocument = new Document(PageSize.A4, 30, 30, 50, 50);
            PdfWriter.GetInstance(pdfDocument, outputStream);
            pdfDocument.Open();
            try
            {
                StyleSheet ss = new StyleSheet();
                string fontPath = Path.Combine(Path.GetDirectoryName(Environment.SystemDirectory), "fonts");
                FontFactory.Register(Path.Combine(fontPath, "simhei.ttf"));
                ss.LoadTagStyle("ol", "leading", "16,0");
                ss.LoadTagStyle("li", "face", "SIMHEI"); //中文，当然使用中文字体啦
                ss.LoadTagStyle("body", "size", "9px"); //主体字体大小
                ss.LoadTagStyle("span", "size", "9px"); //span字体大小
                ss.LoadStyle("sf", "color", "blue");
                ss.LoadStyle("sf", "b", "");
                ss.LoadStyle("classic", "color", "red");
                ss.LoadStyle("classic", "i", "");

                ss.LoadTagStyle("td", "face", "SIMHEI"); //中文，当然使用中文字体啦
                ss.LoadTagStyle("td", "encoding", "Identity-H");
                ss.LoadTagStyle("td", "leading", "18,0");

                ss.LoadTagStyle("body", "face", "SIMHEI"); //中文，当然使用中文字体啦
                ss.LoadTagStyle("body", "encoding", "Identity-H");
                ss.LoadTagStyle("body", "leading", "10,0");

                //转换生成
                var styleArray = HtmlWorker.ParseToList(htmlReader, ss);
                for (int i = 0; i < styleArray.Count; i++)
                {
                    pdfDocument.Add((IElement)styleArray[i]);
                }
            }
            finally
            {
                pdfDocument.Close();
            }
        }

        /// <summary>
        /// 转换成Pdf
        /// </summary>
        /// <param name="htmlGetUrl">Url地址</param>
        /// <param name="outputStream">Pdf输出流</param>
        public static void GeneratePdfFromUrlOld(string htmlGetUrl, Stream outputStream)
        {
            // Older route that takes the user agent from the current ASP.NET request and lets
            // iTextSharp's HtmlParser write the page straight into the document.
            HttpWebRequest htmlRequest = (HttpWebRequest)WebRequest.Create(htmlGetUrl);
            htmlRequest.UserAgent = HttpContext.Current.Request.UserAgent;
            htmlRequest.CookieContainer = new CookieContainer();
            htmlRequest.Credentials = CredentialCache.DefaultCredentials;
            WebResponse htmlResponse = htmlRequest.GetResponse();
            Stream htmlStream = htmlResponse.GetResponseStream();
            // The response is read as XML with the URL as base URI, so the page must be
            // well-formed XML for HtmlParser to read it.
            XmlTextReader htmlXmlReader = new XmlTextReader(htmlGetUrl, htmlStream);
            HtmlParser htmlParser = new HtmlParser();

            Document pdfDocument = new Document(PageSize.A4, 30, 30, 50, 50);
            PdfWriter.GetInstance(pdfDocument, outputStream);
            pdfDocument.Open();

            htmlParser.Go(pdfDocument, htmlXmlReader);

            htmlXmlReader.Close();
            htmlResponse.Close();
        }
    }
}
