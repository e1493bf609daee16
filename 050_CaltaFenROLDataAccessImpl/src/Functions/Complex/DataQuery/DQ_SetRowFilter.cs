/*
 * Defines the expression function that attaches a row filter expression to a query, and the node
 * storing it. The filter parameter is registered with an extra argument 4 instead of
 * isNotRecordWrite. The node reads that parameter with GetArgumentLiteral rather than
 * GetArgumentX. DoVisit passes the node to the visitor's OnSetRowFilter.
 */
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
    /// <summary>
    /// 设置查询的行过滤条件的函数
    /// </summary>
    internal sealed class DQ_SetRowFilter : EBDQ_DefiningFunction
    {
        internal DQ_SetRowFilter()
            : base("DQ_SetRowFilter", "设置查询的过滤条件")
        {
            Description = "设置查询的过滤条件";
            appendParameter("QueryName", "查询的名称", isNotRecordWrite: true);
            appendParameter("FilterExpression", "过滤条件表达式", 4);
        }

        protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new DQ_SetRowFilterNode(token, this, parameters);
        }
    }

    /// <summary>
    /// 设置查询的行过滤条件的函数节点
    /// </summary>
    internal sealed class DQ_SetRowFilterNode : EBDQ_DefiningFunctionNode
    {
        private readonly string _filterExpression;

        internal DQ_SetRowFilterNode(Token token, EBDQ_DefiningFunction definingFunction, NodeList parameters) 
            : base(token, definingFunction, parameters)
        {
            // The filter is argument 1 because argument 0 is the query name. It is stored once as
            // a string and returned unchanged by FilterExpression.
            _filterExpression = GetArgumentLiteral(1);
        }

        internal string FilterExpression
        {
            get
            {
                return _filterExpression;
            }
        }

        internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
        {
            visitor.OnSetRowFilter(this);
        }
    }

}
