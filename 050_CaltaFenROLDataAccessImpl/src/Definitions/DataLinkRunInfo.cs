/*
 * Plain holder pairing a field definition with a period modifier, a name-value dimension
 * restriction, an expression node and a query field; only code in the same assembly can set them.
 */
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.period;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions {
    public class DataLinkRunInfo {
        public FieldDefine FieldDefine { get; internal set; }
        public PeriodModifier PeriodModifier { get; internal set; }

        public NameValueSet DimensionRestriction { get; internal set; }

        public Expression ExpressionNode { get; internal set; }

        public QueryField QueryField { get; internal set; }
    }
}
