/*
 * Reads and writes the ini fingerprint files used by client updates. Each file gets a section
 * named by its file name, holding the keys from ClientUpdateConst: a registration flag, a version
 * and an MD5. CreateUpdateIni scans the top-level files of a folder and writes their fingerprints,
 * keeping any existing registration flag. GetFileInfos turns the sections back into ClientFileInfo
 * objects. GenerateIniFiles builds the server-wide fingerprint file once, using a temporary ini
 * both as a work copy and as a marker that tells concurrent callers to wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CaltaFen.JavaLib.text;
using System.Collections.Specialized;
using System.Threading;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    /// <summary>
    /// 客户端IniFile操作类
    /// </summary>
    class ClientIniOper {
        /// <summary>
        /// 创建客户端文件信息指纹ini
        /// </summary>
        /// <param name="iniFilePath">文件信息ini指纹文件</param>
        /// <param name="appFolderPath">软件的执行程序目录</param>
        public bool CreateUpdateIni(string iniFilePath,string appFolderPath) {
            // Throws on an empty ini path or a missing folder. An absent ini file is created empty
            // so that the reads below have a file to open.
            if (string.IsNullOrEmpty(iniFilePath)) {
                throw new ArgumentException("客户端自动更新ini路径为空！");
            }
            if (!Directory.Exists(appFolderPath)) {
                throw new ArgumentException("客户端的程序路径不存在！");
            }
            if (!File.Exists(iniFilePath)) {
                FileStream fs = File.Create(iniFilePath);
                fs.Close();
            }
            // Lists only files directly in the folder, not subfolders. The ini itself is skipped
            // by exact path string, so it matches only when written in the same form as the
            // listing.
            string[] allFiles = Directory.GetFiles(appFolderPath);
            if (allFiles == null) {
                return false;
            }
            List<ClientFileInfo> clientFileInfos = new List<ClientFileInfo>(allFiles.Length);
            foreach (string file in allFiles) {
                if(file == iniFilePath){
                    continue;
                }
                clientFileInfos.Add(new ClientFileInfo(file));
            }
            // Existing RegFile flags are read first so that rewriting the fingerprints keeps them.
            // A section without the key counts as not registered.
            IniFiles retIni = new IniFiles(iniFilePath);
            StringCollection sections = new StringCollection();
            retIni.ReadSections(sections);
            Dictionary<string, bool> regFiles = new Dictionary<string, bool>(sections.Count);
            foreach(string section in sections){
                string v = retIni.ReadString(section, ClientUpdateConst.IniFileIdentIsReg, ClientUpdateConst.IniFileIdentNoReg);
                regFiles.Add(section, v == ClientUpdateConst.IniFileIdentReg);
            }
            // A second IniFiles on the same path collects the writes, and a file not yet in the
            // ini gets flag 0. UpdateFile then writes the result to disk.
            IniFiles f = new IniFiles(iniFilePath);
            foreach (ClientFileInfo c in clientFileInfos) {
                string regStr = ClientUpdateConst.IniFileIdentNoReg;
                if (regFiles.ContainsKey(c.FileName)) {
                    regStr = regFiles[c.FileName] ? ClientUpdateConst.IniFileIdentReg : ClientUpdateConst.IniFileIdentNoReg;
                }
                f.WriteString(c.FileName, ClientUpdateConst.IniFileIdentIsReg, regStr);
                f.WriteString(c.FileName, ClientUpdateConst.IniFileIdentVersion, c.FileVersion);
                f.WriteString(c.FileName, ClientUpdateConst.IniFileIdentMd5, c.FileMd5);
            }
            f.UpdateFile();
            return true;
        }
        /// <summary>
        /// 创建客户端文件信息指纹ini
        /// </summary>
        /// <param name="iniFilePath">文件信息ini指纹文件</param>
        /// <param name="appFolderPath">软件的执行程序目录</param>
        /// <param name="noAddFileToIni">true:按照原有ini的文件信息指纹创建MD5值 ;false:新文件也会加入到ini中</param>
        public bool CreateUpdateIni(string iniFilePath, string appFolderPath,bool noAddFileToIni) {
            // False gives the full rebuild above. True refreshes only files already listed as
            // sections, and the ini must already exist.
            if (!noAddFileToIni) {
                return CreateUpdateIni(iniFilePath, appFolderPath);
            }
            if (string.IsNullOrEmpty(iniFilePath)) {
                throw new ArgumentException("客户端自动更新ini路径为空！");
            }
            if (!Directory.Exists(appFolderPath)) {
                throw new ArgumentException("客户端的程序路径不存在！");
            }
            if (!File.Exists(iniFilePath)) {
                throw new ArgumentException("ini文件不存在：" + iniFilePath);
            }

            //获取可以更新ini文件的文件名与文件是否为注册文件的信息
            IniFiles retIni = new IniFiles(iniFilePath);
            StringCollection sections = new StringCollection();
            retIni.ReadSections(sections);
            Dictionary<string, bool> regFiles = new Dictionary<string, bool>(sections.Count);
            foreach (string section in sections) {
                string v = retIni.ReadString(section, ClientUpdateConst.IniFileIdentIsReg, ClientUpdateConst.IniFileIdentNoReg);
                regFiles.Add(section, v == ClientUpdateConst.IniFileIdentReg);
            }
            //获取程序目录中所有文件信息
            List<ClientFileInfo> clientFileInfos;
            {
                string[] allFiles = Directory.GetFiles(appFolderPath);
                if (allFiles == null) {
                    return false;
                }
                clientFileInfos = new List<ClientFileInfo>(allFiles.Length);
                foreach (string file in allFiles) {
                    clientFileInfos.Add(new ClientFileInfo(file));
                }
            }
            //增量创建ini信息
            {
                IniFiles f = new IniFiles(iniFilePath);
                // Files in the folder without a matching section are skipped, so no section is
                // ever added here.
                foreach (ClientFileInfo c in clientFileInfos) {
                    string regStr = ClientUpdateConst.IniFileIdentNoReg; ;
                    if (regFiles.ContainsKey(c.FileName)) {
                        regStr = regFiles[c.FileName] ? ClientUpdateConst.IniFileIdentReg : ClientUpdateConst.IniFileIdentNoReg;
                        f.WriteString(c.FileName, ClientUpdateConst.IniFileIdentIsReg, regStr);
                        f.WriteString(c.FileName, ClientUpdateConst.IniFileIdentVersion, c.FileVersion);
                        f.WriteString(c.FileName, ClientUpdateConst.IniFileIdentMd5, c.FileMd5);
                    }
                }
                f.UpdateFile();
                return true;
            }
            
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="iniFilesPath"></param>
        /// <returns></returns>
        public List<ClientFileInfo> GetFileInfos(string iniFilesPath){
            // Returns null, not an empty list, for an empty path or a missing file; ClientUpdata
            // replaces that null with an empty list.
            if (string.IsNullOrEmpty(iniFilesPath) || !File.Exists(iniFilesPath)) {
                return null;
            }
            IniFiles ini = new IniFiles(iniFilesPath);
            StringCollection sections = new StringCollection();
            sections.Clear();
            ini.ReadSections(sections);
            
            List<ClientFileInfo> retInfos = new List<ClientFileInfo>(sections.Count);
            // Each section becomes one entry. Missing keys read as an empty version, an empty MD5
            // and not registered, so an entry with neither fingerprint always compares as changed.
            foreach (string section in sections) {
                string fileName = section;
                string isReg = ini.ReadString(section, ClientUpdateConst.IniFileIdentIsReg, ClientUpdateConst.IniFileIdentNoReg);
                string fileVersion = ini.ReadString(section, ClientUpdateConst.IniFileIdentVersion, string.Empty);
                string fileMd5 = ini.ReadString(section, ClientUpdateConst.IniFileIdentMd5, string.Empty);
                ClientFileInfo info = new ClientFileInfo(fileName, fileMd5, fileVersion,isReg == ClientUpdateConst.IniFileIdentReg);
                retInfos.Add(info);
            }
            return retInfos;
        }

        /// <summary>
        /// 生成服务器最终更新文件信息
        /// </summary>
        /// <remarks>
        /// 有文件版本的文件以文件版本对比，否则以文件MD5码对比。
        /// </remarks>
        /// <param name="serverUpdateIni">服务器端的updateIni文件路径</param>
        /// <param name="tempIni">临时ini文件名</param>
        /// <param name="serverAllFileInfo">服务器端的更新文件的文件信息指纹文件</param>
        /// <param name="updateFolder">更新文件的文件夹</param>
        public void GenerateIniFiles(string serverUpdateIni, string tempIni, string serverAllFileInfo, string updateFolder)
        {
            // There are three cases. If neither the fingerprint file nor the temp ini exists, this
            // caller builds the file. If the temp ini exists, another caller is building and this
            // one polls each second until it is deleted. If the fingerprint file exists, the call
            // still waits while a temp ini is present.
            if (!File.Exists(serverAllFileInfo)) {
                if (!File.Exists(tempIni))
                {
                    // File.Copy without overwrite throws if tempIni already exists. The copy is
                    // refreshed only for the files it already lists, then copied to
                    // serverAllFileInfo. The finally block deletes tempIni even on failure, which
                    // releases any waiting callers.
                    File.Copy(serverUpdateIni, tempIni);
                    try
                    {
                        CreateUpdateIni(tempIni, updateFolder, true);
                        File.Copy(tempIni, serverAllFileInfo);
                    }
                    finally
                    {
                        File.Delete(tempIni);
                    }
                }
                else
                {
                    // Waits with no time limit until the temp ini is gone.
                    while (true)
                    {
                        if (!File.Exists(tempIni))
                        {
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                }
            }
            else
            {
                while (true)
                {
                    if (!File.Exists(tempIni))
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                }
            }
        }
    }
}
