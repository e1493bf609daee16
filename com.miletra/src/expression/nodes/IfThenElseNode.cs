/*
 * Chooses between two branches by a condition, evaluating the condition and then only the chosen
 * branch. After setIfThenElse the then branch is never null, because VoidNode.VOID stands in for
 * it. An else branch left null is dropped from the children, and a false condition then yields a
 * null value typed like the then branch.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.token;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// IF(条件, 真值, 假值)：只计算被选中的分支；省略假值时条件不成立得到空值。
    /// </summary>
    public class IfThenElseNode : Node
    {
        public IfThenElseNode(Token token, Node condition, Node thenNode, Node elseNode)
            : base(token)
        {
            ConditionNode = condition;
            ThenNode = thenNode;
            ElseNode = elseNode;
        }

        /// <summary>先建立节点，再由 setIfThenElse 给出条件与分支</summary>
        public IfThenElseNode(Token token)
            : this(token, null, VoidNode.VOID, null)
        {
        }

        /// <summary>设置条件与分支；没有值的分支（null）以 VoidNode.VOID 代替，条件成立时什么也不做</summary>
        public void setIfThenElse(Node condition, Node thenNode, Node elseNode)
        {
            ConditionNode = condition;
            ThenNode = thenNode ?? VoidNode.VOID;
            ElseNode = elseNode;
        }

        /// <summary>
        /// The JsConstruct indices order the JS constructor arguments as condition, then, else.
        /// </summary>
        [JsConstruct(0)]
        public Node ConditionNode { get; private set; }

        /// <summary>条件成立时的分支没有值（省略或空）</summary>
        public bool IsThenVoid()
        {
            return ThenNode == null || ThenNode is VoidNode;
        }

        /// <summary>条件不成立时的分支没有值（省略或空）</summary>
        public bool IsElseVoid()
        {
            return ElseNode == null || ElseNode is VoidNode;
        }

        /// <summary>条件节点（同 ConditionNode）</summary>
        public Node IfNode
        {
            get { return ConditionNode; }
        }

        [JsConstruct(1)]
        public Node ThenNode { get; private set; }

        [JsConstruct(2)]
        public Node ElseNode { get; private set; }

        public override string JsType
        {
            get { return "IfThenElseNode"; }
        }

        public override int ChildCount
        {
            // Without an else branch only the condition and the then branch are children, so index
            // 2 is out of range.
            get { return ElseNode == null ? 2 : 3; }
        }

        public override Node GetChild(int index)
        {
            switch (index)
            {
                case 0: return ConditionNode;
                case 1: return ThenNode;
                case 2: if (ElseNode != null) return ElseNode; break;
            }
            throw new System.ArgumentOutOfRangeException("index");
        }

        public override AbstractData GetResult(ExprExecContext exprExecContext)
        {
            if (ConditionNode.GetResult(exprExecContext).AsBool)
                return ThenNode.GetResult(exprExecContext);
            if (ElseNode != null)
                return ElseNode.GetResult(exprExecContext);
            // With no else branch the result is the null value of the then branch's type; for an
            // integer then branch that is a null integer.
            return AbstractData.getNullValue(ThenNode.GetResultType());
        }

        public override int GetResultType()
        {
            int t = ThenNode.GetResultType();
            if (ElseNode == null)
                return t;
            int e = ElseNode.GetResultType();
            // UNKNOWN on one side gives the other side's type; a then branch of INTEGER with an
            // else branch of UNKNOWN gives INTEGER.
            if (t == e || e == DataType.UNKNOWN)
                return t;
            if (t == DataType.UNKNOWN)
                return e;
            if (DataType.IsNumber(t) && DataType.IsNumber(e))
                return (t == DataType.INTEGER && e == DataType.INTEGER) ? DataType.INTEGER : DataType.FLOAT;
            return DataType.UNKNOWN;
        }
    }
}
