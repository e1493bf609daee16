/*
 * Builds a download package for one task and period. PrepareConfigFile sets up the config, folders
 * and client XML. ParserOtherSystemParams builds, checks and saves a server XML of the valid
 * entities, forms and tables. GenerateData exports each table and writes the error-explanation and
 * entity-check files into the data folder. DataToDb sends a semicolon-joined parameter string to
 * an external process and polls until it finishes or times out. GenerateTaltalixProcess fixes this
 * order because each step reads fields the step before it filled in. Every step and every
 * subscribed RecordLog handler appends to the shared _logInfos list, and JobFinally persists that
 * list whether the job succeeded or threw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CaltaFen.Framework;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.DataTransfer.ErrorExplain;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.NbTransferBusiness;
using CaltaFen.ROL.TallaVo.Queue;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Merge;
using CaltaFen.ROL.UI.Common.Mapping.Tool.Data;
using CaltaFen.ROL.UI.Common.Mapping.Tool.Merge;
using CaltaFen.Library;

namespace CaltaFen.ROL.TallaVo.DownLoad
{
    public class GenerateTaltalix : TaltalixTransfer
    {
        #region 属性

        /// <summary>
        /// Shared log list for the whole job. The LogX helpers and every RecordLog handler below
        /// append to it, and JobFinally writes it both to the database and to the job's log file.
        /// </summary>
        private readonly List<LogInfoForShow> _logInfos = new List<LogInfoForShow>();

        /// <summary>
        /// Sent to the external process as the last field of the parameter string, "1" when true
        /// and "0" when false.
        /// </summary>
        private readonly bool _isDownParam;

        public override List<LogInfoForShow> LogInfos
        {
            get { return _logInfos; }
        }

        public override JobType JobType
        {
            get { return JobType.TaltalixDown; }
        }


        /// <summary>
        /// Assigned only inside GetSendMessageString, so it stays null until DataToDb has reached
        /// the external exchange.
        /// </summary>
        private string _taltalixFileName;
        /// <summary>
        /// PrepareConfigFile fills this from the prepare utility's TaskFolder. It is used for
        /// TaskInfo.ini and as the fifth parameter when the scheme has a script.
        /// </summary>
        private string _taskFolder;
        /// <summary>
        /// PrepareConfigFile fills this from TransFolder. GetSendMessageString derives the trans
        /// folder from it, so PrepareConfigFile must run before DataToDb.
        /// </summary>
        private string _nbTransferTaskFolder;
        /// <summary>
        /// Filled from the prepare utility's ClientXml and read by NewGenerateServerXml, so
        /// PrepareConfigFile must run before ParserOtherSystemParams.
        /// </summary>
        protected string _clientXml;
        /// <summary>
        /// Created in PrepareConfigFile from the scheme GUID. Every later step reads its settings,
        /// so it must not be used before preparation.
        /// </summary>
        private TransferConfig _transferConfig;
        /// <summary>
        /// Null whenever the parameter check fails. GenerateData and DataToDb test it and return at
        /// once, which makes a failed check a quiet no-op rather than an exception.
        /// </summary>
        private GenerateServerXml _generateServerXml;
        /// <summary>
        /// Derived from JobCredential alone. Exported tables, Sys_CCSHSM.txt and SYS_JSHDB.txt all
        /// go here, and the folder is passed to the external process.
        /// </summary>
        private string _dataFolder;
        /// <summary>
        /// Passed to NbTransferFactory.NewPrepareInstance. It is protected so a subclass can turn
        /// off copying of the task folder.
        /// </summary>
        protected bool _isCopyTaskFolder = true;
       


        #endregion

        #region 构造函数

        /// <summary>
        /// 生成下载JIO文件
        /// </summary>
        /// <param name="order"></param>
        /// <param name="taskId"></param>
        /// <param name="periodSign"></param>
        /// <param name="dataArea"></param>
        /// <param name="taltalixScheme"></param>
        /// <param name="formDefines"></param>
        /// <param name="entityKeys"></param>
        /// <param name="isDownParam">是否下载参数</param>
        /// <param name="ip"></param>
        public GenerateTaltalix(string order, int taskId, string periodSign, string dataArea, TaltalixSchemeBaseInfo taltalixScheme, List<FormDefine> formDefines, List<string> entityKeys, bool isDownParam, string ip)
            :
                base(order, "Jio下载", ip)
        {
            // Entity keys and form defines start as given here. ParserOtherSystemParams later
            // replaces both with the validated sets.
            _isDownParam = isDownParam;
            _taskId = taskId;
            _period = periodSign;
            _taltalixScheme = taltalixScheme;
            _dataArea = dataArea;
            _formDefines = formDefines;
            _entityKeys = entityKeys;
        }

        /// <summary>
        /// This constructor for subclasses takes the task id from the scheme's RoTaskId. It leaves
        /// period, data area, forms and entity keys for the subclass to set.
        /// </summary>
        protected GenerateTaltalix(string order, TaltalixSchemeBaseInfo taltalixScheme, string moduleName, string ip)
            : base(order, moduleName, ip)
        {
            _taltalixScheme = taltalixScheme;
            _taskId = taltalixScheme.RoTaskId;
        }

        #endregion

        #region 属性2

        /// <summary> 完成时间 </summary>
        public DateTime FinishTime { get; private set; }

        #endregion

        /// <summary>
        /// 获取对应表单和实体的反向映射数据
        /// </summary>
        /// <param name="order"></param>
        /// <param name="taskId">任务ID</param>
        /// <param name="isUp">是否上传</param>
        /// <returns>字段映射数据 如果没有则返回null</returns>
        public static ReverseFieldMappingData GetFieldMap(bool isUp, string order, int taskId)
        {
            // The map file is optional. If it is missing the method returns null, and callers pass
            // that null on to SetFieldMap.
            var fileName = TaltalixDownConst.GetFieldMapFile(isUp, order);
            ReverseFieldMappingData relationFieldMap = null;
            if (File.Exists(fileName))
            {
                bool isCanParse;
                string checkResultInfo;
                var fieldMap = FieldMappingData.CreateFieldMappingDataByPath(fileName, taskId, out checkResultInfo, out isCanParse,true);
                // A file that exists but can't be parsed is fatal: the check result text becomes
                // the ApplicationException message.
                if (!isCanParse)
                {
                    throw new ApplicationException(checkResultInfo);
                }
                relationFieldMap = new ReverseFieldMappingData(fieldMap, taskId);
            }
            return relationFieldMap;
        }

        #region 生成JIO 的跟NBEXE进行通讯下载部分
        /// <summary>
        /// 和NbExe进行通讯
        /// </summary>
        /// <param name="downLoadOutTime"></param>
        /// <param name="dataFolder"></param>
        private EntitysWithWarning CommunicateNbExe(int downLoadOutTime, string dataFolder)
        {
            // Building the string reads _nbTransferTaskFolder and _taskFolder and also sets
            // _taltalixFileName.
            var sendMessageString = GetSendMessageString(dataFolder);

            if (string.IsNullOrEmpty(sendMessageString))
            {
                // 这是不应该发生的
                throw new TaltalixException("传送的参数为空，请检查");
            }

            // The request is sent first. Polling then waits on the job state tied to
            // JobCredential.
            TaltalixNbExeFactory.SendMessage(TaltalixDownConst.TaltalixTaskType.Down, sendMessageString);

            // The state is stamped with the current time and wrapped with JobCredential.
            // LoopQueryStatus blocks for at most downLoadOutTime, and only afterwards does the
            // code read IsFinished, CurrentMessage and the error entities from taskState.
            var taskState = new TaltalixTaskJobState(DateTime.Now);
            var tjs = new TaskJobState(JobCredential, taskState);
            var taltalixTaskManager = new TaltalixTaskManager();

            taltalixTaskManager.LoopQueryStatus(tjs, downLoadOutTime);

            // Timeout is tested before completion, so a timed-out run always reports the timeout
            // text. Any current message is appended with no separator.
            if (taltalixTaskManager.IsOutTime)
            {
                // 超过了等待时间
                var error = "等待时间过长，jio下载失败，请重试！";
                if (!string.IsNullOrEmpty(taskState.CurrentMessage))
                {
                    error += taskState.CurrentMessage;
                }
                throw new TaltalixException(error);
            }
            // A run that ended without finishing puts the last status message after a full-width
            // colon. With no message, only the base text is thrown.
            if (!taskState.IsFinished)
            {
                var error = string.Empty;
                if (!string.IsNullOrEmpty(taskState.CurrentMessage))
                {
                    error = "：" + taskState.CurrentMessage;
                }
                throw new TaltalixException("Jio下载失败，Jio文件生成错误" + error);
            }
            // Wraps the per-entity key-to-error dictionary the external process reported, so
            // DataToDb can turn it into log entries.
            return new EntitysWithWarning(taskState.GenerateTaltalixErrorEntitys);
        }

        /// <summary>
        /// 获取发送消息的字符串
        /// </summary>
        /// <param name="dataFolder"></param>
        /// <returns></returns>
        private string GetSendMessageString(string dataFolder)
        {
            // The task sign is the base for both the output file name and the server output
            // folder.
            var taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(_taskId);
            var fileName = taskDefine.TaskSign;


            var taltalixDownServerXmlFile = TaltalixDownConst.GetTaltalixDownServerXml(JobCredential);
            var dataFileFolder = dataFolder;
            _taltalixFileName = TaltalixDownConst.GetTaltalixName(fileName);
            var taltalixFolder = TaltalixDownConst.GetServerTaltalixPath(JobCredential, fileName);
            // The trans folder comes from _nbTransferTaskFolder and JobCredential.
            // PrepareConfigFile must have set that field first.
            var transFolder = TaltalixDownConst.GetDownTaskFolder(_nbTransferTaskFolder, JobCredential, true);

            string[] parameters;

            // Stays empty when the scheme names no script, which leaves an empty sixth field in
            // the message.
            string scriptFile = "";
            // Both branches produce exactly eight fields so the receiver can read them by
            // position. With a script, the fifth is the task folder and the sixth is the script
            // under trans\PARA. Without one, the fifth is the trans folder and the sixth is empty,
            // e.g. "cred;srv.xml;data;taltalix;trans;;trans;1".
            if (!string.IsNullOrEmpty(_taltalixScheme.NbTransScript))
            {
                scriptFile = Path.Combine(Path.Combine(transFolder, "PARA"), _taltalixScheme.NbTransScript);

                parameters = new[]
                                 {
                                     JobCredential, taltalixDownServerXmlFile, dataFileFolder, taltalixFolder, 
                                     _taskFolder, scriptFile,transFolder, _isDownParam?"1":"0"
                                 };
            }
            else
            {
                parameters = new[]
                                 {
                                     JobCredential, taltalixDownServerXmlFile, dataFileFolder, taltalixFolder,
                                     transFolder, scriptFile, transFolder, _isDownParam?"1":"0"
                                 };
            }
            // For example, the result looks like
            // "cred;srv.xml;data;taltalix;task;task\PARA\s.txt;trans;0".
            return string.Join(";", parameters);
        }
        #endregion



        /// <summary>
        /// 生成JIO方法
        /// </summary>
        /// <param name="context"></param>
        public void GenerateTaltalixProcess(IContext context)
        {
            // The steps run in a fixed order because each reads fields set by the one before:
            // config and folders, then the server XML, then data files, then the external
            // exchange.
            JobStartExcute();
            try
            {
                PrepareConfigFile(context);
                GetOtherSystemParams(context);
                // The boolean result is ignored here. A false result leaves _generateServerXml
                // null, and GenerateData and DataToDb then skip their work while the job still
                // ends as a success.
                ParserOtherSystemParams(context);
                GenerateData(context);
                DataToDb(context);
                JobFinishedSuccess();
                // JobFinally runs on both paths so logs are saved even on failure. Because this
                // call sits inside the try, an exception thrown by it leads to JobFinishedWithEx
                // and a second JobFinally call.
                JobFinally(context);
            }
            catch (Exception e)
            {
                JobFinishedWithEx(e);
                JobFinally(context);
            }
        }

        protected override void JobStartExcuted()
        {
        }

        protected override void JobCanceled()
        {
            // The cancel entry goes to both the database and the UI.
            var logInfo = new LogInfoForShow(LogKind.Information, ResGenerateData.GenerateData, ResGenerateData.GenerateCanceled)
                {
                    IsLogToDb = true,
                    IsShowInUi = true
                };
            LogInfos.Add(logInfo);
        }

        protected override void JobFinishedSuccessed()
        {
            // TotalTime comes from the base job, so this reports the whole job's duration, not
            // just the external step.
            LogGenerateFinished(TotalTime);
        }

        protected override void JobFinishedWithExed(Exception e)
        {
            LogGenerateFinishedWithEx(e);
        }

        /// <summary>
        /// The database write happens first, then the same list is written to the log path for this
        /// credential.
        /// </summary>
        public override void JobFinally(IContext context)
        {
            //保存Log
            LogInfoForShow.LogToDb(context, _logInfos, ModuleName, Ip);
            var jiodwLogFile = TaltalixDownConst.GetLogPath(JobCredential, true);
            LogInfoForShow.WriteAllLogs(jiodwLogFile, _logInfos);
        }



        protected override void DataToDb(IContext context)
        {
            if (_generateServerXml == null)
                return;
            // The wait limit comes from the scheme's transfer config and is passed to the polling
            // loop.
            var outTime = _transferConfig.GetTaltalixDownloadOutTime(context, true);
            // Only the exchange with the external process is timed here. The table export time is
            // logged separately in GenerateData.
            var startTime = DateTime.Now;
            var errorEntitys = CommunicateNbExe(outTime, _dataFolder);
            // Entity errors are logged before the finish message, so they appear above it in the
            // log.
            LogGenerateTaltalixWithEntityErrors(errorEntitys);
            LogGenerateTaltalixByDataFinished(DateTime.Now - startTime, Context.GetRolContext(context).UserID);
        }

        private void LogGenerateTaltalixWithEntityErrors(EntitysWithWarning errorEntitys)
        {
            // Each Information entry from the wrapper is re-created as an Error entry that keeps
            // only its text and is sent to both the database and the UI.
            List<LogInfoForShow> logInfos = errorEntitys.GetLogInfos();
            foreach (LogInfoForShow logInfo in logInfos)
            {
                LogInfoForShow info = new LogInfoForShow(LogKind.Error, ResGenerateData.GenerateTaltalixWithEntityError, logInfo.Information)
                    {
                        IsLogToDb = true,
                        IsShowInUi = true
                    };
                LogInfos.Add( info);
            }
        }



        /// <summary>
        /// 数据生成
        /// </summary>
        /// <param name="context"></param>
        protected override void GenerateData(IContext context)
        {
            if (_generateServerXml == null)
                return;
            ROLContext rolContext = Context.GetRolContext(context);
            int userId = Context.GetRolContext(context).UserID;
            // The DataFormat stored in the context is reused, or a new one for the user is created
            // and put into the context so later lookups find it.
            var formater = rolContext.Get<DataFormat>();
            if (formater == null)
            {
                formater = new DataFormat(rolContext.UserID);
                rolContext.Put(formater);
            }
            // The grouping flags are saved and switched off so exported numbers carry no
            // digit-group separators. They are restored after the table loop.
            var format = formater.UseGroupingForInt;
            bool formatFloat = formater.UseGroupingForFloat;
            formater.UseGroupingForFloat = false;
            formater.UseGroupingForInt = false;
            // Null when no entity map file exists. Later steps then fall back to unmapped values.
            var entityMap = GetEntityMap();
            // Only a non-null dictionary is assigned, so a null result leaves ExportTable's
            // EnumConfig as it was.
            var dic = GetEnumInfoDic(context, _transferConfig);
            var replaceInvalidStrByEmpty = _transferConfig.IsReplaceInvalidStrByEmpty(context);
            var normalTableStart = DateTime.Now;
            // One ExportTable per valid table. Each writes the file named by the table's DataName
            // into _dataFolder and logs through GenerateDataFileOnRecordLog.
            foreach (var tableInfo in _generateServerXml.ValidTableInfos)
            {
                var exportTransfer = new ExportTable(context, _taskId, _period, _dataArea, tableInfo,_generateServerXml.EntityKeys.ToList(), replaceInvalidStrByEmpty, _dataFolder);
                exportTransfer.RecordLog += GenerateDataFileOnRecordLog;
                exportTransfer.EntityMap = entityMap;
                if (dic != null)
                {
                    exportTransfer.EnumConfig = dic;
                }
                // The code is looked up again for each table. Only the table whose Code equals it
                // is flagged IsFmdm.
                var fmdmCode = FmdmOper.GetFmdmCode(_transferConfig, context, _taskId);
                if (tableInfo.Code == fmdmCode)
                {
                    exportTransfer.IsFmdm = true;
                }
                exportTransfer.GenerateDataFile(tableInfo.DataName);
            }

            // With an entity map, the server XML is rewritten to the same path saved in
            // ParserOtherSystemParams, now including the map. The cast requires
            // NewGenerateServerXml to have returned a GenerateServerXmlForDown.
            if (entityMap != null)
            {
                ((GenerateServerXmlForDown)_generateServerXml).SaveToFileWithEntityMap(TaltalixDownConst.GetTaltalixDownServerXml(JobCredential), context, entityMap);
            }

            LogGenerateAllNormalTable(normalTableStart, userId);
            formater.UseGroupingForFloat = formatFloat;
            formater.UseGroupingForInt = format;
            // Called after the formats are restored. It uses the validated entity keys and writes
            // into the same data folder as the tables.
            GenerateErrorExplainFile(context, entityMap, _generateServerXml.EntityKeys.ToList(), _dataFolder);

            // The entity check reads the SYS_JSHDB.txt title file from the data folder and
            // TaskInfo.ini from the task folder, so both must exist by this point.
            var titleFileNbName = Path.Combine(_dataFolder, "SYS_JSHDB.txt");
            var taskInfoName = Path.Combine(_taskFolder, "TaskInfo.ini");
            EntityCheckTransfer check = new EntityCheckTransfer(_taskId, _period, titleFileNbName, taskInfoName, "JSYY");
            check.RecordLog += new RecordLogInfo(EntityCheckTransferOnRecordLog);

            check.SetModuleName(ModuleName);

            // Values are translated with the entity map only when it exists and has entries.
            // Otherwise the identity GetDefaultNbValue passes each value through unchanged.
            var getNbDwzdm = entityMap != null && entityMap.HasEntityMap
                ? new EntityCheckTransfer.GetNbDwzdm(entityMap.GetNbValue)
                : GetDefaultNbValue;
            check.EntityCheckDown(context, getNbDwzdm);
        }

        private void EntityCheckTransferOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        private void GenerateDataFileOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        protected override void GetOtherSystemParams(IContext context)
        {
        }

        protected override bool ParserOtherSystemParams(IContext context)
        {
            // Both settings are read from the scheme config first, because the new builder needs
            // the fmdm code and later the field-relation flag.
            bool isFieldRelation = _transferConfig.IsFieldRelation(context);
            var fmdmCode = FmdmOper.GetFmdmCode(_transferConfig, context, _taskId);
            var newGenerateServerXml = NewGenerateServerXml(fmdmCode);
            newGenerateServerXml.RecordLog += GenerateServerXmlOnRecordLog;

            // The form map is attached only when it has entries. An empty list leaves the builder
            // without one.
            var nbToRoTaskForms = TaltalixDownConst.GetFormMapInfosNbToRo(false, JobCredential);

            if (nbToRoTaskForms.Count != 0)
            {
                FormMapNbToRo formMapNbToRo = new FormMapNbToRo(nbToRoTaskForms);
                newGenerateServerXml.SetFormMap(formMapNbToRo);
            }

            // May be null when no reverse field map file exists. It is passed through as is.
            ReverseFieldMappingData fieldMap = GetFieldMap(false, JobCredential, _taskId);

            newGenerateServerXml.SetFieldMap(fieldMap);
            newGenerateServerXml.SetModuleName(ModuleName);
            newGenerateServerXml.SetForms(_formDefines);
            newGenerateServerXml.SetIsFieldRelation(isFieldRelation);
            newGenerateServerXml.SetEntitys(_entityKeys);
            // When the check fails, nothing is saved and _generateServerXml is cleared, so the
            // later steps become no-ops.
            if (!newGenerateServerXml.TryCheckAllParams(context))
            {
                _generateServerXml = null;
                return false;
            }
            // The XML is saved before the fields are narrowed. Afterwards _entityKeys and
            // _formDefines hold only what the builder accepted, and GenerateErrorExplainFile and
            // the summary log use those sets.
            newGenerateServerXml.SaveToFile(TaltalixDownConst.GetTaltalixDownServerXml(JobCredential), context, true);
            _generateServerXml = newGenerateServerXml;
            _entityKeys = _generateServerXml.EntityKeys.ToList();
            _formDefines = _generateServerXml.ValidFormDefine.ToList();
            LogGenerateEntiyForm(context, _entityKeys, _formDefines);

            return true;
        }

        /// <summary>
        /// Virtual so a subclass can supply another builder. It reads _clientXml, which
        /// PrepareConfigFile sets.
        /// </summary>
        protected virtual GenerateServerXml NewGenerateServerXml(string fmdmCode)
        {
            return NbTransferFactory.NewGenerateServerXmlForDown(_taltalixScheme, _period, _dataArea,_clientXml, _entityKeys, fmdmCode);
        }

        private void GenerateServerXmlOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        protected override void PrepareConfigFile(IContext context)
        {
            var userId = Context.GetRolContext(context).UserID;
            // The config is keyed by the scheme GUID. All later config reads go through this
            // instance.
            _transferConfig = new TransferConfig(_taltalixScheme.SchemeGuid);

            // The thread culture is set to zh-CN for the remaining steps. If getting or assigning
            // it throws, the failure is only logged and preparation continues.
            CultureInfo currentCulture;
            try
            {
                currentCulture = null;
                currentCulture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
                LogModifyCultureSuccess(currentCulture, Thread.CurrentThread.CurrentCulture, userId);
            }
            catch (Exception e)
            {
                LogModifyCultureFailure(e, userId);
            }
            //初始化目标文件路径
            var fileOutputUtility = NbTransferFactory.NewPrepareInstance(false, JobCredential, _taltalixScheme, _isCopyTaskFolder);
            fileOutputUtility.RecordLog += PrepareOnRecordLog;
            fileOutputUtility.SetModuleName(ModuleName);
            fileOutputUtility.PrepareMapFile(context);
            _taskFolder = fileOutputUtility.TaskFolder;
            _nbTransferTaskFolder = fileOutputUtility.TransFolder;
            _dataFolder = TaltalixDownConst.GetOrderDataFileFolder(JobCredential);
            _clientXml = fileOutputUtility.ClientXml;
        }

        /// <summary>
        /// Builds a single sentence giving start time, user, task title, period, the captions of
        /// the chosen entities and the form codes. It is logged to the database only and hidden
        /// from the UI.
        /// </summary>
        private void LogGenerateEntiyForm(IContext context, IList<string> entitys, IList<FormDefine> formDefines)
        {
            //写日志
            StringBuilder builder = new StringBuilder();
            builder.Append(StartExcuteTime.ToString())
                .Append("用户：")
                .Append(Context.GetRolContext(context).UserName)
                .Append(" 下载 ");
            string taskName =
                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(_taskId).Title;
            builder.Append("任务：")
                .Append(taskName)
                .Append("；时期：")
                .Append(_period)
                .Append("；单位：");

            var entityView = XmlDataTransform.GetEntityViewDefine(_taskId, context);
            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.LoadEntityCss = false;
            // All entities are loaded for this task, data area and period, without authority
            // filtering. That way every selected key can be found for its caption.
            entityQuery.MasterKeys = new com.miletra.expression.common.NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.All;
            entityQuery.FilterRowByAuthority = false;
            entityQuery.EntityView = entityView;
            entityQuery.DefaultTaskId = _taskId;
            entityQuery.DataAreaCode = _dataArea;
            entityQuery.MasterKeys["时期"] = _period;
            using (IEntityTable dataTable = entityQuery.ExecuteReader(context))
            {
                foreach (string entityKey in entitys)
                {
                    // Keys with no matching row are skipped silently, so the caption list can be
                    // shorter than the entity list.
                    IDataRow dataRow = dataTable.FindByEntityKey(entityKey);
                    if (dataRow != null)
                        builder.Append(dataRow.RowCaption).Append("；");
                }
            }

            builder.Append("表单");
            foreach (FormDefine define in formDefines)
            {
                builder.Append(define.Code).Append("；");
            }
            builder.Append("的信息。");

            LogInfoForShow info = new LogInfoForShow(LogKind.Information, "数据导出", builder.ToString(), ModuleName,
                                                     Context.GetRolContext(context).UserID)
                {IsShowInUi = false, IsLogToDb = true};
            _logInfos.Add(info);
        }

        private void PrepareOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        private void LogGenerateFinishedWithEx(Exception exception)
        {
            // Two entries are written: a short message for the UI and database, and a second one
            // with the stack trace that is kept out of the UI.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Exception, ResGenerateData.GenerateData,
                                                        string.Format(ResGenerateData.GenerateWithEx,
                                                                      exception.Message))
            {IsLogToDb = true, IsShowInUi = true};
            _logInfos.Add(logInfo);

            logInfo = new LogInfoForShow(LogKind.Exception, ResGenerateData.GenerateData,
                                         exception.Message + ";" + exception.StackTrace){IsShowInUi = false};
            _logInfos.Add(logInfo);
        }

        private void LogGenerateFinished(TimeSpan timeSpan)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Information, ResGenerateData.GenerateData,
                                                        string.Format(ResGenerateData.GenerateFinished,
                                                                      LogInfoForShow.GetTimeSpanStr(timeSpan)))
            {IsLogToDb = true, IsShowInUi = true};
            _logInfos.Add(logInfo);
        }

        private void LogGenerateTaltalixByDataFinished(TimeSpan timeSpan,int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Information, ResGenerateData.GenerateData,
                                                        string.Format(ResGenerateData.GenerateTaltalixByDataFileFinished,
                                                                      LogInfoForShow.GetTimeSpanStr(timeSpan)), ModuleName, userId)
                                         {IsLogToDb = true, IsShowInUi = true};
            _logInfos.Add(logInfo);
        }

        private void LogModifyCultureFailure(Exception exception, int userId)
        {
            // Culture failures are recorded with the stack trace in the database but never shown
            // in the UI.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Exception, ResGenerateData.GenerateData, string.Format(
                ResGenerateData.ModifyCultureFailure, exception.Message + ";" + exception.StackTrace), ModuleName, userId)
                                         {IsLogToDb = true, IsShowInUi = false};
            _logInfos.Add(logInfo);
        }

        private void LogModifyCultureSuccess(CultureInfo oldCulture, CultureInfo currentCulture, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.Information, ResGenerateData.GenerateData, string.Format(
                ResGenerateData.ModifyCultureSuccess, oldCulture.Name, currentCulture.Name), ModuleName, userId)
            {
                IsLogToDb = true,
                IsShowInUi =
                    false
            };

            _logInfos.Add(logInfo);
        }



        private void LogGenerateAllNormalTable(DateTime normalTableGenerateStart, int userId)
        {
            // Elapsed time is measured from the start of the table loop up to after the server XML
            // rewrite.
            LogInfoForShow logInfo = new LogInfoForShow(
                LogKind.Information, ResGenerateData.GenerateData,
                string.Format(ResGenerateData.GenerateAllFileFinished, LogInfoForShow.GetTimeSpanStr(DateTime.Now - normalTableGenerateStart)), ModuleName, userId)
            {
                IsLogToDb = true,
                IsShowInUi = true
            };
            _logInfos.Add(logInfo);
        }

        private void LogGenerateErrorExplainWithEx(Exception exception, int userId)
        {
            // The split is the reverse of the other helpers: the short message goes only to the
            // UI, and the stack trace entry goes only to the database.
            LogInfoForShow logInfo = new LogInfoForShow(
                LogKind.Exception, ResErrorExplainTransfer.ErrorExplainTransfer,
                string.Format(ResErrorExplainTransfer.GenerateErrorExpainWithEx, exception.Message), ModuleName, userId)
            {
                IsLogToDb = false,
                IsShowInUi = true
            };
            _logInfos.Add(logInfo);

            logInfo = new LogInfoForShow(
                LogKind.Exception, ResErrorExplainTransfer.ErrorExplainTransfer, exception.Message + ";" + exception.StackTrace, ModuleName, userId)
                          {IsLogToDb = true, IsShowInUi = false};
            _logInfos.Add(logInfo);
        }

        public static string GetLogTxt(string order)
        {
            // A fixed file name under the download root for the given order. It is static, so no
            // job instance is needed.
            var downLoadRootFolder = TaltalixDownConst.GetDownLoadRootFolder(order);
            var taltalixLogTxt = Path.Combine(downLoadRootFolder, "TaltalixLog.txt");
            return taltalixLogTxt;
        }

        public string GetTaltalixFileName()
        {
            return _taltalixFileName;
        }

        /// <summary>
        /// Writes Sys_CCSHSM.txt in the data folder. Any failure is logged and then thrown again,
        /// which ends the job through GenerateTaltalixProcess's catch.
        /// </summary>
        private void GenerateErrorExplainFile(IContext context, EntityMappingData entityMap, ICollection<string> entityKeys, string dataFolder)
        {
            // Form ids come from the validated forms, since ParserOtherSystemParams has already
            // replaced _formDefines.
            List<int> formIds = new List<int>(_formDefines.Count);
            foreach (FormDefine formDefine in _formDefines)
            {
                formIds.Add(formDefine.ID);
            }
            //增加单位审核信息（在单位Id中，id为0时表示该任务为空单位，可以查出所有不是这些单位的审核状态）
            formIds.Add(0);

            ErrorExplainDown transfer = new ErrorExplainDown(context, ModuleName);
            transfer.RecordLog += ErrorExplainDownOnRecordLog;

            // The map is attached only when an entity map file existed, so explanations for
            // unmapped jobs keep their original keys.
            if (entityMap != null)
                transfer.MapEntity = entityMap;
            try
            {
                var infos = transfer.ReadAllErrorExplainInfo(entityKeys, formIds, _period, _taskId);
                // Both the form map and the formula map are optional. A missing file means null is
                // passed to WriteErrorExplainToTxt.
                var fileFormMap = TaltalixDownConst.GetFormMapFile(false, JobCredential);
                IList<KeyValue> keyValues = null;
                if (File.Exists(fileFormMap))
                {
                    CaltaFen.ROL.UI.Common.Mapping.Tool.IniReader reader = new CaltaFen.ROL.UI.Common.Mapping.Tool.IniReader(fileFormMap);
                    keyValues = reader.GetSectionValues(BaseMappingConst.FormMappingConst.IniSection);
                }
                var fileFormulaMap = TaltalixDownConst.GetFormulaMapFile(false, JobCredential);
                FormulaMappingData formulaMap = null;
                if (File.Exists(fileFormulaMap))
                {
                    formulaMap = FormulaMappingDataManager.GetDataFormFile(fileFormulaMap, _taskId);
                }
                var fileName = Path.Combine(dataFolder, "Sys_CCSHSM.txt");
                transfer.WriteErrorExplainToTxt(infos, fileName, formulaMap, keyValues);
            }
            catch (Exception e)
            {
                LogGenerateErrorExplainWithEx(e, Context.GetRolContext(context).UserID);
                throw e;
            }
        }

        private void ErrorExplainDownOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        /// <summary>
        /// Identity translation used when there is no entity map: "A01" stays "A01".
        /// </summary>
        private string GetDefaultNbValue(string roValue)
        {
            return roValue;
        }

        private EntityMappingData GetEntityMap()
        {
            // Returns null when the map file is missing. GenerateData and GenerateErrorExplainFile
            // both treat null as "no mapping".
            var fileName = TaltalixDownConst.GetEntityMapFile(false, JobCredential);
            EntityMappingData entityMap = null;
            if (File.Exists(fileName))
            {
                entityMap = new EntityMappingData(fileName);
            }
            return entityMap;
        }

        private Dictionary<string, int> GetEnumInfoDic(IContext context, TransferConfig transferConfig)
        {
            string message = string.Empty;
            string codeTitleStr = transferConfig.GetEnumShowCodeTitles(context);
            // When codes are shown, the title string is emptied before the lookup. Otherwise the
            // configured titles are passed.
            codeTitleStr = transferConfig.IsEnumShowCode(context) ? string.Empty : codeTitleStr;
            var dic = XmlDataTransform.GetConfigViewIdDic(_taskId, codeTitleStr, ref message);
            // Any message from the lookup is fatal. The inner exception names the title string
            // that was used.
            if (!string.IsNullOrEmpty(message))
            {
                throw new ApplicationException(message, new ApplicationException(string.Format("获取枚举信息{0}出错", codeTitleStr)));
            }
            return dic;
        }


        /// <summary>
        /// Turns the external process's entity-key-to-error dictionary into Information log
        /// entries. For example, key "A01" with text "X" gives "单位【A01】有误：X。".
        /// </summary>
        class EntitysWithWarning
        {
            private readonly Dictionary<string, string> _entitysWithError;

            public EntitysWithWarning(Dictionary<string, string> entitysWithError)
            {
                _entitysWithError = entitysWithError;
            }

            public List<LogInfoForShow> GetLogInfos()
            {
                List<LogInfoForShow> logInfos = new List<LogInfoForShow>();
                foreach (KeyValuePair<string, string> kvp in _entitysWithError)
                {
                    logInfos.Add(new LogInfoForShow(LogKind.Information, "生成Jio文件",
                                                    string.Format("单位【{0}】有误：{1}。", kvp.Key, kvp.Value)));
                }
                return logInfos;
            }
        }
    }
}
