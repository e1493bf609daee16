/*
 * Gives function parameter and result types names that are the DataType codes themselves, so a
 * declared type compares directly with a value's dataType; Any is the UNKNOWN code that a null
 * ObjectData reports.
 */
namespace com.miletra.expression.data
{
    /// <summary>
    /// 函数参数与结果的类型编码，与 DataType 相同。
    /// </summary>
    public static class ResultTypes
    {
        public const int Any = DataType.UNKNOWN;
        public const int Float = DataType.FLOAT;
        public const int String = DataType.STRING;
        public const int Integer = DataType.INTEGER;
        public const int Boolean = DataType.BOOLEAN;
        public const int Date = DataType.DATE;
        public const int DateTime = DataType.DATETIME;
        public const int Currency = DataType.CURRENCY;
    }
}
