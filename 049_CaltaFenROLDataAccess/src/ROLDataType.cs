using com.miletra.expression.data;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 系统函数参数与结果所用的数据类型（取表达式库的数据类型值）
    /// </summary>
    public static class ROLDataType
    {
        /// <summary>
        /// 任意类型
        /// </summary>
        public const int ANY = DataType.UNKNOWN;

        /// <summary>
        /// 整数
        /// </summary>
        public const int INTEGER = DataType.INTEGER;

        /// <summary>
        /// 文本
        /// </summary>
        public const int TEXT = DataType.STRING;
    }
}
