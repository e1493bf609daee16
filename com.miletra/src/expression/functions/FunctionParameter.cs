

/*
 * Immutable description of one function parameter. Function.appendParameter creates it once, and
 * it is read when building Syntax, RequiredParameterCount and defaults such as Round's digit
 * count.
 */
namespace com.miletra.expression.functions
{
    /// <summary>
    /// 函数的一个参数的说明。
    /// </summary>
    public class FunctionParameter
    {
        /// <summary>
        /// The PARAM_ constants are aliases for the matching DataType values, so either name gives
        /// the same parameter type.
        /// </summary>
        public const int PARAM_ANY = data.DataType.UNKNOWN;
        public const int PARAM_FLOAT = data.DataType.FLOAT;
        public const int PARAM_STRING = data.DataType.STRING;
        public const int PARAM_INTEGER = data.DataType.INTEGER;
        public const int PARAM_BOOLEAN = data.DataType.BOOLEAN;
        public const int PARAM_DATE = data.DataType.DATE;
        public const int PARAM_DATETIME = data.DataType.DATETIME;

        public FunctionParameter(string name, string title, int dataType, bool omitable, bool nullable, object defaultValue, bool isNotRecordWrite)
        {
            // Values are stored as given, with no checks.
            Name = name;
            Title = title;
            DataType = dataType;
            Omitable = omitable;
            Nullable = nullable;
            DefaultValue = defaultValue;
            IsNotRecordWrite = isNotRecordWrite;
        }

        public string Name { get; private set; }

        public string Title { get; private set; }

        /// <summary>参数类型（DataType），0 为任意类型</summary>
        public int DataType { get; private set; }

        /// <summary>可以省略</summary>
        public bool Omitable { get; private set; }

        /// <summary>可以为空值</summary>
        public bool Nullable { get; private set; }

        /// <summary>省略时的缺省值，null 表示没有缺省值</summary>
        public object DefaultValue { get; private set; }

        /// <summary>该参数引用的数据只读不写</summary>
        public bool IsNotRecordWrite { get; private set; }
    }
}
