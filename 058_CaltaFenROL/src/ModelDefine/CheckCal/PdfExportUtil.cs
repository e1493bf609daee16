/*
 * Helpers for PDF export that tie one export to a Guid: one builds the app-relative handler URL
 * carrying the Guid as a query parameter, one reads it back from a request, and one gives the
 * temporary file path named after it.
 */
using System;
using System.IO;
using System.Web;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 关于PDF导出的一些工具集；
    /// </summary>
    public class PdfExportUtil
    {

        /// <summary>
        /// 获取生成PDF对应的Url；
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetUrlStr(Guid guid)
        {
            // Guid.ToString() gives the hyphenated form, the same text GetFilePath uses as the
            // file name.
            string urlStr = string.Format("~/Modules/Formula/DataCheckResult/PdfExport.ashx?Guid={0}", guid.ToString());

            return urlStr;
        }

        /// <summary>
        ///  从Request取出Guid
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static Guid GetGuid(HttpRequest request)
        {
            // A missing or malformed Guid value makes the Guid constructor throw.
            return new Guid(request["Guid"]);
        }

        /// <summary>
        ///  获取PDF导出的临时文件路径
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static string GetFilePath(Guid guid)
        {
            string result = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            result = Path.Combine(result, "TmpFile");
            result = Path.Combine(result, "PdfExport");

            // The folder under the application base directory is created on first use; the
            // returned path names a file that is not created here.
            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result); 
            }

            result = Path.Combine(result, guid.ToString());

            return result;
        }
    

    }
}
