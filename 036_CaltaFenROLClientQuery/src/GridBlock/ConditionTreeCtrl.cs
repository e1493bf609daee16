/*
 * Builds rows of condition pickers inside Dimpanel, each a label plus a read-only combobox that
 * opens a tree view in a popup instead of its own item list. DimAdd packs pickers left to right
 * and may wrap, while DimAddLine puts each picker on its own row. Both share the layout cursor
 * (ConditionLeft, ConditionTop), the isFirstAdd flag and the _comboBox list, and RemoveAll resets
 * all of them. Picking a tree node writes its code and text into the owning combobox, and the
 * combobox's value change is passed on through ConditionSelectedValueChanged.
 */
using CaltaFen.ROL.UI.QueryPanel.CS;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Design;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.Client.Query.GridBlock
{
    public partial class ConditionTreeCtrl : UserControl
    {
        /// <summary>
        /// Also the step by which ConditionTop and the control's Height grow for each new row, and
        /// the height the control returns to when it is reset.
        /// </summary>
        private const int PanelHeight = 26; //DimPanel、Condition高度

         private const int ComboxWidth = 121; //combox的宽度-定值
         private const string Colon = "："; //常量 中文"："
        
        /// <summary>
        /// Position where the next label is placed. DimAdd and DimAddLine advance it, and RemoveAll
        /// puts back these starting values.
        /// </summary>
        private int ConditionLeft = 5; //条件控件的偏移位置
        private int ConditionTop = 8; //条件控件的偏移位置

        /// <summary>
        /// 角度的combox
        /// </summary>
        private List<ComboBox> _comboBox;

        /// <summary>
        /// 是否是第一次添加项控件
        /// </summary>
        private bool isFirstAdd = true;

        /// <summary>
        /// 顶部控件Control
        /// </summary>
        public ConditionTreeCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 移除已添加的所有条件选择框
        /// </summary>
        public void RemoveAll()
        {
            // Removes from the end so each RemoveAt index stays valid as the collection shrinks.
            for (int i = Dimpanel.Controls.Count - 1; i >= 0; i--)
            {
                Dimpanel.Controls.RemoveAt(i);
            }
            ConditionLeft = 5;
            ConditionTop = 8;
            // The list is created again by the next DimAdd or DimAddLine call.
            _comboBox = null;
            isFirstAdd = true;
            this.Height = PanelHeight;
            this.Refresh();
        }

        /// <summary>
        /// 顶部条件添加，设置轴时调用
        /// </summary>
        /// <param name="index">数组下标</param>
        /// <param name="title">显示Label标题</param>
        /// <param name="dragType">拖放区域类型</param>
        /// <param name="distance">控件间距</param>
        /// <param name="autoRow">是否自动换行</param>
        public void DimAdd(int index, string title, QueryDragType dragType, int distance, bool autoRow, string selectedTitle, TreeView treeView, string code)
        {
            // A hidden control is brought back to a single row's height before it is shown again.
            if (!this.Visible)
            {
                this.Height = PanelHeight;//
            }

            this.Visible = true; //是否有顶部条件  最外面

            isFirstAdd = false;
            var lbl = new System.Windows.Forms.Label();
            lbl.Text = title + Colon;
            //防止中文出现在label上偏移
            System.Drawing.Font font = new System.Drawing.Font("SimSun", lbl.Font.Size);

            System.Drawing.Size size = TextRenderer.MeasureText(lbl.Text, font);

            size.Width = size.Width + 5; //加宽5个像素
            lbl.Width = size.Width;

            // Checks whether label, combobox and gap fit in the space left on the row. Example:
            // Dimpanel 494 wide, label 60, gap 10, so 191 is needed; at ConditionLeft 5 there are
            // 489 pixels left and it fits, but at ConditionLeft 400 only 94 are left, so with
            // autoRow the picker moves to a new row and the control grows by one row.
            if (lbl.Width + ComboxWidth + distance >= Dimpanel.Width - ConditionLeft)  //条件控件本身长度 + 到框左边距离 + combox的长度 + 两个label间距
            {
                if (autoRow)
                {
                    //回到起始位置
                    ConditionLeft = 5;
                    //下一轴
                    ConditionTop += PanelHeight;
                    //顶部条件表达式控件长度+26
                    this.Height += PanelHeight;
                }
            }

            // Without autoRow nothing wraps, so the control is widened by the picker's width and
            // the picker stays on the current row.
            if (lbl.Width + ComboxWidth + distance >= Dimpanel.Width - ConditionLeft && !autoRow)
            {
                this.Width += lbl.Width + ComboxWidth + distance;
            }

            //相当于一张白纸上加轴
            lbl.Left = ConditionLeft;//同行上偏移位置
            lbl.Top = ConditionTop;//上下偏移量
            // 行号 轴名称
            Dimpanel.Controls.Add(lbl);//添加进控件

            // The combobox is placed 3 pixels past this new position.
            ConditionLeft += lbl.Width;//同行上偏移位置 = 偏移前加轴长度

            if (_comboBox == null)
            {
                _comboBox = new List<ComboBox>();
            }

            var comboBox = new ComboBox();
            // Subscribers to ConditionSelectedValueChanged get this combobox as sender, so the
            // caller's index can be read back from its Name.
            comboBox.Name = index.ToString();

            treeView.BorderStyle = BorderStyle.FixedSingle;
            treeView.Scrollable = true;

            // The tree view is hosted in a popup kept in the combobox's Tag, and the combobox is
            // kept in the tree's Tag. The click, node-select and leave handlers use these two
            // links to find each other's controls.
            ToolStripDropDown toolStripDrop = new ToolStripDropDown();
            toolStripDrop.Margin = Padding.Empty;
            toolStripDrop.Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(treeView);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            toolStripDrop.Items.Add(host);
            comboBox.Tag = toolStripDrop;
            treeView.Tag = comboBox;

            comboBox.MouseClick += new MouseEventHandler(combox_MouseClick);
            comboBox.SelectedValueChanged += new EventHandler(comboBox_SelectedValueChanged);
            treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);

            comboBox.Width = ComboxWidth;
            comboBox.Height = 20;
            comboBox.Left = ConditionLeft + 3; //ComboBox靠近Label
            // Raised 4 pixels so the taller combobox lines up with the label text.
            comboBox.Top = ConditionTop - 4;

            comboBox.Items.Clear();
            // A preselected value is only shown when both code and title are non-empty; otherwise
            // the combobox starts with no items.
            if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(selectedTitle))
            {
                comboBox.Items.Add(new ComboBoxItem(code, selectedTitle));
                comboBox.Text = selectedTitle;
            }
            //不可编辑
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            //ComboBox 添加进控件
            Dimpanel.Controls.Add(comboBox);

            // The position moves by the combobox width and the caller's gap, ready for the next
            // picker on the same row.
            ConditionLeft += comboBox.Width;//同行上下一个的偏移位置
            ConditionLeft += distance; //条件框的间距

            comboBox.BringToFront();
            // Kept in the list so OnLeave can hide every popup.
            _comboBox.Add(comboBox);
        }

        /// <summary>
        /// 顶部条件添加，设置轴时调用
        /// </summary>
        /// <param name="index">数组下标</param>
        /// <param name="title">显示Label标题</param>
        /// <param name="dragType">拖放区域类型</param>
        /// <param name="distance">控件间距</param>
        /// <param name="autoRow">是否自动换行</param>
        /// <param name="labelWidth">标题列宽</param>
        public void DimAddLine(int index, string title, QueryDragType dragType, int distance, bool autoRow, string selectedTitle, System.Windows.Forms.TreeView treeView, string code, int labelWidth)
        {
            // Each picker gets its own row at the left margin. The first stays at the starting
            // top, and later ones move down one PanelHeight.
            this.Visible = true;

            ConditionLeft = 5;
            if (!isFirstAdd)
            {
                ConditionTop += PanelHeight;
            }

            var lbl = new System.Windows.Forms.Label();
            lbl.Text = title + Colon;
            // The caller gives the label width instead of it being measured, so the comboboxes of
            // all rows line up in one column.
            lbl.Width = labelWidth;
            lbl.Left = ConditionLeft;
             lbl.Top = ConditionTop;
            Dimpanel.Controls.Add(lbl);

            ConditionLeft += labelWidth;

            if (_comboBox == null)
            {
                _comboBox = new List<ComboBox>();
            }

            var comboBox = new ComboBox();
            comboBox.Name = index.ToString();

            treeView.BorderStyle = BorderStyle.FixedSingle;
            treeView.Scrollable = true;

            ToolStripDropDown toolStripDrop = new ToolStripDropDown();
            toolStripDrop.Margin = Padding.Empty;
            toolStripDrop.Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(treeView);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            toolStripDrop.Items.Add(host);
            comboBox.Tag = toolStripDrop;
            treeView.Tag = comboBox;

            comboBox.MouseClick += new MouseEventHandler(combox_MouseClick);

            comboBox.SelectedValueChanged += new EventHandler(comboBox_SelectedValueChanged);
            treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);

            comboBox.Width = ComboxWidth;
            comboBox.Height = 20;
            comboBox.Left = ConditionLeft + 3; //ComboBox靠近Label
            comboBox.Top = ConditionTop - 4;

            comboBox.Items.Clear();
            if (!string.IsNullOrEmpty(code) && !string.IsNullOrEmpty(selectedTitle))
            {
                comboBox.Items.Add(new ComboBoxItem(code, selectedTitle));
                comboBox.Text = selectedTitle;
            }
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            Dimpanel.Controls.Add(comboBox);

            ConditionLeft += comboBox.Width;
            ConditionLeft += distance; //条件框的间距

            comboBox.BringToFront();
            _comboBox.Add(comboBox);

            // isFirstAdd still holds its value from before this call here. A later row adds
            // PanelHeight, or the label's height plus 10 if the label is taller than a row.
            if (!isFirstAdd)
            {
                if (lbl.Height > PanelHeight)
                {
                    this.Height += lbl.Height + 10;
                }else
                 {
                  this.Height += PanelHeight;
                }
            }
            else
            {
                Panel panel = Dimpanel;
                // For the first row, Dimpanel and the control are set to the same height, one row
                // taller: 26 becomes 52.
                this.Height = panel.Height = panel.Height + PanelHeight;
            }

            // Cleared only at the end so both checks above see the state from before this call.
            isFirstAdd = false;
        }

        /// <summary>
        /// 选中树节点后回填按钮
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }
            var tree = sender as TreeView;
            if (tree != null)
            {
                var treeCombox = tree.Tag as ComboBox;
                if (treeCombox != null)
                {
                    var toolDrop = (treeCombox.Tag as ToolStripDropDown);
                    treeCombox.Items.Clear();
                    // Node text of the form "X|Name" gives code X and shows Name, and anything
                    // after a second '|' is dropped. Otherwise the node's Name is the code and its
                    // Text is shown. Clearing first means the combobox only ever holds the current
                    // pick.
                    if (e.Node.Text.Contains("|"))
                    {
                        treeCombox.Items.Add(new ComboBoxItem(e.Node.Text.Split('|')[0], e.Node.Text.Split('|')[1]));
                        treeCombox.Text = e.Node.Text.Split('|')[1];
                    }
                    else
                    {
                        treeCombox.Items.Add(new ComboBoxItem(e.Node.Name, e.Node.Text));
                        treeCombox.Text = e.Node.Text;
                    }

                    if (toolDrop != null)
                    {
                        // Closes the popup once a node is picked.
                        toolDrop.Hide();
                    }

                }
            }

        }

        /// <summary>
        /// 条件选中值改变事件
        /// </summary>
        public event ConditionSelectedValueChangedEventHandler ConditionSelectedValueChanged;

        /// <summary>
        /// 条件选中值改变时触发ConditionSelectedValueChanged事件
        /// </summary>
        private void comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // Passed on unchanged, so sender is the combobox that changed.
            if (ConditionSelectedValueChanged != null)
            {
                ConditionSelectedValueChanged(sender, e);
            }
        }

        /// <summary>
        /// When focus leaves this control, every popup it opened is hidden so none stays open over
        /// other controls.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            if (_comboBox != null && _comboBox.Count > 0)
            {
                for (int i = 0; i < _comboBox.Count; i++)
                {
                    var obj = _comboBox[i];
                    var toolDrop = (obj.Tag as ToolStripDropDown);
                    if (toolDrop != null)
                    {
                        toolDrop.Hide();
                    }
                }
            }
        }

        private void combox_MouseClick(object sender, MouseEventArgs e)
        {
            var obj = sender as ComboBox;
            if (obj != null)
            {
                var toolDrop = (obj.Tag as ToolStripDropDown);
                // Anchors the popup at the combobox's bottom-left corner so it opens just below
                // it.
                Point loc = new Point(0, obj.Height);
                if (toolDrop != null)
                {
                    toolDrop.Show(obj, loc);
                    // Focuses the hosted tree view so it can be used from the keyboard straight
                    // away.
                    if (toolDrop.Controls.Count > 0)
                    {
                        var treeView = toolDrop.Controls[0] as TreeView;
                        if (treeView != null)
                        {
                            treeView.Focus();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Designer组件
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// 顶部控件Control
        /// </summary>
        private Panel Dimpanel;

        /// <summary>
        /// 清除所有使用的资源
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer生成的代码

        /// <summary>
        /// 组件初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.Dimpanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // Dimpanel
            // 
            this.Dimpanel.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.Dimpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Dimpanel.Location = new System.Drawing.Point(0, 0);
            this.Dimpanel.Name = "Dimpanel";
            this.Dimpanel.Size = new System.Drawing.Size(494, 26);
            this.Dimpanel.TabIndex = 19;
            // 
            //ConditionTreeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Dimpanel);
            this.Name = "ConditionTreeCtrl";
            this.Size = new System.Drawing.Size(494, 26);
            this.ResumeLayout(false);
        }


        #endregion


        /// <summary>
        /// 条件选中值改变事件处理委托
        /// </summary>
        public delegate void ConditionSelectedValueChangedEventHandler(object sender, EventArgs e);

    }
}
