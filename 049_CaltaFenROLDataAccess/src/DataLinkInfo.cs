/*
 * Mutable holder that pairs one data link's field definition with its period modifier, its
 * dimension restriction and its expression data type code.
 */
using com.miletra.expression.common;

using CaltaFen.ROL.Definitions;
using com.miletra.period;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>数据链接对应的信息</summary>
    public class DataLinkInfo
    {
        public FieldDefine FieldDefine;
        public PeriodModifier PeriodModifier;
        public NameValueSet DimensionRestriction;
        public int ExpressionDataType;
    }
}
