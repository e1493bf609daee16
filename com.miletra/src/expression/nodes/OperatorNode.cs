/*
 * A node that hands its evaluation and result typing to a pluggable Operator. The parser builds it
 * with the operator and then supplies the operands later through setOperand. Until that call both
 * operands are null and the node reports no children. A unary operator's missing second operand is
 * held as a VoidNode and is hidden from the child walk.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.operators;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 运算节点：运算交给 Operator，运算数由 setOperand 给出（一元运算的第二个运算数为 VoidNode.VOID）。
    /// </summary>
    public class OperatorNode : Node
    {
        public OperatorNode(Token token, Operator op)
            : base(token)
        {
            Operator = op;
        }

        public Operator Operator { get; private set; }

        public Node Operand1 { get; private set; }

        public Node Operand2 { get; private set; }

        public void setOperand(Node operand1, Node operand2)
        {
            // Operands can be replaced at any time. ChildCount is computed on each read, so it
            // always reflects the latest pair.
            Operand1 = operand1;
            Operand2 = operand2;
        }

        public override int ChildCount
        {
            // Examples: both operands null gives 0; Operand1 set with Operand2 = VoidNode.VOID
            // gives 1; two real nodes give 2. A null Operand1 hides Operand2 even when Operand2 is
            // set.
            get { return Operand1 == null ? 0 : Operand2 == null || Operand2 is VoidNode ? 1 : 2; }
        }

        public override Node GetChild(int index)
        {
            if (index == 0 && Operand1 != null) return Operand1;
            // Index 1 is valid only when Operand2 is a real, non-void node, matching ChildCount.
            if (index == 1 && ChildCount == 2) return Operand2;
            throw new System.ArgumentOutOfRangeException("index");
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // Both operands are passed as they stand, including a VoidNode second operand. Each
            // Operator decides which of them it reads.
            return Operator.calculate(exprExecContext, Operand1, Operand2);
        }

        public override int GetResultType()
        {
            return Operator.judgeResultType(Operand1, Operand2);
        }
    }
}
