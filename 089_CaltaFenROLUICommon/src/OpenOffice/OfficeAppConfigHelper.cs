using System;
using System.Configuration;
using System.IO;

namespace CaltaFen.ROL.UI.Common.OpenOffice
{
    /// <summary>
    /// Web.config中的相关配置节获取
    /// </summary>
    public static class OfficeAppConfigHelper
    {


        /// <summary>
        /// web page to pdf 工具（web页面转成img的工具）
        /// </summary>
        public static string WkHtml2PdfPorc { get; private set; }

        /// <summary>
        /// pdf to swf 工具
        /// </summary>
        public static string Pdf2SwfProc { get; private set; }

        /// <summary>
        /// 文件转换和预览的文档中转站
        /// </summary>
        public static string TransferStation { get; private set; }

        public static readonly string TransferStationKey = "OfficeTemp";

        /// <summary>
        /// Runs once per AppDomain; a missing setting or an unusable path fails the type's first
        /// use.
        /// </summary>
        static OfficeAppConfigHelper()
        {
            TransferStation = GetTempFilePath();
            // The converters sit in the Tools folder under the execution root.
            string toolsPath = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Tools");
            WkHtml2PdfPorc = Path.Combine(toolsPath, "wkhtmltopdf.exe");
            Pdf2SwfProc = Path.Combine(toolsPath, "pdf2swf.exe");

            if (!Directory.Exists(TransferStation))
            {
                Directory.CreateDirectory(TransferStation);
            }

        }
        /// <summary>
        /// 获取AppSettting节的配置项
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>value</returns>
        public static string GetAppConfig(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException("key");
            }
            try
            {
                // Get returns null for a missing key rather than throwing.
                return System.Configuration.ConfigurationManager.AppSettings.Get(key);
            }
            catch (Exception)
            {
                throw new ConfigurationErrorsException(key);
            }
        }

        /// <summary>
        /// 从执行文件根目录（转换工具Tools 和临时文件夹OfficeTemp 目录都是在此根目录下）
        /// </summary>
        /// <returns></returns>
        private static string GetTempFilePath()
        {
            //BaseDirectory 获取的是web网站执行目录的 绝对路径
            string invokeRootPath = System.AppDomain.CurrentDomain.BaseDirectory;

            //中转站路径
            string tempFilePath = GetAppConfig(OfficeAppConfigHelper.TransferStationKey);

            // An absolute configured path replaces the base directory in Path.Combine; a relative
            // one is placed under it.
            return Path.Combine(invokeRootPath, tempFilePath);
        }
    }
}
