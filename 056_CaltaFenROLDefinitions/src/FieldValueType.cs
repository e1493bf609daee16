namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标数据类型枚举。
	/// </summary>
	public enum FieldValueType :byte
	{
		/// <summary>
		/// 缺省值
		/// </summary>
		fv_Default=0,
		/// <summary>
		/// 时点值
		/// </summary>
		fv_TimePoint=1,
		/// <summary>
		/// 时段值
		/// </summary>
		fv_Periodic=2,
		/// <summary>
		/// 比率值
		/// </summary>
		fv_Percentage=3,
		/// <summary>
		/// 生成的流水号
		/// </summary>
		fv_InputOrder=10,
		/// <summary>
		/// 带时段顺序的值
		/// </summary>
		fv_PeriodValue=11,
		/// <summary>
		/// 带行版本的值
		/// </summary>
		fv_RowVersion=12,
		/// <summary>
		/// 基池编码
		/// </summary>
		fv_BizKeyOrder=13,
		/// <summary>
		/// 数据版本时间
		/// </summary>
		fv_VersionDate=14,
		/// <summary>
		/// 数据版本代码
		/// </summary>
		fv_DataVersion=15,
		/// <summary>
		/// 单位信息
		/// </summary>
		fv_UnitInfo=81,
		/// <summary>
		/// aggregate key (QueryParaController)
		/// </summary>
		AggregateKey = 82,
		/// <summary>
		/// blob (FieldDefineHelper)
		/// </summary>
		BLOB = 83,
		/// <summary>
		/// calc (DesignDataDefinitionProvider)
		/// </summary>
		CALC = 84,
		/// <summary>
		/// calculate (TableChangesCommitter)
		/// </summary>
		Calculate = 85,
		/// <summary>
		/// char (HistoryQueryBuilder)
		/// </summary>
		Char = 86,
		/// <summary>
		/// code field (DataMergeNDetachService)
		/// </summary>
		CODE_FIELD = 87,
		/// <summary>
		/// date (PeriodHelper)
		/// </summary>
		Date = 88,
		/// <summary>
		/// field type date (FieldLinkController)
		/// </summary>
		FIELD_TYPE_DATE = 89,
		/// <summary>
		/// field type text (SaveModeHelper)
		/// </summary>
		FIELD_TYPE_TEXT = 90,
		/// <summary>
		/// field value datetime (ErrorExplainInfoOper)
		/// </summary>
		FIELD_VALUE_DATETIME = 91,
		/// <summary>
		/// field value file (AnalysisEntityHelper)
		/// </summary>
		FIELD_VALUE_FILE = 92,
		/// <summary>
		/// field value resource (AnalysisEntityHelper)
		/// </summary>
		FIELD_VALUE_RESOURCE = 93,
		/// <summary>
		/// field value shield (FormEditorBaseHelper)
		/// </summary>
		FIELD_VALUE_SHIELD = 94,
		/// <summary>
		/// field value type order (DataDefinitionsCache.2)
		/// </summary>
		FIELD_VALUE_TYPE_ORDER = 95,
		/// <summary>
		/// field value type uuid (CopyChildrendData)
		/// </summary>
		FIELD_VALUE_TYPE_UUID = 96,
		/// <summary>
		/// field value biz key (FetchCoverCodeData)
		/// </summary>
		FieldValueBizKey = 97,
		/// <summary>
		/// fieldvaluetype common (TaskDesignCtrl)
		/// </summary>
		FIELDVALUETYPE_COMMON = 98,
		/// <summary>
		/// field value type filter user data (DataParamDesignControl)
		/// </summary>
		FieldValueType_FilterUserData = 99,
		/// <summary>
		/// field value type general (DataParamDesignControl)
		/// </summary>
		FieldValueType_General = 100,
		/// <summary>
		/// field value type general order int (DataParamDesignControl)
		/// </summary>
		FieldValueType_GeneralOrderInt = 101,
		FieldValueType_Order = FIELD_VALUE_TYPE_ORDER,
		/// <summary>
		/// fieldvaluetype period (TaskDesignCtrl)
		/// </summary>
		FIELDVALUETYPE_PERIOD = 102,
		/// <summary>
		/// field value type period dict (DataParamDesignControl)
		/// </summary>
		FieldValueType_PeriodDict = 103,
		fv_Period = FIELDVALUETYPE_PERIOD,
		/// <summary>
		/// int value (EntityManage)
		/// </summary>
		IntValue = 104,
		/// <summary>
		/// master key refer (EntityUtil)
		/// </summary>
		MASTER_KEY_REFER = 105,
		/// <summary>
		/// none (SurveyDefCtrl)
		/// </summary>
		NONE = 106,
		/// <summary>
		/// null (ParamTableProvider.2)
		/// </summary>
		NULL = 107,
		Null = NULL,
		ORDER = FIELD_VALUE_TYPE_ORDER,
		Order = FIELD_VALUE_TYPE_ORDER,
		/// <summary>
		/// order no (GatherParamsGetter)
		/// </summary>
		OrderNo = 108,
		/// <summary>
		/// orgunit (FieldDefineHelper)
		/// </summary>
		ORGUNIT = 109,
		PERIOD = FIELDVALUETYPE_PERIOD,
		Period = FIELDVALUETYPE_PERIOD,
		/// <summary>
		/// period id (DesignDataDefinitionProvider)
		/// </summary>
		PERIOD_ID = 110,
		/// <summary>
		/// period code (DefinitionSyncDAO)
		/// </summary>
		PeriodCode = 111,
		/// <summary>
		/// period type (FormAuthorityHelper)
		/// </summary>
		PeriodType = 112,
		/// <summary>
		/// pk code (ParamTableProvider.2)
		/// </summary>
		PK_CODE = 113,
		/// <summary>
		/// sequence (DataDefinitionsCache)
		/// </summary>
		SEQUENCE = 114,
		Sequence = SEQUENCE,
		/// <summary>
		/// serial number (DataDefinitionsCache)
		/// </summary>
		SERIAL_NUMBER = 115,
		/// <summary>
		/// sq (SurveyDefCtrl)
		/// </summary>
		SQ = 116,
		/// <summary>
		/// string (QueryBuilderBase)
		/// </summary>
		String = 117,
		/// <summary>
		/// string order (ParamTableProvider.2)
		/// </summary>
		STRING_ORDER = 118,
		/// <summary>
		/// table (FieldSelectModel)
		/// </summary>
		Table = 119,
		/// <summary>
		/// tableseqnum (DesignDataDefinitionProvider)
		/// </summary>
		TABLESEQNUM = 120,
		/// <summary>
		/// time (FieldDefineNode)
		/// </summary>
		Time = 121,
		/// <summary>
		/// zb file upload (CheckErrorProcesser)
		/// </summary>
		ZB_FileUpload = 122,
	}
}
