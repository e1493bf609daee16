/*
 * Builds the client update set for a desktop client from files kept under the server's CS folder.
 * The caller first stores the client's update INI as an AssemblyDefine under the LoadFileInifo key
 * and then invokes an action. LoadDllFile compares recorded MD5 hashes with the files on disk and
 * publishes the changed files plus the refreshed INI. GetAssemblys writes a published list back to
 * disk, and GetAllDownFiles packs the needed files into one zip. All inputs and results pass
 * through the shared Provider dictionary, and DefineList carries the list from LoadDllFile to its
 * Provider write.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using com.miletra.util;
using CaltaFen.JavaLib.text;
using CaltaFen.ROL.UI.Admin;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.Portal.Modules.CSWinMain.Updata;
using System;
using System.Security.Cryptography;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{


    //客户端程序集更新
    public class CSAssemDefineModel : Model
    {
        /// <summary>
        /// File names and Provider keys used by the actions. The INI names are resolved against the
        /// CS folder or its Update subfolder, and the key names must match what the caller reads
        /// and writes.
        /// </summary>
        private const string ServerUpDateFileName = "ServerUpDateFile.Ini";
        private const string CsUpDateFile = "UpDateFile.ini";
        private const string CRegFile = "RegFile";
        private const string ServerAllIniInfo = "ServerAllInfo.ini";
        private const string ServerTempIniInfo = "ServerAllTempInfo.ini";
        private const string ProviderLoadFileInifo = "LoadFileInifo";
        private const string ProviderZipFile = "ZipFile";

        private const string TempIniFile = "TempUpdateIniFile.ini";
        private const string AllUpdataFileInfoIni = "AllUpdateFileInfo.ini";

        /// <summary>
        /// Changed files found by LoadDllFile. It is reused and cleared on each call, and
        /// GetAssemblys replaces it with the list held in the Provider.
        /// </summary>
        List<AssemblyDefine> DefineList;

        public override void Action(string name)
        {
            // Action names are matched exactly, and an unknown name does nothing. "LoadAllFile"
            // runs GetAllDownFiles.
            switch (name)
            {
                case "LoadDllFile":
                    LoadDllFile();
                    break;
                case "GetAssemblys":
                    GetAssemblys();
                    break;
                case "LoadAllFile":
                    GetAllDownFiles();
                    break;
            }
        }

        #region 获取客户端路径
        /// <summary>
        /// Returns BaseDirectory\CS\Update, creating both folders on first use so that the file
        /// paths built from it always have an existing directory.
        /// </summary>
        private string GetCsUpdateFolder()
        {
            string csFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CS");
            string updateFolder = Path.Combine(csFolder, "Update");
            if (!Directory.Exists(updateFolder))
            {
                Directory.CreateDirectory(updateFolder);
            }
            return updateFolder;
        }
        #endregion

        //查询全部待下载的文件
        private void GetAllDownFiles()
        {
            //获取下载文件配置
            AssemblyDefine loadFileIni = (AssemblyDefine)this.Provider[ProviderLoadFileInifo];
            // The client INI under LoadFileInifo must be set before this action, since a null
            // entry throws on the Data access. Its bytes go to a uniquely named temp file because
            // the factory calls below take file paths, not bytes.
            string loadFileUrl = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".ini";
            using (Stream writeStream = new FileStream(loadFileUrl, FileMode.OpenOrCreate))
            {
                writeStream.Write(loadFileIni.Data, 0, loadFileIni.Data.Length);
            }

            string csFolder = GetCsUpdateFolder();
            string serverUpdateFilesUrl = Path.Combine(csFolder, ServerUpDateFileName);
            // An empty ServerUpDateFile.Ini is created when missing, so GenerateIniFiles always
            // receives an existing file. The empty using block only closes the handle that
            // File.Create opens.
            if (!File.Exists(serverUpdateFilesUrl))
            {
                using (File.Create(serverUpdateFilesUrl))
                {
                }
            }
            string clientTempIni = Path.Combine(csFolder, TempIniFile);
            string clientAllUpdateIni = Path.Combine(csFolder, AllUpdataFileInfoIni);
            ClientIniFactory.GenerateIniFiles(serverUpdateFilesUrl, clientTempIni, clientAllUpdateIni, csFolder);

            //下载CS端
            string binPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CS");
            // The zip path is passed to GetDownLoadFiles together with the temp INI and the
            // generated all-files INI. The bytes it returns are what the client receives as
            // Updata.zip.
            string csDownFilePath = Path.Combine(binPath, OrderGenerator.NewStringOrder() + ".zip");
            AssemblyDefine item = new AssemblyDefine()
            {
                Data = ClientUpdataFactory.NewInstance().GetDownLoadFiles(loadFileUrl, clientAllUpdateIni, csFolder, csDownFilePath),
                Name = "Updata.zip"
            };
            // The zip on disk is deleted once its bytes are held in memory, so only the copy
            // stored under ZipFile remains.
            if (File.Exists(csDownFilePath))
            {
                File.Delete(csDownFilePath);
            }

            this.Provider[ProviderZipFile] = item;
        }

        //获取需要下载的文件
        private void LoadDllFile()
        {
            string iniUrl = string.Empty;
            try
            {
                string folderUrl = string.Empty;
                folderUrl = AppDomain.CurrentDomain.BaseDirectory + "CS";

                // DefineList is created lazily and cleared, so each call starts from an empty list
                // and never republishes files from a previous call.
                if (DefineList == null)
                {
                    DefineList = new List<AssemblyDefine>();
                }
                DefineList.Clear();

                // When the client sent an INI, a same-named file in the CS folder is removed and
                // the bytes are written to a temp file. With no INI, an empty temp file is made
                // instead, so the comparison below still has an INI to read and write.
                AssemblyDefine loadFileIni = (AssemblyDefine)this.Provider[ProviderLoadFileInifo];
                if (loadFileIni != null)
                {
                    if (File.Exists(folderUrl + "\\" + Path.GetFileName(loadFileIni.Name)))
                    {
                        File.Delete(folderUrl + "\\" + Path.GetFileName(loadFileIni.Name));
                    }
                    iniUrl = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".ini";
                    //将服务器程序集更新配置写入文件
                    using (Stream writeStream = new FileStream(iniUrl, FileMode.OpenOrCreate))
                    {
                        writeStream.Write(loadFileIni.Data, 0, loadFileIni.Data.Length);
                    }
                }
                else
                {
                    iniUrl = System.IO.Path.GetTempPath() + Guid.NewGuid() + ".ini";
                    FileStream file = File.Create(iniUrl);
                    file.Close();
                }

                #region 获取需要提示更新的文件
                // Each early return skips the comparison. The finally block still publishes the
                // empty DefineList, and LoadFileInifo keeps whatever the caller sent.
                if (string.IsNullOrEmpty(folderUrl))
                {
                    return;
                }

                if (!Directory.Exists(folderUrl))
                {
                    return;
                }

                //判断是否存在服务器程序集更新配置
                if (!File.Exists(folderUrl + "\\" + ServerUpDateFileName))
                {
                    return;
                }
                else
                {
                    // Iniclient reads the section list of ServerUpDateFile.Ini in the CS folder,
                    // one section per file name. IniServer opens the temp copy of the caller's
                    // INI, which is also where refreshed hashes are written.
                    IniFiles Iniclient = new IniFiles(folderUrl + "\\" + ServerUpDateFileName);
                    StringCollection valuesClient = new StringCollection();
                    valuesClient.Clear();
                    Iniclient.ReadSections(valuesClient);

                    IniFiles IniServer = new IniFiles(iniUrl);
                    StringCollection valuesServer = new StringCollection();
                    valuesServer.Clear();
                    IniServer.ReadSections(valuesServer);

                    string clientMd5;
                    string serverMd5;

                    AssemblyDefine updateIni;
                    foreach (string item in valuesClient)
                    {
                        try
                        {
                            // A section whose file is absent from the CS folder is skipped
                            // silently. So is any file whose read or hash throws, so one bad entry
                            // does not stop the rest.
                            if (File.Exists(folderUrl + "\\" + item))
                            {
                                valuesServer.Remove(item);
                                // clientMd5 is the hash recorded in the caller's INI, and
                                // serverMd5 is the hash of the file on disk. Trailing null
                                // characters are trimmed so that padding from the INI read does
                                // not make equal hashes differ. The comparison is case-sensitive,
                                // and GetFileMD5 yields uppercase hex.
                                clientMd5 = IniServer.ReadString(item, "FileMD5", "");
                                char[] charsToTrim = { '\0' };
                                clientMd5 = clientMd5.TrimEnd(charsToTrim);
                                serverMd5 = GetFileMD5(folderUrl + "\\" + item);

                                //如果客户端的文件Md5相同则不进行更新
                                if (clientMd5 == serverMd5)
                                {
                                    continue;
                                }
                                // The new hash is written into the caller's INI so that the INI
                                // returned below matches the files being sent. Apply comes from
                                // the section's RegFile key and is false when that key is absent.
                                IniServer.WriteString(item, "FileMD5", serverMd5);

                                DefineList.Add(new AssemblyDefine()
                                {
                                    Apply = Iniclient.ReadBool(item, CRegFile, false),
                                    Name = item,
                                    Data = File.ReadAllBytes(folderUrl + "\\" + item)
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    // The INI is saved to the temp path before its bytes are read back, so the
                    // returned UpDateFile.ini includes every hash written in the loop.
                    IniServer.UpdateFile();
                    updateIni = new AssemblyDefine()
                    {
                        Apply = false,
                        Name = CsUpDateFile,
                        Data = File.ReadAllBytes(iniUrl)
                    };
                    this.Provider[ProviderLoadFileInifo] = updateIni;
                }
                #endregion
            }
            catch
            {
            }
            finally
            {
                // Runs on success, on early return and after swallowed exceptions alike.
                // DefineList is therefore always set after this action, possibly holding only some
                // of the changed files.
                this.Provider["DefineList"] = DefineList;
            }
        }

        private void GetAssemblys()
        {
            // A missing list is replaced with an empty one, so the cast below succeeds and the
            // loop writes nothing.
            if (this.Provider["DefineList"] == null)
            {
                this.Provider["DefineList"] = new List<AssemblyDefine>();
            }
            try
            {
                this.DefineList = (List<AssemblyDefine>)this.Provider["DefineList"];
                foreach (AssemblyDefine item in DefineList)
                {
                    // item.Name is used as the path as it stands, so a bare name resolves against
                    // the process working directory. The existing file is deleted first because
                    // FileMode.OpenOrCreate would otherwise keep the trailing bytes of a longer
                    // old file.
                    string path = item.Name;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    Stream stream = new FileStream(path, FileMode.OpenOrCreate);
                    using (stream)
                    {
                        stream.Write(item.Data, 0, item.Data.Length);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Hashes the whole file with MD5 and formats each of the 16 bytes as two uppercase hex
        /// digits, giving the 32-character string that LoadDllFile compares.
        /// </summary>
        private string GetFileMD5(string filename)
        {
            using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                string retValStr = "";
                for (int i = 0; i < retVal.Length; i++)
                {
                    retValStr += retVal[i].ToString("X2");
                }
                return retValStr;
            }
        }
    }
}
