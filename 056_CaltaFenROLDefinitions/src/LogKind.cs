using System;
namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 记录日志类型
    /// </summary>
    public enum LogKind {
        /// <summary>
        /// 一般通知信息
        /// </summary>
        Infomation = 16,
        /// <summary>
        /// 操作行为
        /// </summary>
        Action = 17,
        Operation = Action,
        /// <summary>
        /// 调试信息
        /// </summary>
        Debug = 18,
        /// <summary>
        /// 警告
        /// </summary>
        Warnning = 32,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 48,
        LOGKIND_ERROR = Error,
        /// <summary>
        /// 异常
        /// </summary>
        Exception = 49,
        /// <summary>
        /// Add subject: the value ManagerToolBar.OnItemClick uses.
        /// </summary>
        AddSubject = 50,
        /// <summary>
        /// Asc version: the value AsiDownTransfer.LogAscDwzdmIsNullStr and AsiDownTransfer.LogGenerateAsiFileFinished use.
        /// </summary>
        AscVersion = 51,
        /// <summary>
        /// Bal: the value GenerateServerXml.LogAllNbFormsNotInRo and GenerateServerXml.LogNbFormNoInRo use.
        /// </summary>
        Bal = 52,
        BDE_ERROR = Error,
        /// <summary>
        /// Business: the value BatchExportExcelModel.Submit uses.
        /// </summary>
        Business = 53,
        /// <summary>
        /// Calc index rel: the value EntityCacheField.DoRecalculate uses.
        /// </summary>
        CalcIndexRel = 54,
        /// <summary>
        /// Client: the value CsDataInputFmlPlugin.RunWarnningFormulas and CsDataInputFmlPlugin.RunFormulas use.
        /// </summary>
        Client = 55,
        Code_17 = Action,
        Code_48 = Error,
        /// <summary>
        /// Configuration: the value TemplateGroupTree.Action and Toolbar.OnClick use.
        /// </summary>
        Configuration = 56,
        /// <summary>
        /// Configure: the value SubjectInfoTableDataSet.OnFieldSelected uses.
        /// </summary>
        Configure = 57,
        /// <summary>
        /// Create data: the value ImportUserRunner.WriteLog uses.
        /// </summary>
        CreateData = 58,
        /// <summary>
        /// Create sub system: the value SubSystemModel.Command uses.
        /// </summary>
        CreateSubSystem = 59,
        DATA_OPERATION = Action,
        /// <summary>
        /// Database upgrade log (数据库升级) that DatabaseUpgrade's Manage writes.
        /// </summary>
        DataBaseUpgrade = 60,
        /// <summary>
        /// Data format error: the value AscParser.LogFieldNotFind and AscParser.LogFieldIsFilterForNotInSelectedForm use.
        /// </summary>
        DataFormatError = 61,
        /// <summary>
        /// Data input pasthistory pickup: the value HistoryImportWizard.HistoryImport uses.
        /// </summary>
        DataInputPasthistoryPickup = 62,
        /// <summary>
        /// Data input run: the value FormulaRunUtil.LogAction uses.
        /// </summary>
        DataInputRun = 63,
        /// <summary>
        /// Data load: the value ImportIniFilesModel.Command uses.
        /// </summary>
        DataLoad = 64,
        /// <summary>
        /// Data manager: the value ToolBarPlugNew.OnSubChecked uses.
        /// </summary>
        DataManager = 65,
        /// <summary>
        /// Unit status sync error log that DaoUtil writes when the real-time state sync fails.
        /// </summary>
        DataStatusSync = 66,
        /// <summary>
        /// Data transfer: the value AsiTransfer.LogAsiUpLoadStart and AsiTransfer.LogAsiDownSuccessed use.
        /// </summary>
        DataTransfer = 67,
        /// <summary>
        /// Delete: the value SubSysAndSubjectManager.EnumOperationHistoryManager and SubSysAndSubjectManager.CommonMethod use.
        /// </summary>
        DELETE = 68,
        Delete = DELETE,
        /// <summary>
        /// Delete code entity res: the value RunTimDataAreaCtrlWithAuth.DelDataAreaById and RunTimDataAreaCtrlWithAuth.ActivateDataArea use.
        /// </summary>
        DeleteCodeEntityRes = 69,
        /// <summary>
        /// Detail: the value FormCheckGuideModel.StringBuilder and ManagerForm.OnLoad use.
        /// </summary>
        Detail = 70,
        /// <summary>
        /// Dyanmic oracle error: the value DataInputFmlPlugin.FormulaCalc uses.
        /// </summary>
        DyanmicOracleError = 71,
        /// <summary>
        /// Entity info: the value ToolBarPlug.OnSubChecked and ToolBarPlug.StartUpload use.
        /// </summary>
        EntityInfo = 72,
        /// <summary>
        /// Enum table: the value Common.WritLog uses.
        /// </summary>
        EnumTable = 73,
        /// <summary>
        /// Err process: the value ProviderConst.ShowProcess uses.
        /// </summary>
        ERR_PROCESS = 74,
        /// <summary>
        /// Error explain: the value ErrorExplainInfoOper.LogErrorExplainException and ErrorExplainInfoOper.LogNoMatchFml use.
        /// </summary>
        ErrorExplain = 75,
        /// <summary>
        /// Error import txt data: the value ImportEntityDataModel.Submit uses.
        /// </summary>
        ErrorImportTxtData = 76,
        /// <summary>
        /// Etl run: the value EtlProcessModel.ExcuteTask uses.
        /// </summary>
        EtlRun = 77,
        EXCEPTION = Exception,
        ExceptionHappen = Exception,
        /// <summary>
        /// Export import: the value FileConstant.JobCanceled and ImportDwActionHandler.LogImportFinished use.
        /// </summary>
        EXPORT_IMPORT = 78,
        EXPORT_IMPORT_ERROR = Error,
        /// <summary>
        /// Export earchiving: the value WordPreviewModel.AddExpVal uses.
        /// </summary>
        ExportEArchiving = 79,
        /// <summary>
        /// Failure: the value CommonMethod.ExecutePlanTask uses.
        /// </summary>
        Failure = 80,
        /// <summary>
        /// Fast export label: the value FromDataToGridData.AnalyzelabelItemExpression uses.
        /// </summary>
        FastExportLabel = 81,
        /// <summary>
        /// Finance extract: the value BatchEfdcPostDataQueryModel.FinanceDataPick uses.
        /// </summary>
        Finance_Extract = 82,
        /// <summary>
        /// Fix data link modify: the value FixDataChangeTracer.OnRecordDelete and FixDataChangeTracer.AfterFieldModify use.
        /// </summary>
        FIX_DATA_LINK_MODIFY = 83,
        /// <summary>
        /// Form info: the value EntityManage.Save and EntityManage._DeleteOrLogoutEntitys use.
        /// </summary>
        FormInfo = 84,
        /// <summary>
        /// Form operation: the value GlobalBase.Load and FieldChooseForm.OnLoad use.
        /// </summary>
        FormOperation = 85,
        /// <summary>
        /// Formula: the value AutoCheckParent.CheckFinished uses.
        /// </summary>
        Formula = 86,
        /// <summary>
        /// Formula analisys: the value AnalyzeRunnerImpl.Execute uses.
        /// </summary>
        FormulaAnalisys = 87,
        /// <summary>
        /// Formula error: the value AutoCheckParent.LogCheckError and AutoCheckParent.CheckFinished use.
        /// </summary>
        FormulaError = 88,
        Gather_Error = Error,
        /// <summary>
        /// Gather start: the value GatherMgr.PeriodWrapper and GatherMgr.ExecBatchPGZJZByThread use.
        /// </summary>
        Gather_Start = 89,
        General = Infomation,
        /// <summary>
        /// History data import: the value WizardFormModel.Command uses.
        /// </summary>
        HistoryDataImport = 90,
        /// <summary>
        /// History data import finish: the value WizardFormModel.OnGetInfo uses.
        /// </summary>
        HistoryDataImportFinish = 91,
        /// <summary>
        /// Idea error: the value ApprovalDocument.SetWriteBackDic uses.
        /// </summary>
        IdeaError = 92,
        /// <summary>
        /// Import txt data: the value ImportEntityDataModel.Submit uses.
        /// </summary>
        ImportTxtData = 93,
        INFO = Infomation,
        Info = Infomation,
        Information = Infomation,
        /// <summary>
        /// Lk ajust data: the value ATSBLogWriter.WriteExceptionLog uses.
        /// </summary>
        LK_AJUST_DATA = 94,
        /// <summary>
        /// Lk common1: the value ProviderConst.Load uses.
        /// </summary>
        lk_Common1 = 95,
        /// <summary>
        /// Lk delete data: the value ATSBLogWriter.WriteErrorLog uses.
        /// </summary>
        LK_DELETE_DATA = 96,
        /// <summary>
        /// Lk execute: the value SqlExecute.WriteLog uses.
        /// </summary>
        lk_Execute = 97,
        /// <summary>
        /// Lk fatal: the value EntityCheckTransfer.LogJsyyEnumConflictInRoNb and EntityCheckTransfer.LogCanntReadJsyyEnumInfo use.
        /// </summary>
        LK_Fatal = 98,
        /// <summary>
        /// Lk prim table r: the value EntityCheckTransfer.LogTaskHasNoEntityCheckCondition and EntityCheckTransfer.LogEntityCheckUploadSuccess use.
        /// </summary>
        LK_PrimTableR = 99,
        /// <summary>
        /// Lk task distribute: the value ATSBLogWriter.WriteSuccessLog uses.
        /// </summary>
        LK_TASK_DISTRIBUTE = 100,
        LkError = Error,
        LkOrdinary = Infomation,
        /// <summary>
        /// Log: the value UpdateEntity.LogCanntFindNewEntityToSetAuth and UpdateEntity.LogDwzdmValueIsEmpty use.
        /// </summary>
        Log = 101,
        /// <summary>
        /// Log copt data: the value CopyChildrendData.WriteLog uses.
        /// </summary>
        LOG_COPT_DATA = 102,
        LOG_ERR = Error,
        /// <summary>
        /// Log fetch cover code data: the value FetchCoverCodeData.WriteLog uses.
        /// </summary>
        LOG_FETCH_COVER_CODE_DATA = 103,
        LOG_OPER = Action,
        LOGERR = Error,
        /// <summary>
        /// Login: the value CSLoginModal.Action uses.
        /// </summary>
        Login = 104,
        /// <summary>
        /// Logkind script: the value DataInputCommon.InvokeScriptMethod uses.
        /// </summary>
        Logkind_Script = 105,
        /// <summary>
        /// Modlue do: the value DataCalManager.OnLoad and DataCalManager.Command use.
        /// </summary>
        MODLUE_DO = 106,
        MODULE_INFO = Infomation,
        Normal = Infomation,
        /// <summary>
        /// Ok: the value ImportData.LogUpdateSuccess and ImportData.LogImportFinish use.
        /// </summary>
        Ok = 107,
        Operate = Action,
        /// <summary>
        /// Operate monitoring: the value ImportFormExcelPlanTaskInterfaceImplement.Run uses.
        /// </summary>
        OperateMonitoring = 108,
        /// <summary>
        /// Operate report: the value ImportFormExcelPlanTaskInterfaceImplement.Run uses.
        /// </summary>
        OperateReport = 109,
        Operator = Action,
        /// <summary>
        /// Other: the value RecordQueryModel.SaveAsModal and RecordQueryModel.Calculate use.
        /// </summary>
        Other = 110,
        /// <summary>
        /// Other cause: the value FormFormulaCache.BuildCache and FormFormulaCache.BuildFormula use.
        /// </summary>
        OTHER_CAUSE = 111,
        /// <summary>
        /// Others: the value ModifyEntityBizKey.Log uses.
        /// </summary>
        Others = 112,
        /// <summary>
        /// P2: the value AddContentFormModel.Command uses.
        /// </summary>
        P2 = 113,
        /// <summary>
        /// Post query: the value ROQuery.Page_Load and ROQueryModel.OnLoad use.
        /// </summary>
        PostQuery = 114,
        /// <summary>
        /// Row info: the value EntityManage.Save and EntityManage._DeleteOrLogoutOneRow use.
        /// </summary>
        RowInfo = 115,
        /// <summary>
        /// Run: the value ExportManager.ExportWriteLog and ExportManager.LogGenerateExcelFailure use.
        /// </summary>
        Run = 116,
        /// <summary>
        /// Run error: the value EtlDataExportModel.NoticeEtlRun uses.
        /// </summary>
        RunError = 117,
        /// <summary>
        /// Run scheduler task: the value EtlDataExportModel.NoticeEtlRun uses.
        /// </summary>
        RunSchedulerTask = 118,
        /// <summary>
        /// Run time: the value MsgSendingHelper.WriteConfigExceptionLog and MsgSendingHelper.NewLogInfo use.
        /// </summary>
        RunTime = 119,
        /// <summary>
        /// Save data success: the value WordPreviewModel.SetPfLog uses.
        /// </summary>
        SaveDataSuccess = 120,
        /// <summary>
        /// Save formula setting: the value passes uses.
        /// </summary>
        SaveFormulaSetting = 121,
        /// <summary>
        /// Script call: the value ToolBarPlug.ConditionFormulaCheck uses.
        /// </summary>
        ScriptCall = 122,
        /// <summary>
        /// Script exception: the value ActionBATRunner.Check uses.
        /// </summary>
        ScriptException = 123,
        /// <summary>
        /// Sfanal: the value DataInputFmlPlugin.WriteAnalFormFailLog uses.
        /// </summary>
        SFAnal = 124,
        /// <summary>
        /// Smsg: the value MessageData.SendMessage uses.
        /// </summary>
        Smsg = 125,
        /// <summary>
        /// Success: the value FormCheckGuideModel.OnCheckFinished uses.
        /// </summary>
        Success = 126,
        /// <summary>
        /// Synch: the value CommonMethod.MSDRun uses.
        /// </summary>
        Synch = 127,
        /// <summary>
        /// Synchronization schema: the value SynchronizationSchemeModel.Command and named use.
        /// </summary>
        SynchronizationSchema = 128,
        /// <summary>
        /// Sys: the value directly.Command and SynchronizationSchemeDSModel.OnSynchronizationSchemeOperate use.
        /// </summary>
        Sys = 129,
        /// <summary>
        /// System 35: the value FloadDataChangeTracer.OnRecordInsert and FloadDataChangeTracer.OnRecordDelete use.
        /// </summary>
        System_35 = 35,
        SYSTEM_ERROR = Error,
        SystemDebug = Debug,
        /// <summary>
        /// System error: the value AnalyzeParserErrorHandler.SaveErrorMessage uses.
        /// </summary>
        SystemError = 130,
        /// <summary>
        /// System main: the value ServerManagerModel.Command and ServerTreeToolbarModel.ServerOperate use.
        /// </summary>
        SystemMain = 131,
        /// <summary>
        /// System print manager: the value ExpressionInterpreter.FormulaGridData and ExpressionInterpreter.GetValList use.
        /// </summary>
        SystemPrintManager = 132,
        /// <summary>
        /// Task into log: the value DataCalFinish.CreateLogRecord and DataCheckFinish.CreateLogRecord use.
        /// </summary>
        TaskIntoLog = 133,
        /// <summary>
        /// Tip of full loading: the value PrepareFile.PrepareMapFile uses.
        /// </summary>
        TipOfFullLoading = 134,
        /// <summary>
        /// Transfer: the value ErrorExplainInfoOper.LogExistsNoMatchFml and ErrorExplainInfoOper.LogErrorExplainException use.
        /// </summary>
        Transfer = 135,
        /// <summary>
        /// Uichart: the value MSChartModel.OnReloadChart uses.
        /// </summary>
        UIChart = 136,
        /// <summary>
        /// Undefined: the value ImportExcelModel.WriteLog uses.
        /// </summary>
        Undefined = 137,
        /// <summary>
        /// Unexpected: the value CheckProcessForm.WriteLog uses.
        /// </summary>
        Unexpected = 138,
        /// <summary>
        /// Un know: the value DefinitionsCache.BuildCalculation and DefinitionsCache.BuildAllDefaultValues use.
        /// </summary>
        UnKnow = 139,
        /// <summary>
        /// Update: the value GroupEditModel.delteGroup and GroupEditModel.OnSubmit use.
        /// </summary>
        Update = 140,
        /// <summary>
        /// Use permission: the value AccessStaticService.WriteUpdateLog uses.
        /// </summary>
        UsePermission = 141,
        /// <summary>
        /// User excel import: the value DataInuptImportFormModel.WriteLog uses.
        /// </summary>
        UserExcelImport = 142,
        UserOperation = Action,
        UserOperator = Action,
        Usually = Infomation,
        Warn = Warnning,
        WARNING = Warnning,
        Warning = Warnning,
        /// <summary>
        /// When read hint: the value GenerateServerXmlForDown.LogFilterEntityForNewEntity and GenerateServerXmlForUp.LogEntityFilterForNotChoosed use.
        /// </summary>
        WhenReadHint = 143,
        Wranning = Warnning,
        /// <summary>
        /// Yjbb: the value FormSelectorBase.Select uses.
        /// </summary>
        YJBB = 144,
        /// <summary>
        /// The only kind that LogInfoForShow.LogExToDb saves to the database.
        /// </summary>
        LK_Transfer_ReleaseSucceed_NoAccided = 145,
        公式生成器 = 146,
        子系统 = 147,
        TransError = Error,
        EntityAttachedDataNotification = 148,
        EntityAttachedDataNotificationFail = 149,
        ErrorInfo = Error,
        DataModify = 150,
        DataModifyError = Error,
        DataModifyException = Exception,
        ImportExport = EXPORT_IMPORT,
        异常 = Exception,
        追踪 = 151,
        /// <summary>
        /// Entries of the gather module (CaltaFen.ROL.Gather), e.g. UploadPluginManager's automatic
        /// calculation and check before upload.
        /// </summary>
        // value chosen here: the next free numbers (152, 153).
        CaltaFen_ROL_Gather = 152,
        /// <summary>
        /// Entries of the data entry module (CaltaFen.ROL.UI.DataEntry), e.g. cascading send-back
        /// in UploadPluginManager.
        /// </summary>
        CaltaFen_ROL_UI_DataEntry = 153,
        OperateSuccess = Success,
        OperateFailure = Failure,
        用户操作日志 = UserOperation,
    }
}
