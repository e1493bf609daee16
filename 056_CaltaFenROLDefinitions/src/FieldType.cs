namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 指标数据类型枚举。
	/// </summary>
	public enum FieldType :byte
	{
		/// <summary>
		/// 错误类型
		/// </summary>
		ft_Error=0,
		/// <summary>
		/// 浮点数类型
		/// </summary>
		ft_Float=1,
		/// <summary>
		/// 字符串类型
		/// </summary>
		ft_String=2,
		/// <summary>
		/// 整数类型
		/// </summary>
		ft_Integer=3,
		/// <summary>
		/// 逻辑类型
		/// </summary>
		ft_Logic=4,
		/// <summary>
		/// 日期类型
		/// </summary>
		ft_Date=5,
		/// <summary>
		/// 日期及时间类型
		/// </summary>
		ft_DateTime=6,
		/// <summary>
		/// GUID类型
		/// </summary>
		ft_Guid=7,
		/// <summary>
		/// 单精度小数数据类型
		/// </summary>
		ft_Decimal=8,
		/// <summary>
		/// 时间戳数据类型
		/// </summary>
		ft_TimeStamp=9,
		/// <summary>
		/// 文本类型
		/// </summary>
		ft_Text=16,
		/// <summary>
		/// IMAGE类型
		/// </summary>
		ft_Picture=17,
		/// <summary>
		/// 二进制类型
		/// </summary>
		ft_Binary=18,
		/// <summary>
		/// Double: the value SqlGeneraterBaseMysql.GetFieldsConnectStr and SqlGeneraterBaseMysql.GetFieldValueSqlStr use.
		/// </summary>
		Double = 13,
		/// <summary>
		/// Field type big decimal: the value FromDataToGridData.GetCellTypeByFieldType uses.
		/// </summary>
		FIELD_TYPE_BIG_DECIMAL = 14,
		/// <summary>
		/// Field type char: the value FromDataToGridData.GetCellTypeByFieldType uses.
		/// </summary>
		FIELD_TYPE_CHAR = 15,
		/// <summary>
		/// Field type clob: the value XmlDataTransform.GetTableFields uses.
		/// </summary>
		FIELD_TYPE_CLOB = 19,
		/// <summary>
		/// Field type datetime mi: the value XmlDataTransform.GetTableFields uses.
		/// </summary>
		FIELD_TYPE_DATETIME_MI = 20,
		/// <summary>
		/// Field type datetime ss: the value XmlDataTransform.GetTableFields uses.
		/// </summary>
		FIELD_TYPE_DATETIME_SS = 21,
		/// <summary>
		/// Field type small float: the value FromDataToGridData.GetCellTypeByFieldType uses.
		/// </summary>
		FIELD_TYPE_SMALL_FLOAT = 22,
		/// <summary>
		/// Field type undefine: the value XmlDataTransform.GetTableFields uses.
		/// </summary>
		FIELD_TYPE_UNDEFINE = 23,
		/// <summary>
		/// Fieldtype bytes: the value DataInputCommon.GetDataType uses.
		/// </summary>
		FIELDTYPE_BYTES = 24,
		/// <summary>
		/// Fieldtype enum: the value DataInputCommon.DimValueSetToExp and DataInputCommon.GetDataType use.
		/// </summary>
		FIELDTYPE_ENUM = 25,
		/// <summary>
		/// Float byte: the value CellFormatByField.GetFormat uses.
		/// </summary>
		FloatByte = 26,
		/// <summary>
		/// Ft long: the value GridDataDaoSource.GetAttrValue uses.
		/// </summary>
		FT_LONG = 27,
		/// <summary>
		/// Ft money: the value GridDataDaoSource.GetAttrValue uses.
		/// </summary>
		FT_MONEY = 28,
		/// <summary>
		/// Ft short: the value GridDataDaoSource.GetAttrValue uses.
		/// </summary>
		FT_SHORT = 29,
		/// <summary>
		/// Ft clear string: the value EditModeConvert.GetEditMode uses.
		/// </summary>
		ftClearString = 30,
		/// <summary>
		/// Ft json: the value EditModeConvert.GetEditMode uses.
		/// </summary>
		ftJson = 31,
		/// <summary>
		/// Ft middle text: the value EditModeConvert.GetEditMode uses.
		/// </summary>
		ftMiddleText = 32,
		/// <summary>
		/// Ft number: the value EditModeConvert.GetEditMode uses.
		/// </summary>
		ftNumber = 33,
		/// <summary>
		/// Ft small text: the value EditModeConvert.GetEditMode uses.
		/// </summary>
		ftSmallText = 34,
		/// <summary>
		/// Int byte: the value CellFormatByField.GetFormat uses.
		/// </summary>
		IntByte = 35,
		/// <summary>
		/// It tiny int: the value SqlGeneraterBaseOld.GetFieldsConnectStr and SqlGeneraterBaseOld.GetFieldValueSqlStr use.
		/// </summary>
		it_TinyInt = 36,
		/// <summary>
		/// Numeric: the value DefinitionSyncDAO.FieldTypeToDataType and DefinitionSyncDAO.FieldTypeConverter use.
		/// </summary>
		Numeric = 37,
		/// <summary>
		/// Short date: the value CellFormatByField.GetFormat uses.
		/// </summary>
		ShortDate = 38,
		/// <summary>
		/// Short string: the value InsertToTable.GetValueByFieldDefine uses.
		/// </summary>
		ShortString = 39,
		/// <summary>
		/// Time: the value Utility.FieldTypeToDataType and Utility.FieldTypeToDbType use.
		/// </summary>
		TIME = 40,
		/// <summary>
		/// Unicode: the value SqlGeneraterBaseMysql.GetFieldValueSqlStr uses.
		/// </summary>
		Unicode = 41,
		/// <summary>
		/// Year: the value SqlGeneraterBase.GetFieldValueSqlStr uses.
		/// </summary>
		year = 42,
		AffixFile = FIELDTYPE_FILE,
		AllChars = ft_String,
		AlphaNumeric = ft_String,
		Amount = ft_Decimal,
		Attachment = FIELDTYPE_FILE,
		Bigdecimal = FIELD_TYPE_BIG_DECIMAL,
		BIGSTRING = ft_Text,
		BIGTEXT = ft_Text,
		BINARY = ft_Binary,
		Binary = ft_Binary,
		BinaryData = ft_Binary,
		BinaryLob = ft_Binary,
		Bit = ft_Logic,
		Blob = ft_Binary,
		BOOL = ft_Logic,
		Bool = ft_Logic,
		BOOLEAN = ft_Logic,
		Boolean = ft_Logic,
		CHAR = FIELD_TYPE_CHAR,
		Char = FIELD_TYPE_CHAR,
		Chars = ft_String,
		Comment = ft_Text,
		Currency = FT_MONEY,
		DATE = ft_Date,
		Date = ft_Date,
		date = ft_Date,
		DATETIME = ft_DateTime,
		DateTime = ft_DateTime,
		Datetime = ft_DateTime,
		dateTime = ft_DateTime,
		DECIMAL = ft_Decimal,
		Decimal = ft_Decimal,
		/// <summary>
		/// Dictionary: the value QueryGlobalBase.FieldTypeCheck and QueryGlobalBase.checkFieldType use.
		/// </summary>
		Dictionary = 43,
		/// <summary>
		/// Doc: the value TableImportExport.ImportWithTxtTotal and TableImportExport.ImportWithTxtTotal_New use.
		/// </summary>
		Doc = 44,
		emDate = ft_Date,
		emNUMBER = ftNumber,
		emTimestamp = ft_TimeStamp,
		ENUM = FIELDTYPE_ENUM,
		ENum = FIELDTYPE_ENUM,
		EnumNumber = FIELDTYPE_ENUM,
		fdt_Image = ft_Picture,
		FIELD_TYPE_BIGDECIMAL = FIELD_TYPE_BIG_DECIMAL,
		FIELD_TYPE_BINARY = ft_Binary,
		FIELD_TYPE_BLOB = ft_Binary,
		FIELD_TYPE_BOOLEAN = ft_Logic,
		FIELD_TYPE_CHARACTER = FIELD_TYPE_CHAR,
		FIELD_TYPE_CURRENCY = FT_MONEY,
		FIELD_TYPE_DATE = ft_Date,
		FIELD_TYPE_DATETIME = ft_DateTime,
		FIELD_TYPE_DECIMAL = ft_Decimal,
		FIELD_TYPE_DOUBLE = Double,
		FIELD_TYPE_ERROR = ft_Error,
		FIELD_TYPE_FILE = FIELDTYPE_FILE,
		FIELD_TYPE_FLOAT = ft_Float,
		FIELD_TYPE_GUID = ft_Guid,
		FIELD_TYPE_IMAGE = ft_Picture,
		FIELD_TYPE_INTEGER = ft_Integer,
		FIELD_TYPE_INTEGER64 = FT_LONG,
		FIELD_TYPE_LOGIC = ft_Logic,
		FIELD_TYPE_LOGIC_CHAR = ft_Logic,
		FIELD_TYPE_LONG_CHAR = ft_Text,
		FIELD_TYPE_MONEY = FT_MONEY,
		FIELD_TYPE_PICTURE = ft_Picture,
		FIELD_TYPE_STRING = ft_String,
		FIELD_TYPE_TEXT = ft_Text,
		FIELD_TYPE_TIMESTAMP = ft_TimeStamp,
		/// <summary>
		/// Field type universal: the value XmlDataTransform.GetTableFields uses.
		/// </summary>
		FIELD_TYPE_UNIVERSAL = 45,
		FIELD_TYPE_UNKNOWN = ft_Error,
		FIELD_TYPE_VARCHAR = ft_String,
		/// <summary>
		/// Accurate value: ROLConvert stores it as DbType.Decimal and maps it to expression type 32 (back from 37).
		/// </summary>
		FIELDTYPE_ACCURATE = 10,
		FIELDTYPE_AUTO = ft_Integer,
		FIELDTYPE_BINARY = ft_Binary,
		/// <summary>
		/// Fieldtype bizkey: the value EtlDataExportHelper.CheckValueValid uses.
		/// </summary>
		FIELDTYPE_BIZKEY = 46,
		FIELDTYPE_BLOB = ft_Binary,
		FIELDTYPE_CLOB = FIELD_TYPE_CLOB,
		FIELDTYPE_DATE = ft_Date,
		FIELDTYPE_DATETIME = ft_DateTime,
		FieldType_DateTime = ft_DateTime,
		FIELDTYPE_DECIMAL = ft_Decimal,
		/// <summary>
		/// File (attachment) field: ROLConvert stores it as DbType.Binary and maps it to expression type 32 (back from 35).
		/// </summary>
		FIELDTYPE_FILE = 12,
		FIELDTYPE_FLOAT = ft_Float,
		/// <summary>
		/// Formatted string: ROLConvert stores it as DbType.String and maps it to expression type 32 (back from 34).
		/// </summary>
		FIELDTYPE_FMT_STRING = 11,
		FIELDTYPE_GUID = ft_Guid,
		FieldType_Int = ft_Integer,
		FIELDTYPE_INTEGER = ft_Integer,
		FIELDTYPE_LOGIC = ft_Logic,
		FieldType_Long = FT_LONG,
		FIELDTYPE_PICTURE = ft_Picture,
		FIELDTYPE_STRING = ft_String,
		FieldType_String = ft_String,
		FIELDTYPE_TEXT = ft_Text,
		FieldType_Text = ft_Text,
		FIELDTYPE_TIME = TIME,
		FIELDTYPE_TIMESTAMP = ft_TimeStamp,
		FILE = FIELDTYPE_FILE,
		FLOAT = ft_Float,
		Float = ft_Float,
		Float_Point = ft_Float,
		float_type = ft_Float,
		floats = ft_Float,
		ft_Attached = FIELDTYPE_FILE,
		FT_BINARY = ft_Binary,
		FT_BOOL = ft_Logic,
		FT_BOOLEAN = ft_Logic,
		FT_CHAR = FIELD_TYPE_CHAR,
		FT_DATE = ft_Date,
		FT_DATETIME = ft_DateTime,
		FT_DECIMAL = ft_Decimal,
		FT_FLOAT = ft_Float,
		FT_GUID = ft_Guid,
		FT_INTEGER = ft_Integer,
		/// <summary>
		/// Ft max value: the value DataInputChartData.IsNumberCol uses.
		/// </summary>
		FT_MaxValue = 47,
		FT_Number = ftNumber,
		/// <summary>
		/// Ft percentage: the value DataInputChartData.IsNumberCol uses.
		/// </summary>
		FT_Percentage = 48,
		FT_STRING = ft_String,
		/// <summary>
		/// Ft text info: the value ExportTable.GenerateNormalDataFile and ExportTable.GenerateAttachDataFile use.
		/// </summary>
		ft_TextInfo = 49,
		/// <summary>
		/// Ft text infos: the value ExportTable.GetAttachBytes and ExportTable.CreateZipFileByBlob use.
		/// </summary>
		ft_TextInfos = 50,
		FT_TIME = TIME,
		FT_TIMESTAMP = ft_TimeStamp,
		FT_UUID = ft_Guid,
		ftBoolean = ft_Logic,
		ftDate = ft_Date,
		ftDateTime = ft_DateTime,
		ftDecimal = ft_Decimal,
		ftFloat = ft_Float,
		ftInteger = ft_Integer,
		ftLogic = ft_Logic,
		ftMemo = ft_Text,
		ftString = ft_String,
		ftTimeStamp = ft_TimeStamp,
		ftUnknown = ft_Error,
		Guid = ft_Guid,
		Image = ft_Picture,
		ImageBlob = ft_Picture,
		ImageFile = ft_Picture,
		INT = ft_Integer,
		Int = ft_Integer,
		Int32 = ft_Integer,
		int_type = ft_Integer,
		INTEGER = ft_Integer,
		Integer = ft_Integer,
		integer = ft_Integer,
		IntProperty = ft_Integer,
		it_Date = ft_Date,
		it_DateTime = ft_DateTime,
		it_Float = ft_Float,
		it_Int = ft_Integer,
		it_SmallInt = FT_SHORT,
		it_String = ft_String,
		it_Time = TIME,
		/// <summary>
		/// Link: the value CellFormatByField.GetFormat uses.
		/// </summary>
		Link = 51,
		/// <summary>
		/// Link for write: the value CellFormatByField.GetFormat uses.
		/// </summary>
		LinkForWrite = 52,
		Logic = ft_Logic,
		Long = FT_LONG,
		LONGTEXT = ft_Text,
		/// <summary>
		/// Md alone: the value GroupingQueryBuilder.CheckFieldsGatherType uses.
		/// </summary>
		MD_ALONE = 53,
		Memo = ft_Text,
		MemoString = ft_Text,
		/// <summary>
		/// Mft mixed: the value ChooseFieldFrm.ReadFieldsForListView uses.
		/// </summary>
		mft_Mixed = 54,
		MONEY = FT_MONEY,
		Money = FT_MONEY,
		money = FT_MONEY,
		/// <summary>
		/// Multiple: the value QueryGlobalBase.FieldTypeCheck and QueryGlobalBase.checkFieldType use.
		/// </summary>
		Multiple = 55,
		NChars = ft_String,
		NUMBER = ftNumber,
		Number = ftNumber,
		NUMERIC = Numeric,
		numerici_id_type = ft_Integer,
		NVARCHAR = ft_String,
		NVarchar = ft_String,
		PercentValue = ft_Float,
		/// <summary>
		/// Pic choose: the value CellFormatByField.GetFormat uses.
		/// </summary>
		PicChoose = 56,
		PICTURE = ft_Picture,
		PictureFile = ft_Picture,
		/// <summary>
		/// Price history: the value QueryGlobalBase.FieldTypeCheck and QueryGlobalBase.checkFieldType use.
		/// </summary>
		PriceHistory = 57,
		REAL = ft_Float,
		/// <summary>
		/// Row id: the value DefinitionSyncDAO.FieldTypeToDataType uses.
		/// </summary>
		RowId = 58,
		Single = ft_Float,
		SMALLINT = FT_SHORT,
		SmallNumber = ftNumber,
		STRING = ft_String,
		String = ft_String,
		/// <summary>
		/// Table row number: the value CardInputFormModel.LoadData uses.
		/// </summary>
		TABLE_ROW_NUMBER = 59,
		TEXT = ft_Text,
		Text = ft_Text,
		text = ft_Text,
		Time = TIME,
		time = TIME,
		/// <summary>
		/// Time code: the value DefinitionSyncDAO.FieldTypeToDataType and DefinitionSyncDAO.FieldTypeConverter use.
		/// </summary>
		TimeCode = 60,
		/// <summary>
		/// Time span: the value DataDesignOperation.FilterFieldTimeStamp uses.
		/// </summary>
		TimeSpan = 61,
		TIMESTAMP = ft_TimeStamp,
		Timestamp = ft_TimeStamp,
		UniqueIdentifier = ft_Guid,
		/// <summary>
		/// Usercode: the value SqlGeneraterBaseMysql.GetFieldValueSqlStr uses.
		/// </summary>
		Usercode = 62,
		UUID = ft_Guid,
		/// <summary>
		/// Zb field: the value SubSysAndSubjectManager.ConfigureManager uses.
		/// </summary>
		ZB_FIELD = 63,
		ZBXX_DATE = ft_Date,
		ZB = ZB_FIELD,
		/// <summary>
		/// Fixed text (a string of set length) and free text (long text): the values SortSetting's FieldTypeConverter shows as 字符.
		/// </summary>
		FixedText = ft_String,
		FreeText = ft_Text,
		File = FIELDTYPE_FILE,
		SmallInt = FT_SHORT,
		BigInt = FT_LONG,
		VarChar = ft_String,
		/// <summary>
		/// Unicode variable-length string (SQL nvarchar): the value FilterSettingFrmProvider.FieldTypeConverter uses.
		/// </summary>
		NVarChar = 64,
		/// <summary>
		/// Unicode fixed-length string (SQL nchar): the value FilterSettingFrmProvider.FieldTypeConverter uses.
		/// </summary>
		NChar = 65,
		/// <summary>
		/// Small date and time (SQL smalldatetime): the value FilterSettingFrmProvider.FieldTypeConverter uses.
		/// </summary>
		SmallDateTime = 66,
		/// <summary>
		/// Asset: the value FilterSettingFrmProvider.FieldTypeConverter uses.
		/// </summary>
		Asset = 67,
		/// <summary>
		/// Variable-length binary (SQL varbinary): the value FilterSettingFrmProvider.FieldTypeConverter uses.
		/// </summary>
		VarBinary = 68,
	}
}
