/*
 * Stands in a formula for a shared expression that already has its query fields allocated. It
 * exposes that expression as its only child and forwards the result, result type, dynamic-data
 * test and description to it.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 以一个表达式为值的数据节点：公式引用计算指标或表达式数据链接时，引用处是这个节点，
    /// 其值是所引用表达式（共用的，已分配查询字段）的值。
    /// </summary>
    public class ExpressionDataNode : DynamicDataNode
    {
        public ExpressionDataNode(Expression expression)
        {
            Expression = expression;
            // The node reports the referenced expression's token, so errors and descriptions point
            // at that expression; the argument must not be null.
            Token = expression.Token;
        }

        /// <summary>所引用的表达式</summary>
        public Expression Expression { get; private set; }

        public override int ChildCount
        {
            get { return 1; }
        }

        public override Node GetChild(int index)
        {
            if (index != 0)
                throw new System.ArgumentOutOfRangeException("index");
            return Expression;
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // Evaluates the referenced expression on every call; nothing is cached in this node.
            return Expression.GetResult(exprExecContext);
        }

        public override int GetResultType()
        {
            return Expression.GetResultType();
        }

        /// <summary>引用常量表达式时不是动态数据</summary>
        public override bool ContainsDynamicData
        {
            get { return Expression.ContainsDynamicData; }
        }

        /// <summary>所引用的表达式是共用的，不随引用它的公式释放</summary>
        public override void releaseParsingInfo()
        {
        }

        public override string GetDescription(object getAider)
        {
            return Expression.GetDescription(getAider);
        }
    }
}
