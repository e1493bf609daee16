/*
 * Draws a top-down tree of NEcoTreeNode items in two passes and paints it with scrolling. Measure
 * walks the tree depth first, asking each node for its size and recording the tallest node of
 * every level and the width each subtree needs. Place then walks it again, centring each node over
 * its subtree and its children as a group beneath it, and returns the lowest edge so the scroll
 * area can fit. Layout runs only in InitData, so changes to nodes, MaxNodeWidth or Font appear
 * only after the next InitData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.NEcoTree.control
{
    /// <summary>
    /// 树图控件：根在上，各层向下排开，上下级之间以折线相连。Nodes are made with CreateNode
    /// under their parent; InitData lays the tree out from its root and shows it, scrolling when it
    /// is larger than the control.
    /// </summary>
    public class EcoTree : ScrollableControl
    {
        /// <summary>
        /// Vertical gap between the bottom of a level's tallest node and the top of the next level.
        /// </summary>
        private const int LevelSpace = 40;
        /// <summary>
        /// Horizontal gap between neighbouring sibling subtrees.
        /// </summary>
        private const int SiblingSpace = 16;
        /// <summary>
        /// Blank border around the whole tree, also counted in the scroll size.
        /// </summary>
        private const int TreeMargin = 20;

        private NEcoTreeNode _root;
        /// <summary>
        /// Filled by Measure and read by Place; cleared on each layout, so it holds only nodes of
        /// the current tree.
        /// </summary>
        private readonly Dictionary<NEcoTreeNode, int> _subtreeWidths = new Dictionary<NEcoTreeNode, int>();

        public EcoTree()
        {
            MaxNodeWidth = 120;
            AutoScroll = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// 节点的最大宽度
        /// </summary>
        public int MaxNodeWidth { get; set; }

        /// <summary>
        /// 在 parent 下（parent 为空时作为根）新建一个节点
        /// </summary>
        public T CreateNode<T>(NEcoTreeNode parent) where T : NEcoTreeNode, new()
        {
            T node = new T();
            if (parent != null)
            {
                // Without a parent the node stands alone until it is passed to InitData as the
                // root.
                parent.AddChild(node);
            }
            return node;
        }

        /// <summary>
        /// 以 root 为根布局并显示树
        /// </summary>
        public void InitData(NEcoTreeNode root)
        {
            _root = root;
            LayoutTree();
            Invalidate();
        }

        private void LayoutTree()
        {
            _subtreeWidths.Clear();
            if (_root == null)
            {
                AutoScrollMinSize = Size.Empty;
                return;
            }
            // A Graphics from this control lets nodes measure their text as it will be drawn here.
            using (Graphics g = CreateGraphics())
            {
                List<int> levelHeights = new List<int>();
                Measure(g, _root, 0, levelHeights);
                int width = _subtreeWidths[_root];
                int bottom = Place(_root, TreeMargin, TreeMargin, 0, levelHeights);
                // The scroll area is the tree width plus a margin on each side, and reaches from
                // the top margin to the lowest node plus one margin.
                AutoScrollMinSize = new Size(width + 2 * TreeMargin, bottom + TreeMargin);
            }
        }

        private void Measure(Graphics g, NEcoTreeNode node, int level, List<int> levelHeights)
        {
            // The width limit handed to the node is MaxNodeWidth but never below 20; how the node
            // uses it is up to its own Measure.
            Size size = node.Measure(g, Font, Math.Max(20, MaxNodeWidth));
            node.Bounds = new Rectangle(Point.Empty, size);
            if (levelHeights.Count <= level)
            {
                levelHeights.Add(0);
            }
            // Each level's row height is its tallest node, so Place can start every node of the
            // next level at one top.
            levelHeights[level] = Math.Max(levelHeights[level], size.Height);
            int childrenWidth = 0;
            foreach (NEcoTreeNode child in node.Children)
            {
                Measure(g, child, level + 1, levelHeights);
                childrenWidth += _subtreeWidths[child];
            }
            if (node.Children.Count > 1)
            {
                childrenWidth += (node.Children.Count - 1) * SiblingSpace;
            }
            // A subtree is as wide as its node or its children side by side, whichever is wider:
            // children 100 and 60 wide give 100+60+16=176.
            _subtreeWidths[node] = Math.Max(size.Width, childrenWidth);
        }

        /// <summary>
        /// 把以 node 为根的子树放在从 left 起的位置，返回最低处
        /// </summary>
        private int Place(NEcoTreeNode node, int left, int top, int level, List<int> levelHeights)
        {
            int width = _subtreeWidths[node];
            Size size = node.Bounds.Size;
            // The node is centred in its subtree's span: a 120-wide node in a 176 span starting at
            // 20 goes to 20+28=48.
            node.Bounds = new Rectangle(left + (width - size.Width) / 2, top, size.Width, size.Height);
            int bottom = top + size.Height;
            // Children start below this level's tallest node plus LevelSpace, not below this node,
            // so all nodes of one level line up.
            int childTop = top + levelHeights[level] + LevelSpace;
            int childrenWidth = 0;
            foreach (NEcoTreeNode child in node.Children)
            {
                childrenWidth += _subtreeWidths[child];
            }
            childrenWidth += Math.Max(0, node.Children.Count - 1) * SiblingSpace;
            // The children as a group are centred in the span; when the node is wider than them
            // they get an offset, otherwise the offset is zero.
            int x = left + (width - childrenWidth) / 2;
            foreach (NEcoTreeNode child in node.Children)
            {
                bottom = Math.Max(bottom, Place(child, x, childTop, level + 1, levelHeights));
                // The next sibling starts after this subtree's width plus the gap.
                x += _subtreeWidths[child] + SiblingSpace;
            }
            return bottom;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_root == null)
            {
                return;
            }
            // AutoScrollPosition is zero or negative, so shifting by it moves the drawing up and
            // left as the user scrolls.
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            DrawNode(e.Graphics, _root);
        }

        private void DrawNode(Graphics g, NEcoTreeNode node)
        {
            Rectangle b = node.Bounds;
            foreach (NEcoTreeNode child in node.Children)
            {
                Rectangle c = child.Bounds;
                // The connector bends halfway between the parent's bottom and the child's top.
                int midY = b.Bottom + (c.Top - b.Bottom) / 2;
                Point from = new Point(b.Left + b.Width / 2, b.Bottom);
                Point to = new Point(c.Left + c.Width / 2, c.Top);
                // Three segments: down from the parent's centre, across to above the child's
                // centre, then down to the child.
                g.DrawLines(Pens.Gray, new[] { from, new Point(from.X, midY), new Point(to.X, midY), to });
                DrawNode(g, child);
            }
            // The node is drawn after its lines, so its own drawing covers the line ends that
            // touch it.
            node.Draw(g, Font);
        }
    }
}
