/*
 * Serves a file to the client in fixed 200 KB chunks over repeated requests. InitParm reports
 * total size and step count for a Guid. The data comes either from the cache, where it may be a
 * FileStream or a byte array, or from a .dat file in the application's temporary download folder.
 * Download then returns chunk CurStep, counted from 1. Provider's UseCache value picks the source
 * for both actions and falls back to the cache when it is absent or unparseable. The file source
 * also prunes temporary files created two or more days ago and deletes a file once its last chunk
 * is read.
 */
using System;
using System.IO;

using CaltaFen.Framework.Cache;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    /// <summary>
    /// 文件下载模型  
    /// </summary>
    public static class FileDownloadConst
    {
        /// <summary>
        /// 模型名称.
        /// </summary>
        public const string ModelName = "ModelNFileDownloadCtrl";

        /// <summary>
        /// 模型型号.
        /// </summary>
        public const string ModelType = "ModelTFileDownloadCtrl";
        /// <summary>
        /// 操作_初始化数据
        /// </summary>
        public const string Action_InitParm = "InitParm";
        /// <summary>
        /// 操作_下载数据
        /// </summary>
        public const string Action_Download = "Download";
        /// <summary>
        /// GUID
        /// </summary>
        public const string Guid = "Guid";
        /// <summary>
        /// 文件大小
        /// </summary>
        public const string FileSize = "FileSize";
        /// <summary>
        /// 文件数据
        /// </summary>
        public const string Data = "Data";
        /// <summary>
        /// 文件总步数
        /// </summary>
        public const string TotalStep = "TotalStep";
        /// <summary>
        /// 当前进行到的步数
        /// </summary>
        public const string CurStep = "CurStep";
        /// <summary>
        /// 提示
        /// </summary>
        public const string AlertMsg = "AlertMsg";
        /// <summary>
        /// 每次传输文件大小(200KB)
        /// </summary>
        public static int PerTransferSize = 200 * 1024;
    }

    /// <summary>
    /// Only the InitParm and Download action names are handled; OutDatedDay, counted in whole days,
    /// sets when temporary files are pruned.
    /// </summary>
    public class FileDownloadModel : Model
    {
        /// <summary>
        /// 过期天数   文件保存超过此日期则删除缓存文件
        /// </summary>
        private const int OutDatedDay = 2;

        /// <summary>
        /// 执行相关操作
        /// </summary>
        /// <param name="name"></param>
        public override void Action(string name)
        {

            switch (name)
            {
                case FileDownloadConst.Action_InitParm:
                    InitParm();
                    break;
                case FileDownloadConst.Action_Download:
                    Download();
                    break;
            }
        }
        #region InitParm

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParm()
        {
            try
            {
                #region 判空

                // Without a Guid this call sets nothing, so a Download that relies on it returns
                // early.
                if (Provider["Guid"] == null)
                {
                    return;
                }
                var guid = Provider["Guid"].ToString();

                #endregion

                bool useCache;
                // Only "true" and "false" (in any case) parse; any other text, or no value, falls
                // back to the cache.
                if (Provider["UseCache"] != null && bool.TryParse(Provider["UseCache"].ToString(), out useCache))
                {
                    if (useCache)
                    {
                        InitParmWithCache(guid);
                    }
                    else
                    {
                        InitParmWithFile(guid);
                    }
                }
                else
                {
                    InitParmWithCache(guid);
                }
            }
            catch (Exception e)
            {
                // Errors become AlertMsg text, including the one Directory.GetFiles throws when
                // the temporary folder does not exist.
                Provider[FileDownloadConst.AlertMsg] = e.Message;
            }
        }

        /// <summary>
        /// 初始化参数 - 从文件
        /// </summary>
        /// <param name="guid"></param>
        private void InitParmWithFile(string guid)
        {
            // Relative folder under the application base directory; old files there are pruned
            // before the lookup.
            var baseDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\TmpFile\TmpDownloadFile");

            DeleteOutDatedFiles(baseDirectory);

            var tmpFile = GetTmpFilePath(baseDirectory, guid);
            // A missing file, or a Guid that resolves outside the folder, leaves FileSize and
            // TotalStep unset by this call.
            if (tmpFile != null && File.Exists(tmpFile))
            {
                var fileInfo = new FileInfo(tmpFile);
                var step = 1;
                var fileSize = fileInfo.Length;
                // Example: 500000 bytes exceed 204800, so 500000 / 204800 = 2 by integer division,
                // plus 1 gives 3 steps; a file of 204800 bytes or less stays at 1 step.
                if (fileSize > FileDownloadConst.PerTransferSize)
                {
                    step = Convert.ToInt32(fileSize / FileDownloadConst.PerTransferSize) + 1;
                }
                Provider[FileDownloadConst.FileSize] = fileSize;
                Provider[FileDownloadConst.TotalStep] = step;
            }
        }

        /// <summary>
        /// 获取缓存文件路径，路径不在缓存目录内时返回null
        /// </summary>
        private static string GetTmpFilePath(string baseDirectory, string guid)
        {
            // Both paths are made absolute so that segments such as .. are resolved before
            // comparing; the trailing separator keeps a sibling folder whose name only starts with
            // the same text from matching. The comparison ignores case.
            var basePath = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(baseDirectory, String.Format("{0}.dat", guid)));
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        /// <summary>
        /// 删除过期文件
        /// </summary>
        private void DeleteOutDatedFiles(string baseDirectory)
        {
            var files = Directory.GetFiles(baseDirectory);
            var today = DateTime.Today;
            foreach (var file in files)
            {
                var fileInfo = new FileInfo(file);
                var createTime = fileInfo.CreationTime;
                // Dates are compared without time of day: a file created yesterday gives 1 and is
                // kept, and one created two days ago gives 2 and is deleted.
                if ((today - createTime.Date).TotalDays >= OutDatedDay)
                {
                    File.Delete(file);
                }
            }
        }
        

        /// <summary>
        /// 初始化参数 - 从内存
        /// </summary>
        /// <param name="guid"></param>
        private void InitParmWithCache(string guid)
        {
            var step = 1;
            long fileSize;
            // The cache entry is looked up twice, first as a FileStream and then as a byte array;
            // an entry of any other type, or an empty array, returns without setting anything.
            var fs = CacheMgr.Get(guid) as FileStream;
            if (fs == null)
            {
                var data = CacheMgr.Get(guid) as byte[];
                if (data == null || data.Length == 0)
                {
                    return;
                }

                fileSize = data.Length;
                if (fileSize > FileDownloadConst.PerTransferSize)
                {
                    step = Convert.ToInt32(fileSize / FileDownloadConst.PerTransferSize) + 1;
                }
            }
            else
            {
                // For a stream the size is its current Length, and the step count uses the same
                // formula as the byte array case.
                fileSize = fs.Length;
                if (fileSize > FileDownloadConst.PerTransferSize)
                {
                    step = Convert.ToInt32(fileSize / FileDownloadConst.PerTransferSize) + 1;
                }
            }

            Provider[FileDownloadConst.FileSize] = fileSize;
            Provider[FileDownloadConst.TotalStep] = step;
        }
        #endregion

        #region Download

        private void Download()
        {
            try
            {
                #region 判空

                // All three keys must be present; TotalStep is checked here but never read below.
                if (Provider[FileDownloadConst.Guid] == null ||
                    Provider[FileDownloadConst.CurStep] == null ||
                    Provider[FileDownloadConst.TotalStep] == null)
                {
                    return;
                }
                var guid = Provider[FileDownloadConst.Guid].ToString();

                #endregion

                bool useCache;
                if (Provider["UseCache"] != null && bool.TryParse(Provider["UseCache"].ToString(), out useCache))
                {
                    if (useCache)
                    {
                        DownloadDataWithCache(guid); 
                    }
                    else
                    {
                        DownloadDataWithFile(guid);
                    }
                }
                else
                {
                    DownloadDataWithCache(guid);
                }
            }
            catch (Exception e)
            {
                Provider[FileDownloadConst.AlertMsg] = e.Message;
            }
        }

        /// <summary>
        /// 下载数据 - 从文件
        /// </summary>
        private void DownloadDataWithFile(string guid)
        {
            var baseDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\TmpFile\TmpDownloadFile");
            var tmpFile = GetTmpFilePath(baseDirectory, guid);
            if (tmpFile != null && File.Exists(tmpFile))
            {
                var step = (int)Provider[FileDownloadConst.CurStep];
                var flag = false;
                using (var fs = new FileStream(tmpFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Chunk bounds for a 1-based step: the offset is (step - 1) * 204800, and the
                    // length is the smaller of 204800 and the bytes left. Example with 500000
                    // bytes: step 3 starts at 409600 and gets a 90400-byte buffer.
                    int index = (int)fs.Length - (step - 1) * FileDownloadConst.PerTransferSize;
                    var data = index < FileDownloadConst.PerTransferSize ? new byte[index] : new byte[FileDownloadConst.PerTransferSize];
                    var position = (step - 1) * FileDownloadConst.PerTransferSize;
                    fs.Position = position;
                    fs.Read(data, 0, data.Length);
                    // When this chunk ends at the file's last byte, the file is deleted once the
                    // stream is closed, so the final chunk can be fetched only once.
                    if (fs.Length == position + data.Length)
                    {
                        flag = true;
                    }
                    Provider[FileDownloadConst.Data] = data;
                }

                if (flag)
                {
                    File.Delete(tmpFile);
                }
            }
        }

        /// <summary>
        /// 下载数据 - 从内存
        /// </summary>
        private void DownloadDataWithCache(string guid)
        {
            var step = (int)Provider[FileDownloadConst.CurStep];
            var fs = CacheMgr.Get(guid) as FileStream;
            if (fs == null)
            {
                var bytes = CacheMgr.Get(guid) as byte[];
                if (bytes == null || bytes.Length == 0)
                {
                    return;
                }
                // Same bounds as the file source; the copy loop also stops at the end of the array
                // or after 204800 bytes.
                var index = bytes.Length - (step - 1) * FileDownloadConst.PerTransferSize;
                var data = index < FileDownloadConst.PerTransferSize ? new byte[index] : new byte[FileDownloadConst.PerTransferSize];
                for (int i = (step - 1) * FileDownloadConst.PerTransferSize, j = 0; i < bytes.Length && j < FileDownloadConst.PerTransferSize; i++, j++)
                {
                    data[j] = bytes[i];
                }
                Provider[FileDownloadConst.Data] = data;
            }
            else
            {
                // The cached stream is repositioned and read on each request and stays in the
                // cache; nothing is removed after the last chunk.
                var index = (int)fs.Length - (step - 1) * FileDownloadConst.PerTransferSize;
                var data = index < FileDownloadConst.PerTransferSize ? new byte[index] : new byte[FileDownloadConst.PerTransferSize];
                fs.Position = (step - 1) * FileDownloadConst.PerTransferSize;
                fs.Read(data, 0, data.Length);
                Provider[FileDownloadConst.Data] = data;
            }

            
        }

        #endregion
    }
}
