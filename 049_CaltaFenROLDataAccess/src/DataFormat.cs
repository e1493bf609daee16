/*
 * Converts values between typed data and display strings, in both directions, following one user's
 * display options. The static constructor fills lookup tables that map '@' codes to .NET format
 * strings: boolean caption indexes, one number-format table per fraction-digit count plus an
 * optional-digit table, and date/time patterns. Each instance reads the user's zero, null and
 * grouping options from DataOptions once in its constructor and keeps them in properties and two
 * default format fields. The FormatData overloads use these to render values, and the ParseData
 * overloads apply the same null and zero conventions when reading text back. GetNumberFormat and
 * GetDateTimeFormat resolve '@' codes and pass any other format string through unchanged.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.text;
using CaltaFen.Framework.Log;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 数据格式解析工具
    /// </summary>
    public class DataFormat
    {
        /// <summary>
        /// 浮点型数据格式允许的最大小数位数
        /// </summary>
        public const int MaxFractionDigits = 15;

        /// <summary>
        /// 默认的字符串到日期类型的自动转换的格式
        /// </summary>
        public const string DefaultDateFormat = "yyyy'-'MM'-'dd";

        /// <summary>
        /// 默认的字符串到时间类型的自动转换的格式
        /// </summary>
        public const string DefaultTimeFormat = "HH:mm:ss.fff";

        /// <summary>
        /// 默认的字符串到日期时间类型的自动转换的格式
        /// </summary>
        public const string DefaultDateTimeFormat = "yyyy'-'MM'-'dd HH:mm:ss";

        #region Private Static Definition

        private static readonly string[] BoolTrueCaptions = new string[] { "是", "真", "TRUE", "T", "1" };
        private static readonly string[] BoolFalseCaptions = new string[] { "否", "假", "FALSE", "F", "0" };
        private static readonly Dictionary<string, int> BoolFormatsCaptionIndex = new Dictionary<string, int>();
        /// <summary>
        /// Holds MaxFractionDigits + 2 entries. Indexes 0 to 15 hold one table per fixed
        /// fraction-digit count. Index 16 holds the table with optional fraction digits that
        /// GetNumberFormat uses for a negative fractionDigits.
        /// </summary>
        private static readonly Dictionary<string, string>[] NumberFormatsTable = new Dictionary<string, string>[MaxFractionDigits + 2];
        private static readonly Dictionary<string, string> DateTimeFormatsTable = new Dictionary<string, string>(80);

        /// <summary>
        /// Builds the fixed-decimal tail of a custom number pattern. For example, 3 gives ".000"
        /// and 0 gives an empty string, so "'$'0" stays an integer pattern.
        /// </summary>
        private static string GetFractionDigitsString(int fractionDigits)
        {
            if (fractionDigits == 0)
            {
                return string.Empty;
            }
            // Slot 0 holds the decimal point, so the array needs one extra slot beyond the digit
            // count.
            char[] fractionDigitsString = new char[fractionDigits + 1];
            fractionDigitsString[0] = '.';
            for (int i = 1; i <= fractionDigits; i++)
            {
                fractionDigitsString[i] = '0';
            }
            return new string(fractionDigitsString);
        }

        /// <summary>
        /// Runs once, before first use of the class, and fills the three lookup tables. Every
        /// static helper depends on these tables, so a code added here becomes usable everywhere
        /// without other changes.
        /// </summary>
        static DataFormat()
        {
            // The value of each key is the shared index into BoolTrueCaptions and
            // BoolFalseCaptions. Add a new key only together with a caption in both arrays.
            BoolFormatsCaptionIndex.Add("@200", 0);
            BoolFormatsCaptionIndex.Add("@201", 1);
            BoolFormatsCaptionIndex.Add("@202", 2);
            BoolFormatsCaptionIndex.Add("@203", 3);
            BoolFormatsCaptionIndex.Add("@204", 4);
            // Fills indexes 0 through MaxFractionDigits. Index 16 is filled separately below. With
            // i = 2, "@100" becomes "N2", "@101" becomes "F2" and "@103" becomes "'￥'#,##0.00", so
            // 1234.5 renders as "￥1,234.50".
            for (int i = 0; i <= MaxFractionDigits; i++)
            {
                Dictionary<string, string> numberFormat = new Dictionary<string, string>(10);
                // "N" groups thousands and "F" does not. GetNumberFormat treats these two codes as
                // the grouped and ungrouped defaults.
                numberFormat.Add("@100", "N" + i);
                numberFormat.Add("@101", "F" + i);
                numberFormat.Add("@102", "'￥'0" + GetFractionDigitsString(i));
                numberFormat.Add("@103", "'￥'#,##0" + GetFractionDigitsString(i));
                numberFormat.Add("@104", "'$'0" + GetFractionDigitsString(i));
                numberFormat.Add("@105", "'$'#,##0" + GetFractionDigitsString(i));
                // "P" is the standard percent format: it multiplies the value by 100 before
                // printing i decimals.
                numberFormat.Add("@199", "P" + i);
                NumberFormatsTable[i] = numberFormat;
            }
            // The same codes as above, but "######" allows up to six optional decimals that are
            // dropped when zero. So 2.5 under "@101" prints "2.5", not "2.500000".
            Dictionary<string, string> cuurencyFormat = new Dictionary<string, string>(10);
            cuurencyFormat.Add("@100", "#,##0.######");
            cuurencyFormat.Add("@101", "0.######");
            cuurencyFormat.Add("@102", "'￥'0.######");
            cuurencyFormat.Add("@103", "'￥'#,##0.######");
            cuurencyFormat.Add("@104", "'$'0.######");
            cuurencyFormat.Add("@105", "'$'#,##0.######");
            cuurencyFormat.Add("@199", "0.######%");
            // 0x10 is index 16, the extra slot reserved by the MaxFractionDigits + 2 array size.
            NumberFormatsTable[0x10] = cuurencyFormat;

            // Codes "@300" to "@307" format a date only. Codes "@400" and up include a time, in
            // 24-hour (H) or 12-hour (h with tt) form.
            DateTimeFormatsTable.Add("@300", "yyyy'年'M'月'd'日'");
            DateTimeFormatsTable.Add("@301", "yyyy'年'MM'月'dd'日'");
            DateTimeFormatsTable.Add("@302", "yyyy'-'M'-'d");
            // "@303" and "@421" reuse the public default constants. GetDateTimeFormat falls back
            // to exactly these two codes.
            DateTimeFormatsTable.Add("@303", DataFormat.DefaultDateFormat);
            DateTimeFormatsTable.Add("@304", "M'月'd'日'");
            DateTimeFormatsTable.Add("@305", "MM'月'dd'日'");
            DateTimeFormatsTable.Add("@306", "M'-'d");
            DateTimeFormatsTable.Add("@307", "MM'-'dd");
            DateTimeFormatsTable.Add("@400", "yyyy'年'M'月'd'日' H'点'm'分'");
            DateTimeFormatsTable.Add("@401", "yyyy'年'MM'月'dd'日' HH'点'mm'分'");
            DateTimeFormatsTable.Add("@402", "yyyy'年'M'月'd'日' h'点'm'分' tt");
            DateTimeFormatsTable.Add("@403", "yyyy'年'MM'月'dd'日' hh'点'mm'分' tt");
            DateTimeFormatsTable.Add("@404", "yyyy'-'M'-'d H:m");
            DateTimeFormatsTable.Add("@405", "yyyy'-'MM'-'dd HH:mm");
            DateTimeFormatsTable.Add("@406", "yyyy'-'M'-'d h:m tt");
            DateTimeFormatsTable.Add("@407", "yyyy'-'MM'-'dd hh:mm tt");
            DateTimeFormatsTable.Add("@408", "M'月'd'日' H'点'm'分'");
            DateTimeFormatsTable.Add("@409", "MM'月'dd'日' HH'点'mm'分'");
            DateTimeFormatsTable.Add("@410", "M'月'd'日' h'点'm'分' tt");
            DateTimeFormatsTable.Add("@411", "MM'月'dd'日' hh'点'mm'分' tt");
            DateTimeFormatsTable.Add("@412", "M'-'d H:m");
            DateTimeFormatsTable.Add("@413", "MM'-'dd HH:mm");
            DateTimeFormatsTable.Add("@414", "M'-'d h:m tt");
            DateTimeFormatsTable.Add("@415", "MM'-'dd hh:mm tt");
            DateTimeFormatsTable.Add("@416", "yyyy'年'M'月'd'日' H'点'm'分's'秒'");
            DateTimeFormatsTable.Add("@417", "yyyy'年'MM'月'dd'日' HH'点'mm'分'ss'秒'");
            DateTimeFormatsTable.Add("@418", "yyyy'年'M'月'd'日' h'点'm'分's'秒' tttt");
            DateTimeFormatsTable.Add("@419", "yyyy'年'MM'月'dd'日' hh'点'mm'分'ss'秒' tttt");
            DateTimeFormatsTable.Add("@420", "yyyy'-'M'-'d H:m:s");
            DateTimeFormatsTable.Add("@421", DataFormat.DefaultDateTimeFormat);
            DateTimeFormatsTable.Add("@422", "yyyy'-'M'-'d h:m:s tt");
            DateTimeFormatsTable.Add("@423", "yyyy'-'MM'-'dd hh:mm:ss tt");
            DateTimeFormatsTable.Add("@424", "M'月'd'日' H'点'm'分's'秒'");
            DateTimeFormatsTable.Add("@425", "MM'月'dd'日' HH'点'mm'分'ss'秒'");
            DateTimeFormatsTable.Add("@426", "M'月'd'日' h'点'm'分's'秒' tttt");
            DateTimeFormatsTable.Add("@427", "MM'月'dd'日' hh'点'mm'分'ss'秒' tttt");
            DateTimeFormatsTable.Add("@428", "M'-'d H:m:s");
            DateTimeFormatsTable.Add("@429", "MM'-'dd HH:mm:ss");
            DateTimeFormatsTable.Add("@430", "M'-'d h:m:s tt");
            DateTimeFormatsTable.Add("@431", "MM'-'dd hh:mm:ss tt");
        }

        #endregion Private Static Definition

        /// <summary>
        /// The first character of each default format also acts as the grouping flag for
        /// UseGroupingForInt and UseGroupingForFloat. Both the properties and their setters rely on
        /// these starting values: "D" versus "N0", and "#,0" versus "0".
        /// </summary>
        private string _defaultIntFormat = "D";
        private string _defaultFloatFormat = "#,0";

        /// <summary>
        /// Reads this user's options through DataOptions, so the instance reflects them as they
        /// stood at construction and does not track later changes to the options.
        /// </summary>
        public DataFormat(int userId)
        {
            ShowZeroAsNull = DataOptions.GetShowZeroAsNull(userId);
            ShowNullAsZero = DataOptions.GetNullNumberAsZero(userId);
            NullNumberShowString = DataOptions.GetNullNumberShowString(userId);
            // The option value "null" is turned into a real null. Where NullNumberShowString is
            // the fallback, the numeric FormatData paths then show the data's own text, or return
            // null in the object overload.
            if ("null".Equals(NullNumberShowString))
            {
                NullNumberShowString = null;
            }
            // Sets _defaultIntFormat to "D", so integers print without thousand separators unless
            // a caller sets the property afterwards.
            UseGroupingForInt = false;
            // A positive MaxShowFractionDigits adds optional '#' decimals to the float format.
            // With 3, "#,0" becomes "#,0.###", so 1234.5 prints "1,234.5" and 1234 prints "1,234".
            int mfd = DataOptions.MaxShowFractionDigits;
            if (mfd > 0)
            {
                // Caps the optional decimals at 16. Values of zero or below leave the float format
                // as "#,0", which prints no decimals.
                if (mfd > 16)
                {
                    mfd = 16;
                }
                _defaultFloatFormat = _defaultFloatFormat + "." + StringHelper.stringOfChar('#', mfd);
            }

            // Runs after the decimal tail is built. The setter only removes or adds the leading
            // "#," and keeps the tail.
            UseGroupingForFloat = DataOptions.GetUseGroupingForNumber(userId);
        }

        #region Public Additional Properties

        /// <summary>
        /// When true, a numeric zero is rendered as an empty string by every FormatData overload.
        /// </summary>
        public bool ShowZeroAsNull { get; set; }

        /// <summary>
        /// When true, a null number is formatted like a value instead of being replaced by
        /// NullNumberShowString. ParseData turns a parsed zero back into the typed NULL, so the two
        /// conventions mirror each other.
        /// </summary>
        public bool ShowNullAsZero { get; set; }

        /// <summary>
        /// Text shown for a null number. It is also recognised by ParseData as meaning null.
        /// </summary>
        public string NullNumberShowString { get; set; }

        public string NotAuthorizedShowString { get; set; }

        /// <summary>
        /// Grouping for integers is encoded in the format itself: "N0" prints separators and "D"
        /// prints bare digits.
        /// </summary>
        public bool UseGroupingForInt
        {
            get
            {
                return _defaultIntFormat[0] == 'N';
            }
            set
            {
                _defaultIntFormat = value ? "N0" : "D";
            }
        }

        /// <summary>
        /// Grouping for floats is read from the "#," prefix of _defaultFloatFormat. The setter adds
        /// or removes that prefix and leaves the decimal tail untouched.
        /// </summary>
        public bool UseGroupingForFloat
        {
            get
            {
                return _defaultFloatFormat[0] == '#';
            }
            set
            {
                // A format such as "#,0.###" loses its first two characters "#," and becomes
                // "0.###".
                if (_defaultFloatFormat[0] == '#')
                {
                    if (!value)
                    {
                        _defaultFloatFormat = _defaultFloatFormat.Substring(2);
                    }
                }
                else if (_defaultFloatFormat[0] == '0')
                {
                    // The reverse edit: "0.###" becomes "#,0.###". Nothing happens when the flag
                    // already matches.
                    if (value)
                    {
                        _defaultFloatFormat = "#," + _defaultFloatFormat;
                    }
                }
            }
        }

        /// <summary>
        /// The format FormatData(AbstractData) uses for Number and Currency values, including the
        /// grouping prefix and the optional decimals set up in the constructor.
        /// </summary>
        public string DefaultFloatFormat
        {
            get
            {
                return _defaultFloatFormat;
            }
        }

        #endregion Public Additional Properties

        #region Public Method

        /// <summary>
        /// Formats with the instance defaults: _defaultFloatFormat for Number and Currency,
        /// _defaultIntFormat for Integer, a "是"/"否" caption for Boolean, and the default date or
        /// date-time pattern. Other types use AsString.
        /// </summary>
        public string FormatData(AbstractData data)
        {
            // A null non-numeric value returns its AsString at once. A null number returns the
            // null text unless ShowNullAsZero is set. In that case it falls through to the switch
            // and is read through AsFloat, AsCurrency or AsInt like any other value.
            if (data.isNull)
            {
                if (data.dataType == DataType.Number || data.dataType == DataType.Integer || data.dataType == DataType.Currency)
                {
                    if (!ShowNullAsZero)
                    {
                        return NullNumberShowString ?? data.AsString;
                    }
                }
                else
                {
                    return data.AsString;
                }
            }
            switch (data.dataType)
            {
                case DataType.Number:
                    {
                        double fvalue = data.AsFloat;
                        // The zero check runs after the null check. So with both ShowNullAsZero
                        // and ShowZeroAsNull set, a null number can still end up as an empty
                        // string if its read value is zero.
                        if (ShowZeroAsNull && fvalue == 0)
                        {
                            return string.Empty;
                        }
                        // The same float format serves both double and decimal values. For
                        // example, 1234.5 with "#,0.##" prints "1,234.5".
                        return fvalue.ToString(_defaultFloatFormat);
                    }
                case DataType.Currency:
                    {
                        decimal cvalue = data.AsCurrency;
                        if (ShowZeroAsNull && cvalue == 0m)
                        {
                            return string.Empty;
                        }
                        return cvalue.ToString(_defaultFloatFormat);
                    }
                case DataType.Char:
                    return data.AsString;
                case DataType.Integer:
                    {
                        int ivalue = data.AsInt;

                        if (ShowZeroAsNull && ivalue == 0)
                        {
                            return string.Empty;
                        }
                        return ivalue.ToString(_defaultIntFormat);
                    }
                // A null format selects caption index 0, which gives "是" or "否".
                case DataType.Boolean:
                    return BoolToString(data.AsBool, null);
                case DataType.Date:
                    {
                        DateTime dvalue = data.AsDate;
                        return dvalue.ToString(DataFormat.DefaultDateFormat);
                    }
                case DataType.DateTime:
                    return data.AsDateTime.ToString(DataFormat.DefaultDateTimeFormat);
                default:
                    break;
            }
            return data.AsString;
        }

        /// <summary>
        /// Uses the same null and zero rules as the default overload, but resolves the format per
        /// call through GetNumberFormat and GetDateTimeFormat. So a '@' code or a literal .NET
        /// format can be passed, and a null format falls back to the grouped or ungrouped default
        /// for the given digits.
        /// </summary>
        public string FormatData(AbstractData data, int fractionDigits, string format)
        {
            if (data.isNull)
            {
                if (data.dataType == DataType.Number || data.dataType == DataType.Integer || data.dataType == DataType.Currency)
                {
                    if (!ShowNullAsZero)
                    {
                        return NullNumberShowString ?? data.AsString;
                    }
                }
                else
                {
                    return data.AsString;
                }
            }
            switch (data.dataType)
            {
                case DataType.Number:
                    {
                        double fvalue = data.AsFloat;
                        if (ShowZeroAsNull && fvalue == 0)
                        {
                            return string.Empty;
                        }
                        // The grouping flag only matters when format is null or an unknown '@'
                        // code. Then it picks "@100" (N) or "@101" (F) for this many decimals.
                        return fvalue.ToString(GetNumberFormat(fractionDigits, format, UseGroupingForFloat));
                    }
                case DataType.Currency:
                    {
                        decimal cvalue = data.AsCurrency;
                        if (ShowZeroAsNull && cvalue == 0m)
                        {
                            return string.Empty;
                        }
                        return cvalue.ToString(GetNumberFormat(fractionDigits, format, UseGroupingForFloat));
                    }
                case DataType.Char:
                    return data.AsString;
                case DataType.Integer:
                    {
                        int ivalue = data.AsInt;
                        if (ShowZeroAsNull && ivalue == 0)
                        {
                            return string.Empty;
                        }
                        // Integers always resolve with 0 fraction digits, so a null format gives
                        // "N0" or "F0", chosen by UseGroupingForInt rather than the float flag.
                        return ivalue.ToString(GetNumberFormat(0, format, UseGroupingForInt));
                    }
                case DataType.Boolean:
                    return BoolToString(data.AsBool, format);
                case DataType.Date:
                    {
                        DateTime dvalue = data.AsDate;
                        return dvalue.ToString(GetDateTimeFormat(format, false));
                    }
                // A null format gives "yyyy-MM-dd HH:mm:ss" here and "yyyy-MM-dd" for Date.
                case DataType.DateTime:
                    return data.AsDateTime.ToString(GetDateTimeFormat(format, true));
            }
            return data.AsString;
        }

        /// <summary>
        /// Formats using the field's own type, fraction digits and show format. The digits are cast
        /// to int because GetNumberFormat indexes its table with them.
        /// </summary>
        public string FormatData(FieldDefine fieldDefine, object data)
        {
            return FormatData(data, fieldDefine.Type, (int)fieldDefine.FractionDigits, fieldDefine.ShowFormat);
        }

        /// <summary>
        /// Formats a raw object rather than an AbstractData, so null is tested on the object
        /// itself. Non-numeric nulls return null, not an empty string.
        /// </summary>
        public string FormatData(object data, FieldType fieldType, int fractionDigits, string format)
        {
            // An AbstractData is unwrapped first, so the Convert calls below see the plain value.
            if (data is AbstractData)
            {
                data = ((AbstractData)data).AsObject;
            }
            switch (fieldType)
            {
                case FieldType.Number:
                    {
                        if (data == null && !ShowNullAsZero)
                        {
                            return NullNumberShowString;
                        }
                        // Convert accepts any IConvertible, so an int, a decimal or a numeric
                        // string in the current culture all work here.
                        double fvalue = Convert.ToDouble(data);
                        if (ShowZeroAsNull && fvalue == 0)
                        {
                            return string.Empty;
                        }
                        return fvalue.ToString(GetNumberFormat(fractionDigits, format, UseGroupingForFloat));
                    }
                case FieldType.Currency:
                    {
                        if (data == null && !ShowNullAsZero)
                        {
                            return NullNumberShowString;
                        }
                        decimal cvalue = Convert.ToDecimal(data);
                        if (ShowZeroAsNull && cvalue == 0m)
                        {
                            return string.Empty;
                        }
                        return cvalue.ToString(GetNumberFormat(fractionDigits, format, UseGroupingForFloat));
                    }
                case FieldType.Char:
                    if (data == null)
                    {
                        return null;
                    }
                    return data.ToString();
                case FieldType.Integer:
                    {
                        if (data == null && !ShowNullAsZero)
                        {
                            return NullNumberShowString;
                        }
                        int ivalue = Convert.ToInt32(data);
                        if (ShowZeroAsNull && ivalue == 0)
                        {
                            return string.Empty;
                        }
                        return ivalue.ToString(GetNumberFormat(0, format, UseGroupingForInt));
                    }
                case FieldType.Boolean:
                    if (data == null)
                    {
                        return null;
                    }
                    // Any Int32 counts as true only when positive, so 1 is true while 0 and -1 are
                    // false. Other types go through Convert.ToBoolean, which accepts a bool or the
                    // strings "True" and "False".
                    bool b1 = data is Int32 ? (Int32)data > 0 : Convert.ToBoolean(data);
                    return BoolToString(b1, format);
                case FieldType.Date:
                    {
                        if (data == null)
                        {
                            return null;
                        }
                        DateTime dvalue = Convert.ToDateTime(data);
                        return dvalue.ToString(GetDateTimeFormat(format, false));
                    }
                case FieldType.DateTime:
                    {
                        if (data == null)
                        {
                            return null;
                        }
                        DateTime dvalue = Convert.ToDateTime(data);

                        return dvalue.ToString(GetDateTimeFormat(format, true));
                    }
            }
            // Field types without a case above, such as Guid or Comment, use the object's own
            // ToString.
            if (data == null)
            {
                return null;
            }
            return data.ToString();
        }

        /// <summary>
        /// Parses user text into a typed value, returning each type's NULL for empty input. When
        /// the strict attempt throws FormatException, it retries with default parsing. If the retry
        /// also fails, the first exception is thrown again. Other exceptions, such as
        /// OverflowException from int.Parse("3000000000"), are not caught here.
        /// </summary>
        public AbstractData ParseData(FieldType fieldType, string dataString)
        {
            try
            {
                switch (fieldType)
                {
                    case FieldType.Number:
                        {
                            // Empty text and the configured null text both read as null, so a
                            // displayed null survives a round trip.
                            if (string.IsNullOrEmpty(dataString)) return FloatData.NULL;
                            if (dataString.Equals(NullNumberShowString)) return FloatData.NULL;
                            // NumberStyles.Any accepts thousand separators, a currency symbol,
                            // parentheses, an exponent and surrounding white space under the
                            // current culture. So "$1,234.50" parses as 1234.5.
                            double value = double.Parse(dataString, System.Globalization.NumberStyles.Any);
                            // This mirrors the ShowNullAsZero display rule: a zero typed or shown
                            // by the user is stored as null, not as 0.
                            if (ShowNullAsZero && value == 0) return FloatData.NULL;
                            return new FloatData(value);
                        }
                    case FieldType.Currency:
                        {
                            if (string.IsNullOrEmpty(dataString)) return CurrencyData.NULL;
                            if (dataString.Equals(NullNumberShowString)) return CurrencyData.NULL;
                            decimal value = decimal.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return CurrencyData.NULL;
                            return new CurrencyData(value);
                        }
                    case FieldType.Char:
                        {
                            if (string.IsNullOrEmpty(dataString)) return StringData.NULL;
                            return new StringData(dataString);
                        }
                    case FieldType.Integer:
                        {
                            if (string.IsNullOrEmpty(dataString)) return IntData.NULL;
                            if (dataString.Equals(NullNumberShowString)) return IntData.NULL;
                            int value = int.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return IntData.NULL;
                            return new IntData(value);
                        }
                    case FieldType.Boolean:
                        {
                            // Unrecognised text parses as false rather than failing, because
                            // StringToBool is called without a custom true/false format.
                            if (string.IsNullOrEmpty(dataString)) return BoolData.NULL;
                            return new BoolData(StringToBool(dataString, null));
                        }
                    case FieldType.Date:
                        {
                            if (string.IsNullOrEmpty(dataString)) return DateData.NULL;
                            // ParseExact with a null provider uses the current culture. The text
                            // must match the pattern exactly, for example "2000-01-31". Otherwise
                            // the FormatException leads to the free-form DateTime.Parse retry
                            // below.
                            string format = GetDateTimeFormat(null, false);
                            DateTime value = DateTime.ParseExact(dataString, format, null);
                            return new DateData(value);
                        }
                    case FieldType.DateTime:
                        {
                            if (string.IsNullOrEmpty(dataString)) return DateTimeData.NULL;
                            string format = GetDateTimeFormat(null, false);
                            DateTime value = DateTime.ParseExact(dataString, format, null);
                            return new DateTimeData(value);
                        }
                    // A Guid that fails to parse has no retry case below, so its FormatException
                    // is thrown again as it was.
                    case FieldType.Guid:
                        {
                            if (string.IsNullOrEmpty(dataString)) return ObjectData.NULL;
                            return new ObjectData(new System.Guid(dataString));
                        }
                    case FieldType.Comment:
                        {
                            if (string.IsNullOrEmpty(dataString)) return StringData.NULL;
                            return new StringData(dataString);
                        }
                    // Any other field type throws a FormatException, which the catch block then
                    // throws again because the retry switch has no case for it.
                    default:
                        throw new FormatException("指标类型值不支持从字符串转换");
                }
            }
            catch (FormatException ex)
            {
                // The retry uses default styles for numbers and free-form DateTime.Parse for
                // dates. Any failure here is swallowed so that the original exception is the one
                // reported.
                try
                {
                    switch (fieldType)
                    {
                        case FieldType.Number:
                            {
                                double value = double.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return FloatData.NULL;
                                return new FloatData(value);
                            }
                        case FieldType.Currency:
                            {
                                decimal value = decimal.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return CurrencyData.NULL;
                                return new CurrencyData(value);
                            }
                        case FieldType.Integer:
                            {
                                int value = int.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return IntData.NULL;
                                return new IntData(value);
                            }
                        case FieldType.Date:
                            {
                                DateTime value = DateTime.Parse(dataString);
                                return new DateData(value);
                            }
                        case FieldType.DateTime:
                            {
                                DateTime value = DateTime.Parse(dataString);
                                return new DateTimeData(value);
                            }
                    }
                }
                catch (Exception)
                {
                }
                // Only reached when no retry case returned a value.
                throw ex;
            }
        }

        /// <summary>
        /// The same logic as the FieldType overload, keyed by the integer DataType codes. It has no
        /// Comment case.
        /// </summary>
        public AbstractData ParseData(int dataType, string dataString)
        {
            // Empty text is handled once, up front, through AbstractData.getNullValue, so the
            // cases below do not repeat the check.
            if (string.IsNullOrEmpty(dataString))
            {
                return AbstractData.getNullValue(dataType);
            }
            try
            {
                switch (dataType)
                {
                    case DataType.Currency:
                        {
                            if (dataString.Equals(NullNumberShowString)) return CurrencyData.NULL;
                            decimal value = decimal.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return CurrencyData.NULL;
                            return new CurrencyData(value);
                        }
                    case DataType.Number:
                        {
                            if (dataString.Equals(NullNumberShowString)) return FloatData.NULL;
                            double value = double.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return FloatData.NULL;
                            return new FloatData(value);
                        }
                    case DataType.Char:
                        {
                            return new StringData(dataString);
                        }
                    case DataType.Integer:
                        {
                            if (dataString.Equals(NullNumberShowString)) return IntData.NULL;
                            int value = int.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return IntData.NULL;
                            return new IntData(value);
                        }
                    case DataType.Boolean:
                        {
                            return new BoolData(StringToBool(dataString, null));
                        }
                    case DataType.Date:
                        {
                            string format = GetDateTimeFormat(null, false);
                            DateTime value = DateTime.ParseExact(dataString, format, null);
                            return new DateData(value);
                        }
                    case DataType.DateTime:
                        {
                            string format = GetDateTimeFormat(null, false);
                            DateTime value = DateTime.ParseExact(dataString, format, null);
                            return new DateTimeData(value);
                        }
                    case DataType.Guid:
                        {
                            return new ObjectData(new System.Guid(dataString));
                        }
                    default:
                        // An unsupported type code ends up rethrown from the catch block, since
                        // the retry switch has no case for it.
                        throw new FormatException("指标类型值不支持从字符串转换");
                }
            }
            catch (FormatException ex)
            {
                // Retries the numeric and date types with default parsing. If that also fails, the
                // original FormatException is thrown again.
                try
                {
                    switch (dataType)
                    {
                        case DataType.Number:
                            {
                                double value = double.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return FloatData.NULL;
                                return new FloatData(value);
                            }
                        case DataType.Currency:
                            {
                                decimal value = decimal.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return CurrencyData.NULL;
                                return new CurrencyData(value);
                            }
                        case DataType.Integer:
                            {
                                int value = int.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return IntData.NULL;
                                return new IntData(value);
                            }
                        case DataType.Date:
                            {
                                DateTime value = DateTime.Parse(dataString);
                                return new DateData(value);
                            }
                        case DataType.DateTime:
                            {
                                DateTime value = DateTime.Parse(dataString);
                                return new DateTimeData(value);
                            }
                    }
                }
                catch (Exception)
                {
                }
                throw ex;
            }
        }

        /// <summary>
        /// Wraps a FormatException into InvalidDataValueException, carrying the field code, the
        /// offending text and the parse message plus the field ID. Other exception types propagate
        /// unchanged.
        /// </summary>
        public object ParseData(FieldDefine fieldDefine, string dataString)
        {
            try
            {
                return ParseData(dataString, fieldDefine.Type, (int)fieldDefine.FractionDigits, fieldDefine.ShowFormat);
            }
            catch (FormatException ex)
            {
                // The message template reads: "value “{1}” of indicator [{0}] is invalid: {2}".
                throw new InvalidDataValueException(string.Format("指标[{0}]的值“{1}”无效：{2}",
                    fieldDefine.Code, dataString, ex.Message), fieldDefine.ID);
            }
        }

        /// <summary>
        /// Returns plain values instead of AbstractData: double, decimal, int, string, DateTime,
        /// and 1 or 0 for Boolean. Empty text gives null. The null text, and zero under
        /// ShowNullAsZero, give the typed NULL objects.
        /// </summary>
        public object ParseData(string dataString, FieldType fieldType, int fractionDigits, string format)
        {
            // This overload returns a real null for empty input, unlike the other two ParseData
            // overloads, which return typed NULL objects.
            if (string.IsNullOrEmpty(dataString))
            {
                return null;
            }
            try
            {
                switch (fieldType)
                {
                    case FieldType.Number:
                        {
                            // Matches the text NullNumberShowString displays, so the FormatData
                            // output for a null number parses back to a null value.
                            if (dataString.Equals(NullNumberShowString)) return FloatData.NULL;
                            double value = double.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return FloatData.NULL;
                            return value;
                        }
                    case FieldType.Currency:
                        {
                            if (dataString.Equals(NullNumberShowString)) return CurrencyData.NULL;
                            decimal value = decimal.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return CurrencyData.NULL;
                            return value;
                        }
                    case FieldType.Char:
                        {
                            return dataString;
                        }
                    case FieldType.Integer:
                        {
                            if (dataString.Equals(NullNumberShowString)) return IntData.NULL;
                            int value = int.Parse(dataString, System.Globalization.NumberStyles.Any);
                            if (ShowNullAsZero && value == 0) return IntData.NULL;
                            return value;
                        }
                    case FieldType.Boolean:
                        {
                            // The field's show format is passed on here. With "Yes/No", for
                            // example, "yes" becomes 1, because StringToBool compares upper-cased
                            // text against the part before the slash.
                            return StringToBool(dataString, format) ? 1 : 0;
                        }
                    case FieldType.Date:
                        {
                            string f = GetDateTimeFormat(null, false);
                            DateTime value = DateTime.ParseExact(dataString, f, null);
                            return value;
                        }
                    case FieldType.DateTime:
                        {
                            string f = GetDateTimeFormat(null, false);
                            DateTime value = DateTime.ParseExact(dataString, f, null);
                            return value;
                        }
                    case FieldType.Guid:
                        {
                            return new ObjectData(new System.Guid(dataString));
                        }
                    case FieldType.Comment:
                        {
                            return dataString;
                        }
                    default:
                        throw new FormatException("指标类型值不支持从字符串转换");
                }
            }
            catch (FormatException ex)
            {
                // The same retry as the other overloads. If this fallback also fails, the original
                // exception from the first attempt is the one thrown.
                try
                {
                    switch (fieldType)
                    {
                        case FieldType.Number:
                            {
                                double value = double.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return FloatData.NULL;
                                return new FloatData(value);
                            }
                        case FieldType.Currency:
                            {
                                decimal value = decimal.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return CurrencyData.NULL;
                                return new CurrencyData(value);
                            }
                        case FieldType.Integer:
                            {
                                int value = int.Parse(dataString);
                                if (ShowNullAsZero && value == 0) return IntData.NULL;
                                return new IntData(value);
                            }
                        case FieldType.Date:
                            {
                                DateTime value = DateTime.Parse(dataString);
                                return value;
                            }
                        case FieldType.DateTime:
                            {
                                DateTime value = DateTime.Parse(dataString);
                                return value;
                            }
                    }
                }
                catch (Exception)
                {
                }
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when the upper-cased text matches any built-in true caption, such as "t",
        /// "true", "1" or "是". Otherwise, it returns true only when a format holding '/' is given
        /// and the text equals its part before the slash. Null and all other text give false.
        /// </summary>
        public static bool StringToBool(string data, string format)
        {
            if (data == null) return false;
            // Upper-casing makes the Latin captions match in any case. Chinese captions are
            // unaffected.
            data = data.ToUpper();
            for (int i = 0; i < BoolTrueCaptions.Length; i++)
            {
                if (data.Equals(BoolTrueCaptions[i]))
                {
                    return true;
                }
            }
            // Only the true half of a custom "true/false" format is checked. For example, with
            // "ON/OFF", "off" and "maybe" both give false.
            if (format != null && format.IndexOf('/') >= 0)
            {
                int split = format.IndexOf('/');
                string trueString = format.Substring(0, split).ToUpper();
                return data.Equals(trueString);
            }
            return false;
        }

        public static string BoolToString(bool data, string format)
        {
            int index = 0;
            if (format != null)
            {
                // An unknown code leaves index at 0 through the explicit reset, because
                // TryGetValue sets the out value to default on a miss.
                if (format.Length > 1 && format[0] == '@')
                {
                    if (!BoolFormatsCaptionIndex.TryGetValue(format, out index))
                    {
                        index = 0;
                    }
                }
                else if (format.IndexOf('/') >= 0)
                {
                    int split = format.IndexOf('/');
                    if (!data)
                    {
                        return format.Substring(split + 1);
                    }
                    return format.Substring(0, split);
                }
            }
            if (!data)
            {
                return BoolFalseCaptions[index];
            }
            return BoolTrueCaptions[index];
        }

        /// <summary>
        /// Static wrappers that format one value through the same code resolution as FormatData,
        /// without the instance's null and zero display rules.
        /// </summary>
        public static string IntToString(int data, string format, bool useGrouping)
        {
            return data.ToString(GetNumberFormat(0, format, useGrouping));
        }

        public static string DoubleToString(double data, string format, bool useGrouping, int fractionDigits)
        {
            return data.ToString(GetNumberFormat(fractionDigits, format, useGrouping));
        }

        public static string DecimalToString(decimal data, string format, bool useGrouping, int fractionDigits)
        {
            return data.ToString(GetNumberFormat(fractionDigits, format, useGrouping));
        }

        /// <summary>
        /// A null format gives the default pattern: date-only here, date and time in
        /// DateTimeToString.
        /// </summary>
        public static string DateToString(DateTime data, string format)
        {
            return data.ToString(GetDateTimeFormat(format, false));
        }

        public static string DateTimeToString(DateTime data, string format)
        {
            return data.ToString(GetDateTimeFormat(format, true));
        }

        /// <summary>
        /// Resolves a number format. fractionDigits selects the table: a negative value picks the
        /// optional-digit table at index 16, and a value above 15 is clamped to 15. A known '@'
        /// code is then looked up, and any other non-null text is returned as-is as a .NET format.
        /// </summary>
        public static string GetNumberFormat(int fractionDigits, string format, bool useGrouping)
        {
            // For example, -1 with "@103" yields "'￥'#,##0.######", while 20 with "@101" yields
            // "F15".
            if (fractionDigits < 0)
            {
                fractionDigits = 16;
            }
            else if (fractionDigits > MaxFractionDigits)
            {
                fractionDigits = MaxFractionDigits;
            }
            Dictionary<string, string> numberFormats = NumberFormatsTable[fractionDigits];
            // A null format selects grouped "N" or plain "F" output, depending on useGrouping.
            if (format == null)
            {
                format = useGrouping ? "@100" : "@101";
            }
            // A bare "@" has length 1, so it is not looked up and is returned as a literal format.
            if (format.Length > 1 && format[0] == '@')
            {
                string f;
                // An unknown code such as "@150" falls back to "@100" or "@101" for the same digit
                // count, so it never throws.
                if (!numberFormats.TryGetValue(format, out f))
                {
                    format = useGrouping ? "@100" : "@101";
                    f = numberFormats[format];
                }
                return f;
            }
            return format;
        }

        private static string GetDateTimeFormat(string format, bool needTime)
        {
            // needTime only affects this fallback. A code from the other group, such as "@303" for
            // a DateTime value, is still honoured.
            if (format == null)
            {
                format = needTime ? "@421" : "@303";
            }
            if (format.Length > 1 && format[0] == '@')
            {
                string f;
                if (!DateTimeFormatsTable.TryGetValue(format, out f))
                {
                    format = needTime ? "@421" : "@303";
                    f = DateTimeFormatsTable[format];
                }
                return f;
            }
            return format;
        }

        /// <summary>
        /// Trims trailing zeros from the fraction part of already formatted text, and drops the
        /// point when nothing is left after it. For example, "12.500" gives "12.5", "12.000" gives
        /// "12", "3.50%" gives "3.5%", and "120" stays "120" because it has no point.
        /// </summary>
        public static string RemoveRedundantFractionZero(string number)
        {
            bool isPercent = false;
            int dot = number.IndexOf('.');
            int endIdx = number.Length - 1;
            // Text without a point, or ending in anything other than '0' or '%', is already
            // minimal and is returned unchanged.
            if (dot < 0 || number[endIdx] != '0')
            {
                if (dot >= 0 && number[endIdx] == '%')
                {
                    isPercent = true;
                }
                else
                {
                    return number;
                }
            }
            // The last character is already known to be '0' or '%', so the scan starts one
            // position earlier. dot moves to the first fraction digit, which bounds the scan.
            --endIdx;
            dot++;
            // Walks left over zeros. For "3.50%", endIdx starts at index 3 ('0') and stops at
            // index 2 ('5').
            for (; endIdx >= dot; endIdx--)
            {
                if (number[endIdx] != '0') break;
            }
            // If the scan reached the point, the point is cut off as well. Otherwise the last
            // non-zero digit is kept. For "12.000", endIdx ends at index 2, the '.', so the result
            // is "12".
            number = number.Substring(0, number[endIdx] == '.' ? endIdx : endIdx + 1);
            if (isPercent)
            {
                return number + '%';
            }
            return number;
        }

        #endregion Public Method
    }
}
