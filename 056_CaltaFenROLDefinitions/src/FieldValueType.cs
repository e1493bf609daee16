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
		/// Aggregate key: the value QueryParaController.getSQEntityViewByTask uses.
		/// </summary>
		AggregateKey = 82,
		/// <summary>
		/// Blob: the value FieldDefineHelper.GetClassifiedFieldDefines and FieldDefineHelper.CanWrite use.
		/// </summary>
		BLOB = 83,
		/// <summary>
		/// Calc: the value DesignDataDefinitionProvider.IsFieldWritable uses.
		/// </summary>
		CALC = 84,
		/// <summary>
		/// Calculate: the value TableChangesCommitter.InitValueArguments uses.
		/// </summary>
		Calculate = 85,
		/// <summary>
		/// Char: the value HistoryQueryBuilder.GetAfterConvertQueryCols uses.
		/// </summary>
		Char = 86,
		/// <summary>
		/// Code field: the value DataMergeNDetachService.IsAllowDuplicacyRow uses.
		/// </summary>
		CODE_FIELD = 87,
		/// <summary>
		/// Date: the value PeriodHelper.IsPeriodEntity uses.
		/// </summary>
		Date = 88,
		/// <summary>
		/// Field type date: the value FieldLinkController.IsDateEntity uses.
		/// </summary>
		FIELD_TYPE_DATE = 89,
		/// <summary>
		/// Field type text: the value SaveModeHelper._IsAllowBizkeyMore uses.
		/// </summary>
		FIELD_TYPE_TEXT = 90,
		/// <summary>
		/// Field value datetime: the value ErrorExplainInfoOper.GetDataKeyInfos uses.
		/// </summary>
		FIELD_VALUE_DATETIME = 91,
		/// <summary>
		/// Field value file: the value AnalysisEntityHelper.IsFilterField uses.
		/// </summary>
		FIELD_VALUE_FILE = 92,
		/// <summary>
		/// Field value resource: the value AnalysisEntityHelper.IsFilterField uses.
		/// </summary>
		FIELD_VALUE_RESOURCE = 93,
		/// <summary>
		/// Field value shield: the value FormEditorBaseHelper.GetFloadCodeFieldList uses.
		/// </summary>
		FIELD_VALUE_SHIELD = 94,
		/// <summary>
		/// Field value type order: the value TableRunInfo.BuildTableInfo uses.
		/// </summary>
		FIELD_VALUE_TYPE_ORDER = 95,
		/// <summary>
		/// Field value type uuid: the value CopyChildrendData.IsAllowDuplicacyRow uses.
		/// </summary>
		FIELD_VALUE_TYPE_UUID = 96,
		/// <summary>
		/// Field value biz key: the value FetchCoverCodeData.GetAllFieldDefine uses.
		/// </summary>
		FieldValueBizKey = 97,
		/// <summary>
		/// Fieldvaluetype common: the value TaskDesignCtrl.CreateDefPeriodTable and TaskDesignCtrl.CreateDefWdTable use.
		/// </summary>
		FIELDVALUETYPE_COMMON = 98,
		/// <summary>
		/// Field value type filter user data: the value DataParamDesignControl.UpdateTableDataForEnum uses.
		/// </summary>
		FieldValueType_FilterUserData = 99,
		/// <summary>
		/// Field value type general: the value DataParamDesignControl.CreateFieldDefine and DataParamDesignControl.CreateTableDefineForEnum use.
		/// </summary>
		FieldValueType_General = 100,
		/// <summary>
		/// Field value type general order int: the value DataParamDesignControl.CreateOrderField and DataParamDesignControl.GetFloatCodeFields use.
		/// </summary>
		FieldValueType_GeneralOrderInt = 101,
		FieldValueType_Order = FIELD_VALUE_TYPE_ORDER,
		/// <summary>
		/// Fieldvaluetype period: the value TaskDesignCtrl.CreateDefPeriodTable and TaskDesignCtrl.IsPeriodTable use.
		/// </summary>
		FIELDVALUETYPE_PERIOD = 102,
		/// <summary>
		/// Field value type period dict: the value DataParamDesignControl.CreateTableDefineForEnum uses.
		/// </summary>
		FieldValueType_PeriodDict = 103,
		fv_Period = FIELDVALUETYPE_PERIOD,
		/// <summary>
		/// Int value: the value EntityManage.SingleInput uses.
		/// </summary>
		IntValue = 104,
		/// <summary>
		/// Master key refer: the value EntityUtil.ResetStaticEntityTreeCache uses.
		/// </summary>
		MASTER_KEY_REFER = 105,
		/// <summary>
		/// None: the value SurveyDefCtrl.CreateBaseTableDefine and SurveyDefCtrl.CreateDataLinkFromTopicRefView use.
		/// </summary>
		NONE = 106,
		/// <summary>
		/// Null: the value ParamTableProvider.CreateTableDW uses.
		/// </summary>
		NULL = 107,
		Null = NULL,
		ORDER = FIELD_VALUE_TYPE_ORDER,
		Order = FIELD_VALUE_TYPE_ORDER,
		/// <summary>
		/// Order no: the value GatherParamsGetter.GetOrderField and GatherParamsGetter.GetAllFields use.
		/// </summary>
		OrderNo = 108,
		/// <summary>
		/// Orgunit: the value FieldDefineHelper.GetClassifiedFieldDefines and FieldDefineHelper.GetInputOrderField use.
		/// </summary>
		ORGUNIT = 109,
		PERIOD = FIELDVALUETYPE_PERIOD,
		Period = FIELDVALUETYPE_PERIOD,
		/// <summary>
		/// Period id: the value DesignDataDefinitionProvider.GetDimensionName and DesignDataDefinitionProvider.IsPeriodEntity use.
		/// </summary>
		PERIOD_ID = 110,
		/// <summary>
		/// Period code: the value DefinitionSyncDAO.GetPeriodTable uses.
		/// </summary>
		PeriodCode = 111,
		/// <summary>
		/// Period type: the value FormAuthorityHelper.IsFieldCanWrite uses.
		/// </summary>
		PeriodType = 112,
		/// <summary>
		/// Pk code: the value ParamTableProvider.CreateTableDW uses.
		/// </summary>
		PK_CODE = 113,
		/// <summary>
		/// Sequence: the value DataDefinitionsCache.GetDimensionName uses.
		/// </summary>
		SEQUENCE = 114,
		Sequence = SEQUENCE,
		/// <summary>
		/// Serial number: the value DataDefinitionsCache.IsFieldWritable uses.
		/// </summary>
		SERIAL_NUMBER = 115,
		/// <summary>
		/// Sq: the value SurveyDefCtrl.CreateBaseTableDefine and SurveyDefCtrl.CreateAssTableDefine use.
		/// </summary>
		SQ = 116,
		/// <summary>
		/// String: the value QueryBuilderBase.SetupRunner uses.
		/// </summary>
		String = 117,
		/// <summary>
		/// String order: the value ParamTableProvider.CreateTableDW uses.
		/// </summary>
		STRING_ORDER = 118,
		/// <summary>
		/// Table: the value FieldSelectModel.InitItems uses.
		/// </summary>
		Table = 119,
		/// <summary>
		/// Tableseqnum: the value DesignDataDefinitionProvider.GetDimensionName uses.
		/// </summary>
		TABLESEQNUM = 120,
		/// <summary>
		/// Time: the value FieldDefineNode.GetResult uses.
		/// </summary>
		Time = 121,
		/// <summary>
		/// Zb file upload: the value CheckErrorProcessBase.GetErrorData uses.
		/// </summary>
		ZB_FileUpload = 122,
	}
}
