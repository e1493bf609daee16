/*
 * Computes the two fingerprints used to compare update files: an MD5 hash of the file contents as
 * hex text, and the version string from the file's version resource.
 */
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    /// <summary>
    /// 客户端自动更新文件属性获取
    /// </summary>
    public class ClientFileAttr {
        /// <summary>
        /// 获取文件MD5码
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>md5串</returns>
        public string GetFileMd5(string filePath) {
            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                var md5 = new MD5CryptoServiceProvider();
                // Hashes the whole stream. Each of the 16 result bytes becomes two uppercase hex
                // digits, giving a 32-character string.
                var retVals = md5.ComputeHash(fs);
                var sb = "";
                for (var i = 0; i < retVals.Length; i++) {
                    sb += retVals[i].ToString("X2");
                }
                return sb;
            }
        }

        /// <summary>
        /// 获取文件版本
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>文件版本</returns>
        public string GetFileVersion(string filePath) {
            // FileVersion is null for files without version information, which ClientFileInfo
            // treats as the cue to fall back to MD5.
            var fileVersion = FileVersionInfo.GetVersionInfo(filePath);
            return fileVersion.FileVersion;
        }
    }
}
