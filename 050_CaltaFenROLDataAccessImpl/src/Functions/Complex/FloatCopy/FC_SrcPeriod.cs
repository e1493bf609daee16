/*
 * Registers FC_SrcPeriod, which takes the period offset parts for a float copy's source data, and
 * creates an FC_SrcPeriodNode for each call. After the identifier it accepts any number of
 * period-part arguments.
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_SrcPeriod : FC_DefiningFunction {
        internal FC_SrcPeriod() : base("FC_SrcPeriod", "设置浮动行拷贝是否自动匹配指标") {
            this.Description = "设置浮动行拷贝是否自动匹配指标";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            appendParameter("PeriodPart", "源数据所处时期偏移量", FunctionParameter.PARAM_STRING, false, true, null);
            IsInfiniteParameter = true;
        }
        
        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters) {
            return new FC_SrcPeriodNode(token, this, parameters);
        }
    }
}
