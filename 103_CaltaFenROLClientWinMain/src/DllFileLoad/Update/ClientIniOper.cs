/*
 * Writes and reads the ini file that lists the client's application files for automatic update.
 * CreateUpdateIni scans the top level of the application folder and measures each file through
 * ClientFileInfo. It writes one section per file name holding the registered flag, version and
 * MD5. GetFileInfos reads every section back into ClientFileInfo entries. Sections are keyed by
 * bare file names, and subfolders are not scanned.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using CaltaFen.JavaLib.text;

namespace CaltaFen.ROL.Client.WinMain.DllFileLoad.Update
{
    class ClientIniOper
    {
        /// <summary>
        /// 创建ini文件,用于自动更新
        /// </summary>
        /// <param name="iniFilePath"></param>
        /// <param name="appFilePath"></param>
        /// <returns></returns>
        public bool CreateUpdateIni(string iniFilePath, string appFilePath)
        {
            if (string.IsNullOrEmpty(iniFilePath))
            {
                throw new ArgumentException("客户端自动更新ini路径为空！");  
            }
            if (!Directory.Exists(appFilePath))
            {
                throw new ArgumentException("客户端的程序路径不存在！");
            }
            // The ini file is created empty when missing, so it exists before it is opened for
            // writing below.
            if (!File.Exists(iniFilePath))
            {
                FileStream fs = File.Create(iniFilePath);
                fs.Close();
            }
            //遍历应用下的所有文件
            var fileAppPaths = Directory.GetFiles(appFilePath);
            if (fileAppPaths == null)
            {
                return false;
            }
            var fileInfos = new List<ClientFileInfo>(fileAppPaths.Length);
            foreach (string fileAppPath in fileAppPaths)
            {
                // Because the ini file may have just been created inside the scanned folder, it is
                // skipped to keep it out of its own list; the match is an exact string comparison
                // with the enumerated path.
                if (fileAppPath != iniFilePath)
                {
                    fileInfos.Add(new ClientFileInfo(fileAppPath));
                }
            }
            using (var iniFiles = new IniFiles(iniFilePath))
            {
                foreach (var fileInfo in fileInfos)
                {
                    // Every file is written with the not-registered flag. Version and MD5 are both
                    // written even when one is empty, since a versioned file has no MD5.
                    iniFiles.WriteString(fileInfo.FileName, ClientUpdateConst.IniFileIdentIsReg, ClientUpdateConst.IniFileIdentNoReg);
                    iniFiles.WriteString(fileInfo.FileName, ClientUpdateConst.IniFileIdentVersion, fileInfo.FileVersion);
                    iniFiles.WriteString(fileInfo.FileName, ClientUpdateConst.IniFileIdentMd5, fileInfo.FileMd5);
                }
                // UpdateFile is called once after all writes, saving the whole batch to the ini
                // file.
                iniFiles.UpdateFile();
                return true;
            }
        }

        public List<ClientFileInfo> GetFileInfos(string iniFilesPath)
        {
            // An empty path or missing file gives null rather than an empty list, so callers must
            // check for null.
            if (string.IsNullOrEmpty(iniFilesPath) || !File.Exists(iniFilesPath))
            {
                return null;
            }
            using (var iniFiles = new IniFiles(iniFilesPath))
            {
                var paramSection = new StringCollection();
                paramSection.Clear();
                iniFiles.ReadSections(paramSection);
                var result = new List<ClientFileInfo>(paramSection.Count);
                foreach (string keyWord in paramSection)
                {
                    // The section name is a bare file name, so FilePath and FileName of the result
                    // both hold that name.
                    var filePath = keyWord;
                    var isReg = iniFiles.ReadString(keyWord, ClientUpdateConst.IniFileIdentIsReg, ClientUpdateConst.IniFileIdentNoReg);
                    var fileVersion = iniFiles.ReadString(keyWord, ClientUpdateConst.IniFileIdentVersion, string.Empty);
                    var fileMd5 = iniFiles.ReadString(keyWord, ClientUpdateConst.IniFileIdentMd5, string.Empty);
                    // Only the exact value "1" counts as registered; a missing key defaults to
                    // "0", and any other value also reads as not registered.
                    var clientFileInfo = new ClientFileInfo(filePath, fileMd5, fileVersion, isReg == ClientUpdateConst.IniFileIdentReg);
                    result.Add(clientFileInfo);
                }
                return result;
            }
        }
    }
}
