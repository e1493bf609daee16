/*
 * Registers FC_Condition, which sets the filter of a float copy definition from a boolean
 * expression, and creates an FC_ConditionNode for each call. Both the identifier and the filter
 * expression are required.
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_Condition : FC_DefiningFunction {
        internal FC_Condition() : base("FC_Condition", "设置浮动行拷贝的过滤条件") {
            this.Description = "设置浮动行拷贝的过滤条件";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            appendParameter("FilterExpression", "过滤条件表达式", FunctionParameter.PARAM_BOOLEAN);
        }
        
        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters) {
            return new FC_ConditionNode(token, this, parameters);
        }
    }
}
