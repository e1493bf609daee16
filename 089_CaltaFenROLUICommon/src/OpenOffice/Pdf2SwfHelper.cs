/*
 * Converts a PDF to SWF by running the external pdf2swf executable, whose path is read once from
 * OfficeAppConfigHelper in the static constructor. Both public overloads call ConvertPef2Swf. It
 * converts pages 1 up to the requested end page, capped at the real page count, at the quality
 * held in PixelsPer. All conversions share one static lock, and an output file that already exists
 * is never overwritten. The page count comes from scanning the raw PDF bytes for page objects.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.UI.Common.OpenOffice
{
    /// <summary>
    /// swftools 使用帮助类（需要依赖swftoll及mencoder）
    /// </summary>
    public static class Pdf2SwfHelper
    {
        /// <summary>
        /// pdf2swf.exe 详细路径
        /// </summary>
        private static string Pdf2SwfProc { get; set; }

        /// <summary>
        /// 品质
        /// </summary>
        public static int PixelsPer { get; set; }

        /// <summary>
        /// 转换同步锁
        /// </summary>
        private static readonly object ConvertLock = new object();

        /// <summary>
        /// Runs once before first use. PixelsPer starts at 100 and callers may change it later,
        /// while the tool path is set only here.
        /// </summary>
        static Pdf2SwfHelper()
        {
            PixelsPer = 100;
            Pdf2SwfProc = OfficeAppConfigHelper.Pdf2SwfProc;
        }

         /// <summary>
        /// pdf转换为swf
        /// </summary>
        /// <param name="pdfPath">文件路径</param>
        /// <param name="swfPath">swf文件全路径</param>        
        /// <returns></returns>
        public static bool Pdf2Swf(string pdfPath ,string swfPath)
        {
            // The page count is read directly from the file, so a missing or null pdfPath throws
            // from File.ReadAllBytes instead of returning false from the conversion.
            int pdfPageCount = GetPdfPageCount(pdfPath);
            return ConvertPef2Swf(pdfPath, swfPath, 1, pdfPageCount, PixelsPer);
        }

        /// <summary>
        /// pdf转换为swf
        /// </summary>
        /// <param name="pdfPath">文件全称</param>
        /// <param name="swfPath">swf文件全路径</param>
        /// <param name="page">总共页数</param>
        /// <returns></returns>
        public static bool Pdf2Swf(string pdfPath,string swfPath,int page)
        {
            if (string.IsNullOrEmpty(pdfPath))
            {
                throw new ArgumentNullException("pdfPath");
            }

            if (string.IsNullOrEmpty(swfPath))
            {
                throw new ArgumentNullException("swfPath");
            }

            // The page argument is an upper bound only: passing 50 for a 12-page PDF converts
            // pages 1-12.
            return ConvertPef2Swf(pdfPath, swfPath, 1, page, PixelsPer);
        }

       

        /// <summary>
        /// pdf转换swf方法
        /// </summary>
        /// <param name="pdfPath">pdf文件的路径</param>
        /// <param name="swfPath">输出的swf文件路径(全路径)</param>
        /// <param name="beginpage">开始页</param>
        /// <param name="endpage">结束页</param>
        /// <param name="photoQuality">品质</param>
        /// <returns></returns>
        private static bool ConvertPef2Swf(string pdfPath, string swfPath, int beginpage, int endpage, int photoQuality)
        {
            //swf文件已存在时不转换
            if (File.Exists(Pdf2SwfProc) && File.Exists(pdfPath) && !File.Exists(swfPath))
            {
                object Lock = ConvertLock;
                lock (Lock)
                {
                    // The output is checked again under the lock, so when two callers race for the
                    // same output only the first runs the tool and the second gets false.
                    if (File.Exists(swfPath))
                        return false;
                    StringBuilder arg = new StringBuilder();
                    arg.Append(" \"" + pdfPath + "\"");
                    arg.Append(" -o \"" + swfPath + "\"");
                    arg.Append(" -s flashversion=9");
                    if (endpage > GetPdfPageCount(pdfPath))
                        endpage = GetPdfPageCount(pdfPath);
                    // The arguments end up as: "in.pdf" -o "out.swf" -s flashversion=9 -p "1-12"
                    // -j 100.
                    arg.Append(" -p \"" + beginpage + "-" + endpage + "\"");
                    arg.Append(" -j " + photoQuality);
                    string Arguments = arg.ToString();
                    Process pro = new Process();
                    pro.StartInfo.FileName = Pdf2SwfProc;
                    pro.StartInfo.Arguments = Arguments;
                    pro.StartInfo.UseShellExecute = false;
                    pro.StartInfo.RedirectStandardError = true;
                    pro.StartInfo.CreateNoWindow = false;
                    pro.Start();
                    // Standard error is redirected and drained asynchronously so that a run
                    // writing a lot cannot block on a full pipe while WaitForExit waits. No
                    // handler is attached, so those lines are discarded.
                    pro.BeginErrorReadLine();
                    pro.WaitForExit();
                    // The exit code is read before Close, because Close releases the process
                    // information that ExitCode needs.
                    int exitCode = pro.ExitCode;
                    pro.Close();
                    pro.Dispose();
                    // Returns true when the process exits with code 0; false when it fails, when
                    // the tool or the input is missing, or when the output already exists.
                    return exitCode == 0;
                }
            }
            return false;
        }

        /// <summary>
        /// 得到pdf页数
        /// </summary>
        /// <param name="pdfPath">pdf文件的路径</param>
        /// <returns>返回页数</returns>
        private static int GetPdfPageCount(string pdfPath)
        {
            byte[] buffer = File.ReadAllBytes(pdfPath);
            if (buffer == null)
                return -1;
            if (buffer.Length <= 0)
                return -1;

            string pdfString = Encoding.Default.GetString(buffer);
            // Counts page objects as "/Type /Page" followed by any character other than 's', which
            // leaves out the "/Type /Pages" tree nodes; Encoding.Default keeps these ASCII
            // keywords readable in binary content.
            Regex reg = new Regex(@"/Type\s*/Page[^s]");
            MatchCollection matches = reg.Matches(pdfString);
            return matches.Count;
        }
    }
}
