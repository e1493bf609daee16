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
        LogNone = NotSaveAndContinue,
        LogToDb = SaveToSystemLog,
        LogToMemory = SaveToMemery,
        ThrowException = NotSaveAndExcepted,
        /// <summary>
        /// Throws matched anal formula: the value AnalyzeRunnerImpl uses.
        /// </summary>
        ThrowsMatchedAnalFormula = 8,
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
        /// All: the value CheckProcess and FormFormulaCache.ListFormulas use.
        /// </summary>
        All = 3,
        /// <summary>
        /// Calc: the value CsDataInputFmlPlugin.RunWarnningFormulas and CsDataInputFmlPlugin.OnCheckBeforeUpload use.
        /// </summary>
        Calc = 4,
        /// <summary>
        /// Check: the value UploadPlugin.AutoExcuteCheck and DataInputFmlPlugin.FormulaCheck use.
        /// </summary>
        Check = 5,
        /// <summary>
        /// Check entity: the value DataCheckFinish.DealLastStep uses.
        /// </summary>
        CheckEntity = 6,
        /// <summary>
        /// Formula check: the value CheckErrorProgressWithStateAndDetail.LogCheckErrorEx and CheckErrorProgressWithStateAndDetail.CheckFinishedSingleWithEx use.
        /// </summary>
        FormulaCheck = 7,
        /// <summary>
        /// Formulas: the value FreedomFormulaFilter.RunJobKind uses.
        /// </summary>
        FORMULAS = 8,
        /// <summary>
        /// Grade warning: the value FormFormulaCache.ListFormulas uses.
        /// </summary>
        GradeWarning = 9,
        /// <summary>
        /// Hole task: the value ToolBarPlug.OnSubChecked uses.
        /// </summary>
        HoleTask = 10,
        /// <summary>
        /// Normal: the value FormFormulaCache.ListFormulas uses.
        /// </summary>
        Normal = 11,
        /// <summary>
        /// Submit: the value DataInputFmlPlugin.OnExportCheckResult and DataInputFmlPlugin.CheckBeforeUpload use.
        /// </summary>
        Submit = 12,
        /// <summary>
        /// Submit check: the value ToolBarPlugNew.OnSubChecked uses.
        /// </summary>
        SubmitCheck = 13,
        /// <summary>
        /// Warn: the value DataInputFmlPlugin.DataLoad and DataInputFmlPlugin.RunWarnningFormulas use.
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
        /// Across single entity: the value GenerateServerXml.FilterEntitys uses.
        /// </summary>
        AcrossSingleEntity = 3,
        /// <summary>
        /// All keys: the value overrides.IsEnumCodeExist uses.
        /// </summary>
        ALL_KEYS = 4,
        /// <summary>
        /// All rows reference: the value EntityQueryImpl.ExecuteCacheQuery uses.
        /// </summary>
        ALL_ROWS_REFERENCE = 5,
        /// <summary>
        /// All children: the value CheckEntity and CheckEntitysForSequence use.
        /// </summary>
        AllChildren = 6,
        AllData = LoadAllAtOnce,
        AllDataLoad = LoadAllAtOnce,
        /// <summary>
        /// All default rows: the value TestCode.TestEntityQuery uses.
        /// </summary>
        AllDefaultRows = 7,
        /// <summary>
        /// All include css: the value UploadPlugin.GetEntityTable and UploadPlugin.NewEntityQuery use.
        /// </summary>
        AllIncludeCss = 8,
        /// <summary>
        /// Allowholder: the value DataInputFmlPlugin.GetEntityCaption uses.
        /// </summary>
        ALLOWHOLDER = 9,
        /// <summary>
        /// All row: the value EntityTableImpl.LoadAllRows uses.
        /// </summary>
        AllRow = 10,
        /// <summary>
        /// All rows: the value build.SequenceEntity and ATSBUtils.CreateSourceEntityQuery use.
        /// </summary>
        AllRows = 11,
        /// <summary>
        /// Auth below: the value EntityManager.GetEntityQuery and EntityManager.GetDesTimeEntityQuery use.
        /// </summary>
        AuthBelow = 12,
        /// <summary>
        /// Authed row: the value ImportDwActionHandler.LogImportEntiyForm uses.
        /// </summary>
        AUTHED_ROW = 13,
        /// <summary>
        /// Browse: the value ActionContextCollection.getUnitTable and ActionContextCollection.getPeriodTable use.
        /// </summary>
        Browse = 14,
        /// <summary>
        /// Caption only: the value FmlRunConstMethod.GetDataTable uses.
        /// </summary>
        CaptionOnly = 15,
        /// <summary>
        /// Cells paging: the value BatchExportExcelModel.GetEntityInfos uses.
        /// </summary>
        CellsPaging = 16,
        /// <summary>
        /// Children only: the value DataMergeNDetachService.GetDWTableData uses.
        /// </summary>
        CHILDREN_ONLY = 17,
        /// <summary>
        /// Column: the value ExportManager.BuildPrintLabel uses.
        /// </summary>
        Column = 18,
        /// <summary>
        /// Current: the value ExpressionInterpreter.GetEntityInfoByKey uses.
        /// </summary>
        Current = 19,
        /// <summary>
        /// Current dimension: the value ModelTImportFromExcel.getUnitTable uses.
        /// </summary>
        CurrentDimension = 20,
        /// <summary>
        /// Data: the value PeriodTableFilterHelper.GetPeriodListByTask uses.
        /// </summary>
        Data = 21,
        /// <summary>
        /// Data only: the value DataInputImportSurveyFormModel.SetEntityAndForm uses.
        /// </summary>
        DataOnly = 22,
        /// <summary>
        /// Default: the value AuditWriteBackHelper.GetEnityQuery and AuditWriteBackHelper.GetEnumValue use.
        /// </summary>
        DEFAULT = 23,
        Default = DEFAULT,
        /// <summary>
        /// Default entity: the value FinalAccountsHelper.GetEntityInfoByKey uses.
        /// </summary>
        DefaultEntity = 24,
        /// <summary>
        /// Detail mode: the value ThreeMgerAuthorityMode.ApplyRootUnitConfig uses.
        /// </summary>
        DetailMode = 25,
        /// <summary>
        /// El without use entity view filter: the value FieldDataCompareGridModel.LoadFormData uses.
        /// </summary>
        EL_WITHOUT_USE_ENTITY_VIEW_FILTER = 26,
        /// <summary>
        /// El get nothing: the value EntityGenerater.GetUpdateEntityTable uses.
        /// </summary>
        elGetNothing = 27,
        /// <summary>
        /// Loads the entities whole, as UploadExceptions' entity query does.
        /// </summary>
        EntityFull = 28,
        /// <summary>
        /// Entity only: the value DefaultPeriodNode.GetPeriodsInTask uses.
        /// </summary>
        EntityOnly = 29,
        /// <summary>
        /// Explicit: the value ReturnDataTableObjImpl.GetEntityTableWithAllRow uses.
        /// </summary>
        Explicit = 30,
        /// <summary>
        /// Filter row: the value EntityUtil.NewEntityQuery and EntityUtil.QueryEntityTableWithoutAuthority use.
        /// </summary>
        FilterRow = 31,
        /// <summary>
        /// First: the value ModelTFloatRegIncrmtDetail.LoadFloatFormData uses.
        /// </summary>
        First = 32,
        Full = LoadAllAtOnce,
        FullData = LoadAllAtOnce,
        FULLLOAD = LoadAllAtOnce,
        FullTree = LoadByTree,
        /// <summary>
        /// Key and caption: the value ImportExcelManager.Import uses.
        /// </summary>
        KeyAndCaption = 33,
        /// <summary>
        /// Key only: the value CheckErrorProcessBase.GetEntityTitle uses.
        /// </summary>
        KeyOnly = 34,
        /// <summary>
        /// Largecount: the value XmlDataTransform.GetEntityTableWithAllRow uses.
        /// </summary>
        LARGECOUNT = 35,
        /// <summary>
        /// Lm with parent: the value FormEditorBase.GetEntityQuery and FormEditorBase.FormulaGridData use.
        /// </summary>
        LmWithParent = 36,
        LOAD_MODE_ALL = LoadAllAtOnce,
        LoadAll = LoadAllAtOnce,
        /// <summary>
        /// Load coded data: the value EntityQueryManager.GetAllEntityRow and EntityQueryManager.NewEntityQuery use.
        /// </summary>
        LoadCodedData = 37,
        /// <summary>
        /// Load origin entity: the value BatchPrintGuideModel.FormulaGridData uses.
        /// </summary>
        LoadOriginEntity = 38,
        /// <summary>
        /// Load parent: the value InSameEg.GetEntityTable uses.
        /// </summary>
        LoadParent = 39,
        /// <summary>
        /// Load row: the value FormEditorBase.FormulaGridData uses.
        /// </summary>
        LoadRow = 40,
        /// <summary>
        /// Manually: the value EntityGroupQuery.GetEntityQuery and EntityGroupQuery.GetDefaultEntityQuery use.
        /// </summary>
        MANUALLY = 41,
        /// <summary>
        /// Many: the value ExportgridDatalHelper.AnalyzelabelItemExpression uses.
        /// </summary>
        Many = 42,
        /// <summary>
        /// Master: the value HistoryQueryBuilder.NewEntityQuery and HistoryQueryBuilder.GetTaskLinkedPeriods use.
        /// </summary>
        Master = 43,
        /// <summary>
        /// Master level: the value DataVersionListDSModel.GetEntityInfoByKey uses.
        /// </summary>
        MasterLevel = 44,
        /// <summary>
        /// Minimum column: the value ImportExcelModel.Submit uses.
        /// </summary>
        MinimumColumn = 45,
        /// <summary>
        /// Need refresh: the value ModelTDataMultiVer.LoadFormData uses.
        /// </summary>
        NEED_REFRESH = 46,
        /// <summary>
        /// No entity code sort: the value ServerManagerModel.GetEntityInfoByKey uses.
        /// </summary>
        NoEntityCodeSort = 47,
        /// <summary>
        /// None: the value DataInuptImportFormModel.SetEntity and DataInuptImportFormModel.GetEntityTable use.
        /// </summary>
        None = 48,
        /// <summary>
        /// Normal: the value TaskConfigExecutor.getUnitTable uses.
        /// </summary>
        Normal = 49,
        /// <summary>
        /// No structure: the value FilterEnumTreeDataSource.GetEntityTable uses.
        /// </summary>
        NoStructure = 50,
        /// <summary>
        /// Only caption: the value CheckCalInfo.GetDataTable uses.
        /// </summary>
        OnlyCaption = 51,
        /// <summary>
        /// Only rows: the value GatherAssistantTableGenerater.GenerateDataForNodeGatherEx uses.
        /// </summary>
        OnlyRows = 52,
        /// <summary>
        /// Parent: the value AutoAuthorize.GetAnalyzeEntityTable and AutoAuthorize.GetBaseEntityTable use.
        /// </summary>
        Parent = 53,
        /// <summary>
        /// Partial: the value VersionedEntityResourceLinksCacheConditonal.GetEntityTable uses.
        /// </summary>
        Partial = 54,
        QueryAll = LoadAllAtOnce,
        /// <summary>
        /// Runtime view: the value Common.SetEntityQueryAttr uses.
        /// </summary>
        RuntimeView = 55,
        /// <summary>
        /// Select all for insert: the value MsgSendingHelper.GetEntityName uses.
        /// </summary>
        SelectAllForInsert = 56,
        /// <summary>
        /// Selected only: the value EnumDataGridModel.SetEntityQueryAttr uses.
        /// </summary>
        SelectedOnly = 57,
        /// <summary>
        /// Self: the value EntityViewUtil.NewEntityQuery uses.
        /// </summary>
        SELF = 58,
        /// <summary>
        /// Simple: the value AnalExecRegion.QueryTitleForTotleRow and EntityCheckUpRecordDao.GetEntityTable use.
        /// </summary>
        Simple = 59,
        /// <summary>
        /// Some fields: the value AnalysisEntityHelper.GetEntityTable uses.
        /// </summary>
        SomeFields = 60,
        /// <summary>
        /// Task: the value FormModel.GetEntityTable uses.
        /// </summary>
        Task = 61,
        /// <summary>
        /// Tiled: the value GatherMgr.CheckEntityUploaded uses.
        /// </summary>
        Tiled = 62,
        Tree = LoadByTree,
        /// <summary>
        /// Tree by defined master key: the value BatchUploadAndSynchModel.GetEntityInfoByKey and BatchUploadAndSynchModel.GetAllChildEntitysByKey use.
        /// </summary>
        TreeByDefinedMasterKey = 63,
        /// <summary>
        /// Tree leaf: the value CheckRepeatHelper.GetDWList uses.
        /// </summary>
        TreeLeaf = 64,
        /// <summary>
        /// Tree nodes only: the value GatherParamsGetter.InitEntityQuery uses.
        /// </summary>
        TreeNodesOnly = 65,
        TreeRows = LoadByTree,
        Whole = LoadAllAtOnce,
        WholeTable = LoadAllAtOnce,
        /// <summary>
        /// With all parents: the value ExportFinish.GetEntityInfos uses.
        /// </summary>
        WithAllParents = 66,
        /// <summary>
        /// Without enum lookup: the value DataInputCommon.GetEntityTable and DataInputCommon.GetBblx use.
        /// </summary>
        WithoutEnumLookup = 67,
        /// <summary>
        /// With result: the value UploadSynData.GetEntityTable uses.
        /// </summary>
        WithResult = 68,
        IncludingBlobField = 69,
        Single = 70,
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
        CanRead = OnlyRead,
        /// <summary>
        /// Data input: the value RejectFormDataSet.GetFormTaskGroup uses.
        /// </summary>
        DataInput = 3,
        /// <summary>
        /// Enable data area authority: the value CivilSelectPeriodModel.GetDataAreas uses.
        /// </summary>
        EnableDataAreaAuthority = 4,
        /// <summary>
        /// Formscheme: the value paramsClass.userFun uses.
        /// </summary>
        Formscheme = 5,
        /// <summary>
        /// Multip dimension: the value FormTreeQueryByAuthority and MutilSelectFormModel.AuthorityOptionConvertUtil use.
        /// </summary>
        MultipDimension = 6,
        /// <summary>
        /// None: the value CheckCalInfo.HasEntityOnlyUploadPartialForm and MutilSelectFormModel.AuthorityOptionConvertUtil use.
        /// </summary>
        None = 7,
        /// <summary>
        /// One dimension: the value MutilSelectFormModel.AuthorityOptionConvertUtil uses.
        /// </summary>
        OneDimension = 8,
        /// <summary>
        /// Only authority: the value RunTimDataAreaCtrlWithAuth.CanGroupVisiable and RunTimDataAreaCtrlWithAuth.CanGroupVisible use.
        /// </summary>
        OnlyAuthority = 9,
        /// <summary>
        /// Only modify: the value RunTimDataAreaCtrlWithAuth.CanGroupVisiable and RunTimDataAreaCtrlWithAuth.CanGroupVisible use.
        /// </summary>
        OnlyModify = 10,
        /// <summary>
        /// Preference write: the value RunTimeViewCtlWithAuthority.FormGropCanVisible and RunTimeViewCtlWithAuthority.FormCanVisible use.
        /// </summary>
        PreferenceWrite = 11,
        Read = OnlyRead,
        /// <summary>
        /// Read and submit: the value DataCheckRunTimeAuthority.GetFormConditionByDomains and DataCheckRunTimeAuthority.GetFmlFormByAuthority use.
        /// </summary>
        ReadAndSubmit = 12,
        ReadAndWrite = ReadOrWrite,
        /// <summary>
        /// Read exclude write: the value CsFormEditorHelper.GetAllAuthorityItems uses.
        /// </summary>
        ReadExcludeWrite = 13,
        ReadOnly = OnlyRead,
        ReadWrite = ReadOrWrite,
        /// <summary>
        /// Rigorous: the value TaskConfigExecutor.Inner uses.
        /// </summary>
        Rigorous = 14,
        /// <summary>
        /// Upload: the value ModelTFormUpload.GetAllBatchFormDefines uses.
        /// </summary>
        Upload = 15,
        /// <summary>
        /// User authority: the value ColListFormTreeDataSet.GetScriptObjects and InitPageModel.SetTreeSelectedKey use.
        /// </summary>
        UserAuthority = 16,
        View = OnlyRead,
        Write = OnlyWrite,
        /// <summary>
        /// Write exclude read: the value CsFormEditorHelper.GetAllAuthorityItems uses.
        /// </summary>
        WriteExcludeRead = 17,
        /// <summary>
        /// Print: the option BatchPrintGuide filters its forms with.
        /// </summary>
        Print = 18,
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
        /// Arithmetic: the value UserFormulaManageModel.FormulaAccess uses.
        /// </summary>
        Arithmetic = 5,
        Balance = et_Balance,
        /// <summary>
        /// Bool: the value FormulaBuildWebForm.VerifyFormula uses.
        /// </summary>
        BOOL = 6,
        /// <summary>
        /// Boolean: the value QueryGlobalBase.PopConditionWindow and QueryGlobalBase.CheckFormulaValidate use.
        /// </summary>
        Boolean = 7,
        /// <summary>
        /// Calc expr: the value DataAssistImpl.SyntaxCheck uses.
        /// </summary>
        CalcExpr = 8,
        Calculate = et_Calculate,
        Check = et_Check,
        /// <summary>
        /// Check expr: the value DataAssistImpl.SyntaxCheck uses.
        /// </summary>
        CheckExpr = 9,
        /// <summary>
        /// Common: the value EntityGroupFormModel.OnEditFormula uses.
        /// </summary>
        Common = 10,
        /// <summary>
        /// Cond expr: the value DataAssistImpl.SyntaxCheck uses.
        /// </summary>
        CondExpr = 11,
        Condition = et_Condition,
        /// <summary>
        /// Date: the value FormulaBuildWebForm.OnLoad and FormulaBuildWebForm.VerifyFormula use.
        /// </summary>
        DATE = 12,
        /// <summary>
        /// Default: the value EntityFormulaModel.PopFormula and EntityFormulaModel.VerifyFormula use.
        /// </summary>
        DEFAULT = 13,
        /// <summary>
        /// Double: the value FormulaBuildWebForm.VerifyFormula uses.
        /// </summary>
        DOUBLE = 14,
        /// <summary>
        /// Eval expr: the value DataAssistImpl.SyntaxCheck uses.
        /// </summary>
        EvalExpr = 15,
        Evaluate = et_Evaluate,
        /// <summary>
        /// Filter: the value CustomPlanFilterGridModel.OnEditFormula uses.
        /// </summary>
        Filter = 16,
        /// <summary>
        /// Float: the value EntityGroupManagerModel.Command uses.
        /// </summary>
        Float = 17,
        /// <summary>
        /// Long: the value FormulaBuildWebForm.VerifyFormula uses.
        /// </summary>
        LONG = 18,
        /// <summary>
        /// Map expr: the value DataAssistImpl.SyntaxCheck uses.
        /// </summary>
        MapExpr = 19,
        /// <summary>
        /// Quantity: the value QueryGlobalBase.CustomFieldsManage and QueryGlobalBase.SelectCustomFields use.
        /// </summary>
        Quantity = 20,
        /// <summary>
        /// Single value: the value FieldChooseForm.SetFormular uses.
        /// </summary>
        SingleValue = 21,
        /// <summary>
        /// Sql: the value FormulaInfoWebForm.onInitFormula uses.
        /// </summary>
        SQL = 22,
        /// <summary>
        /// String: the value FormulaBuildWebForm.VerifyFormula uses.
        /// </summary>
        STRING = 23,
        /// <summary>
        /// Symbol: the value SplitFormOptionsModel.PopFormulaBuild uses.
        /// </summary>
        SYMBOL = 24,
        FILTER = Filter,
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
        FieldDefine ExtractFieldDefine(string expression, int defaultTaskId, string defaultTableName = null);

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
        /// <summary>
        /// 权限方式，查询前设置
        /// </summary>
        AuthorityOptions Authority { get; set; }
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
        /// <summary>
        /// 权限方式，查询前设置
        /// </summary>
        AuthorityOptions Authority { get; set; }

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
