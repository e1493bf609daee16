/*
 * Represents "target = value" as an operator node whose result is always VOID. Evaluation computes
 * the value, converts it to the target's type and writes it through the target's assignData. For
 * dependency tracking, only the value side counts as read, while the target's WriteUID and any
 * writes inside the value count as writes. Expression.SortExpressions and SelfReadWrite depend on
 * this split.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 赋值：目标 = 值（运算公式），Operand1 是目标、Operand2 是值。计算时把值写入目标，结果为 VOID。
    /// </summary>
    public class AssignNode : OperatorNode
    {
        public AssignNode(Token token, DynamicDataNode target, Node value)
            : base(token, operators.Assign.ASSIGN)
        {
            setOperand(target, value);
            Target = target;
            Value = value;
            // Marking the target here means any node that appears as an assignment target reports
            // MightBeWrite, even before anything is executed.
            target.markMightBeWrite();
        }

        [JsConstruct(0)]
        public DynamicDataNode Target { get; private set; }

        [JsConstruct(1)]
        public Node Value { get; private set; }

        public override string JsType
        {
            get { return "AssignNode"; }
        }

        public override int ChildCount
        {
            get { return 2; }
        }

        public override Node GetChild(int index)
        {
            if (index == 0) return Target;
            if (index == 1) return Value;
            throw new System.ArgumentOutOfRangeException("index");
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            // The value is evaluated before the target is touched, so "A = A + 1" reads the old A.
            AbstractData value = Value.GetResult(exprExecContext);
            int type = Target.GetResultType();
            // A null value becomes the typed null of the target's type. Anything else is converted
            // with convertTo, so the target always receives data of its own declared type.
            Target.assignData(exprExecContext, value.isNull ? AbstractData.getNullValue(type) : value.convertTo(type));
            return VoidData.VOID;
        }

        public override int GetResultType()
        {
            return DataType.VOID;
        }

        /// <summary>读取的只是值一边，赋值目标不算读取</summary>
        public override void GetReadFieldUIDs(System.Collections.Generic.HashSet<int> uids)
        {
            // The target is left out, so in "A = A + 1" A counts as read only because the right
            // side reads it.
            Value.GetReadFieldUIDs(uids);
        }

        public override void GetWriteFieldUIDs(System.Collections.Generic.HashSet<int> uids)
        {
            // A WriteUID of 0 means that the target is not a field, as with variables, so nothing
            // is added. Writes nested inside the value are also collected.
            if (Target.WriteUID != 0)
                uids.Add(Target.WriteUID);
            Value.GetWriteFieldUIDs(uids);
        }
    }
}
