/*
 * Tracks the progress and log messages of one export job, which is registered in JobStateManager
 * under its Guid. The static helpers look the job up by guid and report its log text, finish
 * state, start time, download path and log file location. Instance methods move the step counter
 * forward, record log entries and mark the job finished. A job finishes either when CurrentStep
 * reaches TotalStepCount or when FinishedByEx is called. The log list is guarded by a lock, and
 * readers work on a copy taken inside that lock.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.IO;

namespace CaltaFen.ROL.Export
{
    public class ExportState : JobState
    {
        private const string ExportSessionStr = "ExportJobStateSession";

        public const string LogFileName = "Log.txt";

        /// <summary>
        /// Set once in the constructor and never changed after that.
        /// </summary>
        public readonly DateTime StartTime;

        private readonly List<LogInfoForShow> LogInfos = new List<LogInfoForShow>();

        /// <summary>
        /// TotalStepCount defaults to 1, so a single FinishOneStep call completes the job unless
        /// SetTotalStep is called first.
        /// </summary>
        public ExportState()
        {
            CurrentStep = 0;
            TotalStepCount = 1;
            HasError = false;
            StartTime = DateTime.Now;
            Guid = System.Guid.NewGuid();
        }



        private bool _isFinished;

        public string FilePath;

        public string TaskRootPath { get; set; }

        /// <summary>
        /// The job must be registered here before any static lookup by its guid. Otherwise
        /// GetExportJobState throws an ArgumentException.
        /// </summary>
        public static void RegisterExport(JobState jobState)
        {
            JobStateManager.AddJobState(jobState);
        }

        private static ExportState GetExportJobState(Guid guid)
        {
            var jobState = JobStateManager.GetJobState(guid);
            if (jobState == null)
            {
                throw new ArgumentException(string.Format("没有找到任务【{0}】。", guid));
            }
            // Throws InvalidCastException if the registered state for this guid is a different
            // JobState type.
            return (ExportState)jobState;
        }

        public static string QueryExportMessage(Guid guid)
        {
            var exportJobState = GetExportJobState(guid);
            return exportJobState.GetLogInfoForShowToUi();
        }

        public static bool IsExportFinished(Guid guid)
        {
            var exportJobState = GetExportJobState(guid);
            return exportJobState.IsFinished;
        }

        public static string GetExportFinishedMsg()
        {
            return ResExportExcel.ExportFinished;
        }

        public static DateTime GetExportStartTime(Guid guid)
        {
            var exportJobState = GetExportJobState(guid);
            return exportJobState.StartTime;
        }

        public static void GetDownLoadInfo(Guid guid, out string filePath, out string fileName)
        {
            ExportState exportJobState = GetExportJobState(guid);
            filePath = exportJobState.FilePath;
            // The file name is the last segment of FilePath. If FilePath is still null, both out
            // values are null.
            fileName = System.IO.Path.GetFileName(exportJobState.FilePath);
        }

        public static string GetLogFilePath(Guid guid)
        {
            var exportJobState = GetExportJobState(guid);
            // TaskRootPath must already be set, because Path.Combine throws on a null path.
            return System.IO.Path.Combine(exportJobState.TaskRootPath, LogFileName);
        }

        public static string CreateTempLogFile(Guid guid)
        {
            ExportState exportJobState = GetExportJobState(guid);
            // Each call writes a new copy of the log under a random guid name with no extension,
            // inside TaskRootPath.
            string logFilePath = System.IO.Path.Combine(exportJobState.TaskRootPath, System.Guid.NewGuid().ToString());
            exportJobState.LogToFile(logFilePath);
            return logFilePath;
        }

        public override int CurrentStep { get; protected set; }

        public override int TotalStepCount { get; protected set; }

        /// <summary>
        /// The title is fixed, and the setter ignores any value it is given.
        /// </summary>
        public override string Title
        {
            get
            {
                return "批量导出";
            }
            protected set
            {
            }
        }

        public void SetTotalStep(int totalStep)
        {
            TotalStepCount = totalStep;
        }

        /// <summary>
        /// With TotalStepCount 3, the third call marks the job finished and records EndTime. A
        /// fourth call raises CurrentStep to 4 and then throws.
        /// </summary>
        public void FinishOneStep()
        {
            CurrentStep += 1;
            if (CurrentStep == TotalStepCount)
            {
                _isFinished = true;
                EndTime = DateTime.Now;
            }
            else if (CurrentStep > TotalStepCount)
            {
                throw new ArgumentException(string.Format("步骤设置不正确，总步数为【{0}】，当前步骤为【{1}】。", TotalStepCount, CurrentStep));
            }
        }

        /// <summary>
        /// Marks the job finished no matter how many steps are done, and keeps the exception in
        /// ErrorException.
        /// </summary>
        public void FinishedByEx(Exception ex)
        {
            _isFinished = true;
            ErrorException = ex;
            EndTime = DateTime.Now;
        }

        public void AddLogInfoForShow(LogInfoForShow logInfo)
        {
            lock (LogInfos)
            {
                LogInfos.Add(logInfo);
            }
            // Warnings count as errors for HasError. The flag is only ever set to true and is
            // never cleared.
            if (logInfo.Type == LogKind.Error || logInfo.Type == LogKind.Wranning)
            {
                HasError = true;
            }
        }

        public bool HasError { get; private set; }

        public override bool IsFinished
        {
            get { return _isFinished; }
            protected set { _isFinished = value; }
        }

        /// <summary>
        /// 在锁内复制日志列表后再生成消息，可从多线程调用。
        /// </summary>
        public string GetLogInfoForShowToUi()
        {
            return LogInfoForShow.GetMessageForShow(GetLogInfosSnapshot(), true, false);
        }

        public void LogToFile(string logFile)
        {
            LogInfoForShow.WriteAllLogs(logFile, GetLogInfosSnapshot());
        }

        /// <summary>
        /// Copying the list inside the lock lets formatting and file writing run outside it, while
        /// other threads go on adding entries.
        /// </summary>
        private List<LogInfoForShow> GetLogInfosSnapshot()
        {
            lock (LogInfos)
            {
                return new List<LogInfoForShow>(LogInfos);
            }
        }

        internal void LogToDb(IContext context, string ip)
        {
            LogInfoForShow.LogExToDb(context, LogInfos, ResExportExcel.ExportExcel, ip);
        }
    }

   

    public class ExportOption
    {
        public const string IsUseNewExport = "IsUseNewExport";

        public const string ExportGroup = "导出选项";

        /// <summary>
        /// Always returns true.
        /// </summary>
        public static bool IsUseNewExportFun
        {
            get { return true; }
        }
    }
}
