/*
 * Entry point for building an update package. A lazily created shared instance runs ClientUpdata's
 * comparison step and then its zip step, and returns the zip bytes.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    public class ClientUpdataFactory {
        private static ClientUpdataFactory _instance;
        /// <summary>
        /// 获取客户端自动更新实例
        /// </summary>
        /// <returns></returns>
        public static ClientUpdataFactory NewInstance() {
            if (_instance == null) {
                _instance = new ClientUpdataFactory();
            }
            return _instance;
        }

        /// <summary>
        /// 获取客户端需要更新的文件
        /// </summary>
        /// <param name="clientIniFiles">客户端的ini文件</param>
        /// <param name="serverIniFiles">服务器ini文件</param>
        /// <param name="parentFolder">文件所在的文件夹</param>
        /// <param name="zipFileName">打包的文件名(包含路径)</param>
        /// <returns></returns>
        public byte[] GetDownLoadFiles(string clientIniFiles,string serverIniFiles,string parentFolder, string zipFileName) {
            ClientUpdata c = new ClientUpdata();
            _compareFile = c;
            _zipFile = c;
            List<string> retFiles = _compareFile.GetDownFiles(clientIniFiles, serverIniFiles, parentFolder);
            // The server ini path is always appended, so the zip contains the server ini alongside
            // the changed files even when no file differs.
            retFiles.Add(serverIniFiles);
            return _zipFile.GetZipFiles(parentFolder, retFiles, zipFileName);
        }

        /// <summary>
        /// Both fields point at the same ClientUpdata and are replaced on each call.
        /// </summary>
        ICompareFile _compareFile;
        IZipFiles _zipFile;
    }
}
