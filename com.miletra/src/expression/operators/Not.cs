/*
 * Logical negation as a pluggable Operator. It reads only Operand1 as a boolean and always returns
 * a boolean, ignoring Operand2.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.operators
{
    /// <summary>逻辑非（!）：一元运算，只用 Operand1</summary>
    public class Not : Operator
    {
        public Not()
            : base("!", "非")
        {
        }

        public override int judgeResultType(Node operand1, Node operand2)
        {
            return DataType.BOOLEAN;
        }

        public override AbstractData calculate(ExprExecContext context, Node operand1, Node operand2)
        {
            return BoolData.valueOf(!operand1.GetResult(context).AsBool);
        }
    }
}
