/*
 * Applies client updates fetched by DllLoadCtrl. When no update archive is returned, it registers
 * the files listed by an earlier update run with Regsvr32 and deletes that list. When an archive
 * exists, it is unpacked in a fresh temp folder and every file except the info ini is copied into
 * DllDirectory under the startup path. Files flagged IsReg in the ini are written to the list for
 * the next start, and an exception announcing the restart is thrown. Progress text and dialog
 * state go out through the optional AddProgress and SetAttrdelegate callbacks.
 */
using System;
using System.Diagnostics;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.UI.Window;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Cache.UI;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using com.miletra.util;
using CaltaFen.ROL.Client.WinMain.DllFileLoad.DllLoadInterface;
using CaltaFen.ROL.Client.WinMain.DllFileLoad.Update;


namespace CaltaFen.ROL.Client.WinMain
{
    public class LoadDllFile : UIControl
    {
        /// <summary>
        /// Name of the info ini inside the archive; it describes the other files and is not copied.
        /// </summary>
        const string AllFileInfo = "AllUpdateFileInfo.ini";
        DllLoadCtrl dllFileLoad;
        /// <summary>
        /// 串转换到文本框中。
        /// </summary>
        public SetTextCallback AddProgress
        {
            get;
            set;
        }
        public SetProgDlgAttr SetAttrdelegate { get; set; }
        string DllFileDir = string.Empty;

        /// <summary>
        /// Appends a trailing backslash when it is missing; an empty string throws on the index.
        /// </summary>
        public LoadDllFile(string DllDestDir)
        {
            DllFileDir = DllDestDir;
            if (DllFileDir[DllFileDir.Length - 1] != '\\')
            {
                DllFileDir += "\\";
            }
            dllFileLoad = new DllLoadCtrl();
        }

        /// <summary>
        /// 从服务器网站获得DLL的文件
        /// </summary>
        void GetFileFormServerOther()
        {
            dllFileLoad.GetLoadDllFileByteOther();
        }

        /// <summary>
        /// The rocsRegFiles list links two runs: an update run writes it and throws to force a
        /// restart, and the next run with nothing to update registers those files and deletes the
        /// list.
        /// </summary>
        public void LoadFileFromServerOther()
        {
            GetFileFormServerOther();
            //没有可更新内容，直接返回
            if (dllFileLoad.ZipFile == null)
            {
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rocsRegFiles");
                if (File.Exists(filePath))
                {
                    try
                    {
                        using (StreamReader sr = File.OpenText(filePath))
                        {
                            while (!sr.EndOfStream)
                            {
                                // Each line is a file name resolved against DllDirectory under the
                                // startup path; files that no longer exist are skipped.
                                var regFilePath = Path.Combine(Path.Combine(System.Windows.Forms.Application.StartupPath, "DllDirectory"), sr.ReadLine().Trim());
                                if (File.Exists(regFilePath))
                                {
                                    try
                                    {
                                        // Regsvr32 is started without waiting for it, and any
                                        // failure to start is ignored, so the remaining entries
                                        // are still processed.
                                        Process proc = new Process();
                                        proc.StartInfo.FileName = "Regsvr32.exe";
                                        // regFilePath is already absolute, so Path.Combine returns
                                        // it unchanged; the quotes keep paths with spaces as one
                                        // argument.
                                        proc.StartInfo.Arguments = "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, regFilePath) + "\"";
                                        proc.Start();
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The list is deleted in finally, so it is processed once even if reading
                        // it throws.
                        File.Delete(filePath);
                    }
                }
                if (AddProgress != null)
                {
                    AddProgress("正在从服务端获取更新文件列表......");
                }
                return;
            }
            bool bRst = false;
            string tempPath = Path.GetTempPath();
            // A fresh folder name from OrderGenerator keeps each extraction apart from earlier
            // ones.
            string tempUpdate = Path.Combine(tempPath, OrderGenerator.NewStringOrder());
            Directory.CreateDirectory(tempUpdate);
            //写压缩文件
            string updateFile = Path.Combine(tempUpdate, "Update.zip");
            File.WriteAllBytes(updateFile, dllFileLoad.ZipFile.Data);
            //创建解压目录
            string updateDirectory = Path.Combine(tempUpdate, "Data");
            Directory.CreateDirectory(updateDirectory);
            //解压文件
            FastZip upzipCtrl = new FastZip();
            upzipCtrl.ExtractZip(updateFile, updateDirectory, null);

            // Directory.GetFiles returns top-level files only, so subfolders inside the archive
            // are not copied.
            string[] files = Directory.GetFiles(updateDirectory);
            string updateInfoFile = Path.Combine(updateDirectory, AllFileInfo);

            List<ClientFileInfo> fileInfos = ClientIniFactory.GetFileInfos(updateInfoFile);
            // Keyed by file name; a duplicate name in the ini makes Add throw.
            Dictionary<string, ClientFileInfo> fileLst = new Dictionary<string, ClientFileInfo>(fileInfos.Count);
            foreach (var item in fileInfos)
            {
                fileLst.Add(item.FileName, item);
            }
            var startDirectory = System.Windows.Forms.Application.StartupPath;
            var destPath = Path.Combine(startDirectory, "DllDirectory");
            var lstRegFile = new List<string>();
            foreach (string dllpath in files)
            {
                // The info ini is skipped by comparing full paths.
                if (File.Exists(dllpath) && dllpath != updateInfoFile)
                {
                    var fileName = Path.GetFileName(dllpath);
                    string destFile = Path.Combine(destPath, fileName);
                    // An existing target is deleted before the overwriting copy.
                    if (File.Exists(destFile))
                    {
                        File.Delete(destFile);
                    }
                    File.Copy(dllpath, destFile, true);
                    ClientFileInfo info;
                    if (fileLst.TryGetValue(fileName, out info) && info.IsReg)
                    {
                        lstRegFile.Add(fileName);
                    }
                    if (AddProgress != null)
                    {
                        AddProgress("正在更新文件【" + fileName + "】......");
                    }
                    // Copying any file marks the update as applied.
                    bRst = true;
                }
            }
            if (bRst)
            {
                // The list is written even when no file is flagged, so the next start still finds
                // and deletes it.
                using (var sw = File.CreateText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rocsRegFiles")))
                {
                    foreach (var item in lstRegFile)
                    {
                        sw.WriteLine(item);
                    }
                    sw.Flush();
                }
                if (SetAttrdelegate != null)
                {
                    // Passes false to the dialog-attribute callback before the restart is
                    // signalled.
                    SetAttrdelegate(false);
                }
                // CustomExceptionHandler matches this message text, and EngineForm stores the
                // exception as its startup error.
                throw new Exception("程序已经更新，稍后将自动重启！");
            }
            else
            {
                // An archive with no copyable files is dropped and no restart is triggered.
                dllFileLoad.ZipFile = null;
            }

        }

        /// <summary>
        /// 从服务端加载更新文件
        /// </summary>
        public void LoadFileFromServer()
        {
            // Delegates to LoadFileFromServerOther, so the restart exception propagates to the
            // caller.
            LoadFileFromServerOther();
        }
    }
}
