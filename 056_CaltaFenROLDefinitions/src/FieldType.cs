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
		AffixFile = FIELDTYPE_FILE,
		AllChars = ft_String,
		AlphaNumeric = ft_String,
		Attachment = FIELDTYPE_FILE,
		Bigdecimal = ft_Decimal,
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
		CHAR = ft_String,
		Char = ft_String,
		Chars = ft_String,
		Currency = ft_Decimal,
		DATE = ft_Date,
		Date = ft_Date,
		date = ft_Date,
		DATETIME = ft_DateTime,
		DateTime = ft_DateTime,
		Datetime = ft_DateTime,
		dateTime = ft_DateTime,
		DECIMAL = ft_Decimal,
		Decimal = ft_Decimal,
		Double = ft_Float,
		emDate = ft_Date,
		emNUMBER = ft_Float,
		emTimestamp = ft_TimeStamp,
		ENUM = FIELDTYPE_ENUM,
		ENum = FIELDTYPE_ENUM,
		EnumNumber = FIELDTYPE_ENUM,
		fdt_Image = ft_Picture,
		FIELD_TYPE_BIG_DECIMAL = ft_Decimal,
		FIELD_TYPE_BIGDECIMAL = ft_Decimal,
		FIELD_TYPE_BINARY = ft_Binary,
		FIELD_TYPE_BLOB = ft_Binary,
		FIELD_TYPE_BOOLEAN = ft_Logic,
		FIELD_TYPE_CHAR = ft_String,
		FIELD_TYPE_CHARACTER = ft_String,
		FIELD_TYPE_CLOB = ft_Text,
		FIELD_TYPE_CURRENCY = ft_Decimal,
		FIELD_TYPE_DATE = ft_Date,
		FIELD_TYPE_DATETIME = ft_DateTime,
		FIELD_TYPE_DATETIME_MI = ft_DateTime,
		FIELD_TYPE_DATETIME_SS = ft_DateTime,
		FIELD_TYPE_DECIMAL = ft_Decimal,
		FIELD_TYPE_DOUBLE = ft_Float,
		FIELD_TYPE_ERROR = ft_Error,
		FIELD_TYPE_FILE = FIELDTYPE_FILE,
		FIELD_TYPE_FLOAT = ft_Float,
		FIELD_TYPE_GUID = ft_Guid,
		FIELD_TYPE_IMAGE = ft_Picture,
		FIELD_TYPE_INTEGER = ft_Integer,
		FIELD_TYPE_INTEGER64 = ft_Integer,
		FIELD_TYPE_LOGIC = ft_Logic,
		FIELD_TYPE_LOGIC_CHAR = ft_Logic,
		FIELD_TYPE_LONG_CHAR = ft_Text,
		FIELD_TYPE_MONEY = ft_Decimal,
		FIELD_TYPE_PICTURE = ft_Picture,
		FIELD_TYPE_SMALL_FLOAT = ft_Float,
		FIELD_TYPE_STRING = ft_String,
		FIELD_TYPE_TEXT = ft_Text,
		FIELD_TYPE_TIMESTAMP = ft_TimeStamp,
		FIELD_TYPE_UNDEFINE = ft_Error,
		FIELD_TYPE_UNKNOWN = ft_Error,
		FIELD_TYPE_VARCHAR = ft_String,
		/// <summary>
		/// fieldtype accurate (ROLConvert)
		/// </summary>
		FIELDTYPE_ACCURATE = 10,
		/// <summary>
		/// fieldtype auto (HistoryReadonlyTableImpl)
		/// </summary>
		FIELDTYPE_AUTO = 15,
		FIELDTYPE_BINARY = ft_Binary,
		FIELDTYPE_BLOB = ft_Binary,
		FIELDTYPE_BYTES = ft_Binary,
		FIELDTYPE_CLOB = ft_Text,
		FIELDTYPE_DATE = ft_Date,
		FIELDTYPE_DATETIME = ft_DateTime,
		FieldType_DateTime = ft_DateTime,
		FIELDTYPE_DECIMAL = ft_Decimal,
		/// <summary>
		/// fieldtype enum (DataInputCommon)
		/// </summary>
		FIELDTYPE_ENUM = 13,
		/// <summary>
		/// fieldtype file (ROLConvert)
		/// </summary>
		FIELDTYPE_FILE = 12,
		FIELDTYPE_FLOAT = ft_Float,
		/// <summary>
		/// fieldtype fmt string (ROLConvert)
		/// </summary>
		FIELDTYPE_FMT_STRING = 11,
		FIELDTYPE_GUID = ft_Guid,
		FieldType_Int = ft_Integer,
		FIELDTYPE_INTEGER = ft_Integer,
		FIELDTYPE_LOGIC = ft_Logic,
		FieldType_Long = ft_Integer,
		FIELDTYPE_PICTURE = ft_Picture,
		FIELDTYPE_STRING = ft_String,
		FieldType_String = ft_String,
		FIELDTYPE_TEXT = ft_Text,
		FieldType_Text = ft_Text,
		/// <summary>
		/// fieldtype time (DataInputCommon)
		/// </summary>
		FIELDTYPE_TIME = 14,
		FIELDTYPE_TIMESTAMP = ft_TimeStamp,
		FILE = FIELDTYPE_FILE,
		FLOAT = ft_Float,
		Float = ft_Float,
		Float_Point = ft_Float,
		float_type = ft_Float,
		FloatByte = ft_Float,
		floats = ft_Float,
		ft_Attached = FIELDTYPE_FILE,
		FT_BINARY = ft_Binary,
		FT_BOOL = ft_Logic,
		FT_BOOLEAN = ft_Logic,
		FT_CHAR = ft_String,
		FT_DATE = ft_Date,
		FT_DATETIME = ft_DateTime,
		FT_DECIMAL = ft_Decimal,
		FT_FLOAT = ft_Float,
		FT_GUID = ft_Guid,
		FT_INTEGER = ft_Integer,
		FT_LONG = ft_Integer,
		FT_MONEY = ft_Decimal,
		FT_Number = ft_Float,
		FT_SHORT = ft_Integer,
		FT_STRING = ft_String,
		FT_TIME = FIELDTYPE_TIME,
		FT_TIMESTAMP = ft_TimeStamp,
		FT_UUID = ft_Guid,
		ftBoolean = ft_Logic,
		ftClearString = ft_String,
		ftDate = ft_Date,
		ftDateTime = ft_DateTime,
		ftDecimal = ft_Decimal,
		ftFloat = ft_Float,
		ftInteger = ft_Integer,
		ftLogic = ft_Logic,
		ftMemo = ft_Text,
		ftMiddleText = ft_Text,
		ftNumber = ft_Float,
		ftSmallText = ft_Text,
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
		IntByte = ft_Integer,
		INTEGER = ft_Integer,
		Integer = ft_Integer,
		integer = ft_Integer,
		it_Date = ft_Date,
		it_DateTime = ft_DateTime,
		it_Float = ft_Float,
		it_Int = ft_Integer,
		it_SmallInt = ft_Integer,
		it_String = ft_String,
		it_Time = FIELDTYPE_TIME,
		it_TinyInt = ft_Integer,
		Logic = ft_Logic,
		Long = ft_Integer,
		LONGTEXT = ft_Text,
		Memo = ft_Text,
		MemoString = ft_Text,
		MONEY = ft_Decimal,
		Money = ft_Decimal,
		money = ft_Decimal,
		NChars = ft_String,
		NUMBER = ft_Float,
		Number = ft_Float,
		NUMERIC = ft_Decimal,
		Numeric = ft_Decimal,
		NVARCHAR = ft_String,
		NVarchar = ft_String,
		PICTURE = ft_Picture,
		PictureFile = ft_Picture,
		REAL = ft_Float,
		ShortDate = ft_Date,
		ShortString = ft_String,
		Single = ft_Float,
		SMALLINT = ft_Integer,
		SmallNumber = ft_Float,
		STRING = ft_String,
		String = ft_String,
		TEXT = ft_Text,
		Text = ft_Text,
		text = ft_Text,
		TIME = FIELDTYPE_TIME,
		Time = FIELDTYPE_TIME,
		time = FIELDTYPE_TIME,
		TIMESTAMP = ft_TimeStamp,
		Timestamp = ft_TimeStamp,
		Unicode = ft_String,
		UniqueIdentifier = ft_Guid,
		UUID = ft_Guid,
	}
}
