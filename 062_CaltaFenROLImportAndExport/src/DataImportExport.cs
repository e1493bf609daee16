/*
 * Lets a client package parameter tables or whole-database backups into a zip file, download it in
 * fixed-size chunks, upload chunked zips back for import, and poll or stop the background job.
 * ImportExportFactory caches one manager, which caches one ImportExportController, so every call
 * through them shares the controller's zipDictory field. An export call sets that zip path and
 * returns a job Guid. The client then polls GetImpExpJobState until the job is finished and calls
 * GetExportResult with chunk numbers 0 to TotalCount-1. The last of those calls deletes the zip.
 */
using System;
using CaltaFen.ROL.ImportAndExport.Interface;
using CaltaFen.ROL.ImportAndExport.Common;
using System.IO;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep.Async;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.ParamCheck;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using CaltaFen.Framework.Asm;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions.Sync;
using CaltaFen.ROL.ImportAndExport.DataBackupRestoration;
using IDao = CaltaFen.Nep.DA.IDao;

namespace CaltaFen.ROL.ImportAndExport
{
    /// <summary>
    /// The first NewImportExport call creates the manager by late binding and stores it in the
    /// static field; later calls return that same instance.
    /// </summary>
    public class ImportExportFactory
    {
        static IImportExportManager _importExportInstance;

        public static IImportExportManager NewImportExport()
        {
            if (_importExportInstance == null)
            {
                _importExportInstance = LateBindingManager.NewBindingInstance<IImportExportManager>();
            }
            return _importExportInstance;
        }
    }
    public class ImportExportManager : IImportExportManager
    {
        IImportExportController _importExportController;

        public IImportExportController GetImportExportController()
        {
            // The controller is created lazily and kept, so the zip path stored by an export call
            // is still there for the following GetExportResult calls.
            if (_importExportController == null)
            {
                _importExportController = new ImportExportController();
            }
            return _importExportController;
        }
    }
    public class ImportExportController : IImportExportController
    {
        /// <summary>
        /// Path of the zip from the latest ExportParam or ExportAllTables call. GetExportResult
        /// reads it, so an export must run on this instance first.
        /// </summary>
        private string zipDictory = null;

        /// <summary>
        /// 参数的导出
        /// </summary>
        /// <returns></returns>
        public ExpReturnType ExportParam(bool isDesign)
        {
            ExpReturnType expReturnType = new ExpReturnType();
            ImportExportHelper helper = new ImportExportHelper();
            // The temp directory has to exist before CreateNewZipDirectory, because the zip path
            // is built from the directory path.
            helper.CreateNewDirectory();
            helper.CreateNewZipDirectory();
            zipDictory = helper.ZipDirectory;
            Guid id = helper.ExportParam(isDesign);
            expReturnType.guid = id;

            return expReturnType;
        }

        /// <summary>
        /// 参数的导入
        /// </summary>
        /// <param name="importData"></param>
        /// <returns></returns>
        public Guid ImportParam(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            Guid guid = Guid.Empty;
            ImportExportHelper helper = new ImportExportHelper();
            // A new helper is created for every chunk. The chunks still end up in one file because
            // the helper writes them to a fixed temp file path. The result is Guid.Empty for every
            // chunk except the last, which starts the import job.
            guid = helper.ImportParam(importData, currentCount, readLength, totalCount);
            return guid; 
        }

        /// <summary>
        /// 数据备份导出
        /// </summary>
        /// <returns></returns>
        public ExpReturnType ExportAllTables()
        {
            ExpReturnType expReturnType = new ExpReturnType();
            DataImpExpHelper helper = new DataImpExpHelper();
            helper.CreateNewDirectory();
            helper.CreateNewZipDirectory();
            // The helper's zip path is copied here so that later chunk downloads read the backup
            // archive.
            zipDictory = helper.ZipDirectory;
            Guid id = helper.ExportAllTables();
            expReturnType.guid = id;
            return expReturnType;
        }

        /// <summary>
        /// 数据恢复导入
        /// </summary>
        /// <param name="importData"></param>
        /// <returns></returns>
        public Guid ImportAllTables(byte[] importData, int currentCount, int readLength, int totalCount)
        {
            Guid guid = Guid.Empty;
            DataImpExpHelper helper = new DataImpExpHelper();            
            guid = helper.ImportAllTable(importData, currentCount, readLength, totalCount);
            return guid;
        }

        /// <summary>
        /// 停止参数导入导出或数据备份还原
        /// </summary>
        /// <param name="jobID"></param>
        public void SendStopImpExpRequest(Guid jobID)
        {
            JobState state = JobStateManager.GetJobState(jobID);
            ExportJobStateExt ste = state as ExportJobStateExt;
            // Only an ExportJobStateExt can be stopped. Setting IsFinished makes a worker that
            // checks the flag between steps return early.
            if (ste != null)
            {
                ste.IsFinished = true;
            }
        }

