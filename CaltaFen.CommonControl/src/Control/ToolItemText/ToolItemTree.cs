/*
 * A toolbar picker made of a caption label and a read-only text box; clicking the box opens a
 * ToolStripDropDown that holds the TreeView just below the box. The control's width is kept equal
 * to the label's preferred width plus the box width. It is worked out again whenever the caption,
 * the label size or the box width changes. Selecting a node splits its text at '|' into Code and
 * Title, shows Title in the box, closes the drop-down and raises OnAfterSelectNodeEvent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.ToolItemText
{
    /// <summary>
    /// 工具栏上的树选择项：标题标签加一个只读文本框，点击文本框在其下方弹出树，放在 ToolStripControlHost 中使用。
    /// 选中树节点时，节点文本按 "代码|名称" 分出 Code 与 Title，文本框显示名称，并以树为 sender 引发 OnAfterSelectNodeEvent。
    /// </summary>
    public class ToolItemTree : UserControl
    {
        private readonly Label _lblTitle;
        private readonly TextBox _txtSelected;
        private readonly TreeView _treeView;
        /// <summary>
        /// Wraps the tree so it can sit as an item in the drop-down; AutoSize is off so ShowTree
        /// can set its size each time it opens.
        /// </summary>
        private readonly ToolStripControlHost _treeHost;
        private readonly ToolStripDropDown _dropDown;

        /// <summary>
        /// 选中树节点后引发，sender 为树本身。
        /// </summary>
        public event TreeViewEventHandler OnAfterSelectNodeEvent;

        public ToolItemTree()
        {
            _lblTitle = new Label { AutoSize = true, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(0, 4, 2, 0) };
            _txtSelected = new TextBox { ReadOnly = true, Dock = DockStyle.Left, Width = 80, Cursor = Cursors.Hand };
            _treeView = new TreeView { HideSelection = false, BorderStyle = BorderStyle.None, Height = 150 };
            _treeHost = new ToolStripControlHost(_treeView) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
            _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            _dropDown.Items.Add(_treeHost);
            // WinForms docks the last-added control first, so the label, added after the box,
            // takes the left edge and the box sits to its right.
            Controls.Add(_txtSelected);
            Controls.Add(_lblTitle);
            Height = 22;
            // Sets the first width while the caption is still empty, so only the box counts: 80.
            ResizeToContent();
            // The label is AutoSize, so its width follows its text and font; this keeps the
            // control wide enough for both parts.
            _lblTitle.SizeChanged += (s, e) => ResizeToContent();
            _txtSelected.Click += (s, e) => ShowTree();
            _treeView.AfterSelect += TreeView_AfterSelect;
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string LblText
        {
            get { return _lblTitle.Text; }
            set
            {
                _lblTitle.Text = value;
                ResizeToContent();
            }
        }

        /// <summary>
        /// 显示选中项的文本框宽度（弹出的树至少与之同宽）
        /// </summary>
        public int TreeViewWidth
        {
            get { return _txtSelected.Width; }
            set
            {
                _txtSelected.Width = value;
                ResizeToContent();
            }
        }

        /// <summary>
        /// 弹出的树
        /// </summary>
        public TreeView TreeView
        {
            get { return _treeView; }
        }

        /// <summary>
        /// 树中选中的节点
        /// </summary>
        public TreeNode SelectedNode
        {
            get { return _treeView.SelectedNode; }
        }

        /// <summary>
        /// 文本框中显示的选中项
        /// </summary>
        public string TreeViewText
        {
            get { return _txtSelected.Text; }
            set { _txtSelected.Text = value; }
        }

        /// <summary>
        /// 树所示的视图
        /// </summary>
        public int ViewId { get; set; }

        /// <summary>
        /// 选中节点的代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 选中节点的名称
        /// </summary>
        public string Title { get; set; }

        private void ShowTree()
        {
            // The drop-down is as wide as the tree or the box, whichever is wider: a 100-wide tree
            // under an 80-wide box stays 100, under a 150-wide box it becomes 150. Its height
            // follows the tree's, 150 unless changed.
            _treeHost.Size = new Size(Math.Max(_treeView.Width, _txtSelected.Width), _treeView.Height);
            // Opens just under the box, with its left edge aligned to the box's.
            _dropDown.Show(_txtSelected, new Point(0, _txtSelected.Height));
        }

        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Text "A01|North" gives Code "A01" and Title "North"; text without '|' gives the
            // whole text for both; "a|b|c" keeps only "a" and "b".
            string[] parts = e.Node.Text.Split('|');
            Code = parts[0];
            Title = parts.Length > 1 ? parts[1] : parts[0];
            TreeViewText = Title;
            _dropDown.Close();
            // The delegate is copied before the null check, so a handler removed in between can't
            // turn the call into a call on null.
            TreeViewEventHandler handler = OnAfterSelectNodeEvent;
            if (handler != null)
            {
                // Sender is the tree, not this control, so handlers that cast sender get the
                // TreeView.
                handler(_treeView, e);
            }
        }

        private void ResizeToContent()
        {
            // An empty caption adds nothing, so the control is exactly the box width; otherwise a
            // 40-wide label and an 80-wide box give 120.
            Width = (string.IsNullOrEmpty(_lblTitle.Text) ? 0 : _lblTitle.PreferredWidth) + _txtSelected.Width;
        }
    }
}
