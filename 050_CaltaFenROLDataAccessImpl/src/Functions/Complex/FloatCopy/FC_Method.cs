/*
 * Registers FC_Method, which chooses how a float copy treats target data, and creates an
 * FC_MethodNode for each call. The method is given by name as the second argument.
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_Method : FC_DefiningFunction {
        internal FC_Method() : base("FC_Method", "设置浮动行拷贝的目标数据处理方法") {
            this.Description = "设置浮动行拷贝的目标数据处理方法";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            // The accepted names are the ones Method.TryValueOf knows.
            appendParameter("Method", "目标数据的处理方法", FunctionParameter.PARAM_STRING, false, true, null);
        }

        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new FC_MethodNode(token, this, parameters);
        }
    }
}
