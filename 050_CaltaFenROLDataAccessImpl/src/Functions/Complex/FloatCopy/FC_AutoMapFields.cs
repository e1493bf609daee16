/*
 * Registers the FC_AutoMapFields definition function, which switches automatic field matching on
 * or off for a float copy definition, and creates an FC_AutoMapFieldsNode for each call. Both
 * arguments, the identifier and the flag, are required strings without defaults.
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_AutoMapFields : FC_DefiningFunction
    {
        internal FC_AutoMapFields() : base("FC_AutoMapFields", "设置浮动行拷贝是否自动匹配指标")
        {
            this.Description = "设置浮动行拷贝是否自动匹配指标";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            appendParameter("AUTO", "是否自动匹配指标", FunctionParameter.PARAM_STRING, false, true, null);
        }

        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new FC_AutoMapFieldsNode(token, this, parameters);
        }
    }
}
