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
        /// Access define: the value DefinitionSyncDAO.SyncAssignedParameterRecord and DefinitionSyncDAO.SyncAssignedParameterGroupLinkRecord use.
        /// </summary>
        AccessDefine = 51,
        /// <summary>
        /// Applyform: the value ParamTableProvider.DelParamTable uses.
        /// </summary>
        APPLYFORM = 52,
        ApplyState = pt_ApplyState,
        /// <summary>
        /// Auth dataupload: the value ParamTableProvider.DelParamTable uses.
        /// </summary>
        AUTH_DATAUPLOAD = 53,
        /// <summary>
        /// Auth privilege group: the value ParamTableProvider.DelParamTable uses.
        /// </summary>
        AUTH_PRIVILEGE_GROUP = 54,
        BusinessConfig = pt_BusinessConfig,
        ButtonConfig = pt_ButtonConfig,
        /// <summary>
        /// Calculate rule args: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        CalculateRuleArgs = 55,
        /// <summary>
        /// Calculate rule command: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        CalculateRuleCommand = 56,
        /// <summary>
        /// Calculate rule group: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        CalculateRuleGroup = 57,
        /// <summary>
        /// Calculate rule item: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        CalculateRuleItem = 58,
        /// <summary>
        /// Caliber define: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        CaliberDefine = 59,
        /// <summary>
        /// Caliber group: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        CaliberGroup = 60,
        /// <summary>
        /// Caliber item: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        CaliberITEM = 61,
        CHECK_LOG = pt_CheckLog,
        /// <summary>
        /// Check form defined: the value ParamTableProvider.CreateSeqFormulaDefine uses.
        /// </summary>
        CheckFormDefined = FORMULA,
        /// <summary>
        /// Dataarea: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        DATAAREA = 63,
        DataArea = DATAAREA,
        /// <summary>
        /// Data area defined: the value ParamTableProvider.CreateSeqDataAreaDefine uses.
        /// </summary>
        DataAreaDefined = DATAAREA,
        /// <summary>
        /// Data area group: the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        DataAreaGroup = 65,
        DataAreaGroupLink = pt_DataAreaGroupLink,
        /// <summary>
        /// Data area record: the value DataAreaGroupLocalDAO.GetAllDataAreaGroupByFieldId uses.
        /// </summary>
        DataAreaRecord = 66,
        DATALINK = pt_DataLink,
        DataLink = pt_DataLink,
        /// <summary>
        /// Data link define: the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        DataLinkDefine = pt_DataLink,
        /// <summary>
        /// Data link manager: the value TableDefineLocalDAO.GetTableDefinesByForm uses.
        /// </summary>
        DataLinkManager = 68,
        /// <summary>
        /// Data modeling sys: the value DataMergeNDetach.GetTableName uses.
        /// </summary>
        DataModeling_Sys = 69,
        /// <summary>
        /// Datamultiversion: the value ParamTableProvider.GetSeqName uses.
        /// </summary>
        DATAMULTIVERSION = 70,
        DATAREGION = pt_DataRegion,
        DataRegion = pt_DataRegion,
        /// <summary>
        /// Data region define: the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        DataRegionDefine = pt_DataRegion,
        /// <summary>
        /// Data region link: the value FormDAO.GetFormByField uses.
        /// </summary>
        DataRegionLink = pt_DataLink,
        /// <summary>
        /// Dataupload attach: the value ParamTableProvider.DelParamTable uses.
        /// </summary>
        DATAUPLOAD_ATTACH = 73,
        /// <summary>
        /// Dataupload split: the value ParamTableProvider.DelParamTable uses.
        /// </summary>
        DATAUPLOAD_SPLIT = 74,
        DataVersion = pt_DataVersion,
        DeletedDataLog = pt_DeletedDataLog,
        DW = pt_DW,
        /// <summary>
        /// Emp attach: the value ParamTableProvider.DelParamTable uses.
        /// </summary>
        EMP_ATTACH = 75,
        /// <summary>
        /// Entity check up: the value ParamTableProvider.GetTableName and EntityCheckUpRecordDao.GetTableName use.
        /// </summary>
        EntityCheckUp = 76,
        EntityCheckUpPublic = pt_EntityCheckUpPublic,
        EntityCheckUpScheme = pt_EntityCheckUpScheme,
        ENTITYVIEW = pt_EntityView,
        EntityView = pt_EntityView,
        /// <summary>
        /// Entity view define: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        EntityViewDefine = 77,
        /// <summary>
        /// Entity view defined: the value ParamTableProvider.CreateSeqEntityViewDefine uses.
        /// </summary>
        EntityViewDefined = ENTITYVIEW,
        /// <summary>
        /// Event: the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        Event = 79,
        /// <summary>
        /// Ext data: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        ExtData = 80,
        /// <summary>
        /// Ext data unit: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        ExtDataUnit = 81,
        /// <summary>
        /// Field definitions (SEQ_FIELDDEFINE in GetSeqName; GetTableName names them FieldDefine).
        /// </summary>
        FIELD = pt_FieldDefine,
        Field = FIELD,
        FieldDefine = pt_FieldDefine,
        /// <summary>
        /// Field defined: the value ParamTableProvider.CreateSeqFieldDefine uses.
        /// </summary>
        FieldDefined = FIELD,
        /// <summary>
        /// Field defined group: the value ParamTableProvider.CreateSeqFieldGroup uses.
        /// </summary>
        FieldDefinedGroup = FIELDGROUP,
        FIELDGROUP = pt_FieldGroup,
        FieldGroup = pt_FieldGroup,
        /// <summary>
        /// Fieldgroup field: the value FieldGroupLocalDAO.GetAllFieldGroupByFieldId uses.
        /// </summary>
        FIELDGROUP_FIELD = 85,
        FieldGroupLink = pt_FieldGroupLink,
        /// <summary>
        /// Fixed data increment: the value ParamTableProvider.GetTableName uses.
        /// </summary>
        FixedDataIncrement = 86,
        /// <summary>
        /// Float data increment: the value ParamTableProvider.GetTableName uses.
        /// </summary>
        FloatDataIncrement = 87,
        /// <summary>
        /// Fml define: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        FmlDefine = 88,
        /// <summary>
        /// Fml scheme: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        FmlScheme = 89,
        /// <summary>
        /// Fml variable define: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        FmlVariableDefine = 90,
        /// <summary>
        /// Form: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        FORM = pt_FormDefine,
        Form = FORM,
        FormDefine = pt_FormDefine,
        /// <summary>
        /// Form defined: the value ParamTableProvider.CreateSeqFormDefine uses.
        /// </summary>
        FormDefined = FORM,
        /// <summary>
        /// Form defined group: the value ParamTableProvider.CreateSeqFormGroup uses.
        /// </summary>
        FormDefinedGroup = FORMGROUP,
        FORMGROUP = pt_FormGroup,
        FormGroup = pt_FormGroup,
        /// <summary>
        /// Form group define: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        FormGroupDefine = 94,
        FormGroupLink = pt_FormGroupLink,
        /// <summary>
        /// Form scheme: the value ParamTableProvider.CreateSeqFormulaScheme uses.
        /// </summary>
        FormScheme = FORMULASCHEME,
        /// <summary>
        /// Formula: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        FORMULA = pt_FormularDefine,
        Formula = pt_FormularVar,
        /// <summary>
        /// Formula var: the value FormulaVarDao.CreateFormulaVarDefine uses.
        /// </summary>
        FORMULA_VAR = pt_FormularVar,
        /// <summary>
        /// Formula formula: the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        FormulaFormula = pt_FormularDefine,
        /// <summary>
        /// Formulagroup: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        FORMULAGROUP = 99,
        /// <summary>
        /// Formula id seq: the value FormulaControllerImpl.CreateFormulaDefine uses.
        /// </summary>
        FormulaIdSeq = pt_FormularDefine,
        /// <summary>
        /// Formulascheme: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        FORMULASCHEME = pt_FormularScheme,
        FormulaScheme = FORMULASCHEME,
        /// <summary>
        /// Formula scheme id seq: the value FormulaControllerImpl.CreateFormulaSchemeDefine uses.
        /// </summary>
        FormulaSchemeIdSeq = pt_FormularScheme,
        FormulaScriptDefine = pt_FormulaScriptDefine,
        FORMULAVAR = FORMULA_VAR,
        FormulaVar = FORMULA_VAR,
        /// <summary>
        /// Frm script define: the value DefinitionSyncDAO.SynchronizeParamTableData and DefinitionSyncDAO.GetKey use.
        /// </summary>
        FrmScriptDefine = 103,
        GATHER_TEMPLET = pt_GatherTemplet,
        /// <summary>
        /// Gather rule: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        GatherRule = 104,
        GatherTemplet = pt_GatherTemplet,
        /// <summary>
        /// Grid info: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        GridInfo = 105,
        /// <summary>
        /// Group: the value FormGroupDAO.GetTableName and FormGroupDAO.InsertFormGroup use.
        /// </summary>
        Group = pt_FormGroup,
        /// <summary>
        /// Group form: the value TableDefineLocalDAO.GetAllTableDefine uses.
        /// </summary>
        GroupForm = 107,
        /// <summary>
        /// I splitsequence: the value ParamTableProvider.DelParamTable and ParamTableProvider.GetSeqName use.
        /// </summary>
        I_SPLITSEQUENCE = 108,
        /// <summary>
        /// Log: the value SystemLogDAO.AddParameter and SystemLogDAO.InsertLogToDb use.
        /// </summary>
        Log = 109,
        LOGIN_TEMPLATE = pt_LoginTemplate,
        LoginTemplate = pt_LoginTemplate,
        MailServers = pt_MailServers,
        /// <summary>
        /// Modify cur block rec: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        ModifyCurBlockRec = 110,
        /// <summary>
        /// Param print templet: the value PrintTempletRuntimeController.CreatePrintTemplet uses.
        /// </summary>
        PARAM_PRINT_TEMPLET = pt_PrintTemplet,
        /// <summary>
        /// Param print templet group: the value PrintTempletRuntimeController.CreatePrintTempletGroup uses.
        /// </summary>
        PARAM_PRINT_TEMPLET_GROUP = pt_PrintTempletGroup,
        /// <summary>
        /// Param table formula: the value FormulaDAO.AddFormula and FormulaDAO.FormulaTableName use.
        /// </summary>
        PARAM_TABLE_FORMULA = pt_FormularDefine,
        /// <summary>
        /// Param table formula scheme: the value FormulaDAO.AddFormulaScheme and FormulaDAO.FormulaSchemeTableName use.
        /// </summary>
        PARAM_TABLE_FORMULA_SCHEME = pt_FormularScheme,
        /// <summary>
        /// Param table formula script: the value FormulaDAO.CreateFormulaScriptDefine and FormulaDAO.FormulaScriptDefineTableName use.
        /// </summary>
        PARAM_TABLE_FORMULA_SCRIPT = pt_FormulaScriptDefine,
        /// <summary>
        /// Paramtable type task: the value TaskDAO.AddTask and TaskDAO.TaskTableName use.
        /// </summary>
        PARAMTABLE_TYPE_TASK = pt_TaskDefine,
        PlanTask = PLANTASKDEFINE,
        /// <summary>
        /// Plantaskdefine: the plan task table, the value ParamTableProvider.DelParamTable and ParamTableProvider.GetSeqName use.
        /// </summary>
        PLANTASKDEFINE = pt_PlanTask,
        /// <summary>
        /// Printformat: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        PRINTFORMAT = pt_PrintTemplet,
        /// <summary>
        /// Printformatgroup: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        PRINTFORMATGROUP = pt_PrintTempletGroup,
        /// <summary>
        /// Print pgroup: the value DefinitionSyncDAO.SynchronizeParamTableData and DefinitionSyncDAO.GetWrightKeyValues use.
        /// </summary>
        PrintPGroup = 120,
        /// <summary>
        /// Print ptemplet: the value DefinitionSyncDAO.SynchronizeParamTableData and DefinitionSyncDAO.GetWrightKeyValues use.
        /// </summary>
        PrintPTemplet = 121,
        PrintTemplet = PRINTFORMAT,
        PrintTempletGroup = PRINTFORMATGROUP,
        /// <summary>
        /// Query block: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryBlock = 122,
        /// <summary>
        /// Query caption: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryCaption = 123,
        /// <summary>
        /// Query data table: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryDataTable = 124,
        /// <summary>
        /// Query define table: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryDefineTable = 125,
        /// <summary>
        /// Query level: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryLevel = 126,
        /// <summary>
        /// Query modal define: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryModalDefine = 127,
        /// <summary>
        /// Query modal define group: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryModalDefineGroup = 128,
        /// <summary>
        /// Query modal service: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        QueryModalService = 129,
        /// <summary>
        /// Report query data state: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        ReportQueryDataState = 130,
        /// <summary>
        /// Report query service: the value Helper.GetTableName_AllParas uses.
        /// </summary>
        ReportQueryService = 131,
        Retrievepws = pt_Retrievepws,
        /// <summary>
        /// Rolplan task: the value TaskSettingControllerImpl.CreatePlanTaskDefine uses.
        /// </summary>
        ROLPlanTask = 132,
        /// <summary>
        /// Roltask group: the value TaskSettingControllerImpl.CreateTaskGroupDefine uses.
        /// </summary>
        ROLTaskGroup = 133,
        /// <summary>
        /// Save token: the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        SaveToken = 134,
        /// <summary>
        /// Seq entity view: the value EntityViewRuntimeController.CreateEntityView uses.
        /// </summary>
        SEQ_ENTITY_VIEW = pt_EntityView,
        SinglePointLogin = pt_SinglePointLogin,
        /// <summary>
        /// Smart login template: the value LoginTemplateDao.GetTableName and LoginTemplateDao.Insert use.
        /// </summary>
        SmartLoginTemplate = 136,
        SPLITSCHEME = pt_SplitScheme,
        SplitScheme = pt_SplitScheme,
        SubjectInfo = pt_SubjectInfo,
        SYS_BUSINESSCONFIG = pt_BusinessConfig,
        /// <summary>
        /// Sys event: the value RoLogManager.GetTableName and RoLogManager.Log use.
        /// </summary>
        SYS_EVENT = 137,
        SYS_RETRIEVEPWS = pt_Retrievepws,
        SYS_TASKLINK = pt_TaskLink,
        /// <summary>
        /// T01 param splitscheme: SplitSchemeDao's name for the split scheme table (SplitScheme).
        /// </summary>
        T01_PARAM_SPLITSCHEME = pt_SplitScheme,
        /// <summary>
        /// T org formula: the value FormulaControllerDesignImpl.CreateFormulaDefine uses.
        /// </summary>
        T_ORG_FORMULA = pt_FormularDefine,
        /// <summary>
        /// T org formulascheme: the value FormulaControllerDesignImpl.CreateFormulaSchemeDefine uses.
        /// </summary>
        T_ORG_FORMULASCHEME = pt_FormularScheme,
        /// <summary>
        /// Tab grid col: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        TabGridCol = 141,
        /// <summary>
        /// Tab grid expand: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        TabGridExpand = 142,
        /// <summary>
        /// Tab grid handle: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        TabGridHandle = 143,
        /// <summary>
        /// Table definitions (SEQ_TABLEDEFINE in GetSeqName; GetTableName names them TableDefine).
        /// </summary>
        TABLE = pt_TableDefine,
        /// <summary>
        /// Table auth: the value ParamTableProvider.GetAllSequenceName and ParamTableProvider.GetAllSynSequenceName use.
        /// </summary>
        TABLE_AUTH = 145,
        /// <summary>
        /// Table task relation: the value FormulaMapContext.GetAllTaskLinks uses.
        /// </summary>
        Table_TaskRelation = pt_TaskLink,
        TableAuth = TABLE_AUTH,
        TableAuthDefine = pt_TableAuthDefine,
        TableDefine = pt_TableDefine,
        /// <summary>
        /// Table defined: the value ParamTableProvider.CreateSeqTableDefine uses.
        /// </summary>
        TableDefined = TABLE,
        /// <summary>
        /// Table defined auth: the value ParamTableProvider.CreateSeqTableAuthDefine uses.
        /// </summary>
        TableDefinedAuth = TABLE_AUTH,
        /// <summary>
        /// Tablegroup: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.DelParamTable use.
        /// </summary>
        TABLEGROUP = 149,
        /// <summary>
        /// Table relation: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        TableRelation = 150,
        /// <summary>
        /// Task: the value DesignTimeViewController.CreateTaskDefine uses.
        /// </summary>
        TASK = pt_TaskDefine,
        Task = TASK,
        /// <summary>
        /// Task version: the value with.GetNewestDataRecord uses.
        /// </summary>
        TASK_VERSION = 152,
        TASKDEFINE = pt_TaskDefine,
        TaskDefine = pt_TaskDefine,
        /// <summary>
        /// Task defined: the value ParamTableProvider.CreateSeqTaskDefine uses.
        /// </summary>
        TaskDefined = TASKDEFINE,
        /// <summary>
        /// Task depend: the value TaskDependDAO.GetTableName and ParamTableProvider.GetTableName use.
        /// </summary>
        TaskDepend = 154,
        /// <summary>
        /// Task expand define table: the value reads uses.
        /// </summary>
        TaskExpandDefineTable = pt_TaskExpandDefine,
        /// <summary>
        /// Task extend define: the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        TaskExtendDefine = pt_TaskExpandDefine,
        /// <summary>
        /// Task form group: the value FieldLinkDAO.QueryFieldsInForm and FieldLinkDAO.QueryFieldsInTask use.
        /// </summary>
        TaskFormGroup = 157,
        /// <summary>
        /// Task form link: the value FieldLinkDAO.QueryFieldsInForm and FieldLinkDAO.QueryFieldsInTask use.
        /// </summary>
        TaskFormLink = 158,
        TaskGroup = TASKGROUPDEFINE,
        /// <summary>
        /// Taskgroupdefine: the value ParamTableProvider.DelParamTable and ParamTableProvider.GetSeqName use.
        /// </summary>
        TASKGROUPDEFINE = 159,
        TaskLink = pt_TaskLink,
        /// <summary>
        /// Task period dur: the value DefinitionSyncDAO.GetKey and DefinitionSyncDAO.GetTableColumns use.
        /// </summary>
        TaskPeriodDur = 160,
        TaskPeriodDuration = pt_TaskPeriodDuration,
        /// <summary>
        /// Task period dur def: the value TaskPeriodDurDAO.TaskPeriodDurationTableName uses.
        /// </summary>
        TaskPeriodDurDef = pt_TaskPeriodDuration,
        /// <summary>
        /// Task plan: the plan task table (as PlanTask for 087 PlanTaskDAO), the value ParamTableProvider.GetTableName and ParamTableProvider.CreateAllParamTable use.
        /// </summary>
        TaskPlan = pt_PlanTask,
        /// <summary>
        /// Task relation: the value TaskLinkDao.GetTableName and TaskLinkDao.InsertLink use.
        /// </summary>
        TaskRelation = pt_TaskLink,
        TaskState = TASKSTATEDEFINE,
        /// <summary>
        /// Taskstatedefine: the value ParamTableProvider.DelParamTable and ParamTableProvider.GetSeqName use.
        /// </summary>
        TASKSTATEDEFINE = 164,
        TaskType = TASKTYPEDEFINE,
        /// <summary>
        /// Tasktypedefine: the value ParamTableProvider.DelParamTable and ParamTableProvider.GetSeqName use.
        /// </summary>
        TASKTYPEDEFINE = 165,
        TB_PlanTask = pt_PlanTask,
        /// <summary>
        /// Tb task type define: the value TaskTypeDAO.TaskTypeTableName and TaskTypeDAO.AddTaskType use.
        /// </summary>
        TB_TaskTypeDefine = 166,
        /// <summary>
        /// Version id: the value adds.CreateDataVersionDefine uses.
        /// </summary>
        VersionId = 167,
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
        /// Business: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.ResetAllParamTable use.
        /// </summary>
        Business = 4,
        /// <summary>
        /// Context: the value HistoryDWMappingController uses.
        /// </summary>
        Context = 5,
        /// <summary>
        /// Current: the value TableImportExport uses.
        /// </summary>
        Current = 6,
        /// <summary>
        /// Data area: the value DataMergeNDetach.GetTableName uses.
        /// </summary>
        DataArea = 7,
        /// <summary>
        /// Database: the value RunTimeViewController.AddTaskPeriodDurDefine and RunTimeViewController.DelTaskPeriodDurDefine use.
        /// </summary>
        Database = 8,
        /// <summary>
        /// Default: the value FieldLinkController and FieldLinkController.BuildFieldLinksByTaskAndFieldsAutoMap use.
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
        /// Design time storage: the value TaskDependDesignTimeManager and SystemLogDesignTimeManager use.
        /// </summary>
        DesignTimeStorage = 10,
        /// <summary>
        /// Either temp or official: the value ParamTableProvider.ResetAllParamTable uses.
        /// </summary>
        EitherTempOrOfficial = 11,
        FORMAL = pt_Runtime,
        /// <summary>
        /// Ini: the value LoginTemplateRunTimeController uses.
        /// </summary>
        Ini = 12,
        /// <summary>
        /// Local: the value RunTimeViewController.AddTaskPeriodDurDefine and RunTimeViewController.DelTaskPeriodDurDefine use.
        /// </summary>
        Local = 13,
        /// <summary>
        /// New design: the value DefinitionSyncDAO.GetTableDefine and DefinitionSyncDAO.GetFieldDefineInTable use.
        /// </summary>
        NewDesign = 14,
        /// <summary>
        /// New run time: the value DefinitionSyncDAO.GetTableDefine and DefinitionSyncDAO.GetFieldDefineInTable use.
        /// </summary>
        NewRunTime = 15,
        /// <summary>
        /// Optional: the value TableImportExport uses.
        /// </summary>
        Optional = 16,
        /// <summary>
        /// Param: the value ParamTableProvider.CreateTableDW uses.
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
        /// Runtime storage: the value SystemLogRuntimeManager and TaskDependRuntimeManager use.
        /// </summary>
        RuntimeStorage = 18,
        /// <summary>
        /// Server: the value DataAraeDesignTimeManager uses.
        /// </summary>
        Server = 19,
        /// <summary>
        /// Static: the value reads uses.
        /// </summary>
        Static = 20,
        /// <summary>
        /// String: the value SimpleDataNode uses.
        /// </summary>
        STRING = 21,
        /// <summary>
        /// System: the value ParamTableProvider.DelTempParamTable and ParamTableProvider.ResetAllParamTable use.
        /// </summary>
        System = 22,
        TempTime1 = pt_TempTime1,
        TempTime2 = pt_TempTime2,
        缺省 = pt_Runtime,
        CommonParamType = pt_Runtime,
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
