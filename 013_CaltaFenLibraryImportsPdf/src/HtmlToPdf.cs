/*
 * Renders an HTML page into a PDF by taking screenshots. A worker STA thread loads the URL in an
 * off-screen WebBrowser, draws it slice by slice into bitmaps, and then signals the waiting
 * caller. The caller writes each bitmap as an image into an iTextSharp document on the caller's
 * stream. The fields StaticUrl, Bitmaps and _autoResetEvent carry the request and the results
 * between the two threads, so one instance serves one conversion at a time. SaveStaticHtml writes
 * an HTML fragment to disk so its path can be fed back in as the URL.
 */
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Text;
using System.Drawing.Imaging;

namespace CaltaFen.Library.Imports.Pdf
{
    public class HtmlToPdf
    {
        /// <summary>
        /// Viewport size in pixels, used both for the WebBrowser and for each captured bitmap; the
        /// constructor sets it to 710 by 900.
        /// </summary>
        private int PageWidth;
        private int PageHeight;
        /// <summary>
        /// URL handed to the worker thread; it is set just before the thread starts because
        /// ThreadStart passes no argument.
        /// </summary>
        private string StaticUrl;
        /// <summary>
        /// SetBitmap signals this once capture ends, or once it finds the page has no body, so the
        /// caller's WaitOne returns; each conversion creates a new one.
        /// </summary>
        private AutoResetEvent _autoResetEvent;

        /// <summary>
        /// Page slices filled by SetBitmap on the worker thread and read by the caller only after
        /// the event fires; cleared at the start of every capture.
        /// </summary>
        List<Bitmap> Bitmaps = new List<Bitmap>();

        public HtmlToPdf()
        {
            PageWidth = 710;
            PageHeight = 900;
        }

        /// <summary>
        /// 转换成Pdf
        /// </summary>
        /// <param name="url"></param>
        /// <param name="savePdfPath"></param>
        public void PrintPdf(string url, string savePdfPath, Stream outputStream)
        {
            // A4 with zero side margins and 50 at top and bottom, so the scaled screenshots can
            // use the full page width.
            Document doc = new Document(PageSize.A4, 0, 0, 50, 50);

            try
            {
                PdfWriter writer = PdfWriter.GetInstance(doc, outputStream);
                // Keeps the caller's stream open after doc.Close, so the caller can still read or
                // send the PDF.
                writer.CloseStream = false;
                doc.Open();

                StaticUrl = url;
                Thread newThread = new Thread(new ThreadStart(SetBitmap));
                // The WebBrowser control is an ActiveX control and needs a single-threaded
                // apartment, so capture runs on its own STA thread.
                newThread.SetApartmentState(ApartmentState.STA);
                _autoResetEvent = new AutoResetEvent(false);

                newThread.Start();
                // Blocks until SetBitmap signals, so capture and PDF writing never overlap on the
                // shared Bitmaps list.
                _autoResetEvent.WaitOne();

                if(Bitmaps.Count == 0)
                {
                    throw new HtmlToPdfException("加载html失败，没有任何可以转换的图片");
                }

                int tmp = 0;
                string directory = Path.GetDirectoryName(savePdfPath);
                foreach (Bitmap bitmap in Bitmaps)
                {
                    // Temporary file named after the URL's file name plus an index, e.g. abc.html
                    // gives abc_0.bmp, abc_1.bmp, placed in the directory of savePdfPath.
                    string bitmapName = string.Format("{0}_{1}.bmp", Path.GetFileNameWithoutExtension(url), tmp++);
                    string path = Path.Combine(directory, bitmapName);
                    // Round-trips each bitmap through a file so iTextSharp receives encoded image
                    // bytes; the file is deleted as soon as it has been read.
                    bitmap.Save(path);
                    iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(System.IO.File.ReadAllBytes(path));
                    System.IO.File.Delete(path);
                    // At 75%, a 710-pixel-wide capture becomes about 532 points, which fits inside
                    // A4's roughly 595-point width.
                    img.ScalePercent(75);
                    doc.Add(img);
                }

                //增加打印命令
                writer.AddJavaScript("this.print();this.closeDoc();");
                // Hides the viewer's menu bar, toolbar and window controls, so the PDF opens
                // straight into the print script added above.
                writer.AddViewerPreference(PdfName.Hidemenubar, new PdfBoolean(true));
                writer.AddViewerPreference(PdfName.Hidetoolbar, new PdfBoolean(true));
                writer.AddViewerPreference(PdfName.Hidewindowui, new PdfBoolean(true));
            }
            catch (Exception ex)
            {
                // Any failure, HtmlToPdfException included, reaches the caller as a plain
                // Exception that carries only the message.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Closing the document finishes writing the PDF to the stream, and runs on failure
                // too.
                doc.Close();
            }
        }


