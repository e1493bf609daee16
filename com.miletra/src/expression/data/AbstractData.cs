/*
 * Base of all typed expression values. A subclass supplies dataType, isNull and AsObject and
 * overrides the readers it can answer directly. The base readers parse AsString with invariant
 * culture and throw DataTypeError on text that does not fit. The static valueOf overloads wrap CLR
 * values, convertTo and getNullValue map DataType codes to concrete classes, and compare supplies
 * the ordering behind CompareTo, Equals and GetHashCode.
 */
using System;
using System.Globalization;

namespace com.miletra.expression.data
{
    /// <summary>
    /// 表达式中的一个值。子类按数据类型保存值；空值（isNull）按各类型读作 0、空串、false 或最小日期。
    /// </summary>
    [Serializable]
    public abstract class AbstractData : IComparable
    {
        public const int typeString = DataType.STRING;
        public const int TYPE_VOID = DataType.VOID;

        /// <summary>
        /// Shared so that numbers and dates read the same way whatever the thread's culture.
        /// </summary>
        protected static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>数据类型（DataType 中的编码）</summary>
        public abstract int dataType { get; }

        /// <summary>是否空值</summary>
        public abstract bool isNull { get; }

        /// <summary>值本身，空值为 null</summary>
        public abstract object AsObject { get; }

        public virtual string AsString
        {
            get { return isNull ? string.Empty : Convert.ToString(AsObject, Invariant); }
        }

        public virtual int AsInt
        {
            // Rounds half away from zero: 2.5 gives 3 and -2.5 gives -3.
            get { return isNull ? 0 : (int)Math.Round(AsFloat, MidpointRounding.AwayFromZero); }
        }

        public virtual double AsFloat
        {
            get
            {
                if (isNull)
                    return 0d;
                double d;
                // The Float style allows a sign, a decimal point and an exponent but no thousands
                // separator, so " 1.5 " reads as 1.5 and "1,5" throws.
                if (double.TryParse(AsString.Trim(), NumberStyles.Float, Invariant, out d))
                    return d;
                throw new DataTypeError(string.Format("值<{0}>不能转换为数值", AsString));
            }
        }

        public virtual decimal AsCurrency
        {
            // The cast throws OverflowException for a number beyond the decimal range.
            get { return isNull ? 0m : (decimal)AsFloat; }
        }

