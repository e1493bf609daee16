/*
 * Adapts the OperatorNode/Operator mechanism to the binary operations. Typing and evaluation both
 * defer to BinaryOperatorNode's static routines, keyed by this operator's Name, so the two node
 * forms agree.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.operators
{
    /// <summary>
    /// 二元运算符（+ - * / % &amp; = &lt;&gt; &lt; &lt;= &gt; &gt;= AND OR）：写法与说明；
    /// 结果类型与计算同 BinaryOperatorNode。
    /// </summary>
    public class BinaryOperator : Operator
    {
        public BinaryOperator(string name, string title)
            : base(name, title)
        {
        }

        public override int judgeResultType(Node operand1, Node operand2)
        {
            // Name must be one of the spellings BinaryOperatorNode handles; otherwise the fallback
            // branches there apply.
            return BinaryOperatorNode.ResultType(Name, operand1, operand2);
        }

        public override AbstractData calculate(ExprExecContext context, Node operand1, Node operand2)
        {
            return BinaryOperatorNode.Evaluate(Name, context, operand1, operand2);
        }
    }
}