        /// <summary>
        /// Runs on the STA worker thread: loads StaticUrl, captures the page in PageHeight-sized
        /// slices into Bitmaps, then sets the event.
        /// </summary>
        private void SetBitmap()
        {
            Bitmaps.Clear();
            // 创建丝墨打印窗口
            using (WebBrowser webBrowser = new WebBrowser())
            {
                webBrowser.Width = PageWidth;
                webBrowser.Height = PageHeight;
                webBrowser.ScrollBarsEnabled = false;
                webBrowser.Navigate(StaticUrl);
                
                // Pumps messages until loading completes; navigation only makes progress while
                // this thread's message loop runs.
                while (webBrowser.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents(); //将执行权交给操作系统
                }

                // With no document or body there is nothing to measure, so the caller is released
                // with Bitmaps empty and then throws HtmlToPdfException.
                if(webBrowser.Document == null || webBrowser.Document.Body == null)
                {
                    _autoResetEvent.Set();
                    return;
                }

                int tmp = 0; //用于计算位移量
                // The full scrollable height decides how many slices are taken.
                int height = webBrowser.Document.Body.ScrollRectangle.Height;
                int newHeight = PageHeight;
                Bitmap bm;
                // Takes one slice per PageHeight pixels and always at least one. A 2000-pixel page
                // gives slices at 0, 900 and 1800, and stops when 900*3=2700 is no longer below
                // 2000.
                do
                {
                    // 创建位图
                    bm = new Bitmap(PageWidth, PageHeight);
                    webBrowser.DrawToBitmap(bm, new System.Drawing.Rectangle(0, 0, PageWidth, newHeight));
                    Bitmaps.Add(bm);
                    tmp++;
                    webBrowser.Document.Window.ScrollTo(0, PageHeight * tmp);
                } while (PageHeight * tmp < height);

                // Wakes the caller only after every slice has been added to Bitmaps.
                _autoResetEvent.Set();
                _autoResetEvent.Close();
                webBrowser.Dispose();
            }
        }

        /// <summary>
        /// 打印保存成PDF
        /// </summary>
        /// <param name="url"></param>
        /// <param name="savePdfPath"></param>
        public void CreatPdf(string url, string savePdfPath, Stream outPutStream)
        {
            // Same capture-and-embed path as PrintPdf, but with no print script or viewer
            // preferences.
            Document doc = new Document(PageSize.A4, 0, 0, 50, 50);
            try
            {
                PdfWriter writer = PdfWriter.GetInstance(doc, outPutStream);
                writer.CloseStream = false;
                doc.Open();

                StaticUrl = url;
                Thread newThread = new Thread(new ThreadStart(SetBitmap));
                _autoResetEvent = new AutoResetEvent(false);
                newThread.SetApartmentState(ApartmentState.STA);
                newThread.Start();
                _autoResetEvent.WaitOne();

                if (Bitmaps.Count == 0)
                {
                    throw new HtmlToPdfException("加载html失败，没有任何可以转换的图片");
                }

                int tmp = 0;
                string directory = Path.GetDirectoryName(savePdfPath);
                foreach (Bitmap bitmap in Bitmaps)
                {
                    string bitmapName = string.Format("{0}_{1}.bmp", Path.GetFileNameWithoutExtension(url), tmp++);
                    string path = Path.Combine(directory, bitmapName);
                    bitmap.Save(path);
                    iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(System.IO.File.ReadAllBytes(path));
                    System.IO.File.Delete(path);
                    img.ScalePercent(75);
                    doc.Add(img);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                doc.Close();
            }
        }

        /// <summary>
        /// 得到Html头信息
        /// </summary>
        /// <returns></returns>
        private string GetHtmlStart()
        {
            return "<html>";
        }

        /// <summary>
        /// 得到Html尾信息
        /// </summary>
        /// <returns></returns>
        private string GetHtmlEnd()
        {
            return "</html>";
        }

        /// <summary>
        /// 得到Html头部标题
        /// </summary>
        /// <returns></returns>
        private string GetTitle()
        {
            // Returns null when no title is wanted; StringBuilder.Append(null) appends nothing, so
            // the head element is left out.
            return isNeedTitle ? "<head><title>示例公司</title></head>" : null;
        }

        /// <summary>
        /// 得到Html头部主体信息
        /// </summary>
        /// <returns></returns>
        private string GetBodyStart()
        {
            return "<body>";
        }

        /// <summary>
        /// 得到Html头部尾部信息
        /// </summary>
        /// <returns></returns>
        private string GetBodyEnd()
        {
            return "</body>";
        }

        public bool isNeedTitle { get; set; }

        public bool isNeedBody { get; set; }

        /// <summary>
        /// Wraps htmlCode in html, an optional head and body, writes it to path in the system
        /// default encoding, and returns the path actually used.
        /// </summary>
        public string SaveStaticHtml(string htmlCode, string path)
        {
            if (string.IsNullOrEmpty(htmlCode))
            {
                throw new HtmlToPdfException("html代码为空");
            }

            // A path without an extension is used as a prefix: C:\out\ becomes C:\out\Export.html,
            // and report becomes reportExport.html.
            if (string.IsNullOrEmpty(Path.GetExtension(path)))
            {
                path = string.Format("{0}Export.html", path);
            }

            StringBuilder stb = new StringBuilder();
            stb.Append(this.GetHtmlStart());
            stb.Append(this.GetTitle());
            stb.Append(this.GetBodyStart());
            stb.Append(htmlCode);
            stb.Append(this.GetBodyEnd());
            stb.Append(this.GetHtmlEnd());

            System.IO.File.WriteAllText(path, stb.ToString(), System.Text.Encoding.Default);
            return path;
        }
        
    }

    /// <summary>
    /// Raised for conversion input problems, such as empty HTML or a page that yields no images.
    /// </summary>
    public class HtmlToPdfException : ApplicationException
    {
        public HtmlToPdfException(string msg)
            : base(msg)
        {
        }
    }
}
