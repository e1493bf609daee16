/*
 * Runs an upload import job for one task, period and data area, moving files received from the
 * client side into the database. PrepareConfigFile records the task folder, transfer folder and
 * client XML path. GetOtherSystemParams rebuilds the client XML. ParserOtherSystemParams builds
 * and checks the server-side table description. If that check succeeds, the resulting generator is
 * kept in _generateServerXml, and the entity keys and forms are narrowed to the valid ones.
 * GenerateData and DataToDb do nothing while that generator is null; DataToDb imports the tables,
 * then attachments, error explanations, entity checks, formulas, upload state and authority. Every
 * step's log entries gather in one shared list, which JobFinally writes to the database and to a
 * log file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CaltaFen.JavaLib;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.NbTransferBusiness;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.TallaVo.DownLoad;
using com.miletra.expression.common;

namespace CaltaFen.ROL.TallaVo.Common
{
    public class ImportTaltalix : TaltalixTransfer
    {
        /// <summary>
        /// File-name suffixes and wildcard pieces; GetAllDataFilePath combines three of them into
        /// the search pattern for split data files.
        /// </summary>
        private class FileConstant
        {
            // SQLLOADER命令文件后缀
            public const string SqlLoadCtrl = ".ctl";
            public const string TxtSuffix = ".txt";
            public const string SqlLoadData = ".txt";
            public const string Xml = ".xml";
            public const string ZipSuffix = ".zip";
            public const string MultiDataFileUnderLine = "_";
            public const string StarSign = "*";
            /// <summary>
            /// In Directory.GetFiles each "?" matches zero or one character, so this admits
            /// suffixes of up to two characters, which the regex later narrows to digits.
            /// </summary>
            public const string WenHao2 = "??";
            public const string ClientXmlFile = "client.xml";
            public const string ServerXmlFile = "server.xml";
            public const string ErrorFileName = "error.txt";
            // 需要传输到客户端的文件夹
            public const string TransferToClientFloder = "clientZip";
            // 传输到客户端的压缩文件名称
            public const string ClientZipFileName = "clientZipFile.zip";
            /// <summary>
            /// A static field rather than a const, because an Encoding instance is not a
            /// compile-time constant.
            /// </summary>
            public static Encoding DataFileEncoding = Encoding.Default;
            /// <summary>
            /// 1024 * 1024 = 1,048,576 bytes, typed long.
            /// </summary>
            public const long BlockSize = 1024 * 1024;
        }
        /// <summary>
        /// Shared log sink: the Log* helpers and every RecordLog handler append here, and
        /// JobFinally persists the whole list.
        /// </summary>
        private readonly List<LogInfoForShow> _logInfoForShows = new List<LogInfoForShow>();
        public override List<LogInfoForShow> LogInfos
        {
            get { return _logInfoForShows; }
        }
        public override JobType JobType
        {
            get { return JobType.TaltalixUp; }
        }
        /// <summary>
        /// Passed to NewPrepareInstance in PrepareConfigFile; being protected, a subclass can
        /// change it before that step runs.
        /// </summary>
        protected bool _isCopyTaskFolder = true;
        /// <summary>
        /// When true, ParserOtherSystemParams restricts the server description to the chosen
        /// entities through a cast to GenerateServerXmlForUp.
        /// </summary>
        private readonly bool _isOnlyUpEntitys;

        /// <summary>
        /// Set by PrepareConfigFile; GetOtherSystemParams and GenerateData read it together with
        /// _transTaskFolder.
        /// </summary>
        private string _taskFolder;
        private string _transTaskFolder;

        /// <summary>
        /// Created in ParserOtherSystemParams and created again in DataToDb; GenerateData reads it
        /// without creating one, so it depends on ParserOtherSystemParams having run first.
        /// </summary>
        protected TransferConfig _transferConfig;
        /// <summary>
        /// Path taken from PrepareConfigFile; GetOtherSystemParams deletes that file and stores the
        /// newly generated path, and NewGenerateServerXml passes it on.
        /// </summary>
        protected string _clientXml;
        /// <summary>
        /// Non-null only after TryCheckAllParams succeeds; it supplies the valid tables and forms
        /// that DataToDb imports.
        /// </summary>
        private GenerateServerXml _generateServerXml;

        /// <summary>
        /// Public entry point; the module name is fixed here, and every value the import needs is
        /// supplied by the caller.
        /// </summary>
        public ImportTaltalix(string order, int taskId, string periodSign, string dataArea,
            TaltalixSchemeBaseInfo taltalixScheme, List<FormDefine> formDefines, List<string> entityKeys, bool isOnlyUpEntityKeys, string ip)
            : base(order, "Jio上传", ip)
        {
            _dataArea = dataArea;
            _taskId = taskId;
            _period = periodSign;
            _taltalixScheme = taltalixScheme;
            _formDefines = formDefines;
            _entityKeys = entityKeys;
            _isOnlyUpEntitys = isOnlyUpEntityKeys;
        }

        /// <summary>
        /// For subclasses: they choose the module name, and the task id comes from the scheme's
        /// RoTaskId. Period, data area, forms and entity keys are not set by this constructor.
        /// </summary>
        protected ImportTaltalix(string order, TaltalixSchemeBaseInfo taltalixScheme, string moduleName, string ip)
            : base(order, moduleName, ip)
        {
            _taltalixScheme = taltalixScheme;
            _taskId = _taltalixScheme.RoTaskId;
        }

        /// <summary>
        /// Collects fields whose DbType sorts at or after Blob, keyed by FieldFullName; an empty
        /// input gives an empty dictionary. Dictionary.Add throws ArgumentException if two tables
        /// yield the same full name.
        /// </summary>
        public static Dictionary<string, ServerFieldInfo> GetAttachFieldInfo(IEnumerable<ServerTableInfo> serverTableInfos)
        {
            Dictionary<string, ServerFieldInfo> fieldInfos = new Dictionary<string, ServerFieldInfo>();
            foreach (ServerTableInfo serverTableInfo in serverTableInfos)
            {
                foreach (ServerFieldInfo serverFieldInfo in serverTableInfo.Fields)
                {
                    if (serverFieldInfo.DbType >= DataTransfer.FieldInfoDbType.Type.Blob)
                    {
                        fieldInfos.Add(serverFieldInfo.FieldFullName, serverFieldInfo);
                    }
                }
            }
            return fieldInfos;
        }

        /// <summary>
        /// 重置单位权限
        /// </summary>
        public static bool ResetEntityAuthority(IContext context, int taskId, string dataArea)
        {
            // Returns false without touching authority when either the task definition or its
            // entity view cannot be found.
            var taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            if (taskDefine == null)
                return false;
            var entityViewDefine = XmlDataTransform.GetEntityViewDefine(taskDefine.ID, context);
            if (entityViewDefine == null)
                return false;

            var RolContext = Nep.Context.GetRolContext(context);
            // 通过单位视图来拿到实体资源项
            var resKey = DataAuthority.GetRealEntityResKey(context, entityViewDefine, dataArea);
            // 重置所有敏感资源项的权限
            RolContext.ResetAuthorityTicket(resKey);
            return true;
        }

        /// <summary>
        /// Writes the collected entries first to the database and then to the file path from
        /// TaltalixDownConst.GetLogPath.
        /// </summary>
        public override void JobFinally(IContext context)
        {
            LogInfoForShow.LogToDb(context, _logInfoForShows, ModuleName, Ip);
            // 写文件
            string filePath = TaltalixDownConst.GetLogPath(JobCredential, false);
            LogInfoForShow.WriteAllLogs(filePath, _logInfoForShows);
        }

        protected override void JobCanceled()
        {
            // The cancel entry is flagged for both the database and the UI.
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT, ResImportData.ImportData, ResImportData.GenerateCanceled);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            LogInfos.Add(logInfo);
        }

        protected override void JobFinishedWithExed(Exception e)
        {
            LogImportWithEx(e);
        }

        /// <summary>
        /// Each AsyncDo below is joined at once, so the table import, attachments, error
        /// explanations, entity checks, calculation and checking run one after another in that
        /// order.
        /// </summary>
        protected override void DataToDb(IContext context)
        {
            if (_generateServerXml == null)
                return;
            // Start of the span reported by LogImportDataFinished at the end.
            DateTime importStartTime = DateTime.Now;
            _transferConfig = new TransferConfig(_taltalixScheme.SchemeGuid);
            var fmdmCode = FmdmOper.GetFmdmCode(_transferConfig, context, _taskId);
            var importData = NbTransferFactory.NewImportData(_taskId, _period, _dataArea, _entityKeys);
            // Routes ImportData's own log entries into the shared list.
            importData.RecordLog += ImportDataOnRecordLog;
            string fullPath = TaltalixDownConst.GetTaltalixUpDataFolderByOrder(JobCredential);
            var entityUpdateMode = _transferConfig.GetUpdateEntityMode(context);
            // The task-adjusted mode is passed to the unit-table import; a nonzero value also
            // triggers the authority reset at the end.
            entityUpdateMode = EntityUpdateMode.GetEntityUpdateModeValueByTask(entityUpdateMode, _taskId);
            DataImportToDbThread(context, importData, fmdmCode, entityUpdateMode);
            // 导入附件
            var fileFieldInfo = GetAttachFieldInfo(_generateServerXml.ValidTableInfos);
            var attachHandle = context.AsyncDo(importData.ImportAttach, fileFieldInfo, fullPath);
            context.Join(attachHandle);
            //导入错误说明，获取最新错误说明信息
            var errorExplainHandle = context.AsyncDo(importData.ImportErrorExplain, JobCredential, fullPath);
            context.Join(errorExplainHandle);
            //导入临时表记录校验的码表和二维码表信息
            var entityCheckHandle = context.AsyncDo(importData.ImportEntityCheck, JobCredential, fullPath);
            context.Join(entityCheckHandle);
            // A null or empty scheme list skips calculation.
            var calcFmlSchemeIds = _transferConfig.GetCalcFmlSchemes(context);
            // A true result here enables marking units as uploaded.
            bool isUpload = _transferConfig.IsUpload(context);
            importData.IsUpload = isUpload;
            if (calcFmlSchemeIds != null && calcFmlSchemeIds.Count > 0)
            {
                var calcHandle = context.AsyncDo(importData.AutoCal, calcFmlSchemeIds, _generateServerXml.ValidFormDefine.ToList(), JobCredential);
                context.Join(calcHandle);
            }
            var checkFmlSchemeIds = _transferConfig.GetCheckFmlSchemes(context);
            // With no check schemes, errorProcess stays null and tooManyError false, so
            // ModifyEntityUploadState then receives a null error process.
            TaltalixImportCheckErrorProcess errorProcess = null;
            var tooManyError = false;
            if (checkFmlSchemeIds != null && checkFmlSchemeIds.Count > 0)
            {
                var checkHandle = context.AsyncDo(importData.AutoCheck, checkFmlSchemeIds, _generateServerXml.ValidFormDefine.ToList(), JobCredential);
                context.Join(checkHandle);
                // 校验错误信息
                errorProcess = importData.CheckErrorProcess;
                tooManyError = importData.IsTooManyError;
            }
            // Upload state changes only when uploading is enabled and the check did not report too
            // many errors; in the too-many case only a log entry is written.
            if (isUpload)
            {
                if (tooManyError)
                {
                    LogCanntUploadForTooManyCheckError();
                }
                else
                {
                    importData.ModifyEntityUploadState(context, errorProcess);
                }
            }
            // 重置权限
            if (entityUpdateMode != 0)
                ResetEntityAuthority(context, _taskId, _dataArea);
            LogImportDataFinished(DateTime.Now - importStartTime, Nep.Context.GetRolContext(context).UserID);
        }

        
        /// <summary>
        /// Imports the valid tables in order and is the first stage of DataToDb. Ordinary tables go
        /// to ImportTable with a filtered field list. The unit table and the fmdm table go through
        /// ImportDwActionHandler with the full field list, the parent check and the update mode.
        /// </summary>
        private void DataImportToDbThread(IContext context, ImportData importData, string fmdmCode, int entityUpdateMode)
        {
            importData.SetModule(_moduleName);
            importData.PrepareImport(context);
            // 先导入单位表
            var dwTableDefine = XmlDataTransform.GetDwTableDefine(_taskId, context);
            var dataFileFolder = TaltalixDownConst.GetTaltalixUpDataFolderByOrder(JobCredential);
            // Used only for the unit and fmdm tables.
            var isCheckParent = _transferConfig.IsCheckEntityParent(context);
            foreach (var serverTableInfo in _generateServerXml.ValidTableInfos)
            {
                //如果当前没有导入成功的单位，报错
                if (!importData.CanGoOnImport)
                {
                    LogAllEntitysHasError();
                    break;
                }
                // Null when no split data file matches, and then passed on as a null array.
                var filePaths = GetAllDataFilePath(dataFileFolder, serverTableInfo.Code);
                string[] filePath = (filePaths == null) ? null : filePaths.ToArray();
                List<FieldDefine> fieldDefines = XmlDataTransform.GetAllFieldDefinesByTable(serverTableInfo,
                                                                                            context, _taskId);
                var tableDefine = XmlDataTransform.GetTableDefineByCode(serverTableInfo.Code, _taskId);

                if (serverTableInfo.Code != dwTableDefine.Code && serverTableInfo.Code != fmdmCode)
                {
                    var fieldDefines2 = new List<FieldDefine>(fieldDefines.Count);
                    foreach (FieldDefine def in fieldDefines)
                    {
                        //核算结果字段不导入
                        if (def.Type < ExpressionFamily.AccountField)
                            fieldDefines2.Add(def);
                    }
                    var dataHandle = context.AsyncDo(importData.ImportTable, filePath, fieldDefines2, tableDefine);
                    context.Join(dataHandle);
                }
                else
                {
                    var action = new ImportDwActionHandler(importData, filePath, fieldDefines, tableDefine, isCheckParent, entityUpdateMode);
                    // 并行导入
                    var dataHandle = context.AsyncDo(action);
                    context.Join(dataHandle);
                    // The handler stores the exception instead of throwing it, so it is checked
                    // here after Join. It is logged and then replaced by an ApplicationException
                    // that ends the import; the original is not attached as an inner exception.
                    if (action.MException != null)
                    {
                        LogImportEntityError(action.MException);
                        throw new ApplicationException(string.Format("单位信息更新失败导致程序中断，具体原因详见日志。"));
                    }
                }
            }
        }

        /// <summary>
        /// Wraps ImportDw as an IActionHandle for context.AsyncDo and catches any exception into
        /// MException, so the caller has to inspect MException after joining.
        /// </summary>
        class ImportDwActionHandler : IActionHandle
        {
            private readonly ImportData _importData;
            private readonly string[] _filePath;
            private readonly List<FieldDefine> _fieldDefines;
            private readonly TableDefine _tableDefine;
            private readonly bool _isCheckParent;
            private readonly int _updateEntityMode;

            internal ImportDwActionHandler(ImportData importData, string[] filePath, List<FieldDefine> fieldDefines,
                                         TableDefine tableDefine, bool isCheckParent, int entityUpdateMode)
            {
                _importData = importData;
                _filePath = filePath;
                _fieldDefines = fieldDefines;
                _tableDefine = tableDefine;
                _isCheckParent = isCheckParent;
                _updateEntityMode = entityUpdateMode;
            }

            public Exception MException { get; private set; }

            public void DoAction(IContext context)
            {
                try
                {
                    _importData.ImportDw(context, _filePath, _fieldDefines, _tableDefine, _isCheckParent, _updateEntityMode);
                }
                catch (Exception e)
                {
                    MException = e;
                }
            }
        }

        private void ImportDataOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            _logInfoForShows.Add(logInfo);
        }

        /// <summary>
        /// Needs _taskFolder and _transTaskFolder from PrepareConfigFile and _transferConfig from
        /// ParserOtherSystemParams.
        /// </summary>
        protected override void GenerateData(IContext context)
        {
            if (_generateServerXml == null)
                return;
            // 是否生成XML文件
            bool isUserXml = TransferConfig.IsUseXml();
            var generateData = NbTransferFactory.NewGenerateNbData(JobCredential, _taltalixScheme, _period, _taskFolder,
                                                                   _transTaskFolder, isUserXml);
            generateData.RecordLog += GenerateDataOnRecordLog;
            // The upload time, read with the flag true, is passed directly to GetDataFile.
            int taltalixUploadTime = _transferConfig.GetTaltalixUploadTime(context, true);
            generateData.GetDataFile(context, taltalixUploadTime);
        }

        private void GenerateDataOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        /// <summary>
        /// Override point for subclasses. ParserOtherSystemParams casts the result to
        /// GenerateServerXmlForUp when _isOnlyUpEntitys is set or updates are allowed, so an
        /// override returning another type would cause an InvalidCastException there.
        /// </summary>
        protected virtual GenerateServerXml NewGenerateServerXml(IContext context, string fmdmCode, bool canUpdateNewEntity)
        {
            return NbTransferFactory.NewGenerateServerXmlForUp(_taltalixScheme, _period, _dataArea,
                _clientXml, _entityKeys, fmdmCode, canUpdateNewEntity);
        }

        /// <summary>
        /// Configures the server description generator with entities, forms, maps and options, then
        /// validates it. If validation passes, it saves the description as XML or TXT and adopts
        /// the entity keys and forms the generator accepted.
        /// </summary>
        protected override bool ParserOtherSystemParams(IContext context)
        {
            // 是否生成XML文件
            bool isUserXml = TransferConfig.IsUseXml();
            _transferConfig = new TransferConfig(_taltalixScheme.SchemeGuid);
            bool isFieldRelation = _transferConfig.IsFieldRelation(context);
            var fmdmCode = FmdmOper.GetFmdmCode(_transferConfig, context, _taskId);
            var entityUpdateMode = _transferConfig.GetUpdateEntityMode(context);
            entityUpdateMode = EntityUpdateMode.GetEntityUpdateModeValueByTask(entityUpdateMode, _taskId);
            // Whether new entities may be added is derived from the same task-adjusted mode that
            // DataToDb uses.
            var canUpdateNewEntity = EntityUpdateMode.CanAddNewEntity(entityUpdateMode);
            var generateServerXml = NewGenerateServerXml(context, fmdmCode, canUpdateNewEntity);
            generateServerXml.RecordLog += GenerateServerXmlOnRecordLog;
            // 设置任务及时期上导入的单位列表
            generateServerXml.SetEntitys(_entityKeys);
            if (_isOnlyUpEntitys)
                ((GenerateServerXmlForUp)generateServerXml).SetUploadChoosedEntitys();
            generateServerXml.SetForms(_formDefines);
            generateServerXml.SetModuleName(_moduleName);
            // The negation matters: SetCanUpdateWhenUpLoad is called only when
            // CanntUpdateWhenUpload returns false.
            if (!_transferConfig.CanntUpdateWhenUpload(context))
            {
                ((GenerateServerXmlForUp)generateServerXml).SetCanUpdateWhenUpLoad();
            }

            // The form mapping is installed only when the map is non-null and non-empty; the field
            // map is set in every case.
            var formMap = TaltalixDownConst.GetFormMapInfosNbToRo(true, JobCredential);
            if (formMap != null && formMap.Count > 0)
            {
                var roForms = new FormNbToRoMapping(formMap);
                generateServerXml.SetFormMap(roForms);
            }
            ReverseFieldMappingData roFields = GenerateTaltalix.GetFieldMap(true, JobCredential, _taskId);
            generateServerXml.SetFieldMap(roFields);
            generateServerXml.SetIsFieldRelation(isFieldRelation);
            // On failure the generator is cleared, which makes GenerateData and DataToDb return
            // early.
            if (!generateServerXml.TryCheckAllParams(context))
            {
                _generateServerXml = null;
                return false;
            }
            // The file type follows IsUseXml, and SaveToFile's last argument tells it which format
            // to write.
            if (isUserXml)
            {
                string filePath = TaltalixDownConst.GetTaltalixUpServerXml(JobCredential, false);
                generateServerXml.SaveToFile(filePath, context, true);
            }
            else
            {
                string filePath = TaltalixDownConst.GetTaltalixUpServerTxt(JobCredential, false);
                generateServerXml.SaveToFile(filePath, context, false);
            }
            _generateServerXml = generateServerXml;
            // From here on DataToDb and the audit log work with only the keys and forms the
            // generator kept.
            _entityKeys = _generateServerXml.EntityKeys.ToList();
            _formDefines = _generateServerXml.ValidFormDefine.ToList();
            LogImportEntiyForm(context, _entityKeys, _formDefines);
            return true;
        }
        
        private void GenerateServerXmlOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        /// <summary>
        /// Rebuilds the client XML, as TXT when IsUseXml is false. File.Delete does nothing for a
        /// missing file but throws on a null path, so _clientXml must already be set by
        /// PrepareConfigFile.
        /// </summary>
        protected override void GetOtherSystemParams(IContext context)
        {
            // 是否生成XML文件
            bool isUserXml = TransferConfig.IsUseXml();
            var generateClientXml = NbTransferFactory.NewGenerateClientXml(JobCredential, _taltalixScheme, _period,
                                                                           _taskFolder, _transTaskFolder);
            generateClientXml.RecordLog += GenerateClientXmlOnRecordLog;
            if (!isUserXml)//使用Txt文件
                generateClientXml.SetUseTxt();
            File.Delete(_clientXml);
            _clientXml = generateClientXml.GetClientXml(context, _taskFolder);
        }

        private void GenerateClientXmlOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        protected override void PrepareConfigFile(IContext context)
        {
            // The first argument is true here; the prepared folders and client XML path are stored
            // for the later steps.
            PrepareFile prepare = NbTransferFactory.NewPrepareInstance(true, JobCredential, _taltalixScheme,
                _isCopyTaskFolder);
            prepare.RecordLog += PrepareFileObjOnRecordLog;
            prepare.SetModuleName(_moduleName);
            prepare.PrepareMapFile(context);
            _taskFolder = prepare.TaskFolder;
            _transTaskFolder = prepare.TransFolder;
            _clientXml = prepare.ClientXml;
        }

        private void PrepareFileObjOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            LogInfos.Add(logInfo);
        }

        protected override void JobStartExcuted()
        {
           
        }
        
        protected override void JobFinishedSuccessed()
        {
            // TotalTime covers the whole job, unlike the database-only span logged by DataToDb.
            LogImportFinished(TotalTime);
        }

        private void LogImportFinished(TimeSpan timeSpan)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT, ResImportData.ImportData,
                string.Format(ResImportData.ImportFinished, LogInfoForShow.GetTimeSpanStr(timeSpan)));
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            _logInfoForShows.Add(logInfo);
        }

        /// <summary>
        /// Writes a short message to both the database and the UI. A second entry with the stack
        /// trace is hidden from the UI, and its IsLogToDb is left at its default.
        /// </summary>
        private void LogImportWithEx(Exception exception)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT_ERROR, ResImportData.ImportData,
                string.Format(ResImportData.ImportWithEx, exception.Message));
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            _logInfoForShows.Add(logInfo);

            logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT_ERROR, ResImportData.ImportData,
                exception.Message + ";" + exception.StackTrace);
            logInfo.IsShowInUi = false;
            _logInfoForShows.Add(logInfo);
        }

        /// <summary>
        /// Writes two database-only entries: the bare UpdateEntityError resource, then the same
        /// resource formatted with ":" followed by the exception message.
        /// </summary>
        private void LogImportEntityError(Exception exception)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT_ERROR, ResImportData.ImportData,
                    ResImportData.UpdateEntityError);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = false;
            _logInfoForShows.Add(logInfo);
            logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT_ERROR, ResImportData.ImportData,
                string.Format(ResImportData.UpdateEntityError, ":" + exception.Message))
            {
                IsLogToDb = true,
                IsShowInUi = false
            };
            _logInfoForShows.Add(logInfo);
        }

        /// <summary>
        /// Builds one audit sentence from the start time, user name, task title, period, the
        /// captions of the entities found, and the form codes, and stores it in the database only.
        /// </summary>
        private void LogImportEntiyForm(IContext context, IList<string> entitys, IList<FormDefine> formDefines)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.Append(StartExcuteTime.ToString()).Append("用户：").Append(Nep.Context.GetRolContext(context).UserName).Append(" 上传 ");
            var taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(_taskId);
            string taskName = taskDefine.Title;
            stringBuilder.Append("任务：").Append(taskName).Append("；时期：").Append(_period).Append("；单位：");
            EntityViewDefine entityView = XmlDataTransform.GetEntityViewDefine(_taskId, context);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.LoadEntityCss = false;
            query.MasterKeys = new NameValueSet();
            // Rows are loaded in AUTHED_ROW mode, but FilterRowByAuthority is false, and the query
            // is keyed by the period.
            query.LoadMode = EntityLoadMode.AUTHED_ROW;
            query.FilterRowByAuthority = false;
            query.EntityView = entityView;
            query.DefaultTaskId = _taskId;
            query.DataAreaCode = _dataArea;
            query.MasterKeys["时期"] = _period;
            IEntityTable entityTable = query.ExecuteReader(context);
            try
            {
                foreach (var key in entitys)
                {
                    IDataRow row = entityTable.FindByEntityKey(key);
                    // Keys with no matching row are skipped silently.
                    if (row != null)
                        stringBuilder.Append(row.RowCaption).Append("；");
                }
            }
            finally
            {
                if (entityTable != null)
                    entityTable.Dispose();
            }
            stringBuilder.Append("表单：");
            foreach (FormDefine form in formDefines)
                stringBuilder.Append(form.Code).Append("；");
            stringBuilder.Append("的信息。");
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT, ResImportData.ImportData, stringBuilder.ToString(), _moduleName, Nep.Context.GetRolContext(context).UserID);
            logInfo.IsShowInUi = false;
            logInfo.IsLogToDb = true;
            _logInfoForShows.Add(logInfo);
        }

        private void LogImportDataFinished(TimeSpan timeSpan, int userId)
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT, ResImportData.ImportData,
                    string.Format(ResImportData.ImportToDbFinished, LogInfoForShow.GetTimeSpanStr(timeSpan)), _moduleName, userId);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            _logInfoForShows.Add(logInfo);
        }

        private void LogCanntUploadForTooManyCheckError()
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT, ResImportData.ImportData, ResImportData.CanntUploadForTooManyError);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            _logInfoForShows.Add(logInfo);
        }

        private void LogAllEntitysHasError()
        {
            LogInfoForShow logInfo = new LogInfoForShow(LogKind.EXPORT_IMPORT, ResImportData.ImportData, ResImportData.AllEntityHasError);
            logInfo.IsLogToDb = true;
            logInfo.IsShowInUi = true;
            _logInfoForShows.Add(logInfo);
        }

        #region 工具类

        /// <summary>
        /// Lists split data files for a table code. For "T1" the search pattern is "T1_??.txt",
        /// which finds "T1_1.txt", "T1_01.txt" and "T1_ab.txt". The regex keeps the first two
        /// because their names without extension contain "T1_" followed by one or two digits.
        /// Returns null rather than an empty list when nothing qualifies.
        /// </summary>
        public static List<string> GetAllDataFilePath(string dataFileFolder, string dataFileName)
        {
            StringBuilder stringBuilder = new StringBuilder(dataFileName);
            // 每个数据文件如果超过限制大小，会被分割成多个文件来完成导出
            stringBuilder.Append(FileConstant.MultiDataFileUnderLine).Append(FileConstant.WenHao2).Append(FileConstant.SqlLoadData);
            string[] fileNames = Directory.GetFiles(dataFileFolder, stringBuilder.ToString());
            var filePaths = new List<string>(fileNames.Length);
            // The braces are passed as char arguments because literal braces in a format string
            // would otherwise need doubling; the result for "T1" is T1_\d{1,2}.
            string checkStr = string.Format("{0}_\\d{1}1,2{2}", dataFileName, '{', '}');
            foreach (var fileName in fileNames)
            {
                var name = Path.GetFileNameWithoutExtension(fileName);
                Regex regex = new Regex(checkStr);
                // A file name that is empty once its extension is removed throws instead of being
                // skipped.
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentException(string.Format("附件文档压缩包名称【{0}】不正确。", name));
                if (regex.IsMatch(name))
                    filePaths.Add(fileName);
            }
            if (filePaths.Count == 0)
                return null;
            return filePaths;
        }

        #endregion

        /// <summary>
        /// Adapts a non-null form-code dictionary to INbToRoMapping; a missing key returns false
        /// and leaves roKey null.
        /// </summary>
        private class FormNbToRoMapping : INbToRoMapping
        {
            private readonly Dictionary<string, string> _nbToRoDict;

            public FormNbToRoMapping(Dictionary<string, string> nbToRoDict)
            {
                if (nbToRoDict == null)
                    throw new ArgumentNullException("nbToRoDict");
                _nbToRoDict = nbToRoDict;
            }

            public bool TryGetRoKey(string nbKey, out string roKey)
            {
                return _nbToRoDict.TryGetValue(nbKey, out roKey);
            }
        }
    }
}
