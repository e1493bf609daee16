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

        /// <summary>在末尾加入一个节点</summary>
        public void append(Node node)
        {
            Add(node);
        }
    }
}
