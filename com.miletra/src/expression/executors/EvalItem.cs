/*
 * Pairs a node with its most recent result: evaluate stores the node's result in Value, clear puts
 * back VoidData.VOID, and readData hands Value to whatever reads this item as a data source.
 */
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.executors
{
    /// <summary>
    /// 求值项：在区域的每一行计算一个节点，保存结果供其它表达式或条件读取。
    /// </summary>
    public class EvalItem : DataReader
    {
        public EvalItem(Node evalNode)
        {
            EvalNode = evalNode;
            Value = VoidData.VOID;
        }

        /// <summary>要计算的节点</summary>
        public Node EvalNode { get; private set; }

        /// <summary>最近一次计算的结果</summary>
        public AbstractData Value { get; private set; }

        /// <summary>用执行环境计算并保存结果</summary>
        public AbstractData evaluate(ExprExecContext context)
        {
            // If GetResult throws, Value keeps its previous content; EvalExecutor clears it in
            // that case.
            Value = EvalNode.GetResult(context);
            return Value;
        }

        /// <summary>清除结果</summary>
        public void clear()
        {
            Value = VoidData.VOID;
        }

        public AbstractData readData()
        {
            return Value;
        }
    }
}
