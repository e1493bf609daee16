/*
 * List of nodes, such as function arguments, with a helper that asks whether all of them can be
 * written as SQL, and an append alias for Add.
 */
using System.Collections.Generic;

namespace com.miletra.expression.nodes
{
    /// <summary>
    /// 节点列表（函数参数等）。
    /// </summary>
    public class NodeList : List<Node>
    {
        public NodeList()
        {
        }

        public NodeList(IEnumerable<Node> nodes)
            : base(nodes)
        {
        }

        /// <summary>能否转换为 SQL：每个节点都能转换时才能</summary>
        public bool canConvertToSQL(int databaseType)
        {
            // Null entries are skipped and do not block conversion, so an empty list or one that
            // holds only nulls returns true.
            foreach (Node node in this)
            {
                if (node != null && !node.canConvertToSQL(databaseType))
                    return false;
            }
            return true;
        }

        /// <summary>在末尾加入一个节点</summary>
        public void append(Node node)
        {
            Add(node);
        }
    }
}
