/*
 * Registers FC_FieldMap, which maps one source field to one target field in a float copy
 * definition, and creates an FC_FieldMapNode for each call.
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_FieldMap : FC_DefiningFunction {
        internal FC_FieldMap() : base("FC_FieldMap", "定义浮动行拷贝的指标映射") {
            this.Description = "定义浮动行拷贝的指标映射";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            // The source field name is the only optional argument. An empty one leaves the node's
            // source name null, while the target name is always required.
            appendParameter("SrcFieldName", "源指标名称", FunctionParameter.PARAM_STRING, true, true, null);
            appendParameter("DestFieldName", "目标指标名称", FunctionParameter.PARAM_STRING, false, true, null);
        }
        
        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new FC_FieldMapNode(token, this, parameters);
        }
    }
}
