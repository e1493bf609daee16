namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 表类型
	/// </summary>
	public enum TableKind : byte {
		/// <summary>
		/// 未定义
		/// </summary>
		tk_Undefined = 0,

		/// <summary>
		/// 系统表
		/// </summary>
		tk_System = 1,

		/// <summary>
		/// 实体表
		/// </summary>
		tk_Entity = 2,

		/// <summary>
		/// 字典表
		/// </summary>
		tk_Dictionary = 3,

		/// <summary>
		/// 业务表
		/// </summary>
		tk_BizData = 4,

		/// <summary>
		/// 用户配置表
		/// </summary>
		tk_UserProfile = 5,
		/// <summary>
		/// atomic data (ROLDataUtils)
		/// </summary>
		AtomicData = 6,
		/// <summary>
		/// base (QuerySqlBuilder)
		/// </summary>
		Base = 7,
		/// <summary>
		/// base data dw (ApplyManager)
		/// </summary>
		BASE_DATA_DW = 8,
		/// <summary>
		/// bd hori tree (EntityManager)
		/// </summary>
		BD_HORI_TREE = 9,
		/// <summary>
		/// biz data table (DefinitionSyncDAO)
		/// </summary>
		BizDataTable = 10,
		/// <summary>
		/// biz entity list (EntityUtil)
		/// </summary>
		BizEntityList = 11,
		/// <summary>
		/// biz entity tree (EntityUtil)
		/// </summary>
		BizEntityTree = 12,
		/// <summary>
		/// business (QuerySqlBuilder)
		/// </summary>
		Business = 13,
		/// <summary>
		/// collection (ROLDatabase)
		/// </summary>
		Collection = 14,
		/// <summary>
		/// common data (ROLDataUtils)
		/// </summary>
		CommonData = 15,
		/// <summary>
		/// common details (TableNameCache)
		/// </summary>
		CommonDetails = 16,
		/// <summary>
		/// configure (QuerySqlBuilder)
		/// </summary>
		Configure = 17,
		/// <summary>
		/// css (HistoryQueryBuilder)
		/// </summary>
		Css = 18,
		/// <summary>
		/// data (QuerySqlBuilder)
		/// </summary>
		Data = 19,
		/// <summary>
		/// datatable (DWManageModel)
		/// </summary>
		DATATABLE = 20,
		DataTable = DATATABLE,
		/// <summary>
		/// define (EntityGroupQuery)
		/// </summary>
		Define = 21,
		/// <summary>
		/// detail table (EntityTreeItemBuilder)
		/// </summary>
		DetailTable = 22,
		DICTIONARY = tk_Dictionary,
		Dictionary = tk_Dictionary,
		/// <summary>
		/// dim table (DataDefinitionsCache.2)
		/// </summary>
		DIM_TABLE = 23,
		/// <summary>
		/// dimension (ExistDataBuilder)
		/// </summary>
		Dimension = 24,
		/// <summary>
		/// enterprise dim field (ExistDataBuilder)
		/// </summary>
		EnterpriseDimField = 25,
		/// <summary>
		/// enterprise dim value (ExistDataBuilder)
		/// </summary>
		EnterpriseDimValue = 26,
		/// <summary>
		/// enterprise table (ExistDataBuilder)
		/// </summary>
		EnterpriseTable = 27,
		ENTITY = tk_Entity,
		Entity = tk_Entity,
		/// <summary>
		/// entity hierarchical (UserTreeModel.New)
		/// </summary>
		Entity_Hierarchical = 28,
		/// <summary>
		/// entity info (DataPickup)
		/// </summary>
		EntityInfo = 29,
		/// <summary>
		/// entity table (EntityTreeModel)
		/// </summary>
		EntityTable = 30,
		/// <summary>
		/// enum (TaskDesignCtrl)
		/// </summary>
		ENUM = 31,
		Enum = ENUM,
		/// <summary>
		/// enumeration (NbCompatibleParserBase)
		/// </summary>
		Enumeration = 32,
		/// <summary>
		/// enum table (Common)
		/// </summary>
		EnumTable = 33,
		/// <summary>
		/// fixed dictionary (SingleTableJudger)
		/// </summary>
		FIXED_DICTIONARY = 34,
		/// <summary>
		/// form table (FormBizDesignControllerImpl)
		/// </summary>
		FormTable = 35,
		/// <summary>
		/// hiberarchy (DesignEntityQuery)
		/// </summary>
		Hiberarchy = 36,
		/// <summary>
		/// issue (TableChangesCommitter)
		/// </summary>
		Issue = 37,
		/// <summary>
		/// kind normal dic (ParamTableProvider.2)
		/// </summary>
		KIND_NORMAL_DIC = 38,
		/// <summary>
		/// kind pak ordinary (ParamTableProvider.2)
		/// </summary>
		KIND_PAK_ORDINARY = 39,
		/// <summary>
		/// master (DataUpdatorImpl)
		/// </summary>
		Master = 40,
		/// <summary>
		/// master details (DataUpdatorImpl)
		/// </summary>
		MasterDetails = 41,
		/// <summary>
		/// master entity (FieldGroupDSModel)
		/// </summary>
		MasterEntity = 42,
		/// <summary>
		/// org dictionary (SingleTableJudger)
		/// </summary>
		ORG_DICTIONARY = 43,
		/// <summary>
		/// period indicator (Utility)
		/// </summary>
		PeriodIndicator = 44,
		/// <summary>
		/// property table (EntityManageToolBar)
		/// </summary>
		PropertyTable = 45,
		/// <summary>
		/// protocol (BatchDeleteData)
		/// </summary>
		Protocol = 46,
		/// <summary>
		/// ralation (DataParamRuntimeControl)
		/// </summary>
		Ralation = 47,
		/// <summary>
		/// refertable (DWManageModel)
		/// </summary>
		REFERTABLE = 48,
		/// <summary>
		/// setting (TableChangesCommitter)
		/// </summary>
		Setting = 49,
		/// <summary>
		/// setting prototype (TableChangesCommitter)
		/// </summary>
		SettingPrototype = 50,
		/// <summary>
		/// single (EntityManage)
		/// </summary>
		Single = 51,
		/// <summary>
		/// state machine (EntityQueryManager)
		/// </summary>
		StateMachine = 52,
		/// <summary>
		/// stlist (DesignTableRunInfo)
		/// </summary>
		STList = 53,
		/// <summary>
		/// table kind biz (DataMergeNDetachService)
		/// </summary>
		TABLE_KIND_BIZ = 54,
		TABLE_KIND_BUSINESS = Business,
		/// <summary>
		/// table kind cqrq (DataAuthority)
		/// </summary>
		TABLE_KIND_CQRQ = 55,
		TABLE_KIND_ENTITY = tk_Entity,
		/// <summary>
		/// table kind entity 1 (FormFormulaCache)
		/// </summary>
		TABLE_KIND_ENTITY_1 = 56,
		TABLE_KIND_ENUM = ENUM,
		/// <summary>
		/// table kind etable (DataAuthority)
		/// </summary>
		TABLE_KIND_ETABLE = 57,
		/// <summary>
		/// table kind fixed (FieldLinkController)
		/// </summary>
		TABLE_KIND_FIXED = 58,
		/// <summary>
		/// table kind part view (VersionDataAccess)
		/// </summary>
		TABLE_KIND_PART_VIEW = 59,
		/// <summary>
		/// table kind retable (DataAuthority)
		/// </summary>
		TABLE_KIND_RETABLE = 60,
		/// <summary>
		/// table kind tree (EntityViewUtil)
		/// </summary>
		TABLE_KIND_TREE = 61,
		/// <summary>
		/// table complex (ROLDataManager)
		/// </summary>
		TableComplex = 62,
		/// <summary>
		/// table kind custom dict (DataParamDesignControl)
		/// </summary>
		TableKind_CustomDict = 63,
		TABLEKIND_DATA = Data,
		TABLEKIND_DICTIONARY = tk_Dictionary,
		TABLEKIND_ENTITY = tk_Entity,
		TableKind_Enum = ENUM,
		/// <summary>
		/// table kind normal (DataParamDesignControl)
		/// </summary>
		TableKind_Normal = 64,
		/// <summary>
		/// tb period (DataImportFormChooseImpl)
		/// </summary>
		TbPeriod = 65,
		/// <summary>
		/// tk biz md (SimpleAccessImpl)
		/// </summary>
		TK_BIZ_MD = 66,
		/// <summary>
		/// tk biz md hie (SimpleAccessImpl)
		/// </summary>
		TK_BIZ_MD_HIE = 67,
		/// <summary>
		/// tk biz md status (SimpleAccessImpl)
		/// </summary>
		TK_BIZ_MD_STATUS = 68,
		TK_DATA = Data,
		/// <summary>
		/// tk diatomic info (ReadonlyTableImpl)
		/// </summary>
		TK_DIATOMIC_INFO = 69,
		TK_ENTITY = tk_Entity,
		/// <summary>
		/// tk general (SurveyDefCtrl)
		/// </summary>
		TK_GENERAL = 70,
		/// <summary>
		/// tk master info (ReadonlyTableImpl)
		/// </summary>
		TK_MASTER_INFO = 71,
		/// <summary>
		/// tk catalog (FormEditor.Research)
		/// </summary>
		TkCatalog = 72,
		tkEntityTable = EntityTable,
		/// <summary>
		/// tk master table input (EntityGenerater)
		/// </summary>
		tkMasterTableInput = 73,
		/// <summary>
		/// tk special table (EntityGenerater)
		/// </summary>
		tkSpecialTable = 74,
		/// <summary>
		/// tree entity table (UploadPlugin.2)
		/// </summary>
		TreeEntityTable = 75,
		/// <summary>
		/// value set (EntityViewRuntimeController)
		/// </summary>
		ValueSet = 76,
	}
}
