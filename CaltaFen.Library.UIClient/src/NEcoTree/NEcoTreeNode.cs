using System.Collections.Generic;
using System.Drawing;

namespace CaltaFen.Library.UIClient.NEcoTree
{
    /// <summary>
    /// 树图的节点：下级节点与布局后的位置、大小。Subclasses decide what a node shows by
    /// measuring and drawing its content.
    /// </summary>
    public abstract class NEcoTreeNode
    {
        private readonly List<NEcoTreeNode> _children = new List<NEcoTreeNode>();

        protected NEcoTreeNode()
        {
            BackColor = Color.White;
        }

        /// <summary>
        /// 上级节点，根为空
        /// </summary>
        public NEcoTreeNode Parent { get; internal set; }

        /// <summary>
        /// 下级节点
        /// </summary>
        public IList<NEcoTreeNode> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// 节点的背景色
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// 布局后节点所占的区域
        /// </summary>
        public Rectangle Bounds { get; internal set; }

        internal void AddChild(NEcoTreeNode child)
        {
            child.Parent = this;
            _children.Add(child);
        }

        /// <summary>
        /// 节点内容的大小，宽度不超过 maxWidth
        /// </summary>
        public abstract Size Measure(Graphics g, Font font, int maxWidth);

        /// <summary>
        /// 在 Bounds 中画出节点
        /// </summary>
        public abstract void Draw(Graphics g, Font font);
    }
}
