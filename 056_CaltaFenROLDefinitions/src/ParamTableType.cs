namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 元数据表类
	/// </summary>
    public enum ParamTableType {
        /// <summary>
        /// 数据资源
        /// </summary>
        pt_DataAreaDefine,
        /// <summary>
        /// 数据资源组
        /// </summary>
        pt_DataAreaDefineGroup,
        /// <summary>
        /// 数据源组关系
        /// </summary>
        pt_DataAreaGroupLink,
        /// <summary>
        /// 实体试图
        /// </summary>
        pt_EntityView,
        /// <summary>
        /// 字段定义
        /// </summary>
        pt_FieldDefine,
        /// <summary>
        /// 字段组定义
        /// </summary>
        pt_FieldGroup,
        /// <summary>
        /// 表组与字段对应
        /// </summary>
        pt_FieldGroupLink,
        /// <summary>
        /// 表权限
        /// </summary>
        pt_TableAuthDefine,
        /// <summary>
        /// 表定义
        /// </summary>
        pt_TableDefine,
        /// <summary>
        /// 公式
        /// </summary>
        pt_FormularDefine,
        /// <summary>
        /// 公式变量
        /// </summary>
        pt_FormularVar,
        /// <summary>
        /// 公式方案
        /// </summary>
        pt_FormularScheme,
        /// <summary>
        /// 数据连接
        /// </summary>
        pt_DataLink,
        /// <summary>
        /// 数据区域
        /// </summary>
        pt_DataRegion,
        /// <summary>
        /// 表单
        /// </summary>
        pt_FormDefine,
        /// <summary>
        /// 报表组
        /// </summary>
        pt_FormGroup,
        /// <summary>
        /// 报表和报表组对应关系
        /// </summary>
        pt_FormGroupLink,
        /// <summary>
        /// 任务方案
        /// </summary>
        pt_TaskDefine,
        /// <summary>
        /// 打印模板
        /// </summary>
        pt_PrintTemplet,
        /// <summary>
        /// 打印模板组
        /// </summary>
        pt_PrintTempletGroup,
        /// <summary>
        /// 采集模板
        /// </summary>
        pt_GatherTemplet,
        /// <summary>
        /// 系统日志
        /// </summary>
        pt_SystemLogManage,
        /// <summary>
        /// 已删除日志信息
        /// </summary>
        pt_DeletedDataLog,
        /// <summary>
        /// 任务依赖
        /// </summary>
        pt_TaskDependence,
        /// <summary>
        /// 任务关系表
        /// </summary>
        pt_TaskLink,
        /// <summary>
        /// 邮件服务器信息
        /// </summary>
        pt_MailServers,
        /// <summary>
        /// 用户找回码信息表
        /// </summary>
        pt_Retrievepws,
        /// <summary>
        /// 任务组
        /// </summary>
        pt_TaskGroup,
        /// <summary>
        /// 启用方案记录
        /// </summary>
        pt_PlanTask,
        /// <summary>
        /// 任务类型支持 上报 审核 尽调查
        /// </summary>
        pt_TaskType,
        /// <summary>
        /// 任务节点状态 保存 审批 等
        /// </summary>
        pt_TaskState,
        /// <summary>
        /// 单点登录列表
        /// </summary>
        pt_SinglePointLogin,
        /// <summary>
        /// 令牌
        /// </summary>
        pt_Token,
        /// <summary>
        /// 申请状态
        /// </summary>
        pt_ApplyState,
        /// <summary>
        /// 科目体系
        /// </summary>
        pt_SubjectInfo,
        /// <summary>
        /// 检查体系
        /// </summary>
        pt_CheckLog,
        /// <summary>
        /// Data version records.
        /// </summary>
        pt_DataVersion,
        /// <summary>
        /// 定长表
        /// </summary>
        pt_FixedTableIncrement,
        /// <summary>
        /// 不定长表
        /// </summary>
        pt_FloatTableIncrement,
        /// <summary>
        /// 拆分方案
        /// </summary>
        pt_SplitScheme,
        /// <summary>
        /// Task period duration definitions.
        /// </summary>
        pt_TaskPeriodDuration,
        /// <summary>
        /// Task extension definitions.
        /// </summary>
        pt_TaskExpandDefine,
        /// <summary>
        /// Formula script definitions.
        /// </summary>
        pt_FormulaScriptDefine,
        /// <summary>
        /// 定义单位
        /// </summary>
        pt_DW,
        /// <summary>
        /// 按钮定义
        /// </summary>
        pt_ButtonConfig,
        /// <summary>
        /// 勾稽方案
        /// </summary>
        pt_EntityCheckUpScheme,
        /// <summary>
        /// 勾稽共享单位架构
        /// </summary>
        pt_EntityCheckUpPublic,
        /// <summary>
        /// 勾稽结果
        /// </summary>
        pt_EntityCheckUpRecord,
        /// <summary>
        /// 登陆框模板
        /// </summary>
        pt_LoginTemplate,
        /// <summary>
        /// Business configuration.
        /// </summary>
        pt_BusinessConfig,
        /// <summary>
        /// Web service call log.
        /// </summary>
        pt_WebserviceLog,
        /// <summary>
        /// access define (DefinitionSyncDAO)
        /// </summary>
        AccessDefine = 51,
        /// <summary>
        /// applyform (ParamTableProvider.3)
        /// </summary>
        APPLYFORM = 52,
        ApplyState = pt_ApplyState,
        /// <summary>
        /// auth dataupload (ParamTableProvider.3)
        /// </summary>
        AUTH_DATAUPLOAD = 53,
        /// <summary>
        /// auth privilege group (ParamTableProvider.3)
        /// </summary>
        AUTH_PRIVILEGE_GROUP = 54,
        BusinessConfig = pt_BusinessConfig,
        ButtonConfig = pt_ButtonConfig,
        /// <summary>
        /// calculate rule args (Helper)
        /// </summary>
        CalculateRuleArgs = 55,
        /// <summary>
        /// calculate rule command (Helper)
        /// </summary>
        CalculateRuleCommand = 56,
        /// <summary>
        /// calculate rule group (Helper)
        /// </summary>
        CalculateRuleGroup = 57,
        /// <summary>
        /// calculate rule item (Helper)
        /// </summary>
        CalculateRuleItem = 58,
        /// <summary>
        /// caliber define (Helper)
        /// </summary>
        CaliberDefine = 59,
        /// <summary>
        /// caliber group (Helper)
        /// </summary>
        CaliberGroup = 60,
        /// <summary>
        /// caliber item (Helper)
        /// </summary>
        CaliberITEM = 61,
        CHECK_LOG = pt_CheckLog,
        /// <summary>
        /// check form defined (ParamTableProvider.36)
        /// </summary>
        CheckFormDefined = 62,
        /// <summary>
        /// dataarea (ParamTableProvider.3)
        /// </summary>
        DATAAREA = 63,
        DataArea = DATAAREA,
        /// <summary>
        /// data area defined (ParamTableProvider.36)
        /// </summary>
        DataAreaDefined = 64,
        /// <summary>
        /// data area group (ParamTableProvider)
        /// </summary>
        DataAreaGroup = 65,
        DataAreaGroupLink = pt_DataAreaGroupLink,
        /// <summary>
        /// data area record (DataAreaGroupLocalDAO)
        /// </summary>
        DataAreaRecord = 66,
        DATALINK = pt_DataLink,
        DataLink = pt_DataLink,
        /// <summary>
        /// data link define (ParamTableProvider)
        /// </summary>
        DataLinkDefine = 67,
        /// <summary>
        /// data link manager (TableDefineLocalDAO)
        /// </summary>
        DataLinkManager = 68,
        /// <summary>
        /// data modeling sys (DataMergeNDetach)
        /// </summary>
        DataModeling_Sys = 69,
        /// <summary>
        /// datamultiversion (ParamTableProvider.3)
        /// </summary>
        DATAMULTIVERSION = 70,
        DATAREGION = pt_DataRegion,
        DataRegion = pt_DataRegion,
        /// <summary>
        /// data region define (ParamTableProvider)
        /// </summary>
        DataRegionDefine = 71,
        /// <summary>
        /// data region link (FormDAO)
        /// </summary>
        DataRegionLink = 72,
        /// <summary>
        /// dataupload attach (ParamTableProvider.3)
        /// </summary>
        DATAUPLOAD_ATTACH = 73,
        /// <summary>
        /// dataupload split (ParamTableProvider.3)
        /// </summary>
        DATAUPLOAD_SPLIT = 74,
        DataVersion = pt_DataVersion,
        DeletedDataLog = pt_DeletedDataLog,
        DW = pt_DW,
        /// <summary>
        /// emp attach (ParamTableProvider.3)
        /// </summary>
        EMP_ATTACH = 75,
        /// <summary>
        /// entity check up (ParamTableProvider)
        /// </summary>
        EntityCheckUp = 76,
        EntityCheckUpPublic = pt_EntityCheckUpPublic,
        EntityCheckUpScheme = pt_EntityCheckUpScheme,
        ENTITYVIEW = pt_EntityView,
        EntityView = pt_EntityView,
        /// <summary>
        /// entity view define (DefinitionSyncDAO)
        /// </summary>
        EntityViewDefine = 77,
        /// <summary>
        /// entity view defined (ParamTableProvider.36)
        /// </summary>
        EntityViewDefined = 78,
        /// <summary>
        /// event (ParamTableProvider)
        /// </summary>
        Event = 79,
        /// <summary>
        /// ext data (Helper)
        /// </summary>
        ExtData = 80,
        /// <summary>
        /// ext data unit (Helper)
        /// </summary>
        ExtDataUnit = 81,
        /// <summary>
        /// field (ParamTableProvider.3)
        /// </summary>
        FIELD = 82,
        Field = FIELD,
        FieldDefine = pt_FieldDefine,
        /// <summary>
        /// field defined (ParamTableProvider.36)
        /// </summary>
        FieldDefined = 83,
        /// <summary>
        /// field defined group (ParamTableProvider.36)
        /// </summary>
        FieldDefinedGroup = 84,
        FIELDGROUP = pt_FieldGroup,
        FieldGroup = pt_FieldGroup,
        /// <summary>
        /// fieldgroup field (FieldGroupLocalDAO)
        /// </summary>
        FIELDGROUP_FIELD = 85,
        FieldGroupLink = pt_FieldGroupLink,
        /// <summary>
        /// fixed data increment (ParamTableProvider)
        /// </summary>
        FixedDataIncrement = 86,
        /// <summary>
        /// float data increment (ParamTableProvider)
        /// </summary>
        FloatDataIncrement = 87,
        /// <summary>
        /// fml define (DefinitionSyncDAO)
        /// </summary>
        FmlDefine = 88,
        /// <summary>
        /// fml scheme (DefinitionSyncDAO)
        /// </summary>
        FmlScheme = 89,
        /// <summary>
        /// fml variable define (DefinitionSyncDAO)
        /// </summary>
        FmlVariableDefine = 90,
        /// <summary>
        /// form (ParamTableProvider.3)
        /// </summary>
        FORM = 91,
        Form = FORM,
        FormDefine = pt_FormDefine,
        /// <summary>
        /// form defined (ParamTableProvider.36)
        /// </summary>
        FormDefined = 92,
        /// <summary>
        /// form defined group (ParamTableProvider.36)
        /// </summary>
        FormDefinedGroup = 93,
        FORMGROUP = pt_FormGroup,
        FormGroup = pt_FormGroup,
        /// <summary>
        /// form group define (DefinitionSyncDAO)
        /// </summary>
        FormGroupDefine = 94,
        FormGroupLink = pt_FormGroupLink,
        /// <summary>
        /// form scheme (ParamTableProvider.36)
        /// </summary>
        FormScheme = 95,
        /// <summary>
        /// formula (ParamTableProvider.3)
        /// </summary>
        FORMULA = 96,
        Formula = FORMULA,
        /// <summary>
        /// formula var (FormulaVarDao)
        /// </summary>
        FORMULA_VAR = 97,
        /// <summary>
        /// formula formula (ParamTableProvider)
        /// </summary>
        FormulaFormula = 98,
        /// <summary>
        /// formulagroup (ParamTableProvider.3)
        /// </summary>
        FORMULAGROUP = 99,
        /// <summary>
        /// formula id seq (FormulaControllerImpl)
        /// </summary>
        FormulaIdSeq = 100,
        /// <summary>
        /// formulascheme (ParamTableProvider.3)
        /// </summary>
        FORMULASCHEME = 101,
        FormulaScheme = FORMULASCHEME,
        /// <summary>
        /// formula scheme id seq (FormulaControllerImpl)
        /// </summary>
        FormulaSchemeIdSeq = 102,
        FormulaScriptDefine = pt_FormulaScriptDefine,
        FORMULAVAR = FORMULA_VAR,
        FormulaVar = FORMULA_VAR,
        /// <summary>
        /// frm script define (DefinitionSyncDAO)
        /// </summary>
        FrmScriptDefine = 103,
        GATHER_TEMPLET = pt_GatherTemplet,
        /// <summary>
        /// gather rule (Helper)
        /// </summary>
        GatherRule = 104,
        GatherTemplet = pt_GatherTemplet,
        /// <summary>
        /// grid info (DefinitionSyncDAO)
        /// </summary>
        GridInfo = 105,
        /// <summary>
        /// group (FormGroupDAO)
        /// </summary>
        Group = 106,
        /// <summary>
        /// group form (TableDefineLocalDAO)
        /// </summary>
        GroupForm = 107,
        /// <summary>
        /// i splitsequence (ParamTableProvider.3)
        /// </summary>
        I_SPLITSEQUENCE = 108,
        /// <summary>
        /// log (SystemLogDAO)
        /// </summary>
        Log = 109,
        LOGIN_TEMPLATE = pt_LoginTemplate,
        LoginTemplate = pt_LoginTemplate,
        MailServers = pt_MailServers,
        /// <summary>
        /// modify cur block rec (Helper)
        /// </summary>
        ModifyCurBlockRec = 110,
        /// <summary>
        /// param print templet (PrintTempletRuntimeController)
        /// </summary>
        PARAM_PRINT_TEMPLET = 111,
        /// <summary>
        /// param print templet group (PrintTempletRuntimeController)
        /// </summary>
        PARAM_PRINT_TEMPLET_GROUP = 112,
        /// <summary>
        /// param table formula (FormulaDAO)
        /// </summary>
        PARAM_TABLE_FORMULA = 113,
        /// <summary>
        /// param table formula scheme (FormulaDAO)
        /// </summary>
        PARAM_TABLE_FORMULA_SCHEME = 114,
        /// <summary>
        /// param table formula script (FormulaDAO)
        /// </summary>
        PARAM_TABLE_FORMULA_SCRIPT = 115,
        /// <summary>
        /// paramtable type task (TaskDAO)
        /// </summary>
        PARAMTABLE_TYPE_TASK = 116,
        PlanTask = pt_PlanTask,
        /// <summary>
        /// plantaskdefine (ParamTableProvider.3)
        /// </summary>
        PLANTASKDEFINE = 117,
        /// <summary>
        /// printformat (ParamTableProvider.3)
        /// </summary>
        PRINTFORMAT = 118,
        /// <summary>
        /// printformatgroup (ParamTableProvider.3)
        /// </summary>
        PRINTFORMATGROUP = 119,
        /// <summary>
        /// print pgroup (DefinitionSyncDAO)
        /// </summary>
        PrintPGroup = 120,
        /// <summary>
        /// print ptemplet (DefinitionSyncDAO)
        /// </summary>
        PrintPTemplet = 121,
        PrintTemplet = pt_PrintTemplet,
        PrintTempletGroup = pt_PrintTempletGroup,
        /// <summary>
        /// query block (Helper)
        /// </summary>
        QueryBlock = 122,
        /// <summary>
        /// query caption (Helper)
        /// </summary>
        QueryCaption = 123,
        /// <summary>
        /// query data table (Helper)
        /// </summary>
        QueryDataTable = 124,
        /// <summary>
        /// query define table (Helper)
        /// </summary>
        QueryDefineTable = 125,
        /// <summary>
        /// query level (Helper)
        /// </summary>
        QueryLevel = 126,
        /// <summary>
        /// query modal define (Helper)
        /// </summary>
        QueryModalDefine = 127,
        /// <summary>
        /// query modal define group (Helper)
        /// </summary>
        QueryModalDefineGroup = 128,
        /// <summary>
        /// query modal service (Helper)
        /// </summary>
        QueryModalService = 129,
        /// <summary>
        /// report query data state (Helper)
        /// </summary>
        ReportQueryDataState = 130,
        /// <summary>
        /// report query service (Helper)
        /// </summary>
        ReportQueryService = 131,
        Retrievepws = pt_Retrievepws,
        /// <summary>
        /// rolplan task (TaskSettingControllerImpl)
        /// </summary>
        ROLPlanTask = 132,
        /// <summary>
        /// roltask group (TaskSettingControllerImpl)
        /// </summary>
        ROLTaskGroup = 133,
        /// <summary>
        /// save token (ParamTableProvider)
        /// </summary>
        SaveToken = 134,
        /// <summary>
        /// seq entity view (EntityViewRuntimeController)
        /// </summary>
        SEQ_ENTITY_VIEW = 135,
        SinglePointLogin = pt_SinglePointLogin,
        /// <summary>
        /// smart login template (LoginTemplateDao)
        /// </summary>
        SmartLoginTemplate = 136,
        SPLITSCHEME = pt_SplitScheme,
        SplitScheme = pt_SplitScheme,
        SubjectInfo = pt_SubjectInfo,
        /// <summary>
        /// sys businessconfig (ParamTableProvider.3)
        /// </summary>
        SYS_BUSINESSCONFIG = 137,
        /// <summary>
        /// sys event (RoLogManager)
        /// </summary>
        SYS_EVENT = 138,
        /// <summary>
        /// sys retrievepws (ParamTableProvider.3)
        /// </summary>
        SYS_RETRIEVEPWS = 139,
        /// <summary>
        /// sys tasklink (ParamTableProvider.3)
        /// </summary>
        SYS_TASKLINK = 140,
        /// <summary>
        /// t01 param splitscheme (SplitSchemeDao)
        /// </summary>
        T01_PARAM_SPLITSCHEME = 141,
        /// <summary>
        /// t org formula (FormulaControllerDesignImpl)
        /// </summary>
        T_ORG_FORMULA = 142,
        /// <summary>
        /// t org formulascheme (FormulaControllerDesignImpl)
        /// </summary>
        T_ORG_FORMULASCHEME = 143,
        /// <summary>
        /// tab grid col (DefinitionSyncDAO)
        /// </summary>
        TabGridCol = 144,
        /// <summary>
        /// tab grid expand (DefinitionSyncDAO)
        /// </summary>
        TabGridExpand = 145,
        /// <summary>
        /// tab grid handle (DefinitionSyncDAO)
        /// </summary>
        TabGridHandle = 146,
        /// <summary>
        /// table (ParamTableProvider.3)
        /// </summary>
        TABLE = 147,
        /// <summary>
        /// table auth (ParamTableProvider.3)
        /// </summary>
        TABLE_AUTH = 148,
        /// <summary>
        /// table task relation (FormulaMapContext)
        /// </summary>
        Table_TaskRelation = 149,
        TableAuth = TABLE_AUTH,
        TableAuthDefine = pt_TableAuthDefine,
        TableDefine = pt_TableDefine,
        /// <summary>
        /// table defined (ParamTableProvider.36)
        /// </summary>
        TableDefined = 150,
        /// <summary>
        /// table defined auth (ParamTableProvider.36)
        /// </summary>
        TableDefinedAuth = 151,
        /// <summary>
        /// tablegroup (ParamTableProvider.3)
        /// </summary>
        TABLEGROUP = 152,
        /// <summary>
        /// table relation (DefinitionSyncDAO)
        /// </summary>
        TableRelation = 153,
        /// <summary>
        /// task (DesignTimeViewController)
        /// </summary>
        TASK = 154,
        Task = TASK,
        /// <summary>
        /// task version (DataMultiVerDAO)
        /// </summary>
        TASK_VERSION = 155,
        TASKDEFINE = pt_TaskDefine,
        TaskDefine = pt_TaskDefine,
        /// <summary>
        /// task defined (ParamTableProvider.36)
        /// </summary>
        TaskDefined = 156,
        /// <summary>
        /// task depend (TaskDependDAO)
        /// </summary>
        TaskDepend = 157,
        /// <summary>
        /// task expand define table (TaskExpandDefineDAO)
        /// </summary>
        TaskExpandDefineTable = 158,
        /// <summary>
        /// task extend define (ParamTableProvider)
        /// </summary>
        TaskExtendDefine = 159,
        /// <summary>
        /// task form group (FieldLinkDAO)
        /// </summary>
        TaskFormGroup = 160,
        /// <summary>
        /// task form link (FieldLinkDAO)
        /// </summary>
        TaskFormLink = 161,
        TaskGroup = pt_TaskGroup,
        /// <summary>
        /// taskgroupdefine (ParamTableProvider.3)
        /// </summary>
        TASKGROUPDEFINE = 162,
        TaskLink = pt_TaskLink,
        /// <summary>
        /// task period dur (DefinitionSyncDAO)
        /// </summary>
        TaskPeriodDur = 163,
        TaskPeriodDuration = pt_TaskPeriodDuration,
        /// <summary>
        /// task period dur def (TaskPeriodDurDAO)
        /// </summary>
        TaskPeriodDurDef = 164,
        /// <summary>
        /// task plan (ParamTableProvider)
        /// </summary>
        TaskPlan = 165,
        /// <summary>
        /// task relation (TaskLinkDao)
        /// </summary>
        TaskRelation = 166,
        TaskState = pt_TaskState,
        /// <summary>
        /// taskstatedefine (ParamTableProvider.3)
        /// </summary>
        TASKSTATEDEFINE = 167,
        TaskType = pt_TaskType,
        /// <summary>
        /// tasktypedefine (ParamTableProvider.3)
        /// </summary>
        TASKTYPEDEFINE = 168,
        /// <summary>
        /// tb plan task (TaskTypeDAO)
        /// </summary>
        TB_PlanTask = 169,
        /// <summary>
        /// tb task type define (TaskTypeDAO)
        /// </summary>
        TB_TaskTypeDefine = 170,
        /// <summary>
        /// version id (DataMultiVerManager)
        /// </summary>
        VersionId = 171,
        WEBSERVICE_LOG = pt_WebserviceLog,
    }

    /// <summary>
    /// Selects the parameter set. Runtime and design time are the main ones, and the two temporary
    /// slots are separate sets of their own.
    /// </summary>
    public enum ParamType {
        pt_Runtime,
        pt_DesignTime,
        pt_TempTime1,
        pt_TempTime2,
        _designTime = pt_DesignTime,
        /// <summary>
        /// business (ParamTableProvider.3)
        /// </summary>
        Business = 4,
        /// <summary>
        /// context (HistoryDWMappingController)
        /// </summary>
        Context = 5,
        /// <summary>
        /// current (TableImportExport)
        /// </summary>
        Current = 6,
        /// <summary>
        /// data area (DataMergeNDetach)
        /// </summary>
        DataArea = 7,
        /// <summary>
        /// database (RunTimeViewController)
        /// </summary>
        Database = 8,
        /// <summary>
        /// default (FieldLinkController)
        /// </summary>
        Default = 9,
        DES = pt_DesignTime,
        Desgin = pt_DesignTime,
        DESIGN = pt_DesignTime,
        Design = pt_DesignTime,
        design = pt_DesignTime,
        DESIGN_TIME = pt_DesignTime,
        DesignTime = pt_DesignTime,
        /// <summary>
        /// design time storage (TaskDependDesignTimeManager)
        /// </summary>
        DesignTimeStorage = 10,
        /// <summary>
        /// either temp or official (ParamTableProvider.3)
        /// </summary>
        EitherTempOrOfficial = 11,
        FORMAL = pt_Runtime,
        /// <summary>
        /// ini (LoginTemplateRunTimeController)
        /// </summary>
        Ini = 12,
        /// <summary>
        /// local (RunTimeViewController)
        /// </summary>
        Local = 13,
        /// <summary>
        /// new design (DefinitionSyncDAO)
        /// </summary>
        NewDesign = 14,
        /// <summary>
        /// new run time (DefinitionSyncDAO)
        /// </summary>
        NewRunTime = 15,
        /// <summary>
        /// optional (TableImportExport)
        /// </summary>
        Optional = 16,
        /// <summary>
        /// param (ParamTableProvider.2)
        /// </summary>
        PARAM = 17,
        ptDesign = pt_DesignTime,
        ptRuntime = pt_Runtime,
        publish = pt_Runtime,
        RUN_TIME = pt_Runtime,
        RUNTIME = pt_Runtime,
        RunTime = pt_Runtime,
        Runtime = pt_Runtime,
        /// <summary>
        /// runtime storage (SystemLogRuntimeManager)
        /// </summary>
        RuntimeStorage = 18,
        /// <summary>
        /// server (DataAraeDesignTimeManager)
        /// </summary>
        Server = 19,
        /// <summary>
        /// static (TaskExpandDefineDAO)
        /// </summary>
        Static = 20,
        /// <summary>
        /// string (SimpleDataNode)
        /// </summary>
        STRING = 21,
        /// <summary>
        /// system (ParamTableProvider.3)
        /// </summary>
        System = 22,
        TempTime1 = pt_TempTime1,
        TempTime2 = pt_TempTime2,
    }

    /// <summary>
    /// Bit flags, 1, 2, 4 and 8, so they can be combined. For example, publishing plus modifying
    /// gives 2 | 8 = 10.
    /// </summary>
    public enum ParameterOperateType {
        ParameterNoOperate = 1,
        ParameterPublishing = 1 << 1,
        ParameterImporting = 1 << 2,
        ParameterModifing = 1 << 3
    }
}
