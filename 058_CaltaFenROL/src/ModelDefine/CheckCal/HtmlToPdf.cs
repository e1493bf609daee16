/*
 * Renders an HTML page into a PDF made of screenshots. SaveStaticHtml wraps an HTML fragment in
 * html, head and body tags and writes it to disk. CreatPdf loads a URL in a WinForms WebBrowser on
 * a separate STA thread (setBitmap), which captures the page one fixed-size window at a time into
 * the shared Bitmaps list. After that thread ends, CreatPdf writes each bitmap to a .bmp file
 * beside the target PDF and adds it as an image to an A4 iTextSharp document. The PDF is built in
 * memory and copied to the target path in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Windows.Forms;
using System.IO;
using System.Web;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class HtmlToPdf
    {
        /// <summary>
        /// Size of the browser window and of each screenshot in pixels; each PDF image covers one
        /// PageHeight slice of the page.
        /// </summary>
        private int PageWidth = 760;  //截图宽度
        private int PageHeight = 900;  //截图高度

        private string StaticUrl;  //带有数据的Html
        /// <summary>
        /// Filled by setBitmap on the STA thread and read by CreatPdf only after that thread has
        /// ended. setBitmap clears it first, so a second CreatPdf call on the same instance holds
        /// only its own screenshots.
        /// </summary>
        private List<Bitmap> Bitmaps = new List<Bitmap>();  //截图列表

        /// <summary>
        /// 是否需要Title
        /// </summary>
        public bool isNeedTitle { get; set; }

        /// <summary>
        /// 是否需要外边框
        /// </summary>
        public bool isNeedBody { get; set; }

        /// <summary>
        /// 保存静态页
        /// </summary>
        /// <param name="htmlCode"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public string SaveStaticHtml(string htmlCode, string path)
        {
            if (string.IsNullOrEmpty(htmlCode))
            {
                throw new HtmlToPdfException("html代码为空");
            }
            // A path with no extension is used as a prefix: out\ becomes out\Export.html, and
            // out\report becomes out\reportExport.html.
            if (string.IsNullOrEmpty(Path.GetExtension(path)))
            {
                path = string.Format("{0}Export.html",path);
            }

            StringBuilder sBulid = new StringBuilder();
            sBulid.Append(GetHtmlStart());
            // GetTitle returns null when isNeedTitle is false, and StringBuilder.Append ignores a
            // null string, so no head element is written.
            sBulid.Append(GetTitle());
            sBulid.Append(GetBodyStart());
            sBulid.Append(htmlCode);
            sBulid.Append(GetBodyEnd());
            sBulid.Append(GetHtmlEnd());

            // Written with Encoding.Default, which on .NET Framework is the system's current ANSI
            // code page, not UTF-8.
            File.WriteAllText(path, sBulid.ToString(), Encoding.Default);

            return path;
        }

        /// <summary>
        /// 对静态页面生成图片组
        /// </summary>
        public void setBitmap()
        {
            Bitmaps.Clear();
            using (WebBrowser objWebBrowser = new WebBrowser())
            {
                objWebBrowser.Width = this.PageWidth;
                objWebBrowser.Height = this.PageHeight;
                objWebBrowser.ScrollBarsEnabled = false;
                objWebBrowser.Navigate(this.StaticUrl);
                // Navigation events arrive through the message loop, so DoEvents is pumped here
                // until the document reports Complete.
                while (objWebBrowser.ReadyState != WebBrowserReadyState.Complete)
                {
                    Application.DoEvents();
                }
                // If no document or body loaded, Bitmaps stays empty and CreatPdf reports the
                // failure.
                if (objWebBrowser.Document == null || objWebBrowser.Document.Body == null)
                {
                    return;
                }

                int Count = 0;
                int DocumentScrollHeight = objWebBrowser.Document.Body.ScrollRectangle.Height;
                int offSetY;
                //截图 start
                offSetY = this.PageHeight;
                Bitmap bt;
                // At least one capture is taken once a body exists. With a scroll height of 2000
                // and PageHeight 900, Count becomes 1, 2 and 3, and the tests 900<2000, 1800<2000
                // and 2700<2000 stop the loop after three bitmaps.
                do
                {
                    bt=new Bitmap(this.PageWidth, this.PageHeight);
                    objWebBrowser.DrawToBitmap(bt, new System.Drawing.Rectangle(0, 0, this.PageWidth, offSetY));
                    Bitmaps.Add(bt);
                    //滚动下一页
                    Count++;
                    objWebBrowser.Document.Window.ScrollTo(0, this.PageHeight * Count);
                } while (this.PageHeight* Count < DocumentScrollHeight);
                //截图 end
                objWebBrowser.Dispose();
            }
        }

        /// <summary>
        /// 生成PDF文档
        /// </summary>
        /// <param name="url">网页地址，页面需要为Html格式</param>
        /// <param name="savePdfPath">保存PDF路径</param>
        public void CreatPdf(string url, HttpRequest request, string savePdfPath)
        {
            Document doc = new Document(PageSize.A4, 9, 18, 36, 36);
            MemoryStream memory = new MemoryStream();
            try
            {
                PdfWriter Pwriter = PdfWriter.GetInstance(doc, memory);
                // CloseStream false keeps the MemoryStream open when doc.Close() runs, so the
                // finally block can still copy it to the file.
                Pwriter.CloseStream = false;
                doc.Open();

                this.StaticUrl = url;
                // WebBrowser is an ActiveX control that needs a single-threaded apartment, so
                // setBitmap runs on its own STA thread. This thread polls every 100 ms until that
                // thread ends, and only then reads Bitmaps.
                Thread th = new Thread(new ThreadStart(setBitmap));
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
                while (th.IsAlive)
                {
                    System.Threading.Thread.Sleep(100);
                }

                if (Bitmaps.Count == 0)
                {
                    throw new HtmlToPdfException("加载html失败，没有任何可以转换的图片");
                }

                //插入图片
                int i = 0;
                string Directorypath = Path.GetDirectoryName(savePdfPath);
                foreach (Bitmap bmp in Bitmaps)
                {
                    // Each image is saved as 0.bmp, 1.bmp and so on in the PDF's directory and
                    // read back as bytes for iTextSharp; the next call overwrites these files.
                    string FileName = string.Format("{0}.bmp",i++);
                    string savepath = Path.Combine(Directorypath, FileName);
                    bmp.Save(savepath);
                    iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(File.ReadAllBytes(savepath));
                    img.ScalePercent((float)75);
                    doc.Add(img);
                }
            }
            catch (Exception ex)
            {
                // Every failure in the try block, HtmlToPdfException included, leaves here as a
                // plain Exception that carries only the original message.
                throw new Exception(ex.Message);
            }
            finally
            {
                // This runs even after an exception from the try block: it closes the document and
                // then writes whatever the memory stream holds to savePdfPath.
                doc.Close();
                using (FileStream Fstream = new FileStream(savePdfPath, System.IO.FileMode.Create))
                {
                    memory.Position = 0;
                    byte[] bytes = new byte[memory.Length];
                    memory.Read(bytes, 0, (int)memory.Length);
                    Fstream.Write(bytes, 0, bytes.Length);
                }

            }
        }


        #region Html Start

        private string GetHtmlStart()
        {
            return "<html>";
        }

        private string GetHtmlEnd()
        {
            return "</html>";
        }

        private string GetTitle()
        {
            if (isNeedTitle)
            {
                return "<head><title>示例单位</title></head>";
            }

            return null;
        }

        private string GetBodyStart()
        {
            return "<body>";
        }

        private string GetBodyEnd()
        {
            return "</body>";
        }

        #endregion
    }
}
