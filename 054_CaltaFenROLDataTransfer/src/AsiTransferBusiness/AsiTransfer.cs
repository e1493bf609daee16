/*
 * Provides the shared steps of an ASI upload on top of Transfer's fixed sequence of stages.
 * Configuration files are copied from a per-task folder, named after the task title under the
 * application's Data/TmpFile/AscTemp folder, into a per-job folder under ascTask named by the job
 * credential. The copied ASC parameter file is then parsed into an AscParamAdapter. The map file,
 * the entity map and the entity table definition are used to initialise that adapter. Each stage,
 * and every log event raised by the adapter or a formula entity map, is appended to LogInfos,
 * which JobFinally writes to Log.txt in the job folder and to the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer.AscParam;
using CaltaFen.ROL.DataTransfer.AscParamMap;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer.AsiTransferBusiness
{
    /// <summary>
    /// asi上行传输的主类
    /// </summary>
    public abstract class AsiTransfer : Transfer
    {
        #region 文件相关
        // ReSharper disable InconsistentNaming

        /// <summary>
        /// 参数文件
        /// </summary>
        private const string AscFileName = "StandardAsc.ASC";

        /// <summary>
        /// 映射文件
        /// </summary>
        private const string MapFileName = "StandardIni.ini";

        /// <summary>
        /// 单位映射en文件
        /// </summary>
        private const string EntityMapFile = "MapCompanyList.ini";

        /// <summary>
        /// 单位映射配置文件
        /// </summary>
        private const string SjdwEntityMapFile = "SjdwMapConfig.ini";

        /// <summary>
        /// Characters stripped from both ends of values by GetEscapeStr: carriage return, line feed
        /// and tab.
        /// </summary>
        private static readonly char[] _trim = "\r\n\t".ToCharArray();

        /// <summary>
        /// Set once by the static constructor to &lt;base&gt;/Data/TmpFile/AscTemp, the parent of
        /// every per-task folder.
        /// </summary>
        private static readonly string _asiTempFolder;
        /// <summary>
        /// &lt;AscTemp&gt;/ascTask, the parent of every per-job folder; the static constructor
        /// creates it if missing.
        /// </summary>
        private static readonly string _asiTaskTempFolder;
        // ReSharper restore InconsistentNaming
        #endregion

        #region 属性
        /// <summary>
        /// 数据库中保存的task信息
        /// </summary>
        protected TaskDefine _taskDefine;

        /// <summary>
        /// 从第三方系统传入的参数
        /// </summary>
        protected AscParamAdapter _ascParamAdapter;

        /// <summary>
        /// 文件信息
        /// </summary>
        internal AscTransferConfig _ascTransferConfig;

        /// <summary>
        /// 单位映射信息
        /// </summary>
        internal IAsiEntityMap _entityMap;

        /// <summary>
        /// Cached by GetAsiRootFolder on first use.
        /// </summary>
        private string _asiRootFolder;
        #endregion

        /// <summary>
        /// Every log entry of this job, in the order added; shared by the stage methods and the
        /// event handlers.
        /// </summary>
        private List<LogInfoForShow> _logInfos = new List<LogInfoForShow>();

        protected abstract string AsiDesStr { get; }

        protected AsiTransfer(string credential, int taskId, string period, string dataArea, List<string> entitys, List<FormDefine> formDefines, string module, string ip)
            : base(credential, module, ip)
        {
            _taskId = taskId;
            _period = period;
            _dataArea = dataArea;
            _entityKeys = entitys;
            _formDefines = formDefines;
            // The task definition is loaded up front because every task-folder path uses its
            // Title; an unknown task id stops construction with an exception that carries the id
            // in its text.
            _taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(_taskId);
            if (_taskDefine == null)
            {
                throw new ArgumentNullException(string.Format("任务【{0}】不存在。", _taskId));
            }
        }

        public override sealed List<LogInfoForShow> LogInfos
        {
            get
            {
                return _logInfos;
            }
        }

        static AsiTransfer()
        {
            // Runs once per application domain before first use, so the ascTask folder exists
            // before any job builds a path under it.
            _asiTempFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            _asiTempFolder = Path.Combine(_asiTempFolder, "TmpFile");
            _asiTempFolder = Path.Combine(_asiTempFolder, "AscTemp");
            _asiTaskTempFolder = Path.Combine(_asiTempFolder, "ascTask");
            if (!Directory.Exists(_asiTaskTempFolder))
            {
                Directory.CreateDirectory(_asiTaskTempFolder);
            }
        }

        #region 日志
        protected override void JobStartExcuted()
        {
            LogAsiUpLoadStart();
        }

        private void LogAsiUpLoadStart()
        {
            string content = string.Format(ResAsiTransfer.Begin, AsiDesStr);

            var logInfo = new LogInfoForShow(LogKind.DataTransfer, content, content);
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }

        protected override void JobFinishedSuccessed()
        {
            LogAsiDownSuccessed();
        }

        private void LogAsiDownSuccessed()
        {
            var logInfo = new LogInfoForShow(LogKind.DataTransfer, AsiDesStr, string.Format(ResAsiTransfer.TransferFinishSuccess, LogInfoForShow.GetTimeSpanStr(TotalTime), AsiDesStr));
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }

        public override void JobFinally(IContext context)
        {
            #region 记录日志
            try
            {
                // Writes to the file first, then to the database; GetLogFileInAsiRoot creates the
                // job folder if it is missing. A failure in either call is caught and recorded as
                // one error entry through context.LogOutsideTransaction.
                LogInfoForShow.WriteAllLogs(GetLogFileInAsiRoot(), LogInfos);
                LogInfoForShow.LogToDb(context, LogInfos, ModuleName, Ip);
            }
            catch (Exception ex)
            {
                var logInfo = LogUtils.NewLogInfo(LogKind.Error, "Asi传输", ex.Message + ex.StackTrace, Context.GetRolContext(context).UserID, ModuleName);
                context.LogOutsideTransaction(logInfo);
            }
            #endregion
        }

        protected override void JobFinishedWithExed(Exception e)
        {
            LogAsiDownFailureWithEx(e);
        }

        private void LogAsiDownFailureWithEx(Exception exception)
        {
            // Adds two entries: the full message with stack trace is kept out of the UI, and a
            // short message without the stack trace is shown in the UI but not written to the
            // database.
            var logInfo = new LogInfoForShow(LogKind.DataTransfer, AsiDesStr, string.Format(ResAsiTransfer.TransferFinishedWithEx, LogInfoForShow.GetTimeSpanStr(TotalTime), exception.Message, exception.StackTrace, AsiDesStr));
            logInfo.IsShowInUi = false;
            LogInfos.Add(logInfo);
            logInfo = new LogInfoForShow(LogKind.DataTransfer, AsiDesStr, string.Format(ResAsiTransfer.TransferFinishedWithExShowInUI, LogInfoForShow.GetTimeSpanStr(TotalTime), exception.Message, AsiDesStr));
            logInfo.IsShowInUi = true;
            logInfo.IsLogToDb = false;
            LogInfos.Add(logInfo);
        }

        #endregion

        #region 准备文件
        /// <summary>
        /// 去除关键字
        /// </summary>
        /// <param name="roFieldValue"></param>
        /// <returns></returns>
        protected string GetEscapeStr(string roFieldValue)
        {
            // Replaces every ASCII comma with a full-width comma and strips CR, LF and tab from
            // both ends, e.g. "\r\n1,5\t" becomes "1，5"; interior line breaks stay. A null value
            // throws NullReferenceException.
            return roFieldValue.Replace(",", "，").TrimStart(_trim).TrimEnd(_trim);
        }

        protected override void PrepareConfigFile(IContext context)
        {
            //复制asc文件
            string ascPath = GetAscParamFileInTaskFolder();
            // The ASC file and the map file are required and throw FileNotFoundException when
            // absent; the two entity map files are optional and skipped when absent.
            if (File.Exists(ascPath))
            {
                File.Copy(ascPath, GetAscParamFileInAsiRoot(), true);
            }
            else
            {
                throw new FileNotFoundException("", ascPath);
            }

            //复制实体映射文件
            string entityMapPath = GetEntityMapFileInTaskFolder();
            if (File.Exists(entityMapPath))
            {
                File.Copy(entityMapPath, GetEntityMapInAsiRoot(), true);
            }

            //赋值映射文件
            string mapPath = GetMapFileInTaskFolder();
            if (File.Exists(mapPath))
            {
                File.Copy(mapPath, GetMapFileInAsiRoot(), true);
            }
            else
            {
                throw new FileNotFoundException("", mapPath);
            }

            //复制单位映射配置文件
            string asiSjEntityMapPath = GetAsiSjEntityMapFileInTaskFolder();
            if (File.Exists(asiSjEntityMapPath))
            {
                // Called without the overwrite argument, so File.Copy throws IOException if
                // SjdwMapConfig.ini already exists in the job folder.
                File.Copy(asiSjEntityMapPath, GetAsiSjEntityMapFileInAsiRoot());
            }

            LogFilePrepareFinish();
        }

        private void LogFilePrepareFinish()
        {
            var logInfo = new LogInfoForShow(LogKind.DataTransfer, ResAsiTransfer.PrepareFile, "Asc参数文件，映射文件准备完成。");
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }

        #endregion

        #region 解析文件

        protected override void GetOtherSystemParams(IContext context)
        {
            //解析从第三方程序传入的参数
            string ascPath = GetAscParamFileInAsiRoot();
            // Parses the copy in the job folder, so PrepareConfigFile must have run first.
            _ascParamAdapter = AsiTransferFactory.NewAscParamInfos(ascPath);
            // Adapter log events land in the same LogInfos list as this class's own entries.
            _ascParamAdapter.RecordLog += AscParamAdapterOnRecordLog;

            LogParseAscParamFinish();
        }

        private void LogParseAscParamFinish()
        {
            var logInfo = new LogInfoForShow(LogKind.DataTransfer, ResAsiTransfer.ParserFile, ResAsiTransfer.ParserFileFinished);
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }

        private void AscParamAdapterOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        protected override bool ParserOtherSystemParams(IContext context)
        {
            //解析ini配置文件
            string mapPath = GetMapFileInAsiRoot();
            if (File.Exists(mapPath))
            {
                // Needs _ascParamAdapter from GetOtherSystemParams; a missing map file raises
                // ArgumentException, not FileNotFoundException.
                _ascTransferConfig = AsiTransferFactory.NewMapConfig(context, _taskId, mapPath, _ascParamAdapter);
            }
            else
            {
                throw new ArgumentException("没有配置文件。");
            }

            //实体映射
            string entityMapPath = GetEntityMapInAsiRoot();
            // A MapCompanyList.ini file in the job folder wins over a formula in the map config;
            // with neither, _entityMap stays null.
            if (File.Exists(entityMapPath))
            {
                _entityMap = AsiTransferFactory.NewEntityMap(entityMapPath);
            }
            else if (!string.IsNullOrEmpty(_ascTransferConfig.EntityMapFormula))
            {
                // The formula map forwards its log events here and is initialised with the context
                // before use.
                _entityMap = AsiTransferFactory.NewEntityMapByFormula(_ascTransferConfig.EntityMapFormula, _taskId, _period, _dataArea);
                ((AsiEntityMapByFormula)_entityMap).RecordLog += AsiTransfer_RecordLog;
                ((AsiEntityMapByFormula)_entityMap).InitEntityMap(context);
            }

            TableDefine entityTableDefine = XmlDataTransform.GetEntityTableDefine(_taskId, context);
            //解析AscParamAdapter，使他拥有所有填报指标原数据表中的信息
            _ascParamAdapter.InitAdapter(_ascTransferConfig, _formDefines, entityTableDefine);
            LogParserAscParamWithRoFinish();

            // Always true, so Transfer.TransferProcess goes on to GenerateData and DataToDb
            // whenever this returns.
            return true;
        }



        private void LogParserAscParamWithRoFinish()
        {
            var logInfo = new LogInfoForShow(LogKind.DataTransfer, ResAsiTransfer.ParserFileWithRo, ResAsiTransfer.ParseFileWithRoFinished);
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }

        // ReSharper disable once InconsistentNaming
        private void AsiTransfer_RecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        #endregion

        #region 路径
        protected string GetAsiRootFolder()
        {
            // Lazy: the folder is created on disk on the first call. Every *InAsiRoot path goes
            // through here, so each job works in its own folder keyed by JobCredential.
            if (string.IsNullOrEmpty(_asiRootFolder))
            {
                //要上传文件的跟目录
                //.../AscTemp/ascTask/${JobCredential}
                _asiRootFolder = Path.Combine(_asiTaskTempFolder, JobCredential);
                if (!Directory.Exists(_asiRootFolder))
                    Directory.CreateDirectory(_asiRootFolder);
            }
            return _asiRootFolder;
        }

        private string GetTaskFolder(string taskTitle)
        {
            // The task title is used directly as a folder name under AscTemp.
            return Path.Combine(_asiTempFolder, taskTitle);
        }

        /// <summary>
        /// 获得任务目录下的Asc参数文件
        /// </summary>
        /// <returns></returns>
        private string GetAscParamFileInTaskFolder()
        {
            return Path.Combine(GetTaskFolder(_taskDefine.Title), AscFileName);
        }

        private string GetAscParamFileInAsiRoot()
        {
            return Path.Combine(GetAsiRootFolder(), AscFileName);
        }

        protected string GetMapFileInTaskFolder()
        {
            return Path.Combine(GetTaskFolder(_taskDefine.Title), MapFileName);
        }

        protected string GetMapFileInAsiRoot()
        {
            return Path.Combine(GetAsiRootFolder(), MapFileName);
        }

        protected string GetEntityMapFileInTaskFolder()
        {
            return Path.Combine(GetTaskFolder(_taskDefine.Title), EntityMapFile);
        }

        protected string GetEntityMapInAsiRoot()
        {
            return Path.Combine(GetAsiRootFolder(), EntityMapFile);
        }

        protected string GetDataFolderInAsiRoot()
        {
            // Created on demand, unlike the other file paths here, which only combine names.
            string folder = Path.Combine(GetAsiRootFolder(), "Data");
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        public string GetAsiFileInAsiRoot()
        {
            return Path.Combine(GetAsiRootFolder(), "order.ASI");
        }

        public string GetLogFileInAsiRoot()
        {
            return Path.Combine(GetAsiRootFolder(), "Log.txt");
        }

        protected string GetAsiSjEntityMapFileInAsiRoot()
        {
            return Path.Combine(GetAsiRootFolder(), SjdwEntityMapFile);
        }

        private string GetAsiSjEntityMapFileInTaskFolder()
        {
            return Path.Combine(GetTaskFolder(_taskDefine.Title), SjdwEntityMapFile);
        }
        #endregion
    }
}
