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
		/// Dictionary: the value DataDefinitionsCache.IsFieldWritable and DesignDataDefinitionProvider.IsFieldWritable use.
		/// </summary>
		DICTIONARY = 6,
		/// <summary>
		/// Fixed dictionary: the value SingleTableJudger.JudgeSingleTableAlias uses.
		/// </summary>
		FIXED_DICTIONARY = 7,
		/// <summary>
		/// Atomic data: the value ROLDataUtils.LookupDefaultEntityViewByTable uses.
		/// </summary>
		AtomicData = 8,
		/// <summary>
		/// Base: the value QuerySqlBuilder.ClassifyTables and QuerySqlBuilder.GetRealTableName use.
		/// </summary>
		Base = 9,
		/// <summary>
		/// Base data dw: the value ApplyManager.InitApplyState uses.
		/// </summary>
		BASE_DATA_DW = 10,
		/// <summary>
		/// Bd hori tree: the value EntityManager.GetEntityQuery and EntityManager.GetDesTimeEntityQuery use.
		/// </summary>
		BD_HORI_TREE = 11,
		/// <summary>
		/// Biz data table: the value DefinitionSyncDAO.GetPeriodTable uses.
		/// </summary>
		BizDataTable = 12,
		/// <summary>
		/// Biz entity list: the value EntityUtil.NewEntityQuery and EntityUtil.ResetStaticEntityTreeCache use.
		/// </summary>
		BizEntityList = 13,
		/// <summary>
		/// Biz entity tree: the value EntityUtil.ResetStaticEntityTreeCache and EntityUtil.ResetCache use.
		/// </summary>
		BizEntityTree = 14,
		/// <summary>
		/// Business: the value QuerySqlBuilder.ClassifyTables and QuerySqlBuilder.GetRealTableName use.
		/// </summary>
		Business = 15,
		/// <summary>
		/// Collection: the value ROLDatabase.NeedSyncLock and ROLDatabase.NotifyRecordInsert use.
		/// </summary>
		Collection = 16,
		/// <summary>
		/// Common data: the value ROLDataUtils.LookupDefaultEntityViewByTable uses.
		/// </summary>
		CommonData = 17,
		/// <summary>
		/// Common details: the value TableNameInfo.GetTableName uses.
		/// </summary>
		CommonDetails = 18,
		/// <summary>
		/// Configure: the value QuerySqlBuilder.GetRealTableName uses.
		/// </summary>
		Configure = 19,
		/// <summary>
		/// Css: the value HistoryQueryBuilder.NewEntityQuery uses.
		/// </summary>
		Css = 20,
		/// <summary>
		/// Data: the value QuerySqlBuilder.ClassifyTables uses.
		/// </summary>
		Data = 21,
		/// <summary>
		/// Datatable: the value DWManageModel.ResetCache uses.
		/// </summary>
		DATATABLE = 22,
		DataTable = DATATABLE,
		/// <summary>
		/// Define: the value EntityGroupQuery.GetEntityQuery and EntityGroupQuery.IsDwzdmField use.
		/// </summary>
		Define = 23,
		/// <summary>
		/// Detail table: the value EntityTreeItemBuilder.CreateWebTreeItem uses.
		/// </summary>
		DetailTable = 24,
		Dictionary = DICTIONARY,
		/// <summary>
		/// Dim table: the value TableRunInfo.BuildTableInfo uses.
		/// </summary>
		DIM_TABLE = 25,
		/// <summary>
		/// Dimension: the value ExistDataBuilder.GetRealTableName uses.
		/// </summary>
		Dimension = 26,
		/// <summary>
		/// Enterprise dim field: the value ExistDataBuilder.GetRealTableName and ExistDataBuilder.ClassifyTables use.
		/// </summary>
		EnterpriseDimField = 27,
		/// <summary>
		/// Enterprise dim value: the value ExistDataBuilder.GetRealTableName and ExistDataBuilder.ClassifyTables use.
		/// </summary>
		EnterpriseDimValue = 28,
		/// <summary>
		/// Enterprise table: the value ExistDataBuilder.ClassifyTables uses.
		/// </summary>
		EnterpriseTable = 29,
		ENTITY = tk_Entity,
		Entity = tk_Entity,
		/// <summary>
		/// Entity hierarchical: the value UserTreeModel.GetAllEntityViews uses.
		/// </summary>
		Entity_Hierarchical = 30,
		/// <summary>
		/// Entity info: the value DataPickup.Pickup uses.
		/// </summary>
		EntityInfo = 31,
		/// <summary>
		/// Entity table: the value EntityTreeModel.Reload uses.
		/// </summary>
		EntityTable = 32,
		/// <summary>
		/// Enum: the value TaskDesignCtrl.CreateDefWdTable and EntityCacheField.FindoutEntityCacheCalcExprs use.
		/// </summary>
		ENUM = 33,
		Enum = ENUM,
		/// <summary>
		/// Enumeration: the value NbCompatibleParserBase.parseNext uses.
		/// </summary>
		Enumeration = 34,
		/// <summary>
		/// Enum table: the value Common.GetEnumTables and DesignEntityQuery.EntityView use.
		/// </summary>
		EnumTable = 35,
		/// <summary>
		/// Form table: the value FormBizDesignControllerImpl.IsSameEntityTableOnly uses.
		/// </summary>
		FormTable = 36,
		/// <summary>
		/// Hiberarchy: the value DesignEntityQuery.EntityView uses.
		/// </summary>
		Hiberarchy = 37,
		/// <summary>
		/// Issue: the value TableChangesCommitter.GetRealTableName and TableChangesCommitter.DeleteRecords use.
		/// </summary>
		Issue = 38,
		/// <summary>
		/// Kind normal dic: the value ParamTableProvider.CreateTableDW uses.
		/// </summary>
		KIND_NORMAL_DIC = 39,
		/// <summary>
		/// Kind pak ordinary: the value ParamTableProvider.CreateTableDW uses.
		/// </summary>
		KIND_PAK_ORDINARY = 40,
		/// <summary>
		/// Master: the value DataUpdatorImpl.DeleteAll and TableNameInfo.GetTableName use.
		/// </summary>
		Master = 41,
		/// <summary>
		/// Master details: the value DataUpdatorImpl.DeleteAll and TableNameInfo.GetTableName use.
		/// </summary>
		MasterDetails = 42,
		/// <summary>
		/// Master entity: the value FieldGroupDSModel.GetScriptObjects and FieldGroupDSModel.FindEntityTableDefines use.
		/// </summary>
		MasterEntity = 43,
		ORG_DICTIONARY = tk_Dictionary,
		/// <summary>
		/// Period indicator: the value Utility.GetFieldName_Sq uses.
		/// </summary>
		PeriodIndicator = 44,
		/// <summary>
		/// Property table: the value EntityManageToolBar.OnRefreshToolbar uses.
		/// </summary>
		PropertyTable = 45,
		/// <summary>
		/// Protocol: the value BatchDeleteData.GetIsBizDictionary uses.
		/// </summary>
		Protocol = 46,
		/// <summary>
		/// Ralation: the value DataParamRuntimeControl.GetFloatCodeFields uses.
		/// </summary>
		Ralation = 47,
		/// <summary>
		/// Refertable: the value DWManageModel.ResetCache uses.
		/// </summary>
		REFERTABLE = 48,
		/// <summary>
		/// Setting: the value TableChangesCommitter and TableChangesCommitter.GetRealTableName use.
		/// </summary>
		Setting = 49,
		/// <summary>
		/// Setting prototype: the value TableChangesCommitter and TableChangesCommitter.GetRealTableName use.
		/// </summary>
		SettingPrototype = 50,
		/// <summary>
		/// Single: the value EntityManage.ChangeEntity and EntityManage.ChangeEntityView use.
		/// </summary>
		Single = 51,
		/// <summary>
		/// State machine: the value EntityQueryManager.NewEntityQuery uses.
		/// </summary>
		StateMachine = 52,
		/// <summary>
		/// Stlist: the value DesignTableRunInfo.BuildTableInfo uses.
		/// </summary>
		STList = 53,
		/// <summary>
		/// Table kind biz: the value DataMergeNDetachService.QueryAllBizTableDefineByTaskId uses.
		/// </summary>
		TABLE_KIND_BIZ = 54,
		TABLE_KIND_BUSINESS = Business,
		/// <summary>
		/// Table kind cqrq: the value DataAuthority.GetTableResKey uses.
		/// </summary>
		TABLE_KIND_CQRQ = 55,
		TABLE_KIND_ENTITY = tk_Entity,
		/// <summary>
		/// Table kind entity 1: the value FormFormulaCache.IsEntityFormulaOnly uses.
		/// </summary>
		TABLE_KIND_ENTITY_1 = 56,
		TABLE_KIND_ENUM = ENUM,
		/// <summary>
		/// Entity table: DataAuthority.GetTableAuthMode gives it the stand-alone or the standard three-dimension mode.
		/// </summary>
		TABLE_KIND_ETABLE = 57,
		/// <summary>
		/// Table kind fixed: the value FieldLinkController.AutoFetchData uses.
		/// </summary>
		TABLE_KIND_FIXED = 58,
		/// <summary>
		/// Table kind part view: the value VersionDataAccess.InsertDataToEachForms and VersionDataAccess.DeleteVersionFromEachForms use.
		/// </summary>
		TABLE_KIND_PART_VIEW = 59,
		/// <summary>
		/// Re-entity table: DataAuthority.GetTableAuthMode always gives it the standard three-dimension mode.
		/// </summary>
		TABLE_KIND_RETABLE = 60,
		/// <summary>
		/// Table kind tree: the value EntityViewUtil.NewEntityQuery uses.
		/// </summary>
		TABLE_KIND_TREE = 61,
		/// <summary>
		/// Table complex: the value ROLDataManager.RegisterEntityResource uses.
		/// </summary>
		TableComplex = 62,
		/// <summary>
		/// Table kind custom dict: the value DataParamDesignControl.UpdateTableDataForEnum uses.
		/// </summary>
		TableKind_CustomDict = 63,
		TABLEKIND_DATA = Data,
		TABLEKIND_DICTIONARY = DICTIONARY,
		TABLEKIND_ENTITY = tk_Entity,
		TableKind_Enum = ENUM,
		/// <summary>
		/// Table kind normal: the value DataParamDesignControl.CreateTableDefine uses.
		/// </summary>
		TableKind_Normal = 64,
		/// <summary>
		/// Tb period: the value DataImportFormChooseImpl.GetFieldName_Sq uses.
		/// </summary>
		TbPeriod = 65,
		/// <summary>
		/// Tk biz md: the value SimpleAccessImpl.ChangeBizDataKey and SimpleAccessImpl.UpdateDb use.
		/// </summary>
		TK_BIZ_MD = 66,
		/// <summary>
		/// Tk biz md hie: the value SimpleAccessImpl.ChangeBizDataKey and SimpleAccessImpl.UpdateDb use.
		/// </summary>
		TK_BIZ_MD_HIE = 67,
		/// <summary>
		/// Tk biz md status: the value SimpleAccessImpl.UpdateDb uses.
		/// </summary>
		TK_BIZ_MD_STATUS = 68,
		TK_DATA = Data,
		/// <summary>
		/// Tk diatomic info: the value overrides.TryGetEntityViewByFiled uses.
		/// </summary>
		TK_DIATOMIC_INFO = 69,
		TK_ENTITY = tk_Entity,
		/// <summary>
		/// Tk general: the value SurveyDefCtrl.CreateBaseTableDefine and SurveyDefCtrl.CreateAssTableDefine use.
		/// </summary>
		TK_GENERAL = 70,
		/// <summary>
		/// Tk master info: the value overrides.TryGetEntityViewByFiled uses.
		/// </summary>
		TK_MASTER_INFO = 71,
		/// <summary>
		/// Tk catalog: the value FormEditorBase.GetEntityQuery uses.
		/// </summary>
		TkCatalog = 72,
		tkEntityTable = EntityTable,
		/// <summary>
		/// Tk master table input: the value EntityGenerater.ResetDataArea uses.
		/// </summary>
		tkMasterTableInput = 73,
		/// <summary>
		/// Tk special table: the value EntityGenerater.ResetDataArea uses.
		/// </summary>
		tkSpecialTable = 74,
		/// <summary>
		/// Tree entity table: the value UploadPlugin.NewEntityQuery uses.
		/// </summary>
		TreeEntityTable = 75,
		/// <summary>
		/// Value set: the value EntityViewRuntimeController.GetFilterUserDataEntityView uses.
		/// </summary>
		ValueSet = 76,
		Original = TK_GENERAL,
		肥瘦表 = tk_BizData,
		字典表 = tk_Dictionary,
	}
}
