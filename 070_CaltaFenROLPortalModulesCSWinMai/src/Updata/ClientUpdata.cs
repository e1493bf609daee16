/*
 * Decides which update files a client must download and packs them into a zip. GetDownFiles
 * compares the client's ini fingerprints with the server's and returns paths under parentFolder.
 * GetZipFiles then zips parentFolder, and the same object acts as the zip scanner's filter so that
 * only the chosen paths are packed. _fileFinder carries that list from GetZipFiles to IsMatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    /// <summary>
    /// 客户端更新类
    /// </summary>
    public class ClientUpdata:ICompareFile,IZipFiles,ICSharpCode.SharpZipLib.Core.IScanFilter {
        Dictionary<string, bool> _fileFinder;
        /// <summary>
        /// 获取需要更新的文件
        /// </summary>
        /// <param name="clientIniFilePath">客户端ini文件路径</param>
        /// <param name="serverIniFilePath">服务器ini文件路径</param>
        /// <param name="parentFolder">文件所在的文件夹</param>
        /// <returns>需要更新的客户端文件路径</returns>
        public List<string> GetDownFiles(string clientIniFilePath,string serverIniFilePath,string parentFolder) {
            // A missing ini is treated as listing no files.
            List<ClientFileInfo> clientFileInfos = ClientIniFactory.GetFileInfos(clientIniFilePath) ?? new List<ClientFileInfo>();
            List<ClientFileInfo> serverFileInfos = ClientIniFactory.GetFileInfos(serverIniFilePath) ?? new List<ClientFileInfo>();
            // Every server file starts as not seen. The client loop marks the ones it also lists,
            // and the last loop adds the rest.
            Dictionary<string,bool> hasServerFiles = new Dictionary<string,bool>(serverFileInfos.Count);
            //通过ini文件获取服务器上更新文件的版本信息
            Dictionary<string, ClientFileInfo> serverSubFileInfos = new Dictionary<string, ClientFileInfo>(serverFileInfos.Count);
            foreach (ClientFileInfo c in serverFileInfos) {
                hasServerFiles.Add(c.FileName, false);
                serverSubFileInfos.Add(c.FileName, c);
            }
            //比较客户端的文件与服务器端的文件信息差异性
            List<string> ret = new List<string>(serverFileInfos.Count);
            // Client files absent from the server are ignored. A shared file is added only when
            // CompareFile reports a difference and the server copy exists in parentFolder.
            foreach (ClientFileInfo c in clientFileInfos) {
                bool b;
                if (hasServerFiles.TryGetValue(c.FileName, out b)) {
                    hasServerFiles[c.FileName] = true;
                    //已经存在于服务器的文件则需要更新，如果不存在于服务器则无需更新
                    if (!CompareFile(c, serverSubFileInfos[c.FileName])) {
                        string fileName = Path.Combine(parentFolder, c.FileName);
                        if (File.Exists(fileName)) {
                            ret.Add(Path.Combine(parentFolder, c.FileName));
                        }
                    }
                }
            }
            //处理那些客户端没有的文件
            foreach (KeyValuePair<string, bool> p in hasServerFiles) {
                if (!p.Value) {
                    string name = Path.Combine(parentFolder, p.Key);
                    if(File.Exists(name)){
                        ret.Add(name);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 对比客户段本地的文件与服务器端的文件
        /// </summary>
        /// <param name="clientFileInfo">客户端的文件信息</param>
        /// <param name="serverFileInfo">服务器端的文件信息</param>
        /// <returns>是否需要更新:false 需要更新;true 无需更新</returns>
        private bool CompareFile(ClientFileInfo clientFileInfo, ClientFileInfo serverFileInfo) {
            if (!string.IsNullOrEmpty(clientFileInfo.FileVersion)) {
                //文件版本信息存在则优先判断此属性， 如果此属性判断两个是文件相等，则不需要判断其他的
                if (clientFileInfo.FileVersion != serverFileInfo.FileVersion) {
                    return false;
                }
                return true;
            }
            if (!string.IsNullOrEmpty(clientFileInfo.FileMd5)) {
                if (clientFileInfo.FileMd5 != serverFileInfo.FileMd5) {
                    return false;
                }
                return true;
            }
            // With neither a version nor an MD5 on the client, the file is always treated as
            // needing an update.
            return false;
        }

        #region IZipFiles 成员

        public byte[] GetZipFiles(string srcFolder, List<string> files, string zipFileName) {
            var cur = System.Threading.Thread.CurrentThread.CurrentCulture;

            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
            ICSharpCode.SharpZipLib.Zip.FastZip zip = new ICSharpCode.SharpZipLib.Zip.FastZip();
            // The paths go into a dictionary used as a set, so a duplicate path in files makes Add
            // throw.
            Dictionary<string, bool> kvs = new Dictionary<string, bool>();
            foreach (string s in files) {
                kvs.Add(s, true);
            }
            _fileFinder = kvs;
            using (FileStream zipFile = File.Create(zipFileName)) {
                // Recurses through srcFolder and asks IsMatch about each name. Only names that
                // exactly match a given path string are packed.
                zip.CreateZip(zipFile, srcFolder, true, this, null);
            }
            System.Threading.Thread.CurrentThread.CurrentCulture = cur;
            //返回要压缩的字节数组
            byte[] zipStream = File.ReadAllBytes(zipFileName);
            return zipStream;
        }
        public bool IsMatch(string name) {
            return OnFilterFile(name);
        }
        private bool OnFilterFile(string fileName) {
            // Without a list every name matches; with one, only names present in it match.
            if (_fileFinder != null) {
                if (!_fileFinder.ContainsKey(fileName)) {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Contract for choosing the files that differ between a client ini and a server ini, returned
    /// as paths under a parent folder.
    /// </summary>
    public interface ICompareFile {
        /// <summary>
        /// 比较文件
        /// </summary>
        /// <param name="clientIniFiles">客户端ini文件路径</param>
        /// <param name="serverIniFiles">服务器ini文件路径</param>
        /// <param name="parentFolder">客户端的文件所在的文件夹</param>
        /// <returns></returns>
        List<string> GetDownFiles(string clientIniFiles, string serverIniFiles,string parentFolder);
    }

    /// <summary>
    /// Contract for packing chosen files from a folder into a zip file and returning its bytes.
    /// </summary>
    public interface IZipFiles {
        /// <summary>
        /// 获取打包后的指定文件
        /// </summary>
        /// <param name="srcFolder"></param>
        /// <param name="files"></param>
        /// <param name="zipFileName"></param>
        /// <returns></returns>
        byte[] GetZipFiles(string srcFolder, List<string> files,string zipFileName);
    }
}
