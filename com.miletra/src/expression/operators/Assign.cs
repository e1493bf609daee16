/*
 * The assignment operator. Operand1 must be a DynamicDataNode, which receives Operand2's value
 * converted to Operand1's result type. The expression itself yields VOID.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.operators
{
    /// <summary>赋值（=）：把 Operand2 的值写入 Operand1（数据节点），结果为 VOID</summary>
    public class Assign : Operator
    {
        public static readonly Assign ASSIGN = new Assign();

        public Assign()
            : base("=")
        {
        }

        public override bool isAssign()
        {
            return true;
        }

        public override int judgeResultType(Node operand1, Node operand2)
        {
            return DataType.VOID;
        }

        public override AbstractData calculate(ExprExecContext context, Node operand1, Node operand2)
        {
            // The cast throws InvalidCastException when the left side is not a DynamicDataNode,
            // such as a constant. Read-only targets are refused by the target's own assignData.
            DynamicDataNode target = (DynamicDataNode)operand1;
            AbstractData value = operand2.GetResult(context);
            int type = target.GetResultType();
            // A null value becomes the typed null of the target's type instead of being converted.
            // Anything else goes through convertTo, so assigning the integer 3 to a FLOAT target
            // stores the converted value.
            target.assignData(context, value.isNull ? AbstractData.getNullValue(type) : value.convertTo(type));
            return VoidData.VOID;
        }
    }
}
