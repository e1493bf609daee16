/*
 * Lets a user edit the dated versions of one entity in a grid, choosing the entity in the tree on
 * the left. Values pass to and from the ModelNDwManage model through the properties bound in
 * providerSource1, such as CurrentEntityID, Tables, NewTables and ViewID. After the model action
 * RefreshTables runs, JQGridRresh lays out Tables one version per grid row. Edits come from the
 * calendar drop-down, the parent-unit picker, insert, delete and the forever button, and each one
 * sets isModifided. Save copies the grid back into the list by position, checks the dates and runs
 * SaveChange, while the tree handler offers to save before it switches entities.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.EntityTree.New;
using EntityData = CaltaFen.ROL.UI.EntityTree.New.EntityData;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    public partial class DWVersionEditor : UIForm
    {
        /// <summary>
        /// Popup that hosts monthCalendar; it is created in Init, so the date cells can open it
        /// only after the form has loaded.
        /// </summary>
        ToolStripDropDown dropDown;
        /// <summary>
        /// Set by any edit, including a bare double-click on the grid, and cleared only by a
        /// successful Save or by choosing not to save in the tree handler; Save refuses to run
        /// while it is false.
        /// </summary>
        bool isModifided = false;
        /// <summary>
        /// Tree node whose versions are shown; the tree handler selects it again when a change of
        /// node is cancelled or the save fails.
        /// </summary>
        TreeNode _currentNode;
        /// <summary>
        /// While true, the tree selection handler returns at once, so selections made by Init or by
        /// reselecting _currentNode raise no prompt and no reload.
        /// </summary>
        bool selfInvoke = false;

        public DWVersionEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前选择的实体的ID
        /// </summary>
        public string CurrentEntityID { get; set; }
        /// <summary>
        /// 当前正要插入的版本的名称（暂时未用到）
        /// </summary>
        public string CurrentTitle { get; set; }
        /// <summary>
        /// 当前日期
        /// </summary>
        public string CurrentDate { get; set; }
        /// <summary>
        /// 当前选择的实体所具有的全部版本集合
        /// </summary>
        public List<Table> Tables { get; set; }
        /// <summary>
        /// 当前选择的实体所拥有全部版本集合的视图的ID
        /// </summary>
        public int ViewID { get; set; }
        /// <summary>
        /// 编辑后的全部版本集合
        /// </summary>
        public List<Table> NewTables { get; set; }

        /// <summary>
        /// Set together with ViewID from EntityViewId in Init and passed to the model through its
        /// property binding.
        /// </summary>
        public int ViewTableID { get; set; }

        /// <summary>
        /// View id used to build the tree, to open the parent-unit picker and to fill ViewID.
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// Ancestor ids that Init joins with backslashes, followed by CurrentEntityID, into the
        /// tree's default path.
        /// </summary>
        public string[] ParentPath { get; set; }

        /// <summary>
        /// When it holds any item, Init builds the tree from these entities instead of from the
        /// whole view.
        /// </summary>
        public List<string> SelectedEntity { get; set; }

        #region EventHandle

        private void DWVersionEditor_Load(object sender, EventArgs e)
        {
            Init();
        }

        /// <summary>
        /// Writes the picked date as yyyy-MM-dd into the cell under the grid cursor. When a start
        /// date (column 3) below the first data row changes, the same date goes into the end column
        /// of the row above, so consecutive versions stay joined; e.g. setting row 3's start to
        /// 2021-01-01 also sets row 2's end to 2021-01-01, which is what Save's continuity check
        /// needs.
        /// </summary>
        private void monthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            dropDown.Hide();
            // Kept so that picking the date already shown doesn't count as a change.
            oldDateTime = axJQGridView1.GridData.GetCell(axJQGridView1.CurCol, axJQGridView1.CurRow).CellData;
            string changeDateTime = monthCalendar.SelectionStart.ToString("yyyy-MM-dd");
            axJQGridView1.Editing = false; 
            axJQGridView1.GridData.set_CellData(axJQGridView1.CurCol, axJQGridView1.CurRow, changeDateTime);
            //除第一行外，结束时间修改的时候同时修改前一行的开始时间
            if (axJQGridView1.CurRow > 2 && axJQGridView1.CurCol==3)
            {
                axJQGridView1.GridData.set_CellData(4, axJQGridView1.CurRow-1, changeDateTime);
            }
            if (oldDateTime != changeDateTime)
            {
                isModifided = true;
            }
        }

        /// <summary>
        /// Column 5 opens the entity picker for the parent unit; the picked title is shown and the
        /// picked id is kept in CellScript, which Save reads as SJDW. Start and end cells on data
        /// rows open the calendar drop-down at the cursor instead.
        /// </summary>
        private void axJQGridView1_OnDblClick(object sender, EventArgs e)
        {
            // Marked before anything is known to change, so any double-click lets Save proceed.
            isModifided = true;
            int row = axJQGridView1.CurRow;
            int col = axJQGridView1.CurCol;
            if (col == 5)
            {
                var f = new EntitySelectFrm(this.EntityViewId.ToString());
                f.FormBorderStyle = FormBorderStyle.FixedSingle;
                f.TimeString = CurrentDate;
                f.StartPosition = FormStartPosition.CenterScreen;
                var result = CommonControl.FormUtil.ShowModalForm(this.ParentForm, f);
                if (result == DialogResult.OK)
                {
                    // An entity can't be its own parent; the cell keeps its old value.
                    if (CurrentEntityID == f.EntityId)
                    {
                        CommonMsgDlg.MsgDlg("上级单位不能是当前单位自身");
                        return;
                    }
                    axJQGridView1.Editing = false;
                    axJQGridView1.GridData.set_CellData(col, row, f.EntityTitle);
                    axJQGridView1.GridData.GetCell(col, row).CellScript = f.EntityId;
                }
            }
            else if ((col == 3 || col == 4) && row > 1)
            {
                string cellData = axJQGridView1.GridData.GetCell(col, row).CellData;
                DateTime date = DateTime.Now;
                // A forever end has no date, so the calendar opens on today; any other text must
                // parse as a date, or Convert.ToDateTime throws.
                if (cellData != "永久有效")
                {
                    date = Convert.ToDateTime(cellData);
                }

                if (col == 3 || col == 4)
                {
                    // Cursor position in this form's client coordinates, where the drop-down
                    // appears.
                    Point point = this.PointToClient(Cursor.Position);
                    monthCalendar.SelectionStart = date;
                    dropDown.Show(this.FindForm(), point);
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Save(false);
        }

        /// <summary>
        /// 保存实体的版本修改
        /// </summary>
        /// <param name="treeInvoke">树的通知调用，主界面暂时关闭不了</param>
        private void Save(bool treeInvoke)
        {
            try
            {
                if (!isModifided)
                {
                    CommonMsgDlg.MsgDlg("数据没有修改。");
                    return;
                }

                // NewTables and Tables are the same list object, so every write below also changes
                // Tables, including values already written when a later check fails.
                NewTables = Tables;
                HashSet<string> startTimeList = new HashSet<string>();
                HashSet<string> endTimeList = new HashSet<string>();
                // Walks from the last version to the first so RemoveAt doesn't shift entries still
                // to be visited. Version i (counting from 1) is read from grid row i + 1: with
                // three versions the grid has rows 0 to 4 and RowCount 5, and i = 3 reads row 4.
                for (int i = NewTables.Count; i > 0; i--)
                {
                    // A version whose row was deleted from the grid is dropped from the list.
                    if (i + 2 > axJQGridView1.RowCount) 
                    {
                        NewTables.RemoveAt(i - 1);
                        continue;
                    }
                    NewTables[i - 1].StartTime = axJQGridView1.GridData.GetCell(3, i + 1).CellData;
                    // Start times must be unique across all versions.
                    if (startTimeList.Contains(NewTables[i - 1].StartTime))
                    {
                        CommonMsgDlg.MsgDlg("出现了相同的起始时间：" + NewTables[i - 1].StartTime + "，违反唯一性约束。");
                        return;
                    }
                    else
                    {
                        // Each version after the first must start exactly where the one above
                        // ends: the end cell in row i belongs to the previous version and must
                        // equal this start, or the save stops. Version 1 has no predecessor and is
                        // not checked.
                        startTimeList.Add(NewTables[i - 1].StartTime);
                        //i>1表示不是给是新插入的版本准备的，i+1表示不是最后一行（最后一行的结果字段是被弄成永久有效的，被禁用的）
                        if (i > 1 && i + 1 < axJQGridView1.GridData.RowCount)
                        {
                            //检查存在时间重叠和空档
                            if(!string.IsNullOrEmpty(axJQGridView1.GridData.GetCell(4, i).CellData) && axJQGridView1.GridData.GetCell(4, i).CellData != NewTables[i - 1].StartTime)
                            {
                                CommonMsgDlg.MsgDlg("起始时间：" + NewTables[i - 1].StartTime + "与上一版本的结束时间出现重叠或断档。");
                                return;
                            }
                        }
                        // The displayed 永久有效 is stored as 8999-12-31, the reverse of what
                        // JQGridRresh shows; end times must also be unique.
                        NewTables[i - 1].EndTime = axJQGridView1.GridData.GetCell(4, i+1).CellData.Replace("永久有效", "8999-12-31");
                        if (endTimeList.Contains(NewTables[i - 1].EndTime))
                        {
                            CommonMsgDlg.MsgDlg("出现了相同的结束时间：" + NewTables[i - 1].EndTime + "，违反唯一性约束。");
                            return;
                        }
                        else
                        {
                            endTimeList.Add(NewTables[i - 1].EndTime);
                        }
                        NewTables[i - 1].Title = axJQGridView1.GridData.GetCell(2, i + 1).CellData;
                        // An empty parent-unit cell stores an empty SJDW; otherwise the id kept in
                        // the cell's CellScript is stored.
                        NewTables[i - 1].SJDW = string.IsNullOrEmpty(axJQGridView1.GridData.GetCell(5, i + 1).CellData) ? "" : axJQGridView1.GridData.GetCell(5, i + 1).CellScript;

                        // Both strings must parse as dates, or the exception is caught below and
                        // its message shown. A version ending on or before its start is rejected,
                        // e.g. start 2021-01-01 with end 2021-01-01.
                        if (Convert.ToDateTime(NewTables[i - 1].StartTime) >= Convert.ToDateTime(NewTables[i - 1].EndTime))
                        {
                            CommonMsgDlg.MsgDlg(NewTables[i - 1].Title + "的开始时间晚于或等于结束时间，请修改。");
                            return;
                        }
                    }
                }
                // Reached only when every version passed the checks; the model action runs with
                // the list that the NewTables binding exposes.
                Action("ModelNDwManage.SaveChange");
                CommonMsgDlg.MsgDlg("单位版本已保存。");
                // Cleared only after a successful save, so the tree handler can detect success by
                // reading it.
                isModifided = false;
                // When called from the tree, the form stays open; from the button, setting
                // DialogResult closes a modal form with OK.
                if (!treeInvoke)
                {
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch (Exception exp)
            {
                // Parse failures and errors from the model action end here, with isModifided still
                // true.
                CommonMsgDlg.MsgDlg(exp.Message);
            }
        }

        /// <summary>
        /// Removes the checked version and lets its neighbours take over its dates: the next row's
        /// start becomes the removed start, and the previous row's end becomes the removed end. At
        /// least one version must remain.
        /// </summary>
        private void btnDel_Click(object sender, EventArgs e)
        {
            if (CommonMsgDlg.YesNoDlg("确认撤销此版本？") == DialogResult.Yes)
            {
                // Rows 0 and 1 are the hidden row and the header, so three rows means a single
                // version.
                if (axJQGridView1.RowCount <= 3)
                {
                    CommonMsgDlg.MsgDlg("不能删除所有版本!");
                    return;
                }
                for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                {
                    if (axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell().state == JQGridViewControl.TControlCellStatus.ccsChecked)
                    {
                        string endTime = axJQGridView1.GridData.get_CellData(4, i);
                        string beginTime = axJQGridView1.GridData.get_CellData(3, i);
                        if ((i + 1) < axJQGridView1.GridData.RowCount)
                        {
                            if (axJQGridView1.GridData.GetCell(3, i + 1) != null)
                            {
                                axJQGridView1.GridData.set_CellData(3, i + 1, beginTime);
                            }
                        }
                        axJQGridView1.GridData.set_CellData(4, i - 1, endTime);
                        axJQGridView1.GridData.DeleteRow(i);
                        // Tables[i - 2] is the version in grid row i, so the list and the grid
                        // stay aligned for Save.
                        Tables.RemoveAt(i - 2);
                        isModifided = true;
                    }
                }

                // If a row is still checked, the buttons stay enabled; otherwise end-cell locking
                // is redone for the new last row and both buttons are disabled.
                for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                {
                    if (axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell().state == JQGridViewControl.TControlCellStatus.ccsChecked)
                    {
                        return;
                    }
                }
                MakeCellGray();
                btnDel.Enabled = false;
                btnInsert.Enabled = false;
            }


        }
        #endregion

        #region Method

        /// <summary>
        /// Builds the tree, sets up the calendar drop-down, loads the versions through the model
        /// and fills the grid. Runs on Load and again on reset.
        /// </summary>
        private void Init()
        {
            string propertyString = string.Empty;
            if (ParentPath != null)
            {
                if (ParentPath.Length >= 1)
                {
                    // E.g. ParentPath {"A", "B"} with CurrentEntityID "C" gives A\B\C.
                    for (int i = 0; i < ParentPath.Length; i++)
                    {
                        propertyString += ParentPath[i] + "\\";
                    }
                }
            }
            propertyString += CurrentEntityID;
            this.entityTree1.UserTreeMember.TreeControlBase.DefaultPathString = propertyString;
            if (this.SelectedEntity != null && this.SelectedEntity.Count > 0)
            {
                this.entityTree1.EntityViewIdMember = EntityViewId.ToString();
                entityTree1.Init(this.SelectedEntity, false,CurrentEntityID);
            }
            else
            {
                entityTree1.Init(this.EntityViewId, 0, false);
            }
            // One date per pick; DateSelected writes it into the grid.
            monthCalendar.MaxSelectionCount = 1;
            monthCalendar.DateSelected += new DateRangeEventHandler(monthCalendar_DateSelected);
            // A new drop-down is created on each call, and the calendar is hosted in it with
            // margins and padding removed.
            dropDown = new ToolStripDropDown();
            dropDown.Margin = Padding.Empty;
            dropDown.Padding = Padding.Empty;
            ToolStripControlHost host = new ToolStripControlHost(this.monthCalendar);
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            // Add the MonthCalendar.
            dropDown.Items.Add(host);
            // ViewID and ViewTableID are bound properties, so they get the new view id before
            // RefreshTables runs.
            this.ViewTableID = this.ViewID = this.EntityViewId;
            Action("ModelNDwManage.RefreshTables");
            JQGridRresh();
        }

        /// <summary>
        /// selfInvoke is held around Init so tree selections made during the rebuild raise no save
        /// prompt; the rebuilt grid has no checked row, so both buttons are disabled.
        /// </summary>
        private void btnReLoad_Click(object sender, EventArgs e)
        {
            if (CommonMsgDlg.YesNoDlg("是否重置？") == DialogResult.Yes)
            {
                selfInvoke = true;
                Init();
                selfInvoke = false;
                btnInsert.Enabled = false;
                btnDel.Enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the grid from Tables: row 0 and column 0 are hidden, row 1 is the header, and
        /// Tables[k] fills row k + 2 with name, start, end and parent unit, the unit's id going
        /// into CellScript. EndUpdate runs in finally even if filling fails.
        /// </summary>
        private void JQGridRresh()
        {
            axJQGridView1.Editing = false;
            axJQGridView1.BeginUpdate();
            try
            {
                // Starts again with only the hidden row and the header row; data rows are inserted
                // below them.
                axJQGridView1.GridData.Reset(JQ_COL_CNT, 2);
                axJQGridView1.set_RowVisible(0, false);
                axJQGridView1.set_ColVisible(0, false);
                //初始化表头
                var headerCell = axJQGridView1.GridData.GetCell(JQ_APPLY_CNT, 1);
                headerCell.CellData = "选择";
                headerCell.CanInput = false;
                headerCell.CanModify = false;
                headerCell.HorzAlign = JQGridViewControl.TxCellTextAlign.tcaCenter;

                headerCell = axJQGridView1.GridData.GetCell(JQ_NAME, 1);
                headerCell.CellData = "单位名称";
                headerCell.CanInput = false;
                headerCell.HorzAlign = JQGridViewControl.TxCellTextAlign.tcaCenter;

                headerCell = axJQGridView1.GridData.GetCell(JQ_BEGIN, 1);
                headerCell.CellData = "开始时间";
                headerCell.CanInput = false;
                headerCell.HorzAlign = JQGridViewControl.TxCellTextAlign.tcaCenter;

                headerCell = axJQGridView1.GridData.GetCell(JQ_END, 1);
                headerCell.CellData = "结束时间";
                headerCell.CanInput = false;
                headerCell.HorzAlign = JQGridViewControl.TxCellTextAlign.tcaCenter;

                headerCell = axJQGridView1.GridData.GetCell(JQ_UNIT, 1);
                headerCell.CellData = "上级单位";
                headerCell.CanInput = false;
                headerCell.HorzAlign = JQGridViewControl.TxCellTextAlign.tcaCenter;

                axJQGridView1.LockHead(1, 1);
                axJQGridView1.GridData.set_ColWidths(JQ_APPLY_CNT, 50);

                axJQGridView1.GridData.set_ColWidths(JQ_NAME, 250);
                axJQGridView1.GridData.set_ColWidths(JQ_BEGIN, 100);
                axJQGridView1.GridData.set_ColWidths(JQ_END, 100);
                axJQGridView1.GridData.set_ColWidths(JQ_UNIT, 250);

                // With no versions, the grid keeps only its header.
                if (Tables != null && Tables.Count > 0)
                {
                    axJQGridView1.GridData.InsertMultiRow(2, Tables.Count);
                    for (int i = 0; i < Tables.Count; i++)
                    {
                        var currentTable = Tables.ElementAt(i);
                        axJQGridView1.GridData.GetCell(JQ_APPLY_CNT, i + 2).DataType = JQGridViewControl.TxCellDataType.xdStringType;
                        axJQGridView1.GridData.set_CellData(JQ_NAME, i + 2, currentTable.Title);
                        axJQGridView1.GridData.GetCell(JQ_NAME, i + 2).CanInput = true;
                        axJQGridView1.GridData.set_CellData(JQ_BEGIN, i + 2, currentTable.StartTime);
                        // The 8999-12-31 end is shown as 永久有效, and Save maps it back.
                        axJQGridView1.GridData.set_CellData(JQ_END, i + 2, currentTable.EndTime.Replace("8999-12-31","永久有效"));
                        axJQGridView1.GridData.set_CellData(JQ_UNIT, i + 2, currentTable.SJTitle);
                        axJQGridView1.GridData.GetCell(JQ_UNIT, i + 2).CellScript = currentTable.SJDW;
                        axJQGridView1.GridData.GetCell(JQ_UNIT, i + 2).CanInput = true;
                        // Every version except the last gets a locked, gray end cell, because
                        // those ends follow the next version's start date; only the last end is
                        // edited directly, the same rule MakeCellGray restores.
                        if (i < Tables.Count - 1)
                        {
                            var currentCell = axJQGridView1.GridData.GetCell(JQ_END, i + 2);
                            currentCell.CanModify = false;
                            currentCell.CanSelect = false;
                            currentCell.FontColor = 0xC0C0C0;
                        }
                    }
                    axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                    axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).HorzAlign = JQGridViewControl.TxCellTextAlign.tcaMiddle;
                    axJQGridView1.ActOptions &= ~0x800;
                    axJQGridView1.ActOptions |= 0X800;
                }

            }
            finally
            {
                axJQGridView1.EndUpdate();
            }
        }

        /// <summary>
        /// Inserts a copy of the checked version right after it. The copy starts and ends at the
        /// source's end date and keeps its name and parent unit, so the user then moves one of its
        /// dates. Only the first checked row is used.
        /// </summary>
        private void btnInsert_Click(object sender, EventArgs e)
        {
            for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
            {
                if (axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell().state == JQGridViewControl.TControlCellStatus.ccsChecked)
                {
                    axJQGridView1.GridData.InsertRow(i + 1);
                    // The new row starts unchecked, so only the source stays selected.
                    axJQGridView1.GridData.GetCell(1, i + 1).ConvertToControlCell().state = JQGridViewControl.TControlCellStatus.ccsUnchecked;

                    axJQGridView1.GridData.set_CellData(JQ_NAME, i + 1, axJQGridView1.GridData.GetCell(JQ_NAME, i).CellData);
                    axJQGridView1.GridData.set_CellData(JQ_BEGIN, i + 1, axJQGridView1.GridData.GetCell(JQ_END, i).CellData);
                    axJQGridView1.GridData.set_CellData(JQ_END, i + 1, axJQGridView1.GridData.GetCell(JQ_END, i).CellData);
                    axJQGridView1.GridData.set_CellData(JQ_UNIT, i + 1, axJQGridView1.GridData.GetCell(JQ_UNIT, i).CellData);
                    axJQGridView1.GridData.GetCell(JQ_UNIT, i + 1).CellScript = axJQGridView1.GridData.GetCell(JQ_UNIT, i).CellScript;

                    Table mixTable = new Table();
                    // The copy is placed in Tables right after its source, matching the grid row.
                    // Save writes grid rows back to Tables by position.
                    mixTable.StartTime = Tables[i - 2].StartTime;
                    mixTable.EndTime = Tables[i - 2].EndTime;
                    mixTable.Others = Tables[i - 2].Others;
                    mixTable.Title = Tables[i - 2].Title;

                    // SJDW is not copied here; Save sets it from the row's CellScript.
                    Tables.Insert(i - 1, mixTable);
                    break;
                }
            }

            // The last row may have changed, so end-cell locking is applied again.
            MakeCellGray();
        }

        /// <summary>
        /// Keeps the rule that only the last data row's end cell can be selected and changed; every
        /// earlier end cell is locked and gray.
        /// </summary>
        private void MakeCellGray()
        {
            for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
            {
                var currentCell = axJQGridView1.GridData.GetCell(JQ_END, i);
                if (i < axJQGridView1.GridData.RowCount - 1)
                {
                    currentCell.CanModify = false;
                    currentCell.CanSelect = false;
                    currentCell.FontColor = 0xC0C0C0;
                }
                else
                {
                    currentCell.CanModify = true;
                    currentCell.CanSelect = true;
                    currentCell.FontColor = 0x00;
                }
            }
        }

        /// <summary>
        /// Keeps at most one row checked in column 1: checking a row unchecks every other data row
        /// and enables Insert and Delete, while unchecking disables them only when no row is still
        /// checked.
        /// </summary>
        private void axJQGridView1_OnSetEditData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEvent e)
        {
            if (e.colNum == 1 && e.rowNum > 1)
            {
                if (axJQGridView1.GridData.GetCell(1, e.rowNum).ConvertToControlCell().state == JQGridViewControl.TControlCellStatus.ccsChecked)
                {
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                    {
                        if (i != e.rowNum)
                        {
                            var currentCell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                            currentCell.state = JQGridViewControl.TControlCellStatus.ccsUnchecked;
                        }
                    }
                    btnInsert.Enabled = true;
                    btnDel.Enabled = true;
                }
                else
                {
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                    {
                        if (axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell().state == JQGridViewControl.TControlCellStatus.ccsChecked)
                        {
                            return;
                        }
                    }
                    btnDel.Enabled = false;
                    btnInsert.Enabled = false;
                }
            }

        }
        #endregion

        /// <summary>
        /// Runs on each tree selection. Unsaved edits are offered for saving first: Yes saves and
        /// stays on the old node if the save failed, Cancel returns to the old node, and No
        /// discards them. Then the selected entity's versions are loaded into the grid; the root
        /// node loads nothing.
        /// </summary>
        private void entityTree1_EntityTreeAfterSelectEvent(object sender, TreeViewEventArgs e)
        {
            // The event was raised by this code, either on reset or when the old node was
            // reselected, so there is nothing to ask.
            if (this.selfInvoke)
            {
                return;
            }
            if (isModifided)
            {
                DialogResult result = CaltaFen.CommonControl.CommonMsgDlg.YesNoCancelDlg("当前实体版本信息已修改，是否保存？");

                if (result == DialogResult.Yes)
                {
                    Save(true);
                    // Save leaves isModifided set when a check or the model action failed, so the
                    // selection moves back.
                    if (isModifided)
                    {
                        selfInvoke = true;
                        this.entityTree1.UserTreeMember.TreeView.SelectedNode = _currentNode;
                        selfInvoke = false;
                        return;
                    }
                    isModifided = false;
                }
                else if (result == DialogResult.Cancel)
                {
                    selfInvoke = true;
                    this.entityTree1.UserTreeMember.TreeView.SelectedNode = _currentNode;
                    selfInvoke = false;
                    return;
                }
                else
                {
                    isModifided = false;
                }
            }
            selfInvoke = false;
            // Recorded before the root check, so a later cancel returns to the root as well.
            _currentNode = e.Node;
            if (e.Node.Name.Equals("Root") && e.Node.Text.Equals("根节点"))
            {
                return;
            }
            // The node's Tag is converted; the entity id comes from its EntityData tag when there
            // is one, otherwise from the converter.
            CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem item = (CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)e.Node.Tag;

            TreeNodeDataItem dataItem = Converter.ControlConvertToTreeNodeDataItem(item);
            if (dataItem.Tag != null)
            {
                CurrentEntityID = ((EntityData)dataItem.Tag).EntityId;
            }
            else
            {
                CurrentEntityID = Converter.GetEntityDataByNew(dataItem).EntityId;
            }

            // The bound properties must hold the new entity before RefreshTables runs.
            ViewID = this.EntityViewId;

            Action("ModelNDwManage.RefreshTables");
            JQGridRresh();
        }


        #region Constant parts
        /// <summary>
        /// 变换开始时间
        /// </summary>
        private string oldDateTime = string.Empty;


        /// <summary>
        /// 编辑的栏
        /// </summary>
        const int JQ_APPLY_CNT = 1;
        /// <summary>
        /// 栏名
        /// </summary>
        const int JQ_NAME = 2;
        /// <summary>
        /// 开始时间栏
        /// </summary>
        const int JQ_BEGIN = 3;
        /// <summary>
        /// 结束时间栏
        /// </summary>
        const int JQ_END = 4;
        /// <summary>
        /// 上级单位栏
        /// </summary>
        const int JQ_UNIT = 5;
        /// <summary>
        /// 总列数
        /// </summary>
        const int JQ_COL_CNT = 6;

        #endregion

        /// <summary>
        /// Marks the last version's end as 永久有效, which Save stores as 8999-12-31; column 4 is
        /// JQ_END.
        /// </summary>
        private void btnForever_Click(object sender, EventArgs e)
        {
            axJQGridView1.GridData.set_CellData(4, axJQGridView1.GridData.RowCount - 1, "永久有效");
            this.isModifided = true;
        }

    }
}
