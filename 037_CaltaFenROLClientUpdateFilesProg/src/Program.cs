/*
 * Replaces an installed application's files with those from a staging directory, backing up the
 * current install first and restoring it if the update fails. Main reads the staging directory,
 * install directory and application path from the command line. It backs up the install into a
 * timestamped folder inside it, kills the running application, then copies the staged tree over
 * the install with CopyFiles. New files and folders are recorded in the shared AddedFiles list so
 * a rollback can delete them before copying the backup back. Afterwards the backup and staging
 * contents are optionally cleared and the application is relaunched, while LogWriter buffers every
 * message and appends them to a yearly log file when disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CaltaFen.ROL.Client.UpdateFilesProgram
{
    class Program
    {
        /// <summary>
        /// Shared by every helper; it only collects messages until Dispose in Main's outer finally
        /// writes them out.
        /// </summary>
        static LogWriter _logWriter;

        static void Main(string[] args)
        {
            _logWriter = new LogWriter();

            try
            {
                // AddedFiles is static, so it is reset before any copy runs; rollback relies on it
                // holding only paths created by this run.
                AddedFiles = null;

                string fromDirectory, toDirectory, appPath;
                string newBackupName = string.Empty;
                bool clearBackups = false;
                bool clearTemp = true;

                // With fewer than three arguments nothing happens, and since nothing was logged,
                // disposing the writer creates no file.
                if (args.Length < 3)
                    return;

                fromDirectory = args[0];
                toDirectory = args[1];
                appPath = args[2];

                // A relative application path that doesn't exist as given is resolved against the
                // install directory, e.g. "app.exe" becomes toDirectory + "\app.exe".
                if (!string.IsNullOrEmpty(appPath) && !File.Exists(appPath))
                    appPath = toDirectory + Path.DirectorySeparatorChar + appPath;

                // Convert.ToBoolean accepts only "true" or "false" in any case; any other text
                // throws and is swallowed, and a bad fourth argument also leaves the fifth unread,
                // so clearTemp stays true.
                try
                {
                    if (args.Length >= 4)
                        clearBackups = Convert.ToBoolean(args[3]);
                    if (args.Length >= 5)
                        clearTemp = Convert.ToBoolean(args[4]);
                }
                catch
                {
                }

                ActionType actionType = ActionType.Update;

                try
                {
                    // Underscores replace colons because colons are not allowed in Windows folder
                    // names; the "_backup" suffix is what BackupFile uses to skip earlier backups,
                    // including this one.
                    newBackupName = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss") + "_backup";
                    // Returning here still runs the finally below, so cleanup and the relaunch of
                    // the application happen even when the backup failed.
                    if (!BackupFile(fromDirectory, toDirectory, toDirectory + Path.DirectorySeparatorChar + newBackupName))
                        return;

                    // The process name is the text between the last separator and the last dot, so
                    // "C:\app\Client.exe" gives "Client", matching Process.ProcessName, which has
                    // no extension.
                    if (!string.IsNullOrEmpty(appPath) && File.Exists(appPath))
                        KillProcess(appPath, appPath.Substring(appPath.LastIndexOf(Path.DirectorySeparatorChar) + 1, appPath.LastIndexOf(".") - appPath.LastIndexOf(Path.DirectorySeparatorChar) - 1));

                    _logWriter.Log(LogType.lt_Info, string.Format("{0} 开始更新", DateTime.Now));
                    // On failure, files and folders this run created are deleted first, then the
                    // backup is copied over the install in ReBack mode, which keeps going past
                    // files it cannot copy.
                    if (!CopyFiles(fromDirectory, toDirectory, actionType))
                    {
                        RemoveFiles(AddedFiles, true);
                        actionType = ActionType.ReBack;
                        CopyFiles(toDirectory + Path.DirectorySeparatorChar + newBackupName, toDirectory, actionType);
                        _logWriter.Log(LogType.lt_Info, string.Format("{0} 回滚完成", DateTime.Now));
                    }
                    else
                        _logWriter.Log(LogType.lt_Info, string.Format("{0} 更新成功", DateTime.Now));
                }
                catch (Exception ex)
                {
                    // An exception during the update triggers the same rollback; one thrown during
                    // the rollback itself is only logged, so the rollback is not retried.
                    if (actionType == ActionType.Update)
                    {
                        RemoveFiles(AddedFiles, true);
                        actionType = ActionType.ReBack;
                        CopyFiles(toDirectory + Path.DirectorySeparatorChar + newBackupName, toDirectory, actionType);
                    }
                    _logWriter.Log(LogType.lt_Error, ex.Message);
                }
                finally
                {
                    try
                    {
                        // Deletes the whole backup folder recursively; if the backup was never
                        // created the path does not exist and RemoveFiles skips it.
                        if (clearBackups)
                        {
                            List<string> backupList = new List<string>();
                            backupList.Add(toDirectory + Path.DirectorySeparatorChar + newBackupName);
                            RemoveFiles(backupList, true);
                        }

                        // Empties the staging directory but keeps the directory itself, because
                        // removeDir is false.
                        if (clearTemp)
                        {
                            List<string> fileList = new List<string>();
                            fileList.Add(fromDirectory);
                            RemoveFiles(fileList, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        _logWriter.Log(LogType.lt_Error, ex.Message);
                    }
                    finally
                    {
                        // Runs after every path through the update, including the early return and
                        // logged errors; a FileNotFoundException from StartProcess is not caught
                        // here and leaves Main, though the outer finally still writes the log.
                        StartProcess(appPath);
                    }
                }
            }
            finally
            {
                _logWriter.Dispose();                
            }
        }

        /// <summary>
        /// Kills only the first process whose name matches and waits for it to exit; any exception,
        /// such as access being denied, is swallowed so the update still proceeds.
        /// </summary>
        private static void KillProcess(string path, string processName)
        {
            if (string.IsNullOrEmpty(processName))
                return;

            try
            {
                // If the executable cannot be opened exclusively, this waits one second before
                // looking for the process, giving it a chance to exit by itself.
                if (IsFileInUse(path))
                    Thread.Sleep(1000);

                foreach (Process p in Process.GetProcesses())
                {
                    if (p.ProcessName == processName)
                    {
                        p.Kill();
                        _logWriter.Log(LogType.lt_Warning, string.Format("{0} Killed", p.ProcessName));                        
                        p.WaitForExit();
                        _logWriter.Log(LogType.lt_Warning, string.Format("{0} Exited", p.ProcessName));
                        break;
                    }
                }
            }
            catch 
            {    
            }
        }

        /// <summary>
        /// Paths of files and directories created in the install during Update; RemoveFiles deletes
        /// them recursively on rollback.
        /// </summary>
        private static List<string> AddedFiles = null;
        /// <summary>
        /// Update aborts on the first file that cannot be copied and records created paths, while
        /// ReBack copies what it can and records nothing.
        /// </summary>
        public enum ActionType
        {
            Update = 0,
            ReBack = 1,
        }
        /// <summary>
        /// Recursively mirrors fromDirectory into toDirectory, subdirectories first and then files,
        /// returning false only when a file copy fails in Update mode; the false result propagates
        /// up through every recursive call.
        /// </summary>
        private static bool CopyFiles(string fromDirectory, string toDirectory, ActionType actionType)
        {
            if (string.IsNullOrEmpty(fromDirectory) || string.IsNullOrEmpty(toDirectory))
                return false;

            // The destination folder is created before the source is checked, so a missing source
            // still leaves an empty folder behind, recorded in AddedFiles during Update.
            if (!Directory.Exists(toDirectory))
            {
                Directory.CreateDirectory(toDirectory);
                if (actionType == ActionType.Update)
                {
                    if (AddedFiles == null)
                        AddedFiles = new List<string>();
                    AddedFiles.Add(toDirectory);
                }             
            }

            if (!Directory.Exists(fromDirectory))
                throw new DirectoryNotFoundException(string.Format("找不到文件 {0}", fromDirectory));

            string[] directoryPath;
            if ((directoryPath = Directory.GetDirectories(fromDirectory)).Length > 0)
            {
                foreach(string path in directoryPath)
                {
                    // The substring keeps the leading separator, so "src\bin" copies into
                    // toDirectory + "\bin".
                    if (!CopyFiles(path, toDirectory + path.Substring(path.LastIndexOf(Path.DirectorySeparatorChar)), actionType))
                        return false;
                }
            }

            string[] filesPath;
            if ((filesPath = Directory.GetFiles(fromDirectory)).Length > 0)
            {
                foreach (string dir in filesPath)
                {
                    if (!string.IsNullOrEmpty(dir))
                    {
                        // The updater's own executable is skipped because a running program's
                        // image cannot be overwritten.
                        if (Path.GetFileName(dir).Equals("CaltaFen.ROL.Client.UpdateFilesProgram.exe", StringComparison.OrdinalIgnoreCase))
                        {
                            _logWriter.Log(LogType.lt_Warning, string.Format("忽略文件：{0}", dir));
                            continue;
                        }
                        else
                            _logWriter.Log(LogType.lt_Info, string.Format("更新文件：{0} to {1}{2}", dir, toDirectory, dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar))));

                        string destFile = toDirectory + dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar));

                        bool isAddFile = false;
                        // isAddFile tells whether the destination existed before the copy, so only
                        // brand-new files are recorded for deletion on rollback.
                        if (CopyFile(dir, destFile, out isAddFile))
                        {
                            if (isAddFile)
                            {
                                if (AddedFiles == null)
                                    AddedFiles = new List<string>();
                                AddedFiles.Add(destFile);
                            }
                        }
                        else if (actionType == ActionType.Update)
                        {
                            _logWriter.Log(LogType.lt_Info, string.Format("文件 {0} 正在使用 {1} 开始回滚更新。。。", destFile, DateTime.Now));
                            return false;
                        }
                    }                    
                }
            }

            return true;
        }
        /// <summary>
        /// Tries three immediate overwriting copies, then forcibly deletes the destination and
        /// tries once more, returning true on the first copy that succeeds.
        /// </summary>
        private static bool CopyFile(string srcFile, string destFile, out bool isAddFile)
        {
            // Computed before copying, because afterwards the destination always exists.
            isAddFile = !File.Exists(destFile);

            int count = 3;  

            // The post-decrement runs the body for count values 3, 2 and 1, giving exactly three
            // attempts with no delay between them.
            while (count-- > 0)
            {
                try
                {
                    File.Copy(srcFile, destFile, true);
                    return true;                    
                }
                catch
                {                    
                }
            }
            try
            {
                if (ForceDelFile(destFile))
                {
                    File.Copy(srcFile, destFile, true);
                    return true;
                }                    
            }
            catch 
            {
                
            }

            return false;
        }
        /// <summary>
        /// Deletes the file, and if that throws, kills any local process whose loaded modules
        /// include the file before deleting again; it returns true unless an exception other than
        /// Win32Exception occurs while scanning, even when no process was found and the file
        /// remains.
        /// </summary>
        private static bool ForceDelFile(string fileName)
        {
            try
            {
                File.Delete(fileName);
            }
            catch (Exception)
            {
                _logWriter.Log(LogType.lt_Warning, "强制删除文件：" + fileName);
                try
                {
                    // "." means the local machine.
                    Process[] processes = Process.GetProcesses(".");

                    if (processes.Length == 0)
                        return true;

                    for (int i = processes.Length - 1; i >= 0; i--)
                    {
                        Process p = processes[i];
                        try
                        {
                            if (!p.HasExited)
                            {
                                ProcessModuleCollection modules = p.Modules;
                                foreach (ProcessModule m in modules)
                                {
                                    // Contains is a substring match on the module's full path, so
                                    // any module path that contains fileName as text counts.
                                    if (m.FileName.Contains(fileName))
                                    {
                                        p.Kill();
                                        p.WaitForExit();                                       

                                        _logWriter.Log(LogType.lt_Warning, string.Format("{0} was killed", p.ProcessName));

                                        File.Delete(fileName);

                                        _logWriter.Log(LogType.lt_Warning, "强制删除成功");
                                        break;
                                    }
                                }
                            }
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                            /* A (unmanaged) process unable to be accessed. Ignore it. */
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logWriter.Log(LogType.lt_Warning, "强制删除失败：" + ex.Message);
                    return false;
                }                
            }    
            
            // Reached both when the first delete succeeded and when the process scan finished
            // without an unexpected exception; CopyFile's final copy then reveals whether the file
            // is really gone.
            return true;
        }
        /// <summary>
        /// Deletes each listed path: a directory is removed recursively or, with removeDir false,
        /// emptied while kept; a file is deleted; a path that no longer exists is ignored.
        /// </summary>
        private static void RemoveFiles(ICollection<string> filesPath, bool removeDir)
        {
            if (filesPath == null || filesPath.Count <= 0)
                return;

            foreach(string path in filesPath)
            {
                if (Directory.Exists(path))
                {
                    if (removeDir)
                        Directory.Delete(path, true);
                    else
                    {
                        foreach (string directory in Directory.GetDirectories(path))
                        {                            
                                if (Directory.Exists(directory))
                                    Directory.Delete(directory, true);                            
                        }

                        foreach (string file in Directory.GetFiles(path))
                        {
                            if (File.Exists(file))
                                File.Delete(file);
                        }
                    }                       
                }
                else if (File.Exists(path))
                    File.Delete(path);
            }          
        }

        /// <summary>
        /// Reports in use when the file exists but cannot be opened for read/write with no sharing,
        /// whatever the reason for the failure; a missing file counts as not in use.
        /// </summary>
        private static bool IsFileInUse(string fileName)
        {
            bool inUse = true;

            if (File.Exists(fileName))
            {
                FileStream fs = null;
                try
                {
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    inUse = false;
                }
                catch (Exception e)
                {
                    _logWriter.Log(LogType.lt_Error, e.Message);
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }

                return inUse;
            }
            else
                return false;
        }

        /// <summary>
        /// Copies the contents of fromDirectory into toDirectory recursively, skipping
        /// excludeDirectory and anything named with "_backup"; the recursive calls' results are
        /// ignored, and any exception is logged and returns false.
        /// </summary>
        private static bool BackupFile(string excludeDirectory, string fromDirectory, string toDirectory)
        {
            try
            {
                // A missing install directory returns false, which makes Main stop before touching
                // any files.
                if (!Directory.Exists(fromDirectory))
                    return false;

                var tmpDirectories = Directory.GetDirectories(fromDirectory);
                var tmpFiles = Directory.GetFiles(fromDirectory);

                // An empty install returns true without creating the backup folder, so a later
                // rollback has nothing to copy back.
                if (tmpDirectories.Length<= 0 && tmpFiles.Length <= 0)
                    return true;

                if (!Directory.Exists(toDirectory))
                {
                    Directory.CreateDirectory(toDirectory);
                }

                if (tmpDirectories != null
                    && tmpDirectories.Length > 0)
                {
                    foreach (string dir in tmpDirectories)
                    {
                        // Main passes the staging directory here, so a staging folder inside the
                        // install is not copied into the backup; the comparison is an exact string
                        // match.
                        if (dir != excludeDirectory)
                        {
                            if (dir.IndexOf("_backup") < 0)
                            {
                                if (!dir.StartsWith(DateTime.Now.ToString("yyyy-MM-dd")))
                                    BackupFile(excludeDirectory, dir, toDirectory + dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar)));
                            }
                        }
                    }
                }

                if (tmpFiles != null
                    && tmpFiles.Length > 0)
                {
                    foreach (string file in tmpFiles)
                    {
                        if (file.IndexOf("_backup") < 0)
                        {
                            if (!file.StartsWith(DateTime.Now.ToString("yyyy-MM-dd")))
                                File.Copy(file, toDirectory + file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar)), true);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                _logWriter.Log(LogType.lt_Error, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Starts the application with no arguments and does not wait for it.
        /// </summary>
        private static void StartProcess(string apppath)
        {
            if (string.IsNullOrEmpty(apppath))
                return;

            if (!File.Exists(apppath))
                throw new FileNotFoundException(string.Format("找不到文件 {0}", apppath));

            Process p = new Process();
            p.StartInfo.FileName = apppath;
            p.StartInfo.Arguments = string.Empty;
            p.Start();
        }

    }

    enum LogType
    {
        lt_Error,
        lt_Info,
        lt_Warning,
    }

    /// <summary>
    /// Buffers log lines in memory and writes them all at once when disposed.
    /// </summary>
    class LogWriter : IDisposable
    {
        List<string> logInfoList = new List<string>();

        /// <summary>
        /// Each line has the form "[level time]:info", where error and warning get their own labels
        /// and every other type shares the info label.
        /// </summary>
        public void Log(LogType type, string info)
        {
            string format = "[{0} {1}]:{2}";

            string level;

            switch (type)
            {
                case LogType.lt_Warning: level = "警告"; break;
                case LogType.lt_Error: level = "错误"; break;
                default: level = "提示"; break;
            }

            logInfoList.Add(string.Format(format, level, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), info));
        }

        /// <summary>
        /// Writes nothing when no messages were logged; any failure while writing is swallowed, so
        /// logging never stops the updater.
        /// </summary>
        public void Dispose()
        {
            if (logInfoList.Count > 0)
            {
                try
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log");
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }

                    // The file name starts with the current year, so each year gets its own log
                    // under a "log" folder beside the executable.
                    using (FileStream fs = new FileStream(Path.Combine(dir, DateTime.Now.Year + "update.log"), FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        // Moving to the end makes this an append, since OpenOrCreate alone would
                        // overwrite from the start of an existing file.
                        fs.Position = fs.Length;

                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.WriteLine("========================= " + DateTime.Now.ToString("yyyy-MM-dd")
                                + "========================");
                            foreach (string line in logInfoList)
                            {
                                sw.WriteLine(line);
                            }
                        }
                    }
                }
                catch { }
            }
        }
    }
}
