/*
 * Registers the FC_AddSrcOrderBy definition function, which adds one ordering field to the source
 * query of a float copy, and builds an FC_AddSrcOrderByNode for each call. Its arguments are the
 * definition identifier, the field name and a descending flag. Only the descending flag has a
 * default, "false".
 */
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy
{
    internal sealed class FC_AddSrcOrderBy : FC_DefiningFunction
    {
        public FC_AddSrcOrderBy() : base("FC_AddSrcOrderBy", "设置浮动行拷贝查询源数据时的排序指标")
        {
            this.Description = "设置浮动行拷贝查询源数据时的排序指标";
            appendParameter("FCID", "浮动行拷贝的定义的标识", FunctionParameter.PARAM_STRING, false, true, null);
            appendParameter("OrderByField", "排序指标的名称", FunctionParameter.PARAM_STRING, false, true, null);
            appendParameter("IsDescending", "是否是降序排列", FunctionParameter.PARAM_STRING, true, true, "false");
        }

        protected override FC_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new FC_AddSrcOrderByNode(token, this, parameters);
        }
    }
}
