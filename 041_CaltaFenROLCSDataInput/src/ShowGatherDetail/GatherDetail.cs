/*
 * Shows gathered detail data: an entity tree on the left picks the entity, and a grid control on
 * the right renders a grid string, with period, transpose, zero-value, level-scope, paging, export
 * and save controls around it. Each data operation calls a named framework action on
 * ModelNGatherDetail (Init, SelectedEntityChanged, RefreshGridData, PageSelectChanged, Export,
 * SaveData), then reads back the public properties that the designer binds to
 * providerGatherDetail. Reloads share one pattern: a progress indicator, the action,
 * SetPageSelect, and then ShowGridData outside the progress block, which closes the form when
 * AlertMessage is set. Grid edits are written into the "00" region of FormData's fixed part, keyed
 * "row_col", and cells listed in EntityViewFinder get a tree editor whose choice is stored as a
 * code plus a title. GatherDetail_Load runs Init, which wires the tree selection events and fills
 * the period combo box.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.Library.UIClient.TreeControlEx;
using AxJQGridViewControl;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.QueryPanel.Common;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.Query.ShowDetail.CS;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.EntityTree.New;
using JQGridViewControl;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.Portal.Modules.ShowGatherDetail;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.CS.DataInput.ShowGatherDetail
{
    public partial class GatherDetail : CaltaFen.ROL.UI.Window.UIControl
    {
        #region 属性

        /// <summary>
        /// This property and the bound ones below it are matched by name to the provider bindings
        /// set up in InitializeComponent, so renaming one also means changing the binding's Member
        /// string.
        /// </summary>
        public GatherGridClass GatherGrid { get; set; }
        public GatherEntityClass GatherEntity { get; set; }
        public QueryBlockItem QueryItem { get; set; }
        /// <summary>
        /// Grid content as a single string, passed unchanged to SetWebGrid in ShowGridData.
        /// </summary>
        public String GridData { get; set; }
        /// <summary>
        /// A non-empty value at display time is shown to the user, cleared, and makes ShowGridData
        /// close the form instead of drawing the grid; btnSave_Click also uses it to carry the save
        /// result text.
        /// </summary>
        public String AlertMessage { get; set; }
        /// <summary>
        /// Items holds the display titles and KeyData the matching period codes, both indexed in
        /// step with cmbPeriod; SelectedIndex records the period currently loaded.
        /// </summary>
        public ListItems PeriodItems { get; set; }
        /// <summary>
        /// TotalCount and PageCount control whether the pager is shown at all: SetPageSelect hides
        /// it when either is zero.
        /// </summary>
        public int TotalCount { get; set; }
        public int PageCount { get; set; }
        /// <summary>
        /// One-based page number: Init sets it to 1 and pageSelect_SelectPage overwrites it with
        /// the page the user picks before asking for that page.
        /// </summary>
        public int PageIndex { get; set; }
        public Byte[] ExcelData { get; set; }
        public String ExportMessage { get; set; }
        /// <summary>
        /// Chooses between the period-selection button (true) and the period combo box (false) in
        /// Init, and picks the default export file name.
        /// </summary>
        public Boolean IsHistory { get; set; }
        /// <summary>
        /// Plain fields, unlike the properties above, so they are not in the provider bindings.
        /// When IsVersionData is true, Load disables cut/copy in the grid and disables the save
        /// button.
        /// </summary>
        public Boolean IsVersionData;
        /// <summary>
        /// Becomes true only in axJQGridView_OnSetEditData; reloads and a save whose message
        /// reports success reset it, and btnClose_Click asks for confirmation while it is set.
        /// </summary>
        public Boolean IsChangeData;
        /// <summary>
        /// Set to true after a save that had pending changes and returned the success message.
        /// </summary>
        public Boolean IsSaveData;
        //窗体数据
        public FormData FormData { get; set; }
        /// <summary>
        /// Maps a cell key in "row_col" form to a string "viewId-editType"; cells present here are
        /// edited through a tree editor rather than as plain text.
        /// </summary>
        public Dictionary<String, String> EntityViewFinder { get; set; }
        public Boolean IsUsedByEFDC { get; set; }
        public Dictionary<int, FieldItemDefine> FieldItems { get; set; }

        #endregion
        /// <summary>
        /// Cache of tree editors keyed by entity view id, so cells that share a view reuse one
        /// built editor rather than rebuilding it on every selection.
        /// </summary>
        private Dictionary<int, Object> _treeBuilderFinder = new Dictionary<int, Object>();
        /// <summary>
        /// One selector control reused across every period-selection dialog opened by
        /// btnPeriodSelect_Click.
        /// </summary>
        private EntitySelectControl _entitySelectControl = new EntitySelectControl();
        /// <summary>
        /// Builds the controls, keeps GatherEntity's view id in step with the tree, and sets grid
        /// options; data is loaded later in GatherDetail_Load.
        /// </summary>
        public GatherDetail()
        {
            InitializeComponent();
            // Whenever the tree switches entity view, the new id is copied into GatherEntity so
            // later actions query that view.
            entityTree.EntityViewChangedEvent += entityTree_EntityViewChangedEvent;
            GatherEntity = new GatherEntityClass();
            GatherGrid = new GatherGridClass();

            // ActOptions is a bit mask, so options are ORed in and, where needed, cleared with AND
            // NOT, leaving the other flags as they are.
            this.axJQGridView.ActOptions |= (int)JTGridActions.jActAllowGridBorder;//允许自动绘制工作表中各单元之间的线条
            this.axJQGridView.ActOptions |= (int)JTGridActions.jActAllowTdsMouseClick;//允许工作表的鼠标单击事件
            if (IsUsedByEFDC)
            {
                this.axJQGridView.ActOptions &= ~(int)JTGridActions.jActAllowCutCopy;//Ctrl + C，X
            }
            IsChangeData = false;
            IsSaveData = false;
            // DropDownList stops free typing, so SelectedIndex always points into
            // PeriodItems.KeyData.
            this.cmbPeriod.DropDownStyle = ComboBoxStyle.DropDownList;

        }

        void entityTree_EntityViewChangedEvent(int entityViewId)
        {
            // Only writes when the id actually differs, and does nothing if GatherEntity is null.
            if (GatherEntity != null && GatherEntity.EntityViewId != entityViewId) {
                this.GatherEntity.EntityViewId = entityViewId;
            }
        }

        private void SetPeriodVisible(bool visible)
        {
            this.pnlPeriod.Visible = visible;
        }

        /// <summary>
        /// Runs once from Load: configures the tree, runs the Init action, loads the tree for the
        /// current task, period and data area, lays out the period controls, and finally draws the
        /// grid.
        /// </summary>
        private void Init()
        {
            ShowGIFProc.Start("", "正在加载数据，请稍候");
            try
            {
                List<string> entityViews = new List<string>();
                // The tree has a single root, the gather's base entity.
                entityViews.Add(GatherEntity.BaseEntity);
                entityTree.TreeRoots = entityViews;
                entityTree.UserTreeMember.SetFilterResultPanel(false);
                entityTree.UserTreeMember.SetSearchPanel(false);
                entityTree.ModelNameBaseMember = "GatherTree";
                // Starts in direct-children mode, matching rbtnDirectChild, which Load checks
                // after Init returns.
                GatherGrid.ShowDirectChildOnly = ShowEntityEnum.otShowDirectChild;
                GatherGrid.IsShowZero = chkShowZero.Checked;
                entityTree.UserTreeMember.TreeViewBeforeSelect += UserTreeMember_TreeViewBeforeSelect;
                entityTree.UserTreeMember.TreeViewAfterSelect += UserTreeMember_TreeViewAfterSelect;

                // PageIndex must be set before the Init action, because the action reads it
                // through the binding to load the first page.
                PageIndex = 1;
                this.Action("ModelNGatherDetail.Init");
                // An empty default path lets the tree choose its own starting node;
                // cmbPeriod_SelectedIndexChanged later sets it to EntityPath to return to the
                // previous node.
                this.entityTree.UserTreeMember.TreeControlBase.DefaultPathString = string.Empty;
                this.entityTree.Init(GatherEntity.TaskId, GatherEntity.Period, GatherEntity.DataArea, true);
                // With no nodes there is nothing to show, so the form closes; the return skips
                // ShowGridData, while the finally block still ends the progress indicator.
                if (this.entityTree.UserTreeMember.TreeView.Nodes.Count == 0)
                {
                    CommonMsgDlg.MsgDlg("单位树为空，请重新选择单位。");
                    this.FormClose();
                    return;
                }
                // In EFDC mode the root's children are removed instead of being expanded, so only
                // the root remains to choose from.
                if (this.entityTree.UserTreeMember.TreeView.Nodes[0] != null && this.entityTree.UserTreeMember.TreeView.Nodes[0].Nodes.Count > 0 && !this.entityTree.UserTreeMember.TreeView.Nodes[0].IsExpanded)
                {
                    if (IsUsedByEFDC)
                    {
                        entityTree.UserTreeMember.TreeView.Nodes[0].Nodes.Clear();
                    }
                    else
                    {
                        entityTree.UserTreeMember.TreeView.Nodes[0].Expand();
                    }
                }

                if (IsHistory == true)
                {
                    this.SetPeriodVisible(false);
                    this.btnPeriodSelect.Visible = true;

                }
                else
                {
                    this.SetPeriodVisible(true);
                    this.btnPeriodSelect.Visible = false;
                    // Closes the gap left by the hidden period button by shifting the three
                    // buttons to its right left by the same distance; with the designer positions
                    // 107 and 201 the shift is 94, so Transfer moves to 107, Export from 287 to
                    // 193 and Close from 373 to 279.
                    int dValue = this.btnTransfer.Location.X - this.btnPeriodSelect.Location.X;
                    this.btnTransfer.Location = new Point(this.btnTransfer.Location.X - dValue, this.btnTransfer.Location.Y);
                    this.btnExport.Location = new Point(this.btnExport.Location.X - dValue, this.btnExport.Location.Y);
                    this.btnClose.Location = new Point(this.btnClose.Location.X - dValue, this.btnClose.Location.Y);
                    // In this branch the period combo box is filled and its change handler
                    // attached; in history mode the combo stays empty and hidden.
                    this.InitComboBox();
                }
                this.SetPageSelect();
            }
            finally
            {
                if (this.ParentForm != null)
                    this.ParentForm.Activate();
                ShowGIFProc.End();
            }
            // Drawn after the finally block so that the progress indicator is gone before any
            // alert dialog or grid redraw.
            this.ShowGridData();
        }

        /// <summary>
        /// Renders GridData into the grid, or closes the form if an action left an alert message.
        /// </summary>
        private void ShowGridData()
        {
            this.SetLabelText();
            if (this.CheckAlertMessage())
            {
                this.axJQGridView.BeginUpdate();
                try
                {
                    // BeginUpdate/EndUpdate around the load, with EndUpdate in finally, so the
                    // grid repaints once even if loading throws.
                    this.axJQGridView.SetWebGrid(this.GridData);
                    // Row 0 and column 0 are hidden after every load because SetWebGrid resets
                    // them.
                    this.axJQGridView.set_ColVisible(0, false);
                    this.axJQGridView.set_RowVisible(0, false);
                }
                finally
                {
                    this.axJQGridView.EndUpdate();
                }
            }
            else
            {
                this.FormClose();
            }
        }

        /// <summary>
        /// Labels the period combo with the title of the query's time filter, if there is one, and
        /// moves the combo so it starts 5 px after the label; for example a label at X 11 and 41 px
        /// wide puts the combo at X 57.
        /// </summary>
        private void SetLabelText()
        {
            if (this.QueryItem != null)
            {
                foreach (QueryDragDefine dragDefine in this.QueryItem.QueryDrags)
                {
                    if (dragDefine.LayoutType == QueryLayoutType.ltFilter && dragDefine.DragType == QueryDragType.Time)
                    {
                        this.lblPeriod.Text = string.IsNullOrEmpty(dragDefine.Title) ? "时期：" : dragDefine.Title + "：";
                        this.cmbPeriod.Location = new Point(this.lblPeriod.Location.X + this.lblPeriod.Width + 5, this.cmbPeriod.Location.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Records the path of every selected node, but skips reloading on the first selection
        /// after a tree load, because that selection comes from the tree's own initialisation and
        /// the data is already loaded.
        /// </summary>
        private void UserTreeMember_TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            EntityPath = GetEntityPath(e.Node);
            if (FirstLoadEntityTree)
            {
                FirstLoadEntityTree = false;
                return;
            }
            // The node's Name is the entity key sent to the SelectedEntityChanged action.
            GatherEntity.SelectedEntity = e.Node.Name;
            this.ResetQueryBlockItem();
        }

        /// <summary>
        /// Path of the last selected node; after a period change it is handed to the tree as its
        /// default path so the same entity is selected again.
        /// </summary>
        private string EntityPath;
        /// <summary>
        /// True while a tree load is expected to raise its own AfterSelect; Load and the period
        /// change set it so that selection does not trigger a second reload.
        /// </summary>
        private Boolean FirstLoadEntityTree = true;

        /// <summary>
        /// Builds a backslash-separated path from the ancestor keys stored in the node's Tag
        /// followed by the node's own name; ancestors A and B with node C give "A\B\C", and a root
        /// with no ancestors gives just its name.
        /// </summary>
        private string GetEntityPath(TreeNode node)
        {
            CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem data = (CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)(node.Tag);
            string path = string.Empty;
            for (int i = 0; i < data.ParentsEntityKeyDataPath.Length; i++)
            {
                path += data.ParentsEntityKeyDataPath[i] + "\\";
            }
            path += node.Name;
            return path;
        }

        /// <summary>
        /// Reloads the whole query for the current entity and settings (the SelectedEntityChanged
        /// action), then updates the pager and grid; unsaved edit state is dropped.
        /// </summary>
        private void ResetQueryBlockItem()
        {
            ShowGIFProc.Start("", "正在加载数据，请稍候");
            try
            {
                this.Action("ModelNGatherDetail.SelectedEntityChanged");
                SetPageSelect();
            }
            finally
            {
                if (this.ParentForm != null)
                    this.ParentForm.Activate();
                ShowGIFProc.End();
            }
            ShowGridData();
            IsChangeData = false;
        }

        /// <summary>
        /// Same flow as ResetQueryBlockItem but with the RefreshGridData action, used when
        /// QueryItem already exists and has been changed locally (transpose, show-zero, period
        /// filter).
        /// </summary>
        private void RefreshGridData()
        {
            ShowGIFProc.Start("", "正在加载数据，请稍候");
            try
            {
                this.Action("ModelNGatherDetail.RefreshGridData");
                SetPageSelect();
            }
            finally
            {
                if (this.ParentForm != null)
                    this.ParentForm.Activate();
                ShowGIFProc.End();
            }
            ShowGridData();
            IsChangeData = false;
        }

        private void UserTreeMember_TreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        { 
        
        }

        /// <summary>
        /// Fills the combo from PeriodItems and selects either the recorded index or, when none is
        /// recorded (-1), the first item.
        /// </summary>
        private void InitComboBox()
        {
            this.cmbPeriod.Items.Clear();
            foreach (String item in this.PeriodItems.Items)
            {
                this.cmbPeriod.Items.Add(item);
            }
            if (this.PeriodItems.SelectedIndex == -1)
            {
                this.cmbPeriod.SelectedIndex = 0;
            }
            else
            {
                this.cmbPeriod.SelectedIndex = this.PeriodItems.SelectedIndex;
            }

            // The handler is attached only after the index is set, so this initial selection does
            // not trigger a reload.
            this.cmbPeriod.SelectedIndexChanged += cmbPeriod_SelectedIndexChanged;

        }

        /// <summary>
        /// Shows the pager only when there is something to page; for TotalCount 120 the summary
        /// text becomes "共120项".
        /// </summary>
        private void SetPageSelect()
        {
            if (this.PageCount == 0 || this.TotalCount == 0)
            {
                this.pnlPage.Visible = this.pageSelect.Visible = false;
                return;
            }
            this.pnlPage.Visible = this.pageSelect.Visible = true;
            this.pageSelect.PageCount = this.PageCount;
            this.pageSelect.TotalCount = this.TotalCount;
            this.pageSelect.PageIndex = this.PageIndex;
            string totalInfo = string.Format("共{0}项", this.TotalCount);
            this.pageSelect.SetTotalCount(totalInfo);
            // Called last, after all three values are in place, so the pager's button states
            // reflect the new page, page count and total.
            this.pageSelect.CheckPageState();
        }

        /// <summary>
        /// Sets Esc to the close button, applies the EFDC and version-data restrictions on the grid
        /// and save button, loads everything via Init, then wires the level radio buttons.
        /// </summary>
        private void GatherDetail_Load(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
            {
                this.ParentForm.CancelButton = this.btnClose;
            }
            FirstLoadEntityTree = true;
            if (IsUsedByEFDC)
            {
                this.axJQGridView.ActOptions &= ~(int)JTGridActions.jActAllowCutCopy;//Ctrl + C，X
            }
            this.btnSave.Enabled = true;
            if (IsVersionData)
            {
                this.axJQGridView.ActOptions &= ~(int)JTGridActions.jActAllowCutCopy;
                this.btnSave.Enabled = false;
            }

            Init();
            // Checked is set before the CheckedChanged handlers are attached, so this default
            // choice does not reload data that Init just loaded.
            rbtnDirectChild.Checked = true;
            rbtnSameLevel.CheckedChanged += (x, y) => ShowEntityStyleChanged();
            rbtnDirectChild.CheckedChanged += (x, y) => ShowEntityStyleChanged();
            rbtnAllChild.CheckedChanged += (x, y) => ShowEntityStyleChanged();

        }

        /// <summary>
        /// Returns false and shows and clears the message when an action reported a problem;
        /// ShowGridData then closes the form rather than drawing stale data.
        /// </summary>
        private Boolean CheckAlertMessage()
        {
            if (!string.IsNullOrEmpty(this.AlertMessage))
            {
                CommonMsgDlg.MsgDlg(this.AlertMessage);
                this.AlertMessage = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Flips the transpose flag and swaps every row-layout query item to column and back;
        /// filter items keep their layout.
        /// </summary>
        private void btnTransfer_Click(object sender, EventArgs e)
        {
            GatherGrid.IsTranspose = !GatherGrid.IsTranspose;
            if (this.QueryItem != null)
            {
                foreach (QueryDragDefine dragDefine in this.QueryItem.QueryDrags)
                {
                    if (dragDefine.LayoutType == QueryLayoutType.ltRow)
                    {
                        dragDefine.LayoutType = QueryLayoutType.ltColumn;
                    }
                    else if (dragDefine.LayoutType == QueryLayoutType.ltColumn)
                    {
                        dragDefine.LayoutType = QueryLayoutType.ltRow;
                    }
                }
                // With a local QueryItem the swapped layout is sent with RefreshGridData; without
                // one the server query is rebuilt from GatherGrid.IsTranspose instead.
                this.RefreshGridData();
            }
            else
            {
                this.ResetQueryBlockItem();
            }
        }

        /// <summary>
        /// Asks the Export action for the file bytes, reports an empty result or an export message,
        /// then lets the user save the bytes to an .xls file and optionally open it.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            //超出Excel文档支持的最大列数256 限制导出
            if (axJQGridView.ColCount > 256)
            {
                CommonMsgDlg.WarnDlg("当前导出的Excel文档列数超出Excel支持的最大列数。");
                return;
            }
            ShowGIFProc.Start("", "正在导出数据，请稍候");
            try
            {
                this.Action("ModelNGatherDetail.Export");
            }
            finally
            {
                ShowGIFProc.End();
            }
            // A null or empty ExcelData counts as failure; AlertMessage is shown if the action set
            // one, otherwise a generic failure text.
            if (this.ExcelData == null || this.ExcelData.Length <= 0)
            {
                CommonMsgDlg.MsgDlg(string.IsNullOrEmpty(this.AlertMessage) ? "获取导出数据失败。" : this.AlertMessage);
                return;
            }
            if (this.CheckExportMessage())
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Microsoft Office Excel 工作簿(*.xls)|*.xls";
                sfd.FileName = "汇总明细查看数据";
                if (this.IsHistory)
                {
                    sfd.FileName = "历史明细查看数据";
                }
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Write and open errors, such as a locked file, are caught and shown as a
                        // message rather than ending the handler with an exception.
                        File.WriteAllBytes(sfd.FileName, this.ExcelData);
                        if (CommonMsgDlg.YesNoDlg("导出成功，是否打开文件？") == DialogResult.Yes)
                        {
                            Process.Start(sfd.FileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        CommonMsgDlg.MsgDlg(ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Same pattern as CheckAlertMessage but for export: any message blocks the save dialog and
        /// is cleared once shown.
        /// </summary>
        private Boolean CheckExportMessage()
        {
            if (!string.IsNullOrEmpty(this.ExportMessage))
            {
                CommonMsgDlg.MsgDlg(this.ExportMessage);
                this.ExportMessage = "";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Also reached by Esc, because Load makes this button the parent form's CancelButton.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // With unsaved edits, the parent form is closed only when the user confirms.
            if (IsChangeData)
            {
                if (CommonMsgDlg.YesNoDlg("表单数据已经修改，您确定要放弃修改，退出当前窗口吗？") == DialogResult.Yes)
                {
                    if (this.ParentForm != null)
                    {
                        this.ParentForm.Close();
                    }
                }
            }
            else if (this.ParentForm != null)
            {
                this.ParentForm.Close();
            }
        }

        /// <summary>
        /// Reloads the entity tree for the newly chosen period, tries to keep the same entity
        /// selected, and then reloads the data in the cheapest way that fits.
        /// </summary>
        private void cmbPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            //切换单位树
            if (cmbPeriod.SelectedIndex != -1)
            {
                // Choosing the period that is already loaded does nothing.
                if (this.PeriodItems.SelectedIndex == cmbPeriod.SelectedIndex)
                    return;

                GatherEntity.Period = this.PeriodItems.KeyData[cmbPeriod.SelectedIndex];
                this.PeriodItems.SelectedIndex = this.cmbPeriod.SelectedIndex;

                // The tree's Init below raises its own selection, which must only record the path
                // and not reload.
                this.FirstLoadEntityTree = true;
                //保存EntityPath,当再次初始化Period时，重新加载树时定位单位位置
                entityTree.UserTreeMember.TreeControlBase.DefaultPathString = EntityPath;
                this.entityTree.Init(GatherEntity.TaskId, GatherEntity.Period, GatherEntity.DataArea, true);
                if (this.entityTree.UserTreeMember.TreeView.Nodes.Count == 0)
                {
                    CommonMsgDlg.MsgDlg("单位树为空，请重新切换时期。");
                    this.FormClose();
                    return;
                }
                // Reset by hand here because the tree load may not have raised a selection to
                // consume the flag.
                this.FirstLoadEntityTree = false;
                if (this.entityTree.UserTreeMember.TreeView.Nodes.Count > 0 && this.entityTree.UserTreeMember.TreeView.Nodes[0] != null
                     && !this.entityTree.UserTreeMember.TreeView.Nodes[0].IsExpanded)
                {
                    this.entityTree.UserTreeMember.TreeView.Nodes[0].Expand();
                }

                // If the tree could not return to the previous entity, the selected entity changed
                // and the whole query is rebuilt; otherwise only the period filter changes.
                if (GatherEntity.SelectedEntity != entityTree.UserTreeMember.TreeView.SelectedNode.Name)
                {
                    GatherEntity.SelectedEntity = entityTree.UserTreeMember.TreeView.SelectedNode.Name;
                    this.ResetQueryBlockItem();
                }
                else if (QueryItem != null)
                {
                    foreach (var item in QueryItem.QueryDrags)
                    {
                        if (item.DragType == QueryDragType.Time && item.LayoutType == QueryLayoutType.ltFilter)
                        {
                            // The time filter's code and title are updated in place so
                            // RefreshGridData can reuse the rest of the query.
                            item.SelectCode = GatherEntity.Period;
                            item.SelectTitle = this.PeriodItems.Items[cmbPeriod.SelectedIndex];
                        }
                    }
                    this.RefreshGridData();
                }
                else
                {
                    this.ResetQueryBlockItem();
                }
            }
        }

        /// <summary>
        /// The pager reports the chosen page; it is stored in PageIndex before the action so the
        /// action reads the new page number.
        /// </summary>
        private void pageSelect_SelectPage(int index)
        {
            this.PageIndex = index;
            ShowGIFProc.Start("", "正在加载数据，请稍候");
            try
            {
                this.Action("ModelNGatherDetail.PageSelectChanged");
                SetPageSelect();
            }
            finally
            {
                if (this.ParentForm != null)
                    this.ParentForm.Activate();
                ShowGIFProc.End();
            }
            ShowGridData();
            IsChangeData = false;
        }
        /// <summary>
        /// Keeps GatherGrid and, when present, QueryItem in step with the check box, then reloads
        /// by the local or the full path.
        /// </summary>
        private void chkShowZero_CheckedChanged(object sender, EventArgs e)
        {
            GatherGrid.IsShowZero = chkShowZero.Checked;
            if (this.QueryItem != null)
            {
                QueryItem.ShowZero = chkShowZero.Checked;
                this.RefreshGridData();
            }
            else
            {
                this.ResetQueryBlockItem();
            }
        }

        /// <summary>
        /// Copies a changed cell's value into the form data, marks it modified and colours it blue;
        /// unlike OnSetEditData it does not set IsChangeData.
        /// </summary>
        private void axJQGridView_AfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
        {
            //定位到基础单元格

            int col = e.col;
            int row = e.row;
            var cell = axJQGridView.GridData.GetCell(col, row);
            // A cell whose CellTop/CellLeft differ from its own RowNum/ColNum is redirected to the
            // cell at (CellLeft, CellTop), so a change anywhere in the block is stored under one
            // key.
            if (cell.CellTop != cell.RowNum || cell.CellLeft != cell.ColNum)
            {
                col = cell.CellLeft;
                row = cell.CellTop;
                cell = axJQGridView.GridData.GetCell(col, row);
            }

            // Only the fixed part of FormData is tracked, and only cells already present in its
            // "00" region; any other cell is left unrecorded.
            if (!FormData.HasFixed)
                return;

            FormDataFixed fixedData = (FormDataFixed)FormData.Fixed;
            FormDataFixedRegion fixedRegion = (FormDataFixedRegion)fixedData["00"];

            string cellKey = GetCellKey(col, row);
            if (!fixedRegion.Has(cellKey))
                return;

            //修改数据标志
            FormDataCell cellData = fixedRegion[cellKey];
            cellData.Modified = true;

            //字体颜色调整
            cell.FontColor = (uint)ColorTranslator.ToWin32(Color.Blue);
            cellData.Value = cell.CellData;
        }

        /// <summary>
        /// Row first, then column: column 3, row 5 gives "5_3". This must match the keys in
        /// FormData's fixed region and in EntityViewFinder.
        /// </summary>
        private string GetCellKey(int col, int row)
        {
            return row + "_" + col;
        }

        /// <summary>
        /// When a cell listed in EntityViewFinder is selected, switches it to entity-editor mode
        /// and attaches a tree editor for its entity view, configured by the edit type.
        /// </summary>
        private void axJQGridView_AfterSelectCell(object sender, IJQGridViewEvents_AfterSelectCellEvent e)
        {
            int col = e.colNum;
            int row = e.rowNum;
            var cell = axJQGridView.GridData.GetCell(col, row);
            if (cell.CellTop != cell.RowNum || cell.CellLeft != cell.ColNum)
            {
                col = cell.CellLeft;
                row = cell.CellTop;
                cell = axJQGridView.GridData.GetCell(col, row);
            }
            var key = GetCellKey(col, row);

            if (EntityViewFinder != null)
            {
                string entityViewStr;
                if (EntityViewFinder.TryGetValue(key, out entityViewStr))
                {
                    axJQGridView.SetEditorMode(col, row, col, row, TxEditMode.JxEditMode_EntityEditor);
                    // The finder value is "viewId-editType"; for example "12-17" gives view 12 and
                    // edit type "17".
                    int entityViewId = int.Parse(entityViewStr.Split('-')[0]);

                    var editor = axJQGridView.GetEitor(col, row);
                    // An existing editor is kept only if it is a tree editor that already has
                    // entries; an empty one is rebuilt each time.
                    if (editor == null
                        || !(editor is TreeEditor) || ((editor as TreeEditor).TotalCount == 0)  //若数据为0时，每次都重新加载
                        )
                    {

                        // On a cache miss TryGetValue leaves editor null, so a newly generated
                        // tree editor is cached and applied only when it has entries and
                        // newBestPathExist came back true.
                        if (!_treeBuilderFinder.TryGetValue(entityViewId, out editor))
                        {
                            //non-cache
                            bool newBestPathExist = false;
                            var treeEditor = StaticTreeClass.GenerateTreeEditor(axJQGridView, col, row, entityViewId, DataLinkEnumStyle.enLeakEntity, false, ref newBestPathExist);
                            if (treeEditor != null && treeEditor.TotalCount > 0)
                            {
                                //cache
                                if (newBestPathExist)
                                {
                                    _treeBuilderFinder.Remove(entityViewId);
                                    _treeBuilderFinder.Add(entityViewId, treeEditor);
                                    editor = treeEditor;
                                }
                            }
                        }

                        //set editor
                        if (editor != null && editor is TreeEditor && ((editor as TreeEditor).TotalCount > 0))
                        {
                            string editType = entityViewStr.Split('-')[1];
                            // The edit type decides two editor settings: whether only leaf nodes
                            // may be chosen and whether several nodes may be chosen; unlisted
                            // types keep the editor's current settings.
                            switch (editType)
                            {
                                case "2"://单选, 基础
                                case "3"://单选, 自有
                                    (editor as TreeEditor).TreeLeafOnly = true;
                                    (editor as TreeEditor).MultiSelect = false;
                                    break;
                                case "18"://单选, 合计
                                case "26"://单选, 合并
                                    (editor as TreeEditor).TreeLeafOnly = false;
                                    (editor as TreeEditor).MultiSelect = false;
                                    break;
                                case "17"://多选, 基础
                                case "25"://多选, 自有
                                    (editor as TreeEditor).TreeLeafOnly = true;
                                    (editor as TreeEditor).MultiSelect = true;
                                    break;
                                case "19"://多选, 合计
                                case "27"://多选, 合计
                                    (editor as TreeEditor).TreeLeafOnly = false;
                                    (editor as TreeEditor).MultiSelect = true;
                                    break;
                                default: break;
                            }

                            axJQGridView.SetEditor(col, row, col, row, editor);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Stores text the user entered into a fixed form cell, marks the form as changed and
        /// colours the cell blue; for tree-edited cells the text is resolved to a code and a title.
        /// </summary>
        private void axJQGridView_OnSetEditData(object sender, IJQGridViewEvents_OnSetEditDataEvent e)
        {
            //定位到基础单元格

            int col = e.colNum;
            int row = e.rowNum;
            var cell = axJQGridView.GridData.GetCell(col, row);
            if (cell.CellTop != cell.RowNum || cell.CellLeft != cell.ColNum)
            {
                col = cell.CellLeft;
                row = cell.CellTop;
                cell = axJQGridView.GridData.GetCell(col, row);
            }

            if (!FormData.HasFixed)
                return;

            FormDataFixed fixedData = (FormDataFixed)FormData.Fixed;
            FormDataFixedRegion fixedRegion = (FormDataFixedRegion)fixedData["00"];

            string cellKey = GetCellKey(col, row);
            if (!fixedRegion.Has(cellKey))
                return;

            //修改数据标志
            FormDataCell cellData = fixedRegion[cellKey];
            cellData.Modified = true;
            IsChangeData = true;

            //字体颜色调整
            cell.FontColor = (uint)ColorTranslator.ToWin32(Color.Blue);

            String entityTreeStr;
            if (EntityViewFinder.TryGetValue(cellKey, out entityTreeStr))
            {
                int entityViewId = int.Parse(entityTreeStr.Split('-')[0]);
                HashList<string, string> hash = StaticTreeClass.GetHashList(entityViewId);
                // Only the part before the first '|' is kept, and an empty entry becomes null.
                e.data = string.IsNullOrEmpty(e.data) ? null : e.data.Split('|')[0];
                if (hash != null)
                {
                    // The text is matched first against the view's names and then against its
                    // codes, so either can be typed; anything unmatched clears the value, the
                    // title and the cell text.
                    if (!string.IsNullOrEmpty(e.data) && hash.ContainsValue(e.data))//名称
                    {
                        cellData.Value = hash.KeyOf(e.data);
                        cellData.Title = e.data;
                    }
                    else if (!string.IsNullOrEmpty(e.data) && hash.ContainsKey(e.data))//代码
                    {
                        cellData.Value = e.data;
                        cellData.Title = hash.ValueOf(e.data);
                    }
                    else
                    {
                        cellData.Value = cellData.Title = e.data = null;
                    }
                }
                else
                {
                    // Without a code list for the view, the raw text is stored as the value and no
                    // title is set.
                    cellData.Value = e.data;
                }
            }
            else
            {
                cellData.Value = e.data;
            }
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            axJQGridView.Editing = false;//更改单元格线修改后，直接点击保存按钮，修改的数据不会保存的处理（更改单元格线会自动计算）
            // Cleared first so the success check below only sees the message produced by this
            // save.
            this.AlertMessage = string.Empty;

            DateTime dt = DateTime.Now;
            Console.WriteLine(dt.ToString());
            ShowGIFProc.Start("", "正在保存数据，请稍候");
            try
            {
                // Without pending changes nothing is sent; the same success text is shown after a
                // short pause.
                if (IsChangeData)
                {
                    this.Action("ModelNGatherDetail.SaveData");
                }
                else
                {
                    AlertMessage = "保存数据成功。";
                    System.Threading.Thread.Sleep(500);
                }
            }
            finally
            {
                if (this.ParentForm != null)
                    this.ParentForm.Activate();
                ShowGIFProc.End();
            }
            Console.WriteLine(DateTime.Now.ToString());
            // Edit state is reset only when changes were sent and the returned message contains
            // the success text, so a failed save keeps IsChangeData set.
            if (IsChangeData && AlertMessage.Contains("保存数据成功"))
            {
                IsSaveData = true;
                IsChangeData = false;
            }
            CommonMsgDlg.MsgDlg(this.AlertMessage);
            AlertMessage = String.Empty;
        }

        /// <summary>
        /// Opens a selector over the period entity view for the current task and, on OK, reloads
        /// with the chosen periods; the shared entity cache is pointed at the period view for the
        /// dialog and restored afterwards.
        /// </summary>
        private void btnPeriodSelect_Click(object sender, EventArgs e)
        {
            int taskId = GatherEntity.TaskId;
            int viewId = CacheMgr.PeriodCache.GetEntityViewIdOfPeriod(taskId);

            _entitySelectControl.EntitySelect.TaskIdMember = taskId;
            _entitySelectControl.EntitySelect.EntityViewIdMember = viewId;
            _entitySelectControl.EntitySelect.EntityTree.EntityViewIdMember = viewId.ToString();
            _entitySelectControl.EntitySelect.IsOtherEntitySelect = true;

            // The cache's current view, task, period and data area are saved so that they can be
            // restored once the selector closes.
            int oldViewId = CacheMgr.EntityCache.CurEntityViewId;
            int oldTaskId = CacheMgr.EntityCache.CurTaskId;
            string oldPeriodStr = CacheMgr.EntityCache.CurPeriodStr;
            string oldDataAreaCode = CacheMgr.EntityCache.CurDataAreaCode;
            CacheMgr.EntityCache.Reset(viewId, 0, string.Empty, string.Empty, TableDefine.DateVersionForAll, false);

            if (this.OpenModalForm(_entitySelectControl, "选择时期", FormBorderStyle.FixedSingle) == DialogResult.OK)
            {
                GatherEntity.SelectedPeriod = _entitySelectControl.EntitySelect.SelectedEntityKeyDatasMember;
                ResetQueryBlockItem();
            }

            // Restores the saved cache state whether the dialog was confirmed or cancelled.
            CacheMgr.EntityCache.Reset(oldViewId, oldTaskId, oldPeriodStr, oldDataAreaCode);
        }

        /// <summary>
        /// For fixed form cells listed in EntityViewFinder, shows the stored title, or the stored
        /// value when there is no title, instead of the raw cell text.
        /// </summary>
        private void axJQGridView_OnConvertShowText(object sender, IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            try
            {
                //定位到基础单元格

                int col = e.col;
                int row = e.row;
                var cell = axJQGridView.GridData.GetCell(col, row);
                if (cell.CellTop != cell.RowNum || cell.CellLeft != cell.ColNum)
                {
                    col = cell.CellLeft;
                    row = cell.CellTop;
                    cell = axJQGridView.GridData.GetCell(col, row);
                }

                // Returns early when the form has no fixed part or the cell is not in its region;
                // the empty catch means any failure leaves e.show as it was.
                if (FormData != null)
                {
                    if (!FormData.HasFixed)
                        return;

                    FormDataFixed fixedData = (FormDataFixed)FormData.Fixed;
                    FormDataFixedRegion fixedRegion = (FormDataFixedRegion)fixedData["00"];

                    string cellKey = GetCellKey(col, row);
                    if (!fixedRegion.Has(cellKey))
                        return;

                    FormDataCell cellData = fixedRegion[cellKey];
                    string entityTreeStr;
                    if (EntityViewFinder != null && EntityViewFinder.TryGetValue(cellKey, out entityTreeStr))
                    {
                        e.show = string.IsNullOrEmpty(cellData.Title) ? cellData.Value : cellData.Title;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Maps the radio buttons to a display style, with all-children as the fallback when
        /// neither of the first two is checked, and reloads only when the style differs from the
        /// stored one.
        /// </summary>
        private void ShowEntityStyleChanged()
        {
            ShowEntityEnum showStyle = rbtnSameLevel.Checked ? ShowEntityEnum.otShowSameLevel : rbtnDirectChild.Checked ? ShowEntityEnum.otShowDirectChild : ShowEntityEnum.otShowAllChild;
            // Changing the choice raises CheckedChanged on both the old and the new button; once
            // the first event stores the new style, the second finds no difference and does not
            // reload.
            if (GatherGrid.ShowDirectChildOnly != showStyle)
            {
                GatherGrid.ShowDirectChildOnly = showStyle;
                ResetQueryBlockItem();
            }
        }
    }
}
