/*
 * Defines the expression function that chooses how a query's grouped rows are summarized, and its
 * node. The node parses its one setting argument into the SummarizingMethod class from the Enums
 * namespace in its constructor. An unrecognized method therefore raises an ExpressionException
 * while the expression is built. Visitors then read the parsed item through
 * OnSetSummarizingMethod.
 */
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
    using SummarizingMethod = CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums.SummarizingMethod;

    /// <summary>
    /// 设置查询的分组合计方法的函数
    /// </summary>
    internal sealed class DQ_SetSummarizingMethod : EBDQ_DefiningFunction
    {
        internal DQ_SetSummarizingMethod()
            : base("DQ_SetSummarizingMethod", "设置查询的分组合计方法")
        {
            Description = "设置查询的分组合计方法";
            appendParameter("QueryName", "查询的名称", isNotRecordWrite: true);
            appendParameter("SummarizingMethod", "合计方法", isNotRecordWrite: true);
        }

        protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
        {
            return new DQ_SetSummarizingMethodNode(token, this, parameters);
        }
    }

    /// <summary>
    /// 设置查询的分组合计方法的函数节点
    /// </summary>
    internal sealed class DQ_SetSummarizingMethodNode : EBDQ_DefiningFunctionNode
    {
        private readonly SummarizingMethod _summarizingMethod;

        internal DQ_SetSummarizingMethodNode(Token token, EBDQ_DefiningFunction definingFunction, NodeList parameters)
            : base(token, definingFunction, parameters)
        {
            // Only "RollUp" and "Cube" are accepted, compared after upper-casing, so "rollup"
            // yields SummarizingMethod.RollUp. The error points at argument 1's token, because
            // argument 0 is the query name.
            if (!SummarizingMethod.TryValueOf(GetArgumentX(1), out _summarizingMethod))
            {
                throw new ExpressionException(parameters[1].Token, "无法识别的合计方法：" + GetArgumentX(1));
            }
        }

        internal SummarizingMethod SummarizingMethod
        {
            get
            {
                return _summarizingMethod;
            }
        }

        internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
        {
            visitor.OnSetSummarizingMethod(this);
        }
    }

}
