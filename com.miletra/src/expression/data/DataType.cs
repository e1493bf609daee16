/*
 * Integer type codes for expression values, with alias names for data formats and function
 * signatures that map to the same codes. Comparisons therefore work by value, whichever name a
 * caller used.
 */
namespace com.miletra.expression.data
{
    /// <summary>
    /// 表达式的数据类型编码（也以 ExprDataType 之名使用）。
    /// </summary>
    public class DataType
    {
        /// <summary>
        /// Protected, so the class holds constants only yet can still be derived from.
        /// </summary>
        protected DataType()
        {
        }

        /// <summary>未知（任意）类型</summary>
        public const int UNKNOWN = 0;
        public const int FLOAT = 1;
        public const int STRING = 2;
        public const int INTEGER = 3;
        public const int BOOLEAN = 4;
        public const int DATE = 5;
        public const int DATETIME = 6;
        public const int CURRENCY = 7;
        public const int OBJECT = 8;
        /// <summary>无返回值</summary>
        public const int VOID = 9;
        public const int GUID = 10;

        // 数据格式（049 DataFormat）用的名称
        public const int Number = FLOAT;
        public const int Char = STRING;
        public const int Integer = INTEGER;
        public const int Boolean = BOOLEAN;
        public const int Date = DATE;
        public const int DateTime = DATETIME;
        public const int Currency = CURRENCY;
        public const int Guid = GUID;

        // 函数参数与结果类型用的名称
        public const int BOOL = BOOLEAN;
        public const int DATATYPE_STRING = STRING;
        public const int DATATYPE_BOOLEAN = BOOLEAN;
        public const int DATATYPE_NUMBER = FLOAT;

        /// <summary>
        /// 是否数值类型（整数、浮点、货币）
        /// </summary>
        public static bool IsNumber(int type)
        {
            // BOOLEAN, DATE and DATETIME are not numeric, and compare and GetHashCode in
            // AbstractData rely on this split.
            return type == FLOAT || type == INTEGER || type == CURRENCY;
        }
    }
}
