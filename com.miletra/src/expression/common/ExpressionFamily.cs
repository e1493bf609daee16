using CaltaFen.ROL.Definitions;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 表达式（指标）类型族的分界：数据类型在前，核算结果字段的类型从AccountField起
    /// </summary>
    public static class ExpressionFamily
    {
        /// <summary>
        /// 核算结果字段类型的起点，位于所有数据类型（FieldType的取值都小于128）之后
        /// </summary>
        public const FieldType AccountField = (FieldType)128;
    }
}
