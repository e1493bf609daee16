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
        /// add subject (ManagerTab)
        /// </summary>
        AddSubject = 50,
        /// <summary>
        /// asc version (AsiDownTransfer)
        /// </summary>
        AscVersion = 51,
        /// <summary>
        /// bal (GenerateServerXml)
        /// </summary>
        Bal = 52,
        /// <summary>
        /// bde error (FormulaCheckRunner)
        /// </summary>
        BDE_ERROR = 53,
        /// <summary>
        /// business (BatchExportExcelModel)
        /// </summary>
        Business = 54,
        /// <summary>
        /// calc index rel (DataTableImpl)
        /// </summary>
        CalcIndexRel = 55,
        /// <summary>
        /// client (CsDataInputFmlPlugin)
        /// </summary>
        Client = 56,
        /// <summary>
        /// code 17 (ErrorExplainFormModel)
        /// </summary>
        Code_17 = 57,
        /// <summary>
        /// code 48 (ErrorExplainFormModel)
        /// </summary>
        Code_48 = 58,
        /// <summary>
        /// configuration (PrintTemplate.ascx)
        /// </summary>
        Configuration = 59,
        /// <summary>
        /// configure (SubjectInfoTableDataSet)
        /// </summary>
        Configure = 60,
        /// <summary>
        /// create data (ImportUserRunner)
        /// </summary>
        CreateData = 61,
        /// <summary>
        /// create sub system (SubSystemModel)
        /// </summary>
        CreateSubSystem = 62,
        /// <summary>
        /// data operation (DataMergeNDetachService)
        /// </summary>
        DATA_OPERATION = 63,
        /// <summary>
        /// data base upgrade (Manage)
        /// </summary>
        DataBaseUpgrade = 64,
        /// <summary>
        /// data format error (AscParamAdapter)
        /// </summary>
        DataFormatError = 65,
        /// <summary>
        /// data input pasthistory pickup (HistoryImportWizard)
        /// </summary>
        DataInputPasthistoryPickup = 66,
        /// <summary>
        /// data input run (FormulaRunUtil)
        /// </summary>
        DataInputRun = 67,
        /// <summary>
        /// data load (ImportIniFiles.ascx)
        /// </summary>
        DataLoad = 68,
        /// <summary>
        /// data manager (ToolBarPlugNew)
        /// </summary>
        DataManager = 69,
        /// <summary>
        /// data status sync (DaoUtil)
        /// </summary>
        DataStatusSync = 70,
        /// <summary>
        /// data transfer (AsiTransfer)
        /// </summary>
        DataTransfer = 71,
        /// <summary>
        /// delete (SubSysAndSubjectManager)
        /// </summary>
        DELETE = 72,
        Delete = DELETE,
        /// <summary>
        /// delete code entity res (RunTimDataAreaCtrlWithAuth)
        /// </summary>
        DeleteCodeEntityRes = 73,
        /// <summary>
        /// detail (FormCheckGuideModel)
        /// </summary>
        Detail = 74,
        /// <summary>
        /// dyanmic oracle error (DataInputFmlPlugin)
        /// </summary>
        DyanmicOracleError = 75,
        /// <summary>
        /// entity info (ToolBarPlug)
        /// </summary>
        EntityInfo = 76,
        /// <summary>
        /// enum table (Common)
        /// </summary>
        EnumTable = 77,
        /// <summary>
        /// err process (ProcessModel)
        /// </summary>
        ERR_PROCESS = 78,
        /// <summary>
        /// error explain (ErrorExplainInfoOper)
        /// </summary>
        ErrorExplain = 79,
        /// <summary>
        /// error import txt data (ImportEntityDataModel)
        /// </summary>
        ErrorImportTxtData = 80,
        /// <summary>
        /// etl run (EtlProcess.ascx)
        /// </summary>
        EtlRun = 81,
        EXCEPTION = Exception,
        /// <summary>
        /// exception happen (ModifyEntityMainKey)
        /// </summary>
        ExceptionHappen = 82,
        /// <summary>
        /// export import (ImportTaltalix)
        /// </summary>
        EXPORT_IMPORT = 83,
        /// <summary>
        /// export import error (ImportTaltalix)
        /// </summary>
        EXPORT_IMPORT_ERROR = 84,
        /// <summary>
        /// export earchiving (WordPreview.aspx)
        /// </summary>
        ExportEArchiving = 85,
        /// <summary>
        /// failure (CommonMethod)
        /// </summary>
        Failure = 86,
        /// <summary>
        /// fast export label (FromDataToGridData)
        /// </summary>
        FastExportLabel = 87,
        /// <summary>
        /// finance extract (PastDataQuery.ascx)
        /// </summary>
        Finance_Extract = 88,
        /// <summary>
        /// fix data link modify (FixDataChangeTracer)
        /// </summary>
        FIX_DATA_LINK_MODIFY = 89,
        /// <summary>
        /// form info (EntityManage)
        /// </summary>
        FormInfo = 90,
        /// <summary>
        /// form operation (GlobalBase)
        /// </summary>
        FormOperation = 91,
        /// <summary>
        /// formula (AutoCheckParent)
        /// </summary>
        Formula = 92,
        /// <summary>
        /// formula analisys (AnalyzeRunnerImpl)
        /// </summary>
        FormulaAnalisys = 93,
        /// <summary>
        /// formula error (AutoCheckParent)
        /// </summary>
        FormulaError = 94,
        /// <summary>
        /// gather error (GatherMgr)
        /// </summary>
        Gather_Error = 95,
        /// <summary>
        /// gather start (GatherMgr)
        /// </summary>
        Gather_Start = 96,
        /// <summary>
        /// general (ExportManager)
        /// </summary>
        General = 97,
        /// <summary>
        /// history data import (WizardFormModel)
        /// </summary>
        HistoryDataImport = 98,
        /// <summary>
        /// history data import finish (WizardFormModel)
        /// </summary>
        HistoryDataImportFinish = 99,
        /// <summary>
        /// idea error (ApprovalDocument)
        /// </summary>
        IdeaError = 100,
        /// <summary>
        /// import txt data (ImportEntityDataModel)
        /// </summary>
        ImportTxtData = 101,
        INFO = Infomation,
        Info = Infomation,
        Information = Infomation,
        /// <summary>
        /// lk ajust data (ATSBLogWriter)
        /// </summary>
        LK_AJUST_DATA = 102,
        /// <summary>
        /// lk common1 (GatherModel)
        /// </summary>
        lk_Common1 = 103,
        /// <summary>
        /// lk delete data (ATSBLogWriter)
        /// </summary>
        LK_DELETE_DATA = 104,
        /// <summary>
        /// lk execute (SqlExecute)
        /// </summary>
        lk_Execute = 105,
        /// <summary>
        /// lk fatal (EntityCheckTransfer)
        /// </summary>
        LK_Fatal = 106,
        /// <summary>
        /// lk prim table r (EntityCheckTransfer)
        /// </summary>
        LK_PrimTableR = 107,
        /// <summary>
        /// lk task distribute (ATSBLogWriter)
        /// </summary>
        LK_TASK_DISTRIBUTE = 108,
        LkError = Error,
        /// <summary>
        /// lk ordinary (FormEditor.Research)
        /// </summary>
        LkOrdinary = 109,
        /// <summary>
        /// log (UpdateEntity)
        /// </summary>
        Log = 110,
        /// <summary>
        /// log copt data (CopyChildrendData)
        /// </summary>
        LOG_COPT_DATA = 111,
        /// <summary>
        /// log err (FormEditorBaseHelper)
        /// </summary>
        LOG_ERR = 112,
        /// <summary>
        /// log fetch cover code data (FetchCoverCodeData)
        /// </summary>
        LOG_FETCH_COVER_CODE_DATA = 113,
        /// <summary>
        /// log oper (FormEditorBaseHelper)
        /// </summary>
        LOG_OPER = 114,
        LOGERR = LOG_ERR,
        /// <summary>
        /// login (CSLoginModal)
        /// </summary>
        Login = 115,
        /// <summary>
        /// logkind script (DataInputCommon)
        /// </summary>
        Logkind_Script = 116,
        /// <summary>
        /// modlue do (DataCalManager)
        /// </summary>
        MODLUE_DO = 117,
        /// <summary>
        /// module info (DataCalManager)
        /// </summary>
        MODULE_INFO = 118,
        /// <summary>
        /// normal (ExportTable)
        /// </summary>
        Normal = 119,
        /// <summary>
        /// ok (ImportData)
        /// </summary>
        Ok = 120,
        /// <summary>
        /// operate (FormEditorBase)
        /// </summary>
        Operate = 121,
        /// <summary>
        /// operate monitoring (ImportFormExcelPlanTaskInterfaceImplement)
        /// </summary>
        OperateMonitoring = 122,
        /// <summary>
        /// operate report (ImportFormExcelPlanTaskInterfaceImplement)
        /// </summary>
        OperateReport = 123,
        /// <summary>
        /// operator (RunTimeCharacterNoticeController)
        /// </summary>
        Operator = 124,
        /// <summary>
        /// other (RecordQueryModel)
        /// </summary>
        Other = 125,
        /// <summary>
        /// other cause (FormFormulaCache)
        /// </summary>
        OTHER_CAUSE = 126,
        /// <summary>
        /// others (ModifyEntityMainKey)
        /// </summary>
        Others = 127,
        /// <summary>
        /// p2 (AddContentForm)
        /// </summary>
        P2 = 128,
        /// <summary>
        /// post query (ROQuery.aspx)
        /// </summary>
        PostQuery = 129,
        /// <summary>
        /// row info (EntityManage)
        /// </summary>
        RowInfo = 130,
        /// <summary>
        /// run (ExportManager)
        /// </summary>
        Run = 131,
        /// <summary>
        /// run error (EtlDataExport)
        /// </summary>
        RunError = 132,
        /// <summary>
        /// run scheduler task (EtlDataExport)
        /// </summary>
        RunSchedulerTask = 133,
        /// <summary>
        /// run time (MsgSendingHelper)
        /// </summary>
        RunTime = 134,
        /// <summary>
        /// save data success (WordPreview.aspx)
        /// </summary>
        SaveDataSuccess = 135,
        /// <summary>
        /// save formula setting (FetchCoverCodeDao)
        /// </summary>
        SaveFormulaSetting = 136,
        /// <summary>
        /// script call (ToolBarPlug)
        /// </summary>
        ScriptCall = 137,
        /// <summary>
        /// script exception (ActionBATRunner)
        /// </summary>
        ScriptException = 138,
        /// <summary>
        /// sfanal (DataInputFmlPlugin)
        /// </summary>
        SFAnal = 139,
        /// <summary>
        /// smsg (ShortMessageSender)
        /// </summary>
        Smsg = 140,
        /// <summary>
        /// success (FormCheckGuideModel)
        /// </summary>
        Success = 141,
        /// <summary>
        /// synch (CommonMethod)
        /// </summary>
        Synch = 142,
        /// <summary>
        /// synchronization schema (SynchronizationScheme.ascx)
        /// </summary>
        SynchronizationSchema = 143,
        /// <summary>
        /// sys (SynchronizationManagerModel)
        /// </summary>
        Sys = 144,
        /// <summary>
        /// system 35 (FloadDataChangeTracer)
        /// </summary>
        System_35 = 145,
        /// <summary>
        /// system error (ExportManagerFactory)
        /// </summary>
        SYSTEM_ERROR = 146,
        /// <summary>
        /// system debug (ExportTable)
        /// </summary>
        SystemDebug = 147,
        SystemError = SYSTEM_ERROR,
        /// <summary>
        /// system main (ServerManager)
        /// </summary>
        SystemMain = 148,
        /// <summary>
        /// system print manager (ExpressionInterpreter)
        /// </summary>
        SystemPrintManager = 149,
        /// <summary>
        /// task into log (DataCalFinish)
        /// </summary>
        TaskIntoLog = 150,
        /// <summary>
        /// tip of full loading (PrepareFile)
        /// </summary>
        TipOfFullLoading = 151,
        /// <summary>
        /// transfer (ErrorExplainInfoOper)
        /// </summary>
        Transfer = 152,
        /// <summary>
        /// uichart (MSChartModel)
        /// </summary>
        UIChart = 153,
        /// <summary>
        /// undefined (ImportExcelModel)
        /// </summary>
        Undefined = 154,
        /// <summary>
        /// unexpected (CheckProcessForm)
        /// </summary>
        Unexpected = 155,
        /// <summary>
        /// un know (DefinitionsCache)
        /// </summary>
        UnKnow = 156,
        /// <summary>
        /// update (GroupEditModel)
        /// </summary>
        Update = 157,
        /// <summary>
        /// use permission (AccessServices)
        /// </summary>
        UsePermission = 158,
        /// <summary>
        /// user excel import (DataInuptImport)
        /// </summary>
        UserExcelImport = 159,
        /// <summary>
        /// user operation (WizardForm)
        /// </summary>
        UserOperation = 160,
        /// <summary>
        /// user operator (BatchDeleteData)
        /// </summary>
        UserOperator = 161,
        /// <summary>
        /// usually (CheckResultExportLog)
        /// </summary>
        Usually = 162,
        Warn = Warnning,
        WARNING = Warnning,
        Warning = Warnning,
        /// <summary>
        /// when read hint (GenerateServerXmlForDown)
        /// </summary>
        WhenReadHint = 163,
        Wranning = Warnning,
        /// <summary>
        /// yjbb (FormSelectorBase)
        /// </summary>
        YJBB = 164,
    }
}
