/*
 * Reads two identifying attributes of a file on disk, its MD5 hash as a hex string and the file
 * version from its version resource, which ClientFileInfo uses to describe client files for
 * updating.
 */
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;

namespace CaltaFen.ROL.Client.WinMain.DllFileLoad.Update
{
    public class ClientFileAttr
    {
        /// <summary>
        /// 获取文件MD5
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string GetFileMd5(string filePath)
        {
            using (var file = new FileStream(filePath, FileMode.Open,FileAccess.Read))
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] fileMd5 = md5.ComputeHash(file);
                string hashString = "";
                for (int i = 0; i < fileMd5.Length; i++)
                {
                    // "X2" gives two uppercase hex digits per byte, keeping the leading zero, so
                    // the 16-byte hash always becomes 32 characters, e.g. 0x0A becomes "0A".
                    hashString += fileMd5[i].ToString("X2");
                }
                return hashString;
            }
        }

        /// <summary>
        /// 获取文件版本号
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string GetFileVersion(string filePath)
        {
            var allFileInfo = FileVersionInfo.GetVersionInfo(filePath);
            var fileVersion = allFileInfo.FileVersion;
            return fileVersion;
        }
    }
}
