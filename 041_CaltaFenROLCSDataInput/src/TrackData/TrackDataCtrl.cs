/*
 * A window that traces a value back through its sources and draws the result as a tree. On load it
 * fills the left tree view with the chosen indicators, builds one condition combo box per static
 * query drag, and puts an EcoTree in the grid panel. Selecting an indicator sets DataLinkId and
 * runs the GetTrackData action of the "ModelNTrackDataCtrl" model, while changing a condition runs
 * RefreshTrackData. After each action the code reads TrackDataNodes and AlertMsg, and a non-empty
 * AlertMsg means it warns and draws nothing. The condition layout methods share ConditionLeft,
 * ConditionTop and isFirstAdd across calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Portal.Modules.ShowGatherDetail;
using CaltaFen.Library.UIClient.NEcoTree.control;
using System.Drawing;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.Definitions;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.CS;
using CaltaFen.ROL.UI.QueryPanel.Common;

namespace CaltaFen.ROL.CS.DataInput.TrackData
{
    /// <summary>
    /// Form whose public properties are bound by name, in InitializeComponent, to the provider of
    /// the "ModelNTrackDataCtrl" model that every Action call here targets.
    /// </summary>
    public class TrackDataCtrl : CaltaFen.ROL.UI.Window.UIForm
    {
        #region 属性
        /// <summary>
        /// 实体视图Id
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// 任务Id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 实体Key
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 会计期间
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 主体单位
        /// </summary>
        public string DataAreaCode { get; set; }

        /// <summary>
        /// 数据链Id
        /// </summary>
        public int DataLinkId { get; set; }

        /// <summary>
        /// 查询条件项
        /// </summary>
        public QueryBlockItem QueryItem { get; set; }

        /// <summary>
        /// 条件拖动层的 指标Id  条件级联JS
        /// </summary>
        public Dictionary<int, string> ConditionDrag { get; set; }

        /// <summary>
        /// 已选指标
        /// </summary>
        public Dictionary<int, string> SelectedDataLinks { get; set; }

        /// <summary>
        /// 追溯数据
        /// </summary>
        public List<TrackDataNode> TrackDataNodes { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string AlertMsg { get; set; }

        /// <summary>
        /// Position where the next condition label goes inside pnlConditionDrag. DimAdd and
        /// DimAddLine advance it, and DimAddLine resets the left edge to 5 for each new row.
        /// </summary>
        private int ConditionLeft = 5;
        private int ConditionTop = 8;
        /// <summary>
        /// Height of one condition row. It is added to pnlConditionDrag each time a row is opened.
        /// </summary>
        private const int PanelHeight = 26;
        /// <summary>
        /// True until DimAddLine has placed its first condition, so the first row is neither moved
        /// down nor grown by the taller-label rule.
        /// </summary>
        private bool isFirstAdd;

        /// <summary>
        /// 条件框集合
        /// </summary>
        List<ComboBox> _comboBox;

        /// <summary>
        /// 追溯树
        /// </summary>
        EcoTree ecoTree;

        #endregion

        #region 构造器

        /// <summary>
        /// 构造函数
        /// </summary>
        public TrackDataCtrl()
        {
            // Builds the designer controls and registers the model and its property bindings
            // before any Action call can run.
            InitializeComponent();
        }

        #endregion

        #region 接口实现

        /// <summary>
        /// 控件装载事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The tree is created only when missing. Its sizing and colour are then applied and it
            // fills pnlGrid.
            base.OnLoad(e);
            //加载新树控件
            if (ecoTree == null)
                ecoTree = new EcoTree();
            ecoTree.MaxNodeWidth = 120;
            ecoTree.BackColor = Color.White;
            ecoTree.Dock = DockStyle.Fill;
            pnlGrid.Controls.Add(ecoTree);

            // Esc triggers btnClose, which closes the form.
            CancelButton = btnClose;
            // The handler must be attached before InitSelectFiledsList, because that method
            // selects the first node and this handler performs the first data load.
            tvSelectedField.AfterSelect += tvSelectedField_AfterSelect;
            InitSelectFiledsList();
            // Condition controls are built after the first load, so that load uses the SelectCode
            // values already stored in QueryItem.
            InitConditionDrag();
        }

        /// <summary>
        /// 已选指标树选中结点后事件
        /// </summary>
        /// <param name="sender">The <see cref="System.Object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs" /> instance containing the event data.</param>
        private void tvSelectedField_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (e.Node != null)
                {
                    var node = e.Node;
                    int dataLinkId;
                    // Node names are the integer keys of SelectedDataLinks, so a name that cannot
                    // be parsed does not come from that list and nothing is loaded.
                    if (!int.TryParse(node.Name, out dataLinkId))
                    {
                        CommonMsgDlg.MsgDlg("请选择需要追溯的指标。");
                        return;
                    }
                    // Reselecting the indicator that is already shown does not reload it.
                    if (DataLinkId != dataLinkId)
                    {
                        DataLinkId = dataLinkId;
                        GetTrackData();
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the first line of the exception text is shown, via GetFirstLine.
                CommonMsgDlg.MsgDlg(GetFirstLine(ex.Message));
            }
        }

        /// <summary>
        /// 初始化条件框
        /// </summary>
        private void InitConditionDrag()
        {
            // Only drags with the Static layout and an entry for their ViewId in ConditionDrag get
            // a control. An empty cascade entry shows a message for that drag and skips it.
            if (QueryItem != null && QueryItem.QueryDrags.Length > 0)
            {
                // Marks the first DimAddLine call so that it starts on the current row.
                isFirstAdd = true;
                foreach (var q in QueryItem.QueryDrags)
                {
                    if (q.LayoutType == QueryLayoutType.Static)
                    {
                        string cascadeJs = string.Empty;
                        if (ConditionDrag != null && ConditionDrag.TryGetValue(q.ViewId, out cascadeJs))
                        {
                            if (string.IsNullOrEmpty(cascadeJs))
                            {
                                CommonMsgDlg.MsgDlg("加载静态树失败，请更新静态树后再尝试。");
                            }
                            else
                            {
                                // Horizontal places each condition on its own row through
                                // DimAddLine. Vertical and every other value use the flowing
                                // DimAdd layout.
                                if (QueryItem.ConditionShow == QueryConditionShowType.Vertical)
                                {
                                    DimAdd(q.ViewId, q.Title, q.DragType, QueryItem.Distance, QueryItem.AutoRow, q.SelectTitle, cascadeJs, q.SelectCode);
                                }
                                else if (QueryItem.ConditionShow == QueryConditionShowType.Horizontal)
                                {
                                    DimAddLine(q.ViewId, q.Title, q.DragType, QueryItem.Distance, QueryItem.AutoRow, q.SelectTitle, cascadeJs, q.SelectCode);
                                }
                                else
                                {
                                    DimAdd(q.ViewId, q.Title, q.DragType, QueryItem.Distance, QueryItem.AutoRow, q.SelectTitle, cascadeJs, q.SelectCode);
                                }
                            }
                        }
                    }
                }
            }
        }

        // 逐行排列（每个条件单独占一行）
        private void DimAddLine(int viewId, string title, QueryDragType queryDragType, int distance, bool autoRow, string selectedTitle, string conditionJs, string selectedCode)
        {
            // Each call starts a new row. After the first call, ConditionTop moves down by 25 px.
            pnlConditionDrag.Visible = true;
            ConditionLeft = 5;
            if (!isFirstAdd) ConditionTop += 25;
            //左对齐添加标题
            Label lbl = new Label();
            lbl.Text = title + "：";
            // The title is measured in SimSun at the label's font size, and 5 px are added. If the
            // measured width is 40, the label is 45 wide at left 5, and the combo box starts at 5
            // + 45 + 3 = 53.
            Font font = new Font("SimSun", lbl.Font.Size);
            Size size = TextRenderer.MeasureText(lbl.Text, font);
            size.Width = size.Width + 5;
            lbl.Width = size.Width;
            lbl.Left = ConditionLeft;
            lbl.Top = ConditionTop;
            pnlConditionDrag.Controls.Add(lbl);
            ConditionLeft += size.Width;

            if (_comboBox == null) _comboBox = new List<ComboBox>();

            ComboBox comboBox = new ComboBox();
            TreeView treeView = new TreeView();
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            comboBox.Name = viewId.ToString();
            treeView.BorderStyle = BorderStyle.None;
            treeView.Scrollable = true;
            // Fills the drop-down tree from the cascade text and passes selectedCode so the stored
            // choice is marked.
            StaticEntityTree.GenerateTree(treeView, conditionJs, DataLinkEnumStyle.DisplayAndValue, true, selectedCode);

            // The tree is shown in a borderless drop-down instead of the combo box's own list.
            // combox_MouseClick opens it.
            ToolStripDropDown ss = new ToolStripDropDown();
            ss.Margin = Padding.Empty;
            ss.Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(treeView);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            ss.Items.Add(host);

            // The Tags link the three parts: combo box to drop-down, and tree to combo box. The
            // event handlers rely on these links to find one part from another.
            comboBox.Tag = ss;
            treeView.Tag = comboBox;

            comboBox.MouseClick += combox_MouseClick;
            comboBox.SelectedValueChanged += comboBox_SelectedValueChanged;
            treeView.AfterSelect += treeView_AfterSelect;
            comboBox.Width = 121;
            comboBox.Height = 20;
            // Offset 3 px right of the label and 4 px up to line up with the label text.
            comboBox.Left = ConditionLeft + 3;
            comboBox.Top = ConditionTop - 4;
            comboBox.Text = selectedTitle;
            pnlConditionDrag.Controls.Add(comboBox);
            ConditionLeft += comboBox.Width;
            ConditionLeft += distance;
            comboBox.BringToFront();
            _comboBox.Add(comboBox);

            // The first row adds PanelHeight. A later row adds the label height plus 10 if the
            // label is taller than 26, otherwise 26.
            if (!isFirstAdd)
            {
                if (lbl.Height > PanelHeight)
                    pnlConditionDrag.Height += lbl.Height + 10;
                else
                    pnlConditionDrag.Height += PanelHeight;
            }
            else
            {
                pnlConditionDrag.Height += PanelHeight;
            }
            isFirstAdd = false;
        }

        /// <summary>
        /// Turns a node chosen in the drop-down into the combo box's single item, then closes the
        /// drop-down.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                TreeView treeView = sender as TreeView;
                if (treeView != null)
                {
                    ComboBox comboBox = treeView.Tag as ComboBox;
                    if (comboBox != null)
                    {
                        ToolStripDropDown ss = comboBox.Tag as ToolStripDropDown;
                        if (ss != null)
                        {
                            ss.Hide();
                        }
                        comboBox.Items.Clear();
                        // The node text is split on '|' and the first two parts build the item.
                        // Replacing the whole list leaves this item as the only choice that
                        // comboBox_SelectedValueChanged can read.
                        comboBox.Items.Add(new ComboBoxItem(e.Node.Text.Split('|')[0], e.Node.Text.Split('|')[1])); ;
                        comboBox.Text = e.Node.Text.Split('|')[1];
                    }
                }
            }
        }

        //横向流水排列（依次排开，宽度不足时按设置自动换行）
        private void DimAdd(int viewId, string title, QueryDragType dragType, int distance, bool autoRow, string selectedTitle, string conditionJs, string selectedCode)
        {
            // When the panel is still hidden, its height is reset to one row before the first
            // condition is shown.
            if (!pnlConditionDrag.Visible)
                pnlConditionDrag.Height = PanelHeight;
            pnlConditionDrag.Visible = true;
            isFirstAdd = false;
            //左对齐添加标题
            Label lbl = new Label();
            lbl.Text = title + "：";
            Font font = new Font("SimSun", lbl.Font.Size);
            Size size = TextRenderer.MeasureText(lbl.Text, font);
            size.Width = size.Width + 5;
            lbl.Width = size.Width;

            // A condition needs the label width, the 121 px combo box and the gap. With a 491 px
            // panel, ConditionLeft 400, a 45 px label and a gap of 10, 176 >= 91, so with autoRow
            // it wraps to left 5, moves 25 px down and grows the panel by one row.
            if (lbl.Width + 121 + distance >= pnlConditionDrag.Width - ConditionLeft)
            {
                if (autoRow)
                {
                    ConditionLeft = 5;
                    ConditionTop += 25;
                    pnlConditionDrag.Height += PanelHeight;
                }
            }

            // Checked again after a possible wrap. Without autoRow, or when even a fresh row is
            // too narrow, the form is widened by the full 176 px of the example.
            if (lbl.Width + 121 + distance >= pnlConditionDrag.Width - ConditionLeft)
            {
                this.Width += lbl.Width + 121 + distance;
            }

            lbl.Left = ConditionLeft;
            lbl.Top = ConditionTop;
            pnlConditionDrag.Controls.Add(lbl);
            ConditionLeft += size.Width;

            if (_comboBox == null) _comboBox = new List<ComboBox>();

            ComboBox comboBox = new ComboBox();
            TreeView treeView = new TreeView();
            comboBox.Name = viewId.ToString();
            comboBox.DropDownStyle = ComboBoxStyle.DropDown;
            treeView.BorderStyle = BorderStyle.None;
            treeView.Scrollable = true;

            StaticEntityTree.GenerateTree(treeView, conditionJs, DataLinkEnumStyle.DisplayAndValue, true, selectedCode);
            ToolStripDropDown ss = new ToolStripDropDown();
            ss.Margin = Padding.Empty;
            ss.Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(treeView);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            ss.Items.Add(host);

            comboBox.Tag = ss;
            treeView.Tag = comboBox;

            comboBox.MouseClick += combox_MouseClick;
            comboBox.SelectedValueChanged += comboBox_SelectedValueChanged;
            treeView.AfterSelect += treeView_AfterSelect;
            comboBox.Width = 121;
            comboBox.Height = 20;
            comboBox.Left = ConditionLeft + 3;
            comboBox.Top = ConditionTop - 4;
            comboBox.Text = selectedTitle;
            pnlConditionDrag.Controls.Add(comboBox);
            ConditionLeft += comboBox.Width;

            ConditionLeft += distance;
            comboBox.BringToFront();
            _comboBox.Add(comboBox);
        }

        /// <summary>
        /// Finds the drag whose ViewId matches the combo box Name. A refresh runs only when the
        /// chosen key differs from the stored SelectCode.
        /// </summary>
        private void comboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            ComboBox combox = sender as ComboBox;
            if (combox != null && QueryItem != null && QueryItem.QueryDrags.Length > 0)
            {
                string viewId = combox.Name;
                foreach (var q in QueryItem.QueryDrags)
                {
                    if (q.ViewId.ToString().Equals(viewId))
                    {
                        if (q.LayoutType == QueryLayoutType.Static)
                        {
                            var report = combox.SelectedItem as ComboBoxItem;
                            if (report != null && !report.Key.Equals(q.SelectCode))
                            {
                                // Writes the choice back into QueryItem, a bound property, so the
                                // refresh action runs with the new condition.
                                q.SelectCode = report.Key;
                                q.SelectTitle = report.Title;
                                RefreshTrackData();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 鼠标点击 下拉层展示
        /// </summary>
        /// <param name="sender">The <see cref="System.Object" /> instance containing the event data.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data.</param>
        private void combox_MouseClick(object sender, MouseEventArgs e)
        {
            // Opens the drop-down just below the combo box, at (0, Height).
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                var ss = comboBox.Tag as ToolStripDropDown;
                var location = new Point(0, comboBox.Height);
                if (ss != null)
                {
                    ss.Show(comboBox, location);
                    // Moves focus to the hosted tree so the keyboard works in it at once.
                    if (ss.Controls.Count > 0)
                    {
                        var treeView = ss.Controls[0] as TreeView;
                        if (treeView != null)
                        {
                            treeView.Focus();
                        }
                    }
                }
            }
        }

        public void DimAddLine(string title, QueryDragType dragType)
        {
            pnlConditionDrag.Visible = true;
            pnlConditionDrag.Height += PanelHeight;
            Label lbl = new Label();
            lbl.Text = title + ":";
            lbl.Left = ConditionLeft;
            lbl.Top = ConditionTop;
            pnlConditionDrag.Controls.Add(lbl);
            ConditionLeft += lbl.Width;
            ComboBox comboBox = new ComboBox();
            comboBox.Width = 121;
            comboBox.Height = 20;
            comboBox.Left = ConditionLeft + 3;
            pnlConditionDrag.Controls.Add(comboBox);
        }

        /// <summary>
        /// 获取追溯数据
        /// </summary>
        private void GetTrackData()
        {
            // Cleared first, so any text present after the action was set by this call.
            AlertMsg = string.Empty;
            bool loaded = false;
            // The finally block always ends the busy indicator and reactivates the form, even when
            // the action throws.
            ShowGIFProc.Start("", "正在加载追溯数据，请稍候");
            try
            {
                Action("ModelNTrackDataCtrl.GetTrackData");
                // Set only when the action returned without an exception. A failed load keeps the
                // tree that is already drawn.
                loaded = true;
            }
            catch (Exception ex)
            {
                CommonMsgDlg.MsgDlg(GetFirstLine(ex.Message));
            }
            finally
            {
                Activate();
                ShowGIFProc.End();
            }

            // On a failed load or a warning nothing is drawn; the warning is shown and cleared.
            if (!loaded || !string.IsNullOrEmpty(AlertMsg))
            {
                if (!string.IsNullOrEmpty(AlertMsg))
                {
                    CommonMsgDlg.WarnDlg(AlertMsg);
                    AlertMsg = string.Empty;
                }
                return;
            }
            ShowTrackData();
        }

        /// <summary>
        /// 刷新追溯数据
        /// </summary>
        private void RefreshTrackData()
        {
            // Unlike GetTrackData, there is no success flag. After an exception without an alert,
            // ShowTrackData still redraws from whatever TrackDataNodes holds.
            AlertMsg = string.Empty;
            ShowGIFProc.Start("", "正在加载追溯数据，请稍候");
            try
            {
                Action("ModelNTrackDataCtrl.RefreshTrackData");
            }
            catch (Exception ex)
            {
                CommonMsgDlg.MsgDlg(GetFirstLine(ex.Message));
            }
            finally
            {
                Activate();
                ShowGIFProc.End();
            }
            if(!string.IsNullOrEmpty(AlertMsg))
            {
                CommonMsgDlg.WarnDlg(AlertMsg);
                AlertMsg = string.Empty;
                return;
            }
            ShowTrackData();
        }

        /// <summary>
        /// 展示追溯数据
        /// </summary>
        private void ShowTrackData()
        {
            try
            {                
                // Only the first node is used as the root. When the list is null or empty nothing
                // is rebuilt and the earlier tree stays on screen.
                if (TrackDataNodes != null && TrackDataNodes.Count > 0)
                {
                    var node = ecoTree.CreateNode<TextNEcoTreeNode>(null);
                    // Field nodes are blue and show the title with the value on a second line.
                    // Entity nodes are green with the title only. Any other type keeps the default
                    // colour and no text.
                    if (TrackDataNodes[0].NodeType == TrackDataNodeType.Field)
                    {
                        node.BackColor = Color.FromArgb(150, 170, 255);
                        node.Text = TrackDataNodes[0].Title + "\n值：" + TrackDataNodes[0].Value;
                    }
                    else if (TrackDataNodes[0].NodeType == TrackDataNodeType.Entity)
                    {
                        node.BackColor = Color.FromArgb(153, 255, 85);
                        node.Text = TrackDataNodes[0].Title;
                    }                    
                    BuildEcoTree(TrackDataNodes[0].ChildNodes, node);
                    // The tree is handed to the control only after the whole node structure has
                    // been built under the root.
                    ecoTree.InitData(node);
                }
            }
            catch (Exception ex)
            {
                CommonMsgDlg.MsgDlg(GetFirstLine(ex.Message));
            }
        }

        /// <summary>
        /// 构建EcoTree树型结构
        /// </summary>
        /// <param name="treeNodes"></param>
        /// <param name="ecoTreeNode"></param>
        private void BuildEcoTree(List<TrackDataNode> treeNodes, TextNEcoTreeNode ecoTreeNode)
        {
            // Depth-first and recursive. Each child is created under its parent node in list
            // order, so the recursion goes as deep as the data does.
            if (treeNodes != null && treeNodes.Count > 0)
            {
                for (int i = 0; i < treeNodes.Count; i++)
                {
                    var node = ecoTree.CreateNode<TextNEcoTreeNode>(ecoTreeNode);
                    if (treeNodes[i].NodeType == TrackDataNodeType.Field)
                    {
                        node.BackColor = Color.FromArgb(150, 170, 255);
                        node.Text = treeNodes[i].Title + "\n值：" + treeNodes[i].Value;
                    }
                    else if (treeNodes[i].NodeType == TrackDataNodeType.Entity)
                    {
                        node.BackColor = Color.FromArgb(153, 255, 85);
                        node.Text = treeNodes[i].Title;
                    }
                    if (treeNodes[i].ChildNodes != null && treeNodes[i].ChildNodes.Count > 0)
                    {
                        BuildEcoTree(treeNodes[i].ChildNodes, node);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化已选指标列表
        /// </summary>
        private void InitSelectFiledsList()
        {
            // BeginUpdate stops repainting while the nodes are rebuilt. The finally block always
            // calls EndUpdate and gives the tree focus.
            tvSelectedField.BeginUpdate();
            try
            {
                tvSelectedField.Nodes.Clear();
                foreach (KeyValuePair<int, string> item in SelectedDataLinks)
                {
                    // The key becomes the node name, and tvSelectedField_AfterSelect later parses
                    // it back to a DataLinkId.
                    tvSelectedField.Nodes.Add(item.Key.ToString(), item.Value);
                }
                // Reset so that selecting the first node counts as a change and triggers
                // GetTrackData. If SelectedDataLinks is empty, nothing is selected and no data
                // loads.
                DataLinkId = -1;
                if (tvSelectedField.Nodes.Count > 0)
                {
                    tvSelectedField.SelectedNode = tvSelectedField.Nodes[0];
                }
            }
            finally
            {
                tvSelectedField.EndUpdate();
                tvSelectedField.Focus();
            }
        }

        /// <summary>
        /// 初始化已选项
        /// </summary>
        public bool InitSelectedFields()
        {
            // Runs the GetSelectedFields action. It returns false when the action sets AlertMsg or
            // throws, with the message shown, so a caller can stop there.
            try
            {
                AlertMsg = string.Empty;
                Action("ModelNTrackDataCtrl.GetSelectedFields");
                if (!string.IsNullOrEmpty(AlertMsg))
                {
                    CommonMsgDlg.MsgDlg(AlertMsg);
                    return false;
                }
            }
            catch (Exception ex)
            {
                CommonMsgDlg.MsgDlg(GetFirstLine(ex.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 取消息的第一行
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private static string GetFirstLine(string message)
        {
            // Null or empty text is returned as it is. "Error\r\nat ..." becomes "Error".
            if (string.IsNullOrEmpty(message))
                return message;
            int index = message.IndexOfAny(new[] { '\r', '\n' });
            return index < 0 ? message : message.Remove(index);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shows or hides the indicator list, and the button text names the next action.
        /// </summary>
        private void btnHide_Click(object sender, EventArgs e)
        {
            pnlField.Visible = !pnlField.Visible;
            btnHide.Text = pnlField.Visible ? "隐藏指标(&H)" : "显示指标(&H)";
        }

        /// <summary>
        /// Double-clicking the splitter toggles the list the same way btnHide does.
        /// </summary>
        private void splitter_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            pnlField.Visible = !pnlField.Visible;
            btnHide.Text = pnlField.Visible ? "隐藏指标(&H)" : "显示指标(&H)";
        }

        /// <summary>
        /// 资源清理
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-made components such as the provider, and is disposed
            // before the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region 生成的代码
        /// <summary>
        /// Builds the layout: the conditions and buttons are on top, and the indicator list is on
        /// the left of the tree area. It also binds the eleven public properties to the provider
        /// and registers the model whose name prefixes every Action call. CanSetNull is false on
        /// the provider.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding11 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerTrackDataCtrl = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.pnlConditionDrag = new System.Windows.Forms.Panel();
            this.pnlData = new System.Windows.Forms.Panel();
            this.splitter = new System.Windows.Forms.Splitter();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.pnlField = new System.Windows.Forms.Panel();
            this.tvSelectedField = new System.Windows.Forms.TreeView();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnHide = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlData.SuspendLayout();
            this.pnlField.SuspendLayout();
            this.pnlButton.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerTrackDataCtrl
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskId";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "EntityKey";
            propertyBinding2.Name = "EntityKey";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "Period";
            propertyBinding3.Name = "Period";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "DataAreaCode";
            propertyBinding4.Name = "DataAreaCode";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "QueryItem";
            propertyBinding5.Name = "QueryItem";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "SelectedDataLinks";
            propertyBinding6.Name = "SelectedDataLinks";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "AlertMsg";
            propertyBinding7.Name = "AlertMsg";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "EntityViewId";
            propertyBinding8.Name = "EntityViewId";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "DataLinkId";
            propertyBinding9.Name = "DataLinkId";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "ConditionDrag";
            propertyBinding10.Name = "ConditionDrag";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "TrackDataNodes";
            propertyBinding11.Name = "TrackDataNodes";
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding1);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding2);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding3);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding4);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding5);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding6);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding7);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding8);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding9);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding10);
            this.providerTrackDataCtrl.Bindings.Add(propertyBinding11);
            this.providerTrackDataCtrl.CanSetNull = false;
            // 
            // pnlConditionDrag
            // 
            this.pnlConditionDrag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlConditionDrag.Location = new System.Drawing.Point(0, 0);
            this.pnlConditionDrag.Name = "pnlConditionDrag";
            this.pnlConditionDrag.Size = new System.Drawing.Size(491, 26);
            this.pnlConditionDrag.TabIndex = 1;
            // 
            // pnlData
            // 
            this.pnlData.Controls.Add(this.splitter);
            this.pnlData.Controls.Add(this.pnlGrid);
            this.pnlData.Controls.Add(this.pnlField);
            this.pnlData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlData.Location = new System.Drawing.Point(0, 26);
            this.pnlData.Name = "pnlData";
            this.pnlData.Size = new System.Drawing.Size(692, 540);
            this.pnlData.TabIndex = 2;
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.splitter.Location = new System.Drawing.Point(233, 0);
            this.splitter.Name = "splitter";
            this.splitter.Padding = new System.Windows.Forms.Padding(3);
            this.splitter.Size = new System.Drawing.Size(5, 540);
            this.splitter.TabIndex = 1;
            this.splitter.TabStop = false;
            this.splitter.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.splitter_MouseDoubleClick);
            // 
            // pnlGrid
            // 
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(233, 0);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.pnlGrid.Size = new System.Drawing.Size(459, 540);
            this.pnlGrid.TabIndex = 1;
            // 
            // pnlField
            // 
            this.pnlField.Controls.Add(this.tvSelectedField);
            this.pnlField.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlField.Location = new System.Drawing.Point(0, 0);
            this.pnlField.Name = "pnlField";
            this.pnlField.Padding = new System.Windows.Forms.Padding(3);
            this.pnlField.Size = new System.Drawing.Size(233, 540);
            this.pnlField.TabIndex = 0;
            // 
            // tvSelectedField
            // 
            this.tvSelectedField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvSelectedField.HideSelection = false;
            this.tvSelectedField.Location = new System.Drawing.Point(3, 3);
            this.tvSelectedField.Name = "tvSelectedField";
            this.tvSelectedField.ShowLines = false;
            this.tvSelectedField.ShowPlusMinus = false;
            this.tvSelectedField.ShowRootLines = false;
            this.tvSelectedField.Size = new System.Drawing.Size(227, 534);
            this.tvSelectedField.TabIndex = 0;
            // 
            // pnlButton
            // 
            this.pnlButton.Controls.Add(this.btnHide);
            this.pnlButton.Controls.Add(this.btnClose);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlButton.Location = new System.Drawing.Point(491, 0);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(201, 26);
            this.pnlButton.TabIndex = 1;
            // 
            // btnHide
            // 
            this.btnHide.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnHide.Location = new System.Drawing.Point(16, 2);
            this.btnHide.Name = "btnHide";
            this.btnHide.Size = new System.Drawing.Size(85, 23);
            this.btnHide.TabIndex = 1;
            this.btnHide.Text = "隐藏指标(&H)";
            this.btnHide.UseVisualStyleBackColor = true;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnClose.Location = new System.Drawing.Point(112, 2);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.pnlConditionDrag);
            this.pnlTop.Controls.Add(this.pnlButton);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(692, 26);
            this.pnlTop.TabIndex = 2;
            // 
            // TrackDataCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 566);
            this.Controls.Add(this.pnlData);
            this.Controls.Add(this.pnlTop);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTTrackDataCtrl";
            modelDefine1.Name = "ModelNTrackDataCtrl";
            modelDefine1.Provider = this.providerTrackDataCtrl;
            modelDefine1.ProviderType = "CS.DataInput.TrackDataCtrl.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "TrackDataCtrl";
            this.Text = "数据追溯";
            this.pnlData.ResumeLayout(false);
            this.pnlField.ResumeLayout(false);
            this.pnlButton.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the condition labels and combo boxes. DimAdd and DimAddLine grow its height and
        /// place controls in it.
        /// </summary>
        private System.Windows.Forms.Panel pnlConditionDrag;
        private System.Windows.Forms.Panel pnlData;
        private System.Windows.Forms.Panel pnlGrid;
        private System.Windows.Forms.Panel pnlField;
        private System.Windows.Forms.Splitter splitter;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerTrackDataCtrl;
        /// <summary>
        /// Indicator list, one node per SelectedDataLinks entry, named by its integer key.
        /// </summary>
        private TreeView tvSelectedField;
        private Panel pnlTop;
        private Panel pnlButton;
        private Button btnClose;
        private Button btnHide;

        #endregion
    }
}