        public virtual bool AsBool
        {
            get
            {
                if (isNull)
                    return false;
                string s = AsString.Trim();
                if (string.Equals(s, "true", StringComparison.OrdinalIgnoreCase) || s == "1")
                    return true;
                // Only these spellings are accepted, ignoring case and surrounding spaces.
                // Anything else, such as yes, throws.
                if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase) || s == "0" || s.Length == 0)
                    return false;
                throw new DataTypeError(string.Format("值<{0}>不能转换为逻辑值", s));
            }
        }

        public virtual DateTime AsDateTime
        {
            get
            {
                if (isNull)
                    return DateTime.MinValue;
                DateTime d;
                if (DateTime.TryParse(AsString, Invariant, DateTimeStyles.None, out d))
                    return d;
                throw new DataTypeError(string.Format("值<{0}>不能转换为日期", AsString));
            }
        }

        public DateTime AsDate
        {
            get { return AsDateTime.Date; }
        }

        /// <summary>
        /// 转换为指定类型的值；类型相同时返回自身。
        /// </summary>
        public AbstractData convertTo(int type)
        {
            // UNKNOWN and OBJECT mean any type, so the value is kept as it is.
            if (type == dataType || type == DataType.UNKNOWN || type == DataType.OBJECT)
                return this;
            // An empty value becomes the empty value of the target type instead of being read
            // through the converters below.
            if (isNull)
                return getNullValue(type);
            switch (type)
            {
                case DataType.FLOAT: return new FloatData(AsFloat);
                case DataType.STRING: return new StringData(AsString);
                // For example, FloatData 2.6 becomes IntData 3 through the rounding in AsInt.
                case DataType.INTEGER: return new IntData(AsInt);
                case DataType.BOOLEAN: return BoolData.valueOf(AsBool);
                case DataType.DATE: return new DateTimeData(AsDate, true);
                case DataType.DATETIME: return new DateTimeData(AsDateTime);
                case DataType.CURRENCY: return new CurrencyData(AsCurrency);
                case DataType.VOID: return VoidData.VOID;
                // GUID and any code not listed here cannot be a conversion target.
                default: throw new DataTypeError("不支持的数据类型(" + type + ")");
            }
        }

        /// <summary>
        /// 指定类型的空值
        /// </summary>
        public static AbstractData getNullValue(int type)
        {
            switch (type)
            {
                case DataType.FLOAT: return FloatData.NULL;
                case DataType.STRING: return StringData.NULL;
                case DataType.INTEGER: return IntData.NULL;
                case DataType.BOOLEAN: return BoolData.NULL;
                // DATE gets DateData.NULL, so the empty value still reports DATE. UNKNOWN, OBJECT,
                // GUID and any unknown code share ObjectData.NULL.
                case DataType.DATE: return DateData.NULL;
                case DataType.DATETIME: return DateTimeData.NULL;
                case DataType.CURRENCY: return CurrencyData.NULL;
                case DataType.VOID: return VoidData.VOID;
                default: return ObjectData.NULL;
            }
        }

        /// <summary>
        /// 按对象的 .NET 类型包装为表达式值；null 与 DBNull 得到无类型空值。
        /// </summary>
        public static AbstractData valueOf(object value)
        {
            if (value == null || value is DBNull)
                return ObjectData.NULL;
            AbstractData data = value as AbstractData;
            // An expression value is returned as the same object, never wrapped again.
            if (data != null)
                return data;
            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Boolean: return BoolData.valueOf((bool)value);
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32: return new IntData(Convert.ToInt32(value));
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    {
                        // Wide integers stay IntData only inside the int range, so 5000000000
                        // becomes FloatData. A UInt64 above Int64.MaxValue makes Convert.ToInt64
                        // throw OverflowException.
                        long l = Convert.ToInt64(value);
                        if (l >= int.MinValue && l <= int.MaxValue)
                            return new IntData((int)l);
                        return new FloatData(l);
                    }
                case TypeCode.Single:
                case TypeCode.Double: return new FloatData(Convert.ToDouble(value));
                case TypeCode.Decimal: return new CurrencyData((decimal)value);
                case TypeCode.DateTime: return new DateTimeData((DateTime)value);
                case TypeCode.String: return new StringData((string)value);
                case TypeCode.Char: return new StringData(value.ToString());
                // Any other type, Guid included, is kept inside an ObjectData.
                default: return new ObjectData(value);
            }
        }

        public static AbstractData valueOf(int value)
        {
            return new IntData(value);
        }

        public static AbstractData valueOf(double value)
        {
            return new FloatData(value);
        }

        public static AbstractData valueOf(decimal value)
        {
            return new CurrencyData(value);
        }

        public static AbstractData valueOf(bool value)
        {
            return BoolData.valueOf(value);
        }

        public static AbstractData valueOf(string value)
        {
            return value == null ? StringData.NULL : new StringData(value);
        }

        public static AbstractData valueOf(DateTime value)
        {
            return new DateTimeData(value);
        }

        /// <summary>
        /// 比较两个值：有数值参与时按数值，日期按日期，逻辑值按逻辑，否则按字符串（区分大小写的序数比较）。
        /// 空值小于任何非空值。
        /// </summary>
        public static int compare(AbstractData a, AbstractData b)
        {
            if (a.isNull || b.isNull)
                return (a.isNull ? 0 : 1) - (b.isNull ? 0 : 1);
            int ta = a.dataType, tb = b.dataType;
            if (DataType.IsNumber(ta) && DataType.IsNumber(tb))
            {
                // A currency side moves the comparison into decimal. A FloatData outside the
                // decimal range then makes AsCurrency throw OverflowException.
                if (ta == DataType.CURRENCY || tb == DataType.CURRENCY)
                    return a.AsCurrency.CompareTo(b.AsCurrency);
                return a.AsFloat.CompareTo(b.AsFloat);
            }
            // One date side is enough. The other side is read through AsDateTime, which throws
            // DataTypeError if its text is not a date.
            if (IsDate(ta) || IsDate(tb))
                return a.AsDateTime.CompareTo(b.AsDateTime);
            if (ta == DataType.BOOLEAN && tb == DataType.BOOLEAN)
                return a.AsBool.CompareTo(b.AsBool);
            // A number against text compares numerically when both texts parse: text 10 against
            // IntData 9 gives 1, where ordinal order would put 10 first.
            if (DataType.IsNumber(ta) || DataType.IsNumber(tb))
            {
                double da, db;
                if (double.TryParse(a.AsString, NumberStyles.Float, Invariant, out da)
                    && double.TryParse(b.AsString, NumberStyles.Float, Invariant, out db))
                    return da.CompareTo(db);
            }
            // Ordinal comparison is case-sensitive, so B sorts before a.
            return string.CompareOrdinal(a.AsString, b.AsString);
        }

        private static bool IsDate(int type)
        {
            return type == DataType.DATE || type == DataType.DATETIME;
        }

        public int CompareTo(object obj)
        {
            // A null argument becomes ObjectData.NULL, so any non-empty value compares greater
            // than it.
            return compare(this, valueOf(obj));
        }

        public override bool Equals(object obj)
        {
            AbstractData other = obj as AbstractData;
            if (other == null)
                return false;
            // Empty values equal each other whatever their type, so IntData.NULL equals
            // FloatData.NULL.
            if (isNull || other.isNull)
                return isNull && other.isNull;
            return compare(this, other) == 0;
        }

        public override int GetHashCode()
        {
            if (isNull)
                return 0;
            // Numbers hash by their double value, so IntData 1 and FloatData 1, which compare
            // equal, get the same hash.
            if (DataType.IsNumber(dataType))
                return AsFloat.GetHashCode();
            return AsString.GetHashCode();
        }

        public override string ToString()
        {
            return AsString;
        }
    }
}
