/*
 * Turns a ComboBox into a picker whose list is a TreeView hosted in a ToolStripDropDown. WndProc
 * swallows left clicks and opens the drop-down, and the tree's event handlers write the choice
 * back into the combo's Items, Tag and tooltip. With CanMulti the tree shows check boxes, and a
 * check spreads down to descendants and up to ancestors. On losing focus, every checked node that
 * has a Tag is joined into one ';'-separated item, and the nodes' Names are stored as a list in
 * Tag. Without CanMulti, selecting a leaf shows its text and stores its Name in Tag, and the
 * chosen rule node stays highlighted yellow.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public class ComboTree : ComboBox
    {
        /// <summary>
        /// 弹出下拉框的左键鼠标事件
        /// </summary>
        const int WM_LBUTTONDOWN = 0x201;
        /// <summary>
        /// 弹出下拉框的双击鼠标事件
        /// </summary>
        const int WM_LBUTTONDBLCLK = 0x203;

        /// <summary>
        /// toolstripcontrol控件
        /// </summary>
        private ToolStripControlHost treeViewHost;
        /// <summary>
        /// toolstripdropdown控件 
        /// </summary>
        private ToolStripDropDown dropDown;
        /// <summary>
        /// 下拉框宽度的增量
        /// </summary>
        public int WidthIncrement = 0;
        /// <summary>
        /// 下拉框高度的增量
        /// </summary>
        public int HeightIncrement = 0;
        /// <summary>
        /// Names of the checked nodes, rebuilt on each focus loss. The same list instance is
        /// assigned to Tag, so a caller holding Tag sees it cleared and refilled on the next focus
        /// loss.
        /// </summary>
        private List<string> ruleList = new List<string>(); 
        private System.ComponentModel.IContainer components;
        private ToolTip toolTip;
        private TreeView treeView;

        /// <summary>
        /// 是否允许多选
        /// </summary>
        public bool CanMulti { private get; set; }

        #region Constructor
        /// <summary>
        /// 构造函数
        /// </summary>
        public ComboTree(bool canMulti)
        {
            // The handlers are wired from the constructor argument, so setting CanMulti afterwards
            // switches the LostFocus branch but does not rewire the handlers or the check boxes.
            InitializeComponent();
            CanMulti = canMulti;

            treeView = new TreeView();
            toolTip = new ToolTip();

            if (CanMulti)// 公式定义中需多选

            {
                treeView.CheckBoxes = true;
                treeView.AfterCheck += new TreeViewEventHandler(treeView_AfterCheck);

            }
            else
            {
                treeView.CheckBoxes = false;
                treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
                treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeView_NodeMouseDoubleClick);
            }
            
            // LostFocus is wired in both modes; it is what commits a multi-choice to the combo and
            // closes the drop-down.
            treeView.LostFocus += new EventHandler(treeView_LostFocus);
            treeView.ItemHeight = 16;
            treeView.BorderStyle = BorderStyle.None;
            treeViewHost = new ToolStripControlHost(treeView);
            dropDown = new ToolStripDropDown();
            // The width is taken once, at construction; ShowDropDown sizes the hosted tree on each
            // opening instead.
            dropDown.Width = this.Width;
            // DropDownList keeps the user from typing, so the text only ever comes from the tree
            // handlers.
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            dropDown.Items.Add(treeViewHost);
            // An empty tooltip is registered up front; the handlers later replace it with the full
            // chosen text, which the box itself may be too narrow to show.
            toolTip.SetToolTip(this, ""); //解决combobox显示的text不能显示全的问题
        } 
        #endregion Constructor

        #region Event Process
        /// <summary>
        /// 指标规则定义树控件双击事件
        /// </summary>
        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // 公式定义中需多选
            if (!CanMulti)
            {
                // The node must be a leaf tagged "规则", and a rule must already have been
                // highlighted by AfterSelect. If so, the highlight moves to the new node and the
                // drop-down closes; otherwise the double-click leaves it open.
                if (_curNode != null && treeView.SelectedNode.Nodes.Count == 0 && treeView.SelectedNode.Tag.ToString() == "规则")
                {
                    _curNode.BackColor = Color.FromKnownColor(KnownColor.Window);
                    _curNode = treeView.SelectedNode;
                    treeView.SelectedNode.BackColor = Color.Yellow;
                   
                    dropDown.Close();
                }      
            }
        }
        /// <summary>
        /// 指标规则定义树控件失去焦点事件
        /// </summary>
        public void treeView_LostFocus(object sender, EventArgs e)
        {
            // 公式定义中需多选
            if (CanMulti)
            {
                // Both the builder and the list are reset before the walk, so a node unchecked
                // since the last close is dropped.
                ruleList.Clear();
                tempStr = new System.Text.StringBuilder();
                foreach (TreeNode tn in treeView.Nodes)
                {
                    SetCombo(tn);
                }
                // Item 0 is kept; only the slot at index 1 holds the joined text, so it is
                // replaced rather than appended to.
                if (Items.Count > 1)
                {
                    Items.RemoveAt(1);
                }

                // Example: checked nodes "A" and "B" give the item "A;B", and ruleList holds their
                // two Names; with nothing checked, index 0 is selected again.
                if (!string.IsNullOrEmpty(tempStr.ToString()))
                {
                    Items.Add(tempStr.ToString());
                    toolTip.SetToolTip(this, tempStr.ToString()); //解决combobox 显示的text 不能全部显示的问题
                    this.Tag = ruleList; //为Tag赋值List<string>
                    this.SelectedIndex = 1;
                }
                else
                    this.SelectedIndex = 0;
            }
            else
            {
                // Same highlight move as on double-click, so a rule chosen and then left by
                // clicking away is still marked.
                if (_curNode != null && treeView.SelectedNode.Nodes.Count == 0 && treeView.SelectedNode.Tag.ToString() == "规则")
                {
                    _curNode.BackColor = Color.FromKnownColor(KnownColor.Window);
                    _curNode = treeView.SelectedNode;
                    treeView.SelectedNode.BackColor = Color.Yellow;
                }            
            }

            dropDown.Close();
        }

        private void treeView_MouseLeave(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Rule node currently highlighted in single-choice mode; it stays null until the first
        /// leaf is selected.
        /// </summary>
        private TreeNode _curNode = null;
        /// <summary>
        /// Buffer for the ';'-joined texts, filled by SetCombo.
        /// </summary>
        private StringBuilder tempStr = new StringBuilder();
        /// <summary>
        /// 设置comboTree的显示内容
        /// </summary>
        private void SetCombo(TreeNode tn)
        {
            if (tn == null)
            {
                return;
            }

            // Nodes without a Tag are skipped even when checked, yet their children are still
            // visited.
            if (tn.Checked && tn.Tag != null)
            {
                // The separator is added only after the first entry, so the result has no leading
                // ';'.
                if (string.IsNullOrEmpty(tempStr.ToString()))
                {
                    tempStr.Append(tn.Text);
                }
                else
                {
                    tempStr.Append(";" + tn.Text);
                }

                ruleList.Add(tn.Name); //规则名称存入List<string>
            }

            foreach (TreeNode tn2 in tn.Nodes)
            {
                SetCombo(tn2);
            }
        }

        /// <summary>
        /// 子结点的选择状态 
        /// </summary>
        private void travellNode(TreeNode tn, bool isChecked)
        {
            if (tn == null)
            {
                return;
            }

            // Depth-first: every descendant takes the same state as the node passed in.
            foreach (TreeNode childTn in tn.Nodes)
            {
                childTn.Checked = isChecked;
                travellNode(childTn, isChecked);
            }
        }

        /// <summary>
        /// 父节点的选择状态
        /// </summary>
        public void TravelParentNode(TreeNode tn, bool isChecked)
        {
            if (tn == null || tn.Parent == null)
            {
                return;
            }

            // A checked node always checks its parent, whatever the siblings' state.
            if (isChecked)
            {
                if (HaveBrotherNodeNotBeenChecked(tn))
                {
                    tn.Parent.Checked = isChecked;
                }
                else
                {
                    tn.Parent.Checked = isChecked;
                }
            }
            else
            {
                // An unchecked node clears its parent only when no sibling is checked. Example:
                // unchecking C while sibling D is checked leaves the parent checked.
                if (HaveBrotherNodeBeenChecked(tn))
                {
                    tn.Parent.Checked = true;
                }
                else
                {
                    tn.Parent.Checked = false;
                }
            }

            // Recurses with the parent's resulting state, so the rule is applied level by level up
            // to the root.
            TravelParentNode(tn.Parent, tn.Parent.Checked);
        }

        /// <summary>
        /// 判断兄弟节点是否没有被选中过
        /// </summary>
        /// <param name="tn"></param>
        /// <returns></returns>
        private bool HaveBrotherNodeNotBeenChecked(TreeNode tn)
        {
            // A root node or an only child has no siblings, so the answer is false.
            if (tn == null || tn.Parent == null)
            {
                return false;
            }

            foreach (TreeNode brotherNode in tn.Parent.Nodes)
            {
                if (!brotherNode.Equals(tn))
                {
                    if (!brotherNode.Checked)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 判断兄弟节点是否有被选中过
        /// </summary>
        /// <param name="tn"></param>
        /// <returns></returns>
        private bool HaveBrotherNodeBeenChecked(TreeNode tn)
        {
            if (tn == null || tn.Parent == null)
            {
                return false;
            }

            foreach (TreeNode brotherNode in tn.Parent.Nodes)
            {
                if (!brotherNode.Equals(tn))
                {
                    if (brotherNode.Checked)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        public void treeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            TreeView treeview = (TreeView)sender;
            // The handler is detached while the children and ancestors are set, because each
            // Checked assignment would otherwise raise AfterCheck again and repeat the walks.
            treeview.AfterCheck -= new TreeViewEventHandler(treeView_AfterCheck);

            travellNode(e.Node, e.Node.Checked);
            TravelParentNode(e.Node, e.Node.Checked);

            treeview.AfterCheck += new TreeViewEventHandler(treeView_AfterCheck);
        }


        public void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Group nodes and any node with children are ignored, so only leaf rules can be
            // chosen. Tag must be non-null here, or ToString fails.
            if (e.Node.Nodes.Count > 0 || e.Node.Tag.ToString() == "规则分组")//只能单选规则
            {
                return;
            }

            // Only the first selection sets the highlight; later moves are made by the
            // double-click and LostFocus handlers.
            if (_curNode == null)
            {
                e.Node.BackColor = Color.Yellow;
                _curNode = e.Node;
            }

            // In single mode, the list holds just the chosen text, at index 0.
            Items.Clear();
            Items.Add(e.Node.Text);
            toolTip.SetToolTip(this, e.Node.Text);
            this.Tag = e.Node.Name;
            this.SelectedIndex = 0;
        } 

        #endregion Event Process

        #region Properties
        /// <summary>
        /// 返回d=datasource的树控件
        /// </summary>
        public TreeView TreeView
        {
            get
            {
                // Returns the tree through the host, so it is the same instance the handlers use.
                return treeViewHost.Control as TreeView;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// 创建dropdown控件并显示
        /// </summary>
        private void ShowDropDown()
        {
            if (dropDown != null)
            {
                // Example: with DropDownWidth 200 and WidthIncrement 50, the tree is 248 pixels
                // wide; the 2-pixel shrink is applied before the increment.
                treeViewHost.Size =
                    new Size(this.DropDownWidth - 2 + this.WidthIncrement,
                             this.DropDownHeight + this.HeightIncrement);
                // Placed at y = Height, so the drop-down opens directly below the box.
                dropDown.Show(this, 0, this.Height);
            }
        } 
        #endregion Methods

        #region Override Process
        /// <summary>
        /// 处理消息
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Left-button down and double-click messages are consumed, not passed on, so the
            // native list never opens and the tree drop-down appears instead.
            if (m.Msg == WM_LBUTTONDBLCLK || m.Msg == WM_LBUTTONDOWN)
            {
                ShowDropDown();
                return;
            }
            base.WndProc(ref m);
        }
        /// <summary>
        /// 释放dropdown控件
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The drop-down is not in Controls, so the base Dispose would not release it. Nulling
            // it makes ShowDropDown a no-op afterwards.
            if (disposing && dropDown != null)
            {
                dropDown.Dispose();
                dropDown = null;
            }
            base.Dispose(disposing);
        }
        #endregion Override Process


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
