/*
 * Registers FC_KeyFields, which names the key fields of a float copy target, and creates an
 * FC_KeyFieldsNode for each call. The parameter list is open-ended: after the identifier, every
 * further argument is one more key field name.
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_KeyFields : FC_DefiningFunction {
        internal FC_KeyFields() : base("FC_KeyFields", "指明浮动行拷贝的键指标") {
            this.Description = "指明浮动行拷贝的键指标";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            appendParameter("DestFieldName", "指标名称", FunctionParameter.PARAM_STRING, false, true, null);
            // 可以输入无穷个参数，最少不得低于2个
            this.IsInfiniteParameter = true;
        }
        
        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters) {
            return new FC_KeyFieldsNode(token, this, parameters);
        }
    }
}