        /// <summary>
        /// 参数导入导出的状态获取
        /// </summary>
        /// <param name="jobID"></param>
        /// <returns></returns>
        public ParamCheck.ParamCheck.JobStateWapper GetImpExpJobState(Guid jobID)
        {
            JobState state = JobStateManager.GetJobState(jobID);
            ParamCheck.ParamCheck.JobStateWapper waper = new ParamCheck.ParamCheck.JobStateWapper();
            if (state != null)
            {
                waper.CurrentMessage = state.CurrentMessage;
                waper.CurrentStep = state.CurrentStep;
                waper.EndTime = state.EndTime;
                waper.ErrorException = state.ErrorException == null ? "" : state.ErrorException.Message;
                waper.Guid = state.Guid;
                waper.IsFinished = state.IsFinished;
                waper.OwnerModule = state.OwnerModule;
                waper.OwnerUser = state.OwnerUser;
                waper.ResultCode = state.ResultCode;
                waper.ResultMessage = state.ResultMessage;
                waper.StartTime = state.StartTime;
                waper.Title = state.Title;
                waper.TotalStepCount = state.TotalStepCount;
                waper.ExportData = state.ExportData;
                // ExportData is handed to the caller and then cleared, so a given piece of job
                // data reaches the client only once across polls.
                state.ExportData = null;
            }
            else
            {
                // An unknown job id reports as finished with an error message, so a polling client
                // stops waiting.
                waper.IsFinished = true;
                waper.ErrorException = "当前JobID不存在";
            }
            return waper;
        }

        /// <summary>
        /// 传送文件到客户端
        /// </summary>
        /// <param name="currentNum"></param>
        /// <returns></returns>
        public ExpReturnType GetExportResult(int currentNum,bool isBackup)
        {
            int expLength = -1;
            // Backup chunks are 20,000,000 bytes and parameter chunks are 10,000,000. The import
            // side writes parameter chunks at 10,000,000-byte offsets, so the two sizes must
            // match.
            if (isBackup)
            {
                expLength = 20000000;
            }
            else
            {
                expLength = 10000000;
            }
            FileInfo info = new FileInfo(zipDictory);
            // The chunk count is rounded up: a 25,000,000-byte backup gives 1 full chunk plus a
            // 5,000,000-byte remainder, so TotalCount is 2.
            int totalCount = (int)(info.Length / expLength);
            int addCount = (int)(info.Length % expLength);
            if (addCount != 0)
            {
                totalCount = totalCount + 1;
            }
            ExpReturnType expReturnType = new ExpReturnType();
            expReturnType.TotalCount = totalCount;
            using (FileStream streamRead = File.OpenRead(zipDictory))
            {
                streamRead.Seek((long)currentNum * expLength, SeekOrigin.Begin);
                int readLength;
                // Every chunk before the last is full size. In the 25,000,000-byte example, chunk
                // 1 starts at 20,000,000 and reads the 5,000,000-byte remainder.
                if (currentNum < totalCount - 1)
                {
                    readLength = expLength;
                }
                else
                {
                    if (addCount == 0)
                    {
                        readLength = expLength;
                    }
                    else
                    {
                        readLength = addCount;
                    }
                }
                byte[] btData = new byte[readLength];
                streamRead.Read(btData, 0, readLength);
                if (isBackup)
                {
                    byte[] tmpBtData = new byte[btData.Length];
                    // Backup bytes are reversed starting one byte from the end, and the final byte
                    // wraps around to stay last: [a,b,c,d] becomes [c,b,a,d].
                    int j = btData.Length - 2;
                    for (int i = 0; i < btData.Length; i++)
                    {
                        if (j < 0)
                        {
                            j = btData.Length - 1;
                        }
                        tmpBtData[i] = btData[j];

                        j--;
                    }
                    expReturnType.ReadLength = readLength;
                    expReturnType.ExportData = tmpBtData;
                }
                else
                {
                    byte[] tmpBtData = new byte[btData.Length];
                    // Parameter chunks are fully reversed: [a,b,c,d] becomes [d,c,b,a].
                    int j = btData.Length-1;
                    for (int i = 0; i < btData.Length; i++)
                    {
                        tmpBtData[i] = btData[j];

                        j--;
                    }
                    expReturnType.ReadLength = readLength;
                    expReturnType.ExportData = tmpBtData;
                }

            }
            // After the last chunk is served the zip is deleted, so asking for any chunk again
            // fails until a new export runs.
            if (currentNum == totalCount - 1)
            {
                if (zipDictory != null)
                {
                    File.Delete(zipDictory);
                }
            }
            return expReturnType;
        }
    }
}
