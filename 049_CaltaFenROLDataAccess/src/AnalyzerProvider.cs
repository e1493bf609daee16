using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 分析器错误错误处理方式
    /// </summary>
    public enum AnalyzeParserErrorHandleType
    {
        /// <summary>
        /// 不处理并且error
        /// </summary>
        NotSaveAndExcepted = -1,
        /// <summary>
        /// 不处理并且继续
        /// </summary>
        NotSaveAndContinue = 0,
        /// <summary>
        /// 保存到内存中
        /// </summary>
        SaveToMemery = 1,
        /// <summary>
        /// 保存到文件
        /// </summary>
        SaveToFile = 2,
        /// <summary>
        /// 记录到 系统日志解中
        /// </summary>
        SaveToSystemLog = 4,
        /// <summary>
        /// 保存到文件和内存中
        /// </summary>
        SaveToBothFileAndMemery = 3,
        /// <summary>
        /// 保存到文件和系统日志中
        /// </summary>
        SaveToBothFileAndSystemLog = 6,
        /// <summary>
        /// 保存到内存和系统日志中
        /// </summary>
        SaveToBothMemeryAndSystemLog = 5,
        /// <summary>
        /// 保存到内存文件和系统日志中
        /// </summary>
        SaveAll = 7,
        /// <summary>
        /// log none (AnalyzeParserErrorHandler)
        /// </summary>
        LogNone = 8,
        /// <summary>
        /// log to db (AnalyzeParserErrorHandler)
        /// </summary>
        LogToDb = 9,
        /// <summary>
        /// log to memory (AnalyzeParserErrorHandler)
        /// </summary>
        LogToMemory = 10,
        /// <summary>
        /// throw exception (AnalyzeParserErrorHandler)
        /// </summary>
        ThrowException = 11,
        /// <summary>
        /// throws matched anal formula (AnalyzeRunnerImpl)
        /// </summary>
        ThrowsMatchedAnalFormula = 12,
    }

    /// <summary>
    /// 校验作业类型
    /// </summary>
    public enum CheckJobKind
    {
        /// <summary>
        /// 执行一般校验
        /// </summary>
        RunNormalCheck,
        /// <summary>
        /// 执行仅校核关系变化校验作业
        /// </summary>
        RunGradeWarningOnly,
        /// <summary>
        /// 执行全部校验
        /// </summary>
        RunAllCheck,
        /// <summary>
        /// all (CheckProcess)
        /// </summary>
        All = 3,
        /// <summary>
        /// calc (CsDataInputFmlPlugin)
        /// </summary>
        Calc = 4,
        /// <summary>
        /// check (UploadPlugin.2)
        /// </summary>
        Check = 5,
        /// <summary>
        /// check entity (DataCheckFinish)
        /// </summary>
        CheckEntity = 6,
        /// <summary>
        /// formula check (CheckErrorProcesser)
        /// </summary>
        FormulaCheck = 7,
        /// <summary>
        /// formulas (FormulaSelector)
        /// </summary>
        FORMULAS = 8,
        /// <summary>
        /// grade warning (FormFormulaCache)
        /// </summary>
        GradeWarning = 9,
        /// <summary>
        /// hole task (ToolBarPlug)
        /// </summary>
        HoleTask = 10,
        /// <summary>
        /// normal (FormFormulaCache)
        /// </summary>
        Normal = 11,
        /// <summary>
        /// submit (DataInputFmlPlugin)
        /// </summary>
        Submit = 12,
        /// <summary>
        /// submit check (ToolBarPlugNew)
        /// </summary>
        SubmitCheck = 13,
        /// <summary>
        /// warn (DataInputFmlPlugin)
        /// </summary>
        Warn = 14,
    }

    /// <summary>
    /// 增加一个错误的回调
    /// </summary>
    /// <param name="addedEntityInfo"></param>
    public delegate void EntityErrorInfosAdded(InvalidEntityValueInfo addedEntityInfo);

    /// <summary>
    /// 实体数据加载方式
    /// </summary>
    public enum EntityLoadMode
    {
        /// <summary>
        /// 一次性读取所有数据
        /// </summary>
        LoadAllAtOnce = 0x00,
        /// <summary>
        /// 按需读取
        /// </summary>
        LoadByTree = 0x01,
        /// <summary>
        /// 已加载了所有数据就不再加载
        /// </summary>
        LoadAllIfNeed = 0x02,
        All = LoadAllAtOnce,
        /// <summary>
        /// across single entity (GenerateServerXml)
        /// </summary>
        AcrossSingleEntity = 3,
        /// <summary>
        /// all keys (ReadonlyTableImpl)
        /// </summary>
        ALL_KEYS = 4,
        /// <summary>
        /// all rows reference (EntityQueryImpl)
        /// </summary>
        ALL_ROWS_REFERENCE = 5,
        /// <summary>
        /// all children (CheckEntity)
        /// </summary>
        AllChildren = 6,
        /// <summary>
        /// all data (CompareDataVerSelect)
        /// </summary>
        AllData = 7,
        /// <summary>
        /// all data load (EntityCacheTable)
        /// </summary>
        AllDataLoad = 8,
        /// <summary>
        /// all default rows (TestCode)
        /// </summary>
        AllDefaultRows = 9,
        /// <summary>
        /// all include css (UploadPlugin.2)
        /// </summary>
        AllIncludeCss = 10,
        /// <summary>
        /// allowholder (DataInputFmlPlugin)
        /// </summary>
        ALLOWHOLDER = 11,
        /// <summary>
        /// all row (EntityTableImpl)
        /// </summary>
        AllRow = 12,
        /// <summary>
        /// all rows (CheckDataAccessImpl)
        /// </summary>
        AllRows = 13,
        /// <summary>
        /// auth below (EntityManager)
        /// </summary>
        AuthBelow = 14,
        /// <summary>
        /// authed row (ImportTaltalix)
        /// </summary>
        AUTHED_ROW = 15,
        /// <summary>
        /// browse (ActionContextCollection)
        /// </summary>
        Browse = 16,
        /// <summary>
        /// caption only (FmlRunConstMethod)
        /// </summary>
        CaptionOnly = 17,
        /// <summary>
        /// cells paging (BatchExportExcelModel)
        /// </summary>
        CellsPaging = 18,
        /// <summary>
        /// children only (DataMergeNDetachService)
        /// </summary>
        CHILDREN_ONLY = 19,
        /// <summary>
        /// column (ExportManager)
        /// </summary>
        Column = 20,
        /// <summary>
        /// current (ExpressionInterpreter)
        /// </summary>
        Current = 21,
        /// <summary>
        /// current dimension (ModelTImportFromExcel)
        /// </summary>
        CurrentDimension = 22,
        /// <summary>
        /// data (PeriodTableFilterHelper)
        /// </summary>
        Data = 23,
        /// <summary>
        /// data only (DataInputImportSurvey)
        /// </summary>
        DataOnly = 24,
        /// <summary>
        /// default (AuditWriteBackHelper)
        /// </summary>
        DEFAULT = 25,
        Default = DEFAULT,
        /// <summary>
        /// default entity (FinalAccountsHelper)
        /// </summary>
        DefaultEntity = 26,
        /// <summary>
        /// detail mode (ThreeMgerAuthorityMode)
        /// </summary>
        DetailMode = 27,
        /// <summary>
        /// el without use entity view filter (FieldDataCompare.ascx)
        /// </summary>
        EL_WITHOUT_USE_ENTITY_VIEW_FILTER = 28,
        /// <summary>
        /// el get nothing (EntityGenerater)
        /// </summary>
        elGetNothing = 29,
        /// <summary>
        /// entity full (UploadExceptions)
        /// </summary>
        EntityFull = 30,
        /// <summary>
        /// entity only (DefaultPeriod)
        /// </summary>
        EntityOnly = 31,
        /// <summary>
        /// explicit (ExportTable)
        /// </summary>
        Explicit = 32,
        /// <summary>
        /// filter row (EntityUtil)
        /// </summary>
        FilterRow = 33,
        /// <summary>
        /// first (ModelTFloatRegIncrmtDetail)
        /// </summary>
        First = 34,
        /// <summary>
        /// full (EntityFileForm.ascx)
        /// </summary>
        Full = 35,
        /// <summary>
        /// full data (PeriodParaDefine)
        /// </summary>
        FullData = 36,
        /// <summary>
        /// fullload (NBCompatibleParser)
        /// </summary>
        FULLLOAD = 37,
        /// <summary>
        /// full tree (EntityKeysListStaticTreeDataSource)
        /// </summary>
        FullTree = 38,
        /// <summary>
        /// key and caption (ImportExcelManager)
        /// </summary>
        KeyAndCaption = 39,
        /// <summary>
        /// key only (CheckErrorProcesser)
        /// </summary>
        KeyOnly = 40,
        /// <summary>
        /// largecount (XmlDataTransform)
        /// </summary>
        LARGECOUNT = 41,
        /// <summary>
        /// lm with parent (FormEditor.Research)
        /// </summary>
        LmWithParent = 42,
        /// <summary>
        /// load mode all (CopyChildrendData)
        /// </summary>
        LOAD_MODE_ALL = 43,
        /// <summary>
        /// load all (EnumDataHtmlGenerator)
        /// </summary>
        LoadAll = 44,
        /// <summary>
        /// load coded data (EntityQueryManager)
        /// </summary>
        LoadCodedData = 45,
        /// <summary>
        /// load origin entity (BatchPrintGuideModel)
        /// </summary>
        LoadOriginEntity = 46,
        /// <summary>
        /// load parent (InSameEg)
        /// </summary>
        LoadParent = 47,
        /// <summary>
        /// load row (FormEditorBase)
        /// </summary>
        LoadRow = 48,
        /// <summary>
        /// manually (EntityGroupQuery)
        /// </summary>
        MANUALLY = 49,
        /// <summary>
        /// many (ExportgridDatalHelper)
        /// </summary>
        Many = 50,
        /// <summary>
        /// master (HistoryQueryBuilder)
        /// </summary>
        Master = 51,
        /// <summary>
        /// master level (ViewDataVerSelect.ascx)
        /// </summary>
        MasterLevel = 52,
        /// <summary>
        /// minimum column (ImportExcelModel)
        /// </summary>
        MinimumColumn = 53,
        /// <summary>
        /// need refresh (ModelTDataMultiVer)
        /// </summary>
        NEED_REFRESH = 54,
        /// <summary>
        /// no entity code sort (ServerManager)
        /// </summary>
        NoEntityCodeSort = 55,
        /// <summary>
        /// none (DataInuptImport)
        /// </summary>
        None = 56,
        /// <summary>
        /// normal (TaskConfigExecutor)
        /// </summary>
        Normal = 57,
        /// <summary>
        /// no structure (FilterEnumTreeDataSource)
        /// </summary>
        NoStructure = 58,
        /// <summary>
        /// only caption (CheckCalInfo)
        /// </summary>
        OnlyCaption = 59,
        /// <summary>
        /// only rows (GatherAssistantTableGenerater)
        /// </summary>
        OnlyRows = 60,
        /// <summary>
        /// parent (AutoAuthorize)
        /// </summary>
        Parent = 61,
        /// <summary>
        /// partial (VersionedEntityResourceLinksCacheConditonal)
        /// </summary>
        Partial = 62,
        /// <summary>
        /// query all (Ps_WorkFlowParentEntity_Roles)
        /// </summary>
        QueryAll = 63,
        /// <summary>
        /// runtime view (Common)
        /// </summary>
        RuntimeView = 64,
        /// <summary>
        /// select all for insert (MsgSendingHelper)
        /// </summary>
        SelectAllForInsert = 65,
        /// <summary>
        /// selected only (EnumDataManage)
        /// </summary>
        SelectedOnly = 66,
        /// <summary>
        /// self (EntityViewUtil)
        /// </summary>
        SELF = 67,
        /// <summary>
        /// simple (AnalExecRegion)
        /// </summary>
        Simple = 68,
        /// <summary>
        /// some fields (AnalysisEntityHelper)
        /// </summary>
        SomeFields = 69,
        /// <summary>
        /// task (DataImportExport.aspx)
        /// </summary>
        Task = 70,
        /// <summary>
        /// tiled (GatherMgr)
        /// </summary>
        Tiled = 71,
        /// <summary>
        /// tree (PeriodHelper)
        /// </summary>
        Tree = 72,
        /// <summary>
        /// tree by defined master key (BatchUploadAndSynch.ascx)
        /// </summary>
        TreeByDefinedMasterKey = 73,
        /// <summary>
        /// tree leaf (CheckRepeatHelper)
        /// </summary>
        TreeLeaf = 74,
        /// <summary>
        /// tree nodes only (GatherParamsGetter)
        /// </summary>
        TreeNodesOnly = 75,
        /// <summary>
        /// tree rows (CheckDataAccessImpl)
        /// </summary>
        TreeRows = 76,
        /// <summary>
        /// whole (index.ascx)
        /// </summary>
        Whole = 77,
        /// <summary>
        /// whole table (FromDataToGridData)
        /// </summary>
        WholeTable = 78,
        /// <summary>
        /// with all parents (AutoResponse)
        /// </summary>
        WithAllParents = 79,
        /// <summary>
        /// without enum lookup (DataInputCommon)
        /// </summary>
        WithoutEnumLookup = 80,
        /// <summary>
        /// with result (UploadSynData)
        /// </summary>
        WithResult = 81,
    }

    /// <summary>
    /// Levels of access a caller asks for. ReadOrWrite accepts either permission.
    /// </summary>
    public enum AuthorityOptions
    {
        /// <summary>
        /// 仅需要具有只读权限
        /// </summary>
        OnlyRead,
        /// <summary>
        /// 仅需要具有读写权限
        /// </summary>
        OnlyWrite,
        /// <summary>
        /// 只需要具有只读或读写的权限
        /// </summary>
        ReadOrWrite,
        /// <summary>
        /// can read (FormSelectModel)
        /// </summary>
        CanRead = 3,
        /// <summary>
        /// data input (UploadComment.ascx)
        /// </summary>
        DataInput = 4,
        /// <summary>
        /// enable data area authority (CivilSelectPeriod.ascx)
        /// </summary>
        EnableDataAreaAuthority = 5,
        /// <summary>
        /// formscheme (PlanTaskExecutor)
        /// </summary>
        Formscheme = 6,
        /// <summary>
        /// multip dimension (FormTreeQueryByAuthority)
        /// </summary>
        MultipDimension = 7,
        /// <summary>
        /// none (CheckCalInfo)
        /// </summary>
        None = 8,
        /// <summary>
        /// one dimension (MutilSelectFormModel)
        /// </summary>
        OneDimension = 9,
        /// <summary>
        /// only authority (RunTimDataAreaCtrlWithAuth)
        /// </summary>
        OnlyAuthority = 10,
        /// <summary>
        /// only modify (RunTimDataAreaCtrlWithAuth)
        /// </summary>
        OnlyModify = 11,
        /// <summary>
        /// preference write (RunTimeViewCtlWithAuthority)
        /// </summary>
        PreferenceWrite = 12,
        /// <summary>
        /// read (ImportExcelParaSetting)
        /// </summary>
        Read = 13,
        /// <summary>
        /// read and submit (DataCheckRunTimeAuthority)
        /// </summary>
        ReadAndSubmit = 14,
        /// <summary>
        /// read and write (FormSelectModel)
        /// </summary>
        ReadAndWrite = 15,
        /// <summary>
        /// read exclude write (CsFormEditorHelper)
        /// </summary>
        ReadExcludeWrite = 16,
        /// <summary>
        /// read only (UpLoadAllForm)
        /// </summary>
        ReadOnly = 17,
        /// <summary>
        /// read write (GatherLog)
        /// </summary>
        ReadWrite = 18,
        /// <summary>
        /// rigorous (TaskConfigExecutor)
        /// </summary>
        Rigorous = 19,
        /// <summary>
        /// upload (ModelTFormUpload)
        /// </summary>
        Upload = 20,
        /// <summary>
        /// user authority (ColListFormTreeDataSet)
        /// </summary>
        UserAuthority = 21,
        /// <summary>
        /// view (FileUpload.ascx)
        /// </summary>
        View = 22,
        /// <summary>
        /// write (FmlRunConstMethod)
        /// </summary>
        Write = 23,
        /// <summary>
        /// write exclude read (CsFormEditorHelper)
        /// </summary>
        WriteExcludeRead = 24,
    }

    /// <summary>
    /// Batches change notifications for tables. Notify calls are expected to fall between
    /// BeginUpdates and either EndUpdates or CancelUpdates.
    /// </summary>
    public interface IDataChangesNotifier : System.IDisposable
    {
        void BeginUpdates();

        void EndUpdates();

        void CancelUpdates();

        /// <summary>
        /// rowKeys identify the single affected row in tableDefine.
        /// </summary>
        void NotifyRecordInsert(TableDefine tableDefine, INameValueProvider rowKeys);
        void NotifyRecordUpdate(TableDefine tableDefine, INameValueProvider rowKeys);
        void NotifyRecordDelete(TableDefine tableDefine, INameValueProvider rowKeys);
        /// <summary>
        /// deleteKeys is one key set standing for every row removed in the batch, not a single row.
        /// </summary>
        void NotifyBatchDelete(TableDefine tableDefine, INameValueProvider deleteKeys);

        /// <summary>
        /// Reports a change at table level when no individual row is named.
        /// </summary>
        void NotifyDataChanged(TableDefine tableDefine);
    }

    //依赖上下文的数据访问接口
    public interface IDataAccessProvider
    {
        /// <summary>
        /// Every factory here takes the caller's context. The returned objects depend on that
        /// context and are not meant to be shared across contexts.
        /// </summary>
        IDataQuery NewHistoryDataQuery(IContext context);
        IGroupingQuery NewHistoryGroupingQuery(IContext context);
        
        IDataQuery NewDataQuery(IContext context);

        IEntityQuery NewEntityQuery(IContext context);

        IGroupingQuery NewGroupingQuery(IContext context);

        ISimpleAccess NewSimpleAccess(IContext context);

        IFormulaRunner NewFormulaRunner(IContext context);

        IAnalRunner NewAnalRunner(IContext context);

        IFormulaBatchRunner NewFormulaBatchRunner(IContext context);

        IFormulaVarAssist NewFormulaVarAssist(IContext context);

        /// <summary>
        /// Tracers and formula data handlers are registered per context. Each Register call needs a
        /// matching Unregister with the same tracer or handler.
        /// </summary>
        void RegisterDataTracer(IContext context, IDataChangeTracer tracer);

        void UnregisterDataTracer(IContext context, IDataChangeTracer tracer);

        void RegisterFmlDataHandler(IContext context, IFmlDataHandler handler);

        void UnregisterFmlDataHandler(IContext context, IFmlDataHandler handler);

        void ResetInstanceCache(IContext context);

        IDataAuthAssist NewDataAuthAssist(IContext context);

        IRunTimeViewCtlWithAuthority NewRunTimeViewCtlWithAuthority(IContext context);

        IRunTimFormulaWithAuthority NewRunTimFormulaWithAuthority(IContext context);

        IRunTimDataAreaCtrlWithAuth NewRunTimeDataAreaCtlWithAuth(IContext context);

        DeletedDataLog.IDeletedDataLogManager NewDeletedDataLogManager(IContext context);

        IFormulaSyntaxChecker NewFormulaSyntaxChecker(IContext context, int taskId, int formId);

        IDataAssist NewDataAssist(IContext context);
        /// <summary>
        /// 设计时的公式语法检查器
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        IFormulaSyntaxChecker NewDesignFormulaSyntaxChecker(IContext context, int taskId, int formId);
        /// <summary>
        /// 设计时的实体查询
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        Design.IDesignEntityQuery NewDesignEntityQuery(IContext context);
        /// <summary>
        /// 设计时的数据辅助工具
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        Design.IDesignDataAssist NewDesignDataAssist(IContext context);
    }

    /// <summary>
    /// 分析公式执行器
    /// </summary>
    public interface IAnalRunner : System.IDisposable
    {
        /// <summary>
        /// Prepare must be called before Execute. The overload with masterKeys fixes them while
        /// preparing.
        /// </summary>
        IParserErrorHandler ParserErrorHandler { get; set; }

        void Prepare(IContext context, AnalyzeParams param, string currentWorkPeriod);

        void Prepare(IContext context, AnalyzeParams param, INameValueProvider masterKeys, string currentWorkPeriod);

        /// <summary>
        /// Can be checked after Prepare so Execute is skipped when nothing is there to run.
        /// </summary>
        bool HasFormula { get; }

        /// <summary>
        /// selectEntityInfos maps an int key to a list of chosen entities. The returned JobState
        /// reports how the run went.
        /// </summary>
        JobState Execute(IContext context, INameValueProvider masterKeys, Dictionary<int, System.Collections.IList> selectEntityInfos, string jobTitle);

        void Reset();

        Expression ParserSimpleEvalFormula(string formula);
    }

    /// <summary>
    /// Stored as a byte. Values 0 to 4 select how an expression is parsed and checked, for example
    /// in SyntaxCheck.
    /// </summary>
    public enum ExprType : byte
    {
        /// <summary>
        /// 简单表达式
        /// </summary>
        et_Evaluate = 0x00,
        /// <summary>
        /// 条件表达式
        /// </summary>
        et_Condition = 0x01,
        /// <summary>
        /// 检查公式表达式
        /// </summary>
        et_Check = 0x02,
        /// <summary>
        /// 计算公式表达式
        /// </summary>
        et_Calculate = 0x03,
        /// <summary>
        /// 调整公式表达式
        /// </summary>
        et_Balance = 0x04,
        /// <summary>
        /// arithmetic (UserFormulaManageModel)
        /// </summary>
        Arithmetic = 5,
        Balance = et_Balance,
        /// <summary>
        /// bool (The_sd_project)
        /// </summary>
        BOOL = 6,
        /// <summary>
        /// boolean (QueryGlobalBase.ascx)
        /// </summary>
        Boolean = 7,
        /// <summary>
        /// calc expr (DataAssistImpl)
        /// </summary>
        CalcExpr = 8,
        Calculate = et_Calculate,
        Check = et_Check,
        /// <summary>
        /// check expr (DataAssistImpl)
        /// </summary>
        CheckExpr = 9,
        /// <summary>
        /// common (EntityGroupSetting.ascx)
        /// </summary>
        Common = 10,
        /// <summary>
        /// cond expr (DataAssistImpl)
        /// </summary>
        CondExpr = 11,
        Condition = et_Condition,
        /// <summary>
        /// date (The_sd_project)
        /// </summary>
        DATE = 12,
        /// <summary>
        /// default (EntityFormulaModel)
        /// </summary>
        DEFAULT = 13,
        /// <summary>
        /// double (The_sd_project)
        /// </summary>
        DOUBLE = 14,
        /// <summary>
        /// eval expr (DataAssistImpl)
        /// </summary>
        EvalExpr = 15,
        Evaluate = et_Evaluate,
        /// <summary>
        /// filter (CustomPlanFilter.ascx)
        /// </summary>
        Filter = 16,
        /// <summary>
        /// float (EntityGroupManagerModel)
        /// </summary>
        Float = 17,
        /// <summary>
        /// long (The_sd_project)
        /// </summary>
        LONG = 18,
        /// <summary>
        /// map expr (DataAssistImpl)
        /// </summary>
        MapExpr = 19,
        /// <summary>
        /// quantity (QueryGlobalBase.ascx)
        /// </summary>
        Quantity = 20,
        /// <summary>
        /// single value (FieldChooseForm)
        /// </summary>
        SingleValue = 21,
        /// <summary>
        /// sql (FormulaInfoWebForm)
        /// </summary>
        SQL = 22,
        /// <summary>
        /// string (The_sd_project)
        /// </summary>
        STRING = 23,
        /// <summary>
        /// symbol (SplitFormOption.ascx)
        /// </summary>
        SYMBOL = 24,
    };

    /// <summary>
    /// Collects check-formula errors. LogCheckError is called once for each failure, then
    /// CheckFinished once at the end.
    /// </summary>
    public interface ICheckErrorProcessor
    {
        void LogCheckError(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData);

        void CheckFinished(IContext context);
    }

    public interface IDataAssist
    {
        TableDefine GetTableByID(int tableID);

        FieldDefine GetFieldByID(int fieldID);

        FieldDefine GetFieldByName(string tableName, string fieldName);

        /// <summary>
        /// 从数据表达式中提取出字段信息(如果有报错则抛出异常ExpressionException异常)
        /// 表达式格式为: {(内容)}.[表达式]
        /// 表头部分内容格式为: {(03期;sbbh=1)}
        /// 表体部分格式为: [表名;(借贷方向=1_0;关联关系=\"1\";periodvalue=2008年03期)->列索引号 或 列代码] = [常量]
        /// 若DataLink中未指定表名和维度,将使用缺省参数替换
        /// </summary>
        /// <param name="expression">表达式</param>
        /// <param name="defaultTaskId">缺省的任务ID</param>
        /// <param name="defaultTableName">缺省的所属报表编码</param>
        /// <returns>字段定义</returns>
        FieldDefine ExtractFieldDefine(string expression, int defaultTaskId, string defaultTableName);

        /// <summary>
        /// 从数据表达式中提取出数据链接信息(如果有报错则抛出异常ExpressionException异常)
        /// 表达式格式为: {(内容)}.[表达式]
        /// 表头部分内容格式为: {(03期;sbbh=1)}
        /// 表体部分格式为: [表名;(借贷方向=1_0;关联关系=\"1\";periodvalue=2008年03期)->列索引号 或 列代码] = [常量]
        /// 若DataLink中未指定表名和维度,将使用缺省参数替换
        /// </summary>
        /// <param name="expression">表达式</param>
        /// <param name="defaultTaskId">缺省的任务ID</param>
        /// <param name="defaultFormName">缺省的所属报表编码</param>
        /// <returns>数据链接定义</returns>
        DataLinkDefine ExtractDataLink(string expression, int defaultTaskId, string defaultFormName);

        List<FieldDefine> GetRelatedFields(string expression, int defaultTaskId, string defaultTableName);

        /// <summary>
        /// 获取字段的影子版本字段定义(包括隐藏字段)
        /// </summary>
        FieldDefine GetFieldShadowVersion(FieldDefine mirrorField);

        List<DataLinkDefine> GetDataLinksByFieldUID(int fieldUID);

        List<int> GetDataLinkIdsByFieldUID(int fieldUID);

        /// <summary>
        /// 获取数据链接信息
        /// </summary>
        DataLinkInfo GetDataLinkInfo(int dataLinkID);

        string GetDataLinkExpr(int dataLinkID);

        string GetDataLinkEquivalentExpression(int dataLinkID);

        /// <summary>
        /// 根据ID值任务ID及表类型获取表所在报表分组ID
        /// </summary>
        int GetFormInGroupFromCache(int taskId, int formId);

        /// <summary>
        /// 根据ID判定是否周期实体表
        /// </summary>
        bool IsPeriodEntity(int tableID);

        /// <summary>
        /// 根据关键字获取被引实体表ID
        /// </summary>
        int GetKeyReferTable(FieldDefine keyField);


        string GetFieldDimensionName(FieldDefine keyField);


        string GetTableDimension(int tableId);

        /// <summary>
        /// 获取任务的主维度
        /// </summary>
        string GetMasterDimensionName(int masterEntityId);

        /// <summary>
        /// 获取任务的主键维度集合
        /// </summary>
        DimensionSet GetMasterDimensions(int taskId);

        /// <summary>
        /// 获取任务的主键维度集合(除了周期和版本外)
        /// </summary>
        DimensionSet GetMasterDimensionsExceptPeriod(int taskId);

        /// <summary>
        /// 获取主体维度数据查询SQL语句
        /// </summary>
        string GetMasterEntitiesQuerySql(int taskId, string workPeriod);

        /// <summary>
        /// 获取某报表以某数据域中的REC_ID做为关联关系的相关公式清单
        /// </summary>
        RelatedFormulas GetRelatedFormulas(int taskID, int fmlSchemeID, int dataLinkID);


        /// <summary>
        /// 获取某报表以某数据域中的REC_ID做为关联关系的相关计算公式清单
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="fmlSchemeID"></param>
        /// <param name="dataLinkID"></param>
        /// <returns></returns>
        List<CalcFormulaInfo> GetDataLinkCalcInfos(int taskID, int fmlSchemeID, int dataLinkID);

        /// <summary>
        /// 根据字段查询相关的公式
        /// </summary>
        RelatedFormulas GetRelatedFormulasByField(int taskID, int fmlSchemeID, int fieldID);

        /// <summary>
        /// 获取内部关联数据自动赋值数据链接清单
        /// </summary>
        List<int> GetAutoCalcDataLinks(int taskID, int fmlSchemeID, int formID);

        /// <summary>
        /// The overloads write a key into a DimValueSet or a NameValueSet. The bool result reports
        /// whether the key was set.
        /// </summary>
        bool SetKey(DimValueSet keySet, FieldDefine keyField, object keyValue);

        bool SetKey(NameValueSet keySet, FieldDefine keyField, object keyValue);

        /// <summary>
        /// Reads the value of keyField back from a key set or from an entity selection string.
        /// </summary>
        object GetKey(INameValueProvider keySet, FieldDefine keyField);

        object GetKey(String entitySelectInfo, FieldDefine keyField);

        /// <summary>
        /// 判断一个表达式的计算结果类型 0-single,1-double,2-decimal,3-string
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        int JudegExpressionResultType(int taskId, string expression);

        DimensionSet GetExpressionDimensions(int taskId, string expression);

        List<string> GetExpressionTableNames(int taskId, string expression);

        List<DataLinkDefine> GetExpressionDataLinks(int taskID, string expression);

        /// <summary>
        /// 解析点击公式中的点击位置应该返回的DataLink序列(只解析由类似[1->2|3->4]组成的区域)
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="defaultTaskId"></param>
        /// <param name="defaultFormName"></param>
        /// <param name="clickPos"></param>
        /// <returns></returns>
        List<DataLinkDefine> GetExpressionClickLinks(string expression, int defaultTaskId, string defaultFormName, int clickPos);

        /// <summary>
        /// 获取公式中所有与主体无关的字段(不包括时间片作为关键字)
        /// </summary>
        List<FieldDefine> GetFormulaNonMasterKeyFields(int formulaId, string wildcardValue);

        /// <summary>
        /// 验证计算表达式的语法
        /// </summary>
        /// <param name="exprType">表达式类型</param>
        /// <param name="taskId">任务ID,其中如果为-1怎报表上下文为当前任务</param>
        /// <param name="formId">报表</param>
        /// <param name="mainExpression">主要的表达式</param>
        /// <param name="subExpression">次要的表达式</param>
        /// <returns>如果未出现语法错误则返回空</returns>
        /// <exception cref="com.miletra.expression.parsing.ExpressionParserException">表达式格式不正确</exception>
        [System.Obsolete("请换用CaltaFen.ROL.DataAccess.IFormulaSyntaxChecker")]
        string SyntaxCheck(ExprType exprType, int taskId, int formId, string mainExpression, string subExpression);

        /// <summary>
        /// 根据公式解析双方对应的影子/源对应表
        /// （当系统录入账表和系统基础账表名称相同时，公式中影子表与源对应关系可能解析错误，暂不解决）
        /// </summary>
        /// <param name="calcExpression">may be null if  not calation formula</param>
        /// <param name="defaultTaskId"></param>
        /// <param name="defaultFormName"></param>
        /// <returns></returns>
        List<FieldDefine[]> ExtractFieldMapByFormula(string calcExpression,
            int defaultTaskId, string defaultFormName);

        /// <summary>
        /// 判断某个主体在某数据期间是否为新值
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <param name="dimensionName">维度名称 为空就选择主维度</param>
        /// <param name="entityKey"></param>
        /// <param name="dataPeriod"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        bool IsEntityValidOnPeriod(string dataAreaCode, string dimensionName, object entityKey, string dataPeriod, int taskId);


        /// <summary>
        /// 处理一张表中更改后实体表中的实体发生变化,需要重新载入实体树
        /// </summary>
        /// <param name="entityTableID"></param>
        void ResetEntityCache(int entityTableID, string dataAreaCode);

        /// <summary>
        /// 检验财务公式可用性(没有任何错误则输出空,如果为引用语法错误则输出-1处的错误提示)
        /// 如果引用语法检查正确,则需要到对应账表中定义检查,如果账表在账表端错误,则输出该账表错误提示 引用语法错误优先于账表定义错误
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="defaultTaskId"></param>
        /// <param name="defaultFormName"></param>
        /// <returns></returns>
        string ValidateCwFormula(string expression, int defaultTaskId, string defaultFormName);

        /// <summary>
        /// 给定标识,返回一个全局公式
        /// </summary>
        /// <param name="formulaId"></param>
        /// <returns></returns>
        FormulaDefine QuerySystemFormula(int formulaId);

        /// <summary>
        /// 检查报表公式方案里是否含有势能警戒公式
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="schemeId"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        bool HasGradeWarning(int taskId, int schemeId, int formId);

        /// <summary>
        /// 查找任务中关联单位代码的实体视图
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        EntityViewDefine QueryDwzdmEntityViewInTask(int taskId);

        /// <summary>
        /// 查找任务中关联单位代码的实体视图
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        EntityViewDefine QuerySqEntityViewInTask(int taskId);

        /// <summary>
        /// 检查主体是否与单位关联
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="entityViewId">实体视图标识</param>
        /// <returns></returns>
        bool IsTaskMasterKeysRefDw(int taskId, out int entityViewId);

        /// <summary>
        /// 获取方案中的所有表变量代码
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="schemeId">方案ID,为 FORM_SCHEME,-1或 FORM_GROUP的ID值</param>
        /// <param name="formId">数据表ID</param>
        /// <returns>返回表变量代码</returns>
        ICollection<string> GetVarCodesInFormScheme(int taskId, int schemeId, int formId, bool isCalc);
        /// <summary>
        /// 获取方案中的所有表变量代码
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="schemeId">方案ID,为 FORM_SCHEME,-1或 FORM_GROUP的ID值</param>
        /// <param name="formId">数据表ID</param>
        /// <param name="formulaId">公式ID</param>
        /// <returns>返回表变量代码</returns>
        ICollection<string> GetVarCodesInFormula(int taskId, int schemeId, int formId,int formulaId, bool isCalc);

        /// <summary>
        /// 获取字段的维度信息
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        DimensionSet GetFieldDimensions(FieldDefine fieldDefine);


        /// <summary>
        /// 判断表字段是否为关键字
        /// </summary>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        Boolean IsKeyField(FieldDefine fieldDefine);


        /// <summary>
        /// 根据维度名称获取对应的维度字段
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="dimensionName"></param>
        /// <returns></returns>
        FieldDefine GetDimensionField(string tableName, string dimensionName);


        /// <summary>
        /// 获取指定的表达式列表
        /// </summary>
        List<Expression> GetFormulaExpressions(int taskId, int schemeId, int formId, List<int> formulaIds, bool isCalc);
    }

    /// <summary>
    /// 数据访问相关支持方法,该类提供了对任务、实体、表和字段及数据链接结构定义的检索
	/// 该工具层所查询得到的定义类均已经与用户当前所在的账样反算应用，也即根据账样的具体标识(-1)来进行了定义标识替换
    /// </summary>
    public interface IDataAuthAssist : IDataAssist
    {
        /// <summary>
        /// Returns the resource key used for authority checks on an entity view within a data area.
        /// </summary>
        string GetRealTableResKey(EntityViewDefine entityView, string dataAreaCode);

        /// <summary>
        /// Field-level permission checks.
        /// </summary>
        bool CanReadField(FieldDefine fieldDefine);

        bool CanWriteField(FieldDefine fieldDefine);

        bool CanReadForm(int formId);

        bool CanWriteForm(int formId);

        /// <summary>
        /// operationId names the operation being checked on a form or task.
        /// </summary>
        bool CanOperateForm(int formId, int operationId);

        bool CanOperateTask(int taskId, int operationId);

        /// <summary>
        /// Returns only the forms in the task for which the operation is allowed.
        /// </summary>
        List<int> GetCanOperateFormsInTask(int taskId, int operationId);

        /// <summary>
        /// 检查用户是否具有指定实体对象的操作权限
        /// </summary>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="entityKeys">实体对象Key</param>
        /// <param name="operationId">操作ID</param>
        /// <param name="taskId">如果版本化了的实体检查的时候需要额外记录在实体视图中</param>
        bool CanOperateEntitys(string dataAreaCode, INameValueProvider entityKeys, int operationId, int taskId);

        /// <summary>
        /// 检查用户是否具有指定实体对象的读权限
        /// </summary>
        /// <param name="entityView">实体视图定义</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="entityKey">实体对象Key</param>
        bool CanReadEntity(EntityViewDefine entityView, string dataAreaCode, System.DateTime versionDate, object entityKey);

        /// <summary>
        /// 检查用户是否具有指定实体对象的写权限
        /// </summary>
        /// <param name="entityView">实体视图定义</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="entityKey">实体对象Key</param>
        bool CanWriteEntity(EntityViewDefine entityView, string dataAreaCode, System.DateTime versionDate, object entityKey);

        /// <summary>
        /// 检查用户是否具有指定实体对象的操作权限
        /// </summary>
        /// <param name="entityView">实体视图定义</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="entityKey">实体对象Key</param>
        /// <param name="operationId">权限操作对应的Id值</param>
        bool CanOperateEntity(EntityViewDefine entityView, string dataAreaCode, System.DateTime versionDate, object entityKey, int operationId);

        /// <summary>
        /// 检查用户是否具有指定数据记录的读权限
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableId">表ID</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">结束日期</param>
        /// <param name="recordDimensionValues">数据记录的维度值,需包含主维度及时间片维度(除时点)</param>
        bool CanReadRecord(int taskId, int tableId, string dataAreaCode, System.DateTime fromDate, System.DateTime toDate, INameValueProvider recordDimensionValues);

        /// <summary>
        /// 检查用户是否具有指定数据记录的写权限
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableId">表ID</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">结束日期</param>
        /// <param name="recordDimensionValues">数据记录的维度值,需包含主维度及时间片维度(除时点)</param>
        bool CanWriteRecord(int taskId, int tableId, string dataAreaCode, System.DateTime fromDate, System.DateTime toDate, INameValueProvider recordDimensionValues);

        /// <summary>
        /// 检查用户是否具有指定数据记录的删除权限
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableId">表ID</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">结束日期</param>
        /// <param name="recordDimensionValues">数据记录的维度值,需包含主维度及时间片维度(除时点)</param>
        bool CanDeleteRecord(int taskId, int tableId, string dataAreaCode, System.DateTime fromDate, System.DateTime toDate, INameValueProvider recordDimensionValues);

        /// <summary>
        /// 检查用户是否具有指定数据记录的操作权限
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="tableId">表ID</param>
        /// <param name="dataAreaCode">数据域代码</param>
        /// <param name="fromDate">起始日期</param>
        /// <param name="toDate">结束日期</param>
        /// <param name="recordDimensionValues">数据记录的维度值,需包含主维度及时间片维度(除时点)</param>
        /// <param name="operationId">操作ID</param>
        bool CanOperateRecord(int taskId, int tableId, string dataAreaCode, System.DateTime fromDate, System.DateTime toDate, INameValueProvider recordDimensionValues, int operationId);

        /// <summary>
        /// 标记当前的实体视图，以便缓存该视图下的实体权限
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="entityView"></param>
        void MarkCurEntityView(int taskId, EntityViewDefine entityView);
    }

    /// <summary>
    /// 数据变更跟踪回调接口
    /// </summary>
    public interface IDataChangeTracer
    {
        /// <summary>
        /// Called for each row inserted into or deleted from a tracked table.
        /// </summary>
        void OnRecordInsert(IDataTable dataTable, IDataRow dataRow);

        void OnRecordDelete(IDataTable dataTable, IDataRow dataRow);

        /// <summary>
        /// BeforeFieldModify receives the value about to be written; AfterFieldModify receives the
        /// value that was replaced.
        /// </summary>
        void BeforeFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object newValue);

        void AfterFieldModify(IDataTable dataTable, IDataRow dataRow, int fieldIndex, object oldValue);

        /// <summary>
        /// Reports a value written by a formula, located by master keys, row keys and data link,
        /// not through a table row.
        /// </summary>
        void OnFormulaModify(INameValueProvider masterKeys, INameValueProvider rowKeys, DataLinkDefine dataLink, FieldDefine fieldDefine, object newValue);

        /// <summary>
        /// Called once the tracked changes have been committed.
        /// </summary>
        void OnDataCommit();
    }

    /// <summary>
    /// 按当前用户的权限过滤数据域的运行时数据域管理器
    /// </summary>
    public interface IRunTimDataAreaCtrlWithAuth : IDataAreaRuntimeManager
    {
    }

    /// <summary>
    /// 支持权限的运行时公式分析程序
    /// </summary>
    public interface IRunTimFormulaWithAuthority
    {
        /// <summary>
        /// 按当前用户权限取公式方案，没有权限时返回null
        /// </summary>
        FormulaSchemeDefine QueryFormulaScheme(int lSchemeId);

        /// <summary>
        /// 任务中当前用户有权限的公式方案
        /// </summary>
        ICollection<FormulaSchemeDefine> GetAllSchemeInTask(int lTaskId);

        /// <summary>
        /// 当前用户有权限的方案中某表单的公式
        /// </summary>
        ICollection<FormulaDefine> GetFormulaByFormAndScheme(int lSchemeId, int lFormId);
    }

    /// <summary>
    /// 支持权限的运行时控制器
    /// </summary>
    public interface IRunTimeViewCtlWithAuthority
    {
        IList<FormDefine> GetAllFormDefines();

        FormGroup GetFormGroupByTask(int taskId);

        IList<FormGroup> GetFormGroupsByTask(int taskId);

        FormGroup QueryFormGroup(int formGroupId);

        IList<FormDefine> GetAllFormByTask(int taskId);

        IList<FormGroup> GetAllRootFormGroupsByTask(int taskId);

        IList<FormGroup> GetFormGroupsByFormId(int formId);

        IList<FormGroup> GetChildFormGroups(int formGroupId);

        IList<FormGroup> GetRootFormGroupsByTask(int taskId);

        IList<FormDefine> GetAllFormsInGroup(int formGroupId);

        IList<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion);

        IList<FormGroup> GetAllGroupsInGroup(int formGroupId);

        FormDefine QueryFormById(int formId);

        FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode);

        TaskDefine QueryTaskDefine(int taskId);

        List<TaskDefine> GetAllTaskDefines();

        TaskDefine QueryTaskDefineByCode(string code);

        TaskDefine QueryTaskDefineWithoutProfile(int taskId);

        List<TaskDefine> GetAllTaskDefinesWithoutProfile();

        /// <summary>
        /// 当前用户能否看到表单
        /// </summary>
        bool FormCanVisible(FormDefine formDef);

        /// <summary>
        /// 当前用户能否看到表单分组
        /// </summary>
        bool FormGroupCanVisible(FormGroup formGroup);

        ICollection<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskId);
    }

    /// <summary>
    /// One data row. It is also an authority resource, so per-row read and write permission can be
    /// applied to it.
    /// </summary>
    public interface IDataRow : com.miletra.authority.resources.IResource, com.miletra.authority.resources.IResItem
    {
        IFieldsInfo FieldsInfo { get; }

        INameValueProvider MasterKeys { get; }

        DimensionSet RowDimensions { get; }

        /// <summary>
        /// 非主体的所有Key(rowkey中除主键以外的所有键对应的数据)
        /// </summary>
        DimValueSet RowKeys { get; }

        /// <summary>
        /// RowKeyData is the string form of the row keys. Table methods such as DeleteRow and
        /// RevokeRow take either form.
        /// </summary>
        string RowKeyData { get; }

        object GetKeyValue(FieldDefine keyField);

        /// <summary>
        /// Marked obsolete with error set to true, so any use stops compilation.
        /// </summary>
        [System.Obsolete("不再支持", true)]
        System.Data.DataRowState RowState { get; }

        object RowRecID { get; }

        string RowCaption { get; }

        object EntityKey { get; }

        string EntityKeyData { get; }

        string EntitySelectInfo { get; }

        object ParentEntityKey { get; }

        String[] ParentsEntityKeyDataPath { get; }

        /// <summary>
        /// Start and end of the validity span for this row's entity version.
        /// </summary>
        System.DateTime VersionBeginDate { get; }

        System.DateTime VersionEndDate { get; }

        string EntityCss { get; }

        int GroupingFlag { get; }

        /// <summary>
        /// Returns the value as it would be stored for the field. Apply it before SetValue to find
        /// out early whether the value is accepted.
        /// </summary>
        object ValidateFieldValue(FieldDefine fieldDefine, object value);

        /// <summary>
        /// 是否允许读取当前数据行
        /// </summary>
        bool CanReadRecord { get; }

        /// <summary>
        /// 是否允许修改当前数据行
        /// </summary>
        bool CanWriteRecord { get; }

        /// <summary>
        /// 更改数据行的读写权限
        /// </summary>
        /// <param name="canRead">允许读取</param>
        /// <param name="canWrite">允许修改</param>
        void ModifyAuthority(bool canRead, bool canWrite);

        /// <summary>
        /// 可以在这里保存与某行数据相关的用户标识
        /// </summary>
        object UserFlag { get; set; }

        AbstractData GetValue(int fieldIndex);

        AbstractData GetValue(FieldDefine fieldDefine);

        AbstractData GetValue(DataLinkDefine dataLink);

        /// <summary>
        /// Reads the text value of a field while skipping the row's read-permission check, unlike
        /// GetAsString.
        /// </summary>
        string GetAsStringPassAuth(int fieldIndex);

        string GetAsString(int fieldIndex);

        string GetAsString(FieldDefine fieldDefine);

        string GetAsString(DataLinkDefine dataLink);

        /// <summary>
        /// SetValue and SetAsString take a field index, a field definition or a data link. Indexes
        /// follow FieldsInfo.
        /// </summary>
        void SetValue(int fieldIndex, object value);

        void SetValue(FieldDefine fieldDefine, object value);

        void SetValue(DataLinkDefine dataLink, object value);

        void SetAsString(int fieldIndex, string value);

        void SetAsString(FieldDefine fieldDefine, string value);

        void SetAsString(DataLinkDefine dataLink, string value);

        /// <summary>
        /// 验证所有字段的有效性
        /// </summary>
        void ValidateAll();
        /// <summary>
        /// 验证所有字段的有效性
        /// </summary>
        /// <param name="ignoreLogicCheck">是否忽略逻辑性校验</param>
        void ValidateAll(bool ignoreLogicCheck);

        AbstractData Evaluate(String expression);

        AbstractData Evaluate(Expression exprNode);
        /// <summary>
        /// 执行该行的指定范围内的公式
        /// </summary>
        /// <param name="formulaExpressions">公式范围</param>
        void RunFormulas(List<Expression> formulaExpressions);

        DataVersion Version { get; }
    }

    /// <summary>
    /// Entity query. LoadMode decides whether the whole entity tree loads at once or by branch.
    /// </summary>
    public interface IEntityQuery : ICommonQuery
    {
        EntityViewDefine EntityView { get; set; }

        EntityLoadMode LoadMode { get; set; }

        bool LoadEntityCss { get; set; }

        bool FilterRowByAuthority { get; set; }

        /// <summary>
        /// When set, parents are also looked up across entity versions.
        /// </summary>
        bool LookForVersionedParents { get; set; }

        /// <summary>
        /// Operation ids that each row must be allowed, used when FilterRowByAuthority is on.
        /// </summary>
        int AuthorityOperations { get; set; }

        /// <summary>
        /// ExecuteReader and ExecuteQuery both return an entity table.
        /// </summary>
        IEntityTable ExecuteReader(IContext context);

        IEntityTable ExecuteQuery(IContext context);
    }

    /// <summary>
    /// Column metadata for a row or table. Every index method uses the same field index.
    /// </summary>
    public interface IFieldsInfo
    {
        int FieldCount { get; }

        FieldType GetDataType(int fieldIndex);

        FieldDefine GetFieldDefine(int fieldIndex);

        DataLinkDefine GetDataLink(int fieldIndex);

        /// <summary>
        /// Returns the column index for a field or data link.
        /// </summary>
        int IndexOf(FieldDefine fieldDefine);

        int IndexOf(DataLinkDefine dataLink);

        bool GetCanRead(int fieldIndex);

        /// <summary>
        /// insertMode is there because write permission can differ between new rows and existing
        /// rows.
        /// </summary>
        bool GetCanWrite(int fieldIndex, bool insertMode);
    }

    /// <summary>
    /// Hook that can take over reads and writes for formulas. When OnReadData returns null, or
    /// OnWriteData returns false, the normal read or write goes ahead.
    /// </summary>
    public interface IFmlDataHandler
    {
        //当读取数据链接或字段之前发生的事件(返回非空表示系统已经得到数据值),如果返回null则以正常方式处理
        AbstractData OnReadData(IContext context, FieldDefine fieldDefine, DataLinkDefine dataLink, INameValueProvider rowDimValues);

        //当写数据链接或字段之前发生的事件(返回true表示已经写入数据)
        bool OnWriteData(IContext context, FieldDefine fieldDefine, DataLinkDefine dataLink, INameValueProvider rowDimValues, AbstractData data);
    }
}
