/*
 * Pairs the node whose value a statistic collects with an optional condition node, which is null
 * when there is no condition. Both fields are public and can be changed after construction.
 */
namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 数据节点的统计限定：统计的值节点与条件节点（没有条件时 condNode 为 null）。
    /// </summary>
    public class StatisticInfo
    {
        public StatisticInfo(Node valueNode, Node condNode)
        {
            this.valueNode = valueNode;
            this.condNode = condNode;
        }

        /// <summary>统计的值</summary>
        public Node valueNode;

        /// <summary>统计的条件</summary>
        public Node condNode;
    }
}
