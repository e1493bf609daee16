/*
 * Registers FC_ClearFirstly, which sets whether a float copy clears existing target data before
 * copying, and creates an FC_ClearFirstlyNode for each call.
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_ClearFirstly : FC_DefiningFunction {
        internal FC_ClearFirstly() : base("FC_ClearFirstly", "设置浮动行拷贝是否先清除目标中的原有数据") {
            this.Description = "设置浮动行拷贝是否先清除目标中的原有数据";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            appendParameter("ClearFirstly", "布尔值", FunctionParameter.PARAM_STRING, false, true, null);
            // Optional boolean expression with the default "true". Unlike the other arguments it
            // is passed with false as the fifth flag, and the node keeps its literal text.
            appendParameter("ClearCondition", "过滤条件表达式", FunctionParameter.PARAM_BOOLEAN, true, false, "true");
        }
        
        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters) {
            return new FC_ClearFirstlyNode(token, this, parameters);
        }
    }
}
