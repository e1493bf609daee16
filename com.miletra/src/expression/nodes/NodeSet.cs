/*
 * A duplicate-free container over a fixed group of nodes, so that the NodeContainer walks (listing
 * fields, allocating query fields) run once over all of them together.
 */
using System.Collections.Generic;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 一组节点（如分析表要一并求值的各表达式）：作为节点容器，可一并列出、分配查询字段；同一节点只加入一次。
    /// </summary>
    public class NodeSet : NodeContainer
    {
        private readonly List<Node> _nodes = new List<Node>();

        /// <summary>以已有的节点建立（可为 null）</summary>
        public NodeSet(IEnumerable<Node> nodes)
        {
            // A null sequence gives an empty set. Nulls and repeats inside the sequence are
            // dropped by Add.
            if (nodes != null)
            {
                foreach (Node node in nodes)
                    Add(node);
            }
        }

        public override int ChildCount
        {
            get { return _nodes.Count; }
        }

        public override Node GetChild(int index)
        {
            // Relies on the List indexer, so an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException.
            return _nodes[index];
        }

        public bool Add(Node node)
        {
            // The duplicate check uses List.Contains, which compares with the node's Equals, and
            // costs linear time per Add. Returns false when the node was not added.
            if (node == null || _nodes.Contains(node))
                return false;
            _nodes.Add(node);
            return true;
        }

        public bool Contains(Node node)
        {
            return _nodes.Contains(node);
        }
    }
}
