/*
 * Exposes the data type codes inherited from data.DataType under the expression namespace and
 * turns a code into the name of its constant.
 */
namespace com.miletra.expression
{
    /// <summary>
    /// 表达式的数据类型编码，即 data.DataType（以这个名字直接在 com.miletra.expression 下使用）。
    /// </summary>
    public sealed class DataTypes : data.DataType
    {
        /// <summary>
        /// Private constructor: the class is used only for its inherited constants and static
        /// helper and is never instantiated.
        /// </summary>
        private DataTypes()
        {
        }

        /// <summary>数据类型编码的名称，如 INTEGER；未知的编码给出数字本身</summary>
        public static string getRawType(int type)
        {
            switch (type)
            {
                case UNKNOWN: return "UNKNOWN";
                case FLOAT: return "FLOAT";
                case STRING: return "STRING";
                case INTEGER: return "INTEGER";
                case BOOLEAN: return "BOOLEAN";
                case DATE: return "DATE";
                case DATETIME: return "DATETIME";
                case CURRENCY: return "CURRENCY";
                case OBJECT: return "OBJECT";
                case VOID: return "VOID";
                case GUID: return "GUID";
                // Unrecognized codes fall back to their decimal text; for example, 99 gives "99",
                // so the result is never null.
                default: return type.ToString();
            }
        }
    }
}
