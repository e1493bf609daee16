/*
 * Lays out the working folders for building a client update. On first read, TempFolder creates a
 * subfolder of Data\CSUpdate under the application base directory, named by
 * OrderGenerator.NewStringOrder(), and caches it per instance. UpdateFolder, ZipFile and
 * UpdateIniFile are paths inside it. CopyUpdateClientFolder fills UpdateFolder with the files to
 * serve.
 */
using System;
using System.IO;
using com.miletra.util;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain.Updata {
    public class ClientUpdatePathOper {
        private string _updateFolder = string.Empty;
        private string _tempFolder = string.Empty;

        public void CopyUpdateClientFolder(string updateFolder) {
            if (!Directory.Exists(updateFolder)) {
                return;
            }
            // Copies only top-level files, overwriting files with the same name, and does nothing
            // if the source folder is missing.
            string[] allfiles = Directory.GetFiles(updateFolder);
            foreach (string f in allfiles) {
                string fileName = Path.GetFileName(f);
                string outName = Path.Combine(UpdateFolder, fileName);
                File.Copy(f, outName, true);
            }
        }

        /// <summary>
        /// 文件更新目录
        /// </summary>
        public string UpdateFolder {
            get {
                // Created on first read as a Data subfolder of TempFolder and then cached, so
                // later reads return the same path.
                if (string.IsNullOrEmpty(_updateFolder)) {
                    string data = Path.Combine(TempFolder, "Data");
                    if (!Directory.Exists(data)) {
                        Directory.CreateDirectory(data);
                    }
                    _updateFolder = data;
                }
                return _updateFolder;
            }
        }
        public string TempFolder {
            get {
                // Each folder level is created only if missing, and the cached result means one
                // instance always uses one folder.
                if (string.IsNullOrEmpty(_tempFolder)) {
                    string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
                    if (!Directory.Exists(data)) {
                        Directory.CreateDirectory(data);
                    }
                    string temp = Path.Combine(data, "CSUpdate");
                    if (!Directory.Exists(temp)) {
                        Directory.CreateDirectory(temp);
                    }
                    string retPath = Path.Combine(temp,OrderGenerator.NewStringOrder());
                    if (!Directory.Exists(retPath)) {
                        Directory.CreateDirectory(retPath);
                    }
                    _tempFolder = retPath;
                }
                return _tempFolder;
            }
        }

        public string ZipFile {
            get {
                // Only a path is built here; reading this property creates no file.
                return Path.Combine(TempFolder, "Updata.zip");
            }
        }

        /// <summary>
        /// 服务器端的ini文件全名(包括路径)
        /// </summary>
        public string UpdateIniFile {
            get {
                return Path.Combine(UpdateFolder, "ServerUpDateFile.Ini");
            }
        }

        
    }
}
