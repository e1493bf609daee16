/*
 * Converts an HTML file or URL to PDF by running the wkhtmltopdf executable configured in
 * OfficeAppConfigHelper. After the names and extensions are validated, the whole conversion runs
 * under one static lock, in this order: delete any existing output, swap CJK-named paths for
 * generated names in the same folder, run the tool, remove the temporary HTML copy, and rename the
 * output back to the requested path. Exceptions inside the run come out as one generic Exception.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace CaltaFen.ROL.UI.Common.OpenOffice
{
    /// <summary>
    /// wkhtmltopdf处理帮助类
    /// </summary>
    public static class WkHtml2PdfHelper
    {
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// html转换为pdf（不支持中文）
        /// </summary>
        /// <param name="htmlFilePath"></param>
        /// <param name="path">pdf存放地址</param>
        /// <returns></returns>
        public static bool WkHtmlToPdf(string htmlFilePath, string path)
        {
            if (string.IsNullOrEmpty(htmlFilePath))
            {
                throw new ArgumentNullException("url");
            }

            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            // Both checks look at extensions only: the output must end in .pdf and the source in
            // .htm or .html, so a URL without such an ending is rejected. A wrong extension is
            // reported as FileNotFoundException.
            if (FileHelper.IsPdf(path) == false)
            {
                throw new FileNotFoundException(string.Format("{0},不是pdf格式的文件。", path));
            }

            if (FileHelper.IsHtml(htmlFilePath) == false)
            {
                throw new FileNotFoundException(string.Format("{0},不是html格式文件", htmlFilePath));
            }

            object Lock = SyncRoot;
            lock (Lock)
            {
                if (string.IsNullOrEmpty(htmlFilePath))
                {
                    throw new ArgumentNullException("htmlFilePath");
                }

                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentNullException("path");
                }

                // Deleting first means a result from an earlier run never survives, and the
                // requested name is free for the rename at the end.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                //pdf路径
                string oldPdfPath = string.Empty;
                // For D:\out\报告.pdf the tool writes to D:\out\<timestamp><random>.pdf instead.
                // oldPdfPath keeps the requested name so the file can be renamed after the run.
                if (FileHelper.IsChinaString(path))
                {
                    oldPdfPath = path;
                    path = FileHelper.GenerateFileName(path);
                }

                //处理html网页
                string oldHtmlFilePath = string.Empty;
                //是否中文 且不是Url
                if (FileHelper.IsChinaString(htmlFilePath) && !FileHelper.IsUrl(htmlFilePath))
                {
                    // A local source is copied rather than moved, so the caller's file stays in
                    // place; a URL is passed through unchanged even when it contains CJK
                    // characters.
                    oldHtmlFilePath = htmlFilePath;
                    htmlFilePath = FileHelper.GenerateFileName(htmlFilePath);
                    File.Copy(oldHtmlFilePath, htmlFilePath);
                }

                try
                {
                    Process pro = new Process();
                    string wkhtmltopdfFile = OfficeAppConfigHelper.WkHtml2PdfPorc;

                    // When the configured tool file does not exist, the method returns false
                    // instead of throwing.
                    if (!File.Exists(wkhtmltopdfFile))
                    {
                        return false;
                    }
                    pro.StartInfo.FileName = wkhtmltopdfFile;
                    // Both paths are quoted so spaces survive; the tool gets the source first and
                    // the output second.
                    pro.StartInfo.Arguments = " \"" + htmlFilePath + "\" \"" + path + "\"";
                    pro.StartInfo.UseShellExecute = false;
                    // Standard output and error are redirected and drained asynchronously, so a
                    // tool that writes a lot cannot fill the pipe and stall WaitForExit.
                    pro.StartInfo.RedirectStandardInput = true;
                    pro.StartInfo.RedirectStandardOutput = true;
                    pro.StartInfo.RedirectStandardError = true;
                    pro.StartInfo.CreateNoWindow = true;
                    pro.Start();
                    pro.BeginOutputReadLine();
                    pro.BeginErrorReadLine();
                    pro.WaitForExit();
                    pro.Close();

                    //删除中转文件
                    if (!string.IsNullOrEmpty(oldHtmlFilePath))
                    {
                        // oldHtmlFilePath is set only when a copy was made, so only that temporary
                        // copy is deleted.
                        File.Delete(htmlFilePath);
                    }

                    if (!string.IsNullOrEmpty(oldPdfPath))
                    {
                        // This moves the generated output to the name the caller asked for, which
                        // the delete before the conversion left free.
                        File.Move(path, oldPdfPath);
                        File.Delete(path);
                    }

                    return true;
                }
                catch (Exception)
                {
                    // Any failure, including a missing output at the rename, is replaced by this
                    // message, and the original exception is not kept as InnerException.
                    throw new Exception("wkhtmltopdf.exe转换pdf失败。");
                }
            }
        }
    }
}
