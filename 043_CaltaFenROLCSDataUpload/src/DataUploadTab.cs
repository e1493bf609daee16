/*
 * Shows the units of a task in one grid whose columns and contents depend on the selected tab, and
 * opens detail dialogs or raises navigation feedback from grid clicks. Load adds one tab per Items
 * entry, runs the "Un" model action, builds the first grid and moves panel2 into a DockContent
 * hosted by dockPanel1. Tab changes, pager clicks and the view-mode combo box all go through
 * RefreshTab, which sets State and SelectedIndex, runs a named Action, rebuilds the grid with one
 * of four builders, syncs the pager and raises UpdateToolBarAfterEvent. Every builder writes
 * headers in row 1 and data from row 2, so grid row r maps to GridData[r - 2] or
 * WorkFlowToDoItems[r - 2]. Every builder also empties SelectedKeys, which checkbox edits then
 * rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.CSModel;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl.Control.PageSelect;
using CaltaFen.ROL.CS.Cache;
using CaltaFen.ROL.CS.FmlRun.Check;
using CaltaFen.ROL.FmlCheck;

namespace CaltaFen.ROL.CS.DataUpload
{
    public partial class DataUploadTab : UIControl
    {
        /// <summary>
        /// Only the Statistics constructor sets this; the parameterless constructor leaves it null.
        /// The double-click handler checks for null and shows a message instead of navigating. The
        /// check-result and reject-form dialogs read TaskId, Period, DataArea and ParentForm from
        /// it.
        /// </summary>
        private Statistics _parent;
        /// <summary>
        /// Dock document that Load turns into the host of panel2, so the grid and pager are shown
        /// inside dockPanel1 rather than directly in this control.
        /// </summary>
        private WeifenLuo.WinFormsUI.Docking.DockContent m_DefaulContent = new WeifenLuo.WinFormsUI.Docking.DockContent();

        /// <summary>
        /// Leaves _parent null, so navigation from a double-clicked unit name stops with the
        /// "未找到父窗体" message.
        /// </summary>
        public DataUploadTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Same layout as the parameterless constructor, plus the parent whose TaskId, Period and
        /// DataArea are used when opening detail dialogs and raising navigation feedback.
        /// </summary>
        public DataUploadTab(Statistics parent)
        {
            InitializeComponent();
            _parent = parent;
        }

        #region 属性

        /// <summary>
        /// Tab definitions read by Load right after the "Tab" action; each entry's Name becomes the
        /// tab key and its Text the caption that RefreshTab switches on. A null array makes the
        /// foreach in Load throw a NullReferenceException.
        /// </summary>
        public TabItem[] Items { get; set; }
        /// <summary>
        /// Set by RefreshTab to 0, 1, 2, 3, 4, 6 or 7 according to the tab caption. The value 7
        /// marks the to-do tab: CheckSelectKeys and JqGridViewOnDblClick test for it to treat rows
        /// as WorkFlowToDoItems instead of GridData.
        /// </summary>
        public int SelectedIndex { get; set; }
        /// <summary>
        /// 1-based page number: Load and every tab change set it to 1, the pager handler sets it to
        /// the chosen page, and it is copied into pageSelect1 after each rebuild. Combo-box changes
        /// keep it as it is.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageCount { get; set; }
        /// <summary>
        /// False means direct subordinate units, true means all subordinate units, mirroring
        /// comboBox1. Load sets it to false before the first action, which agrees with combo index
        /// 0.
        /// </summary>
        public bool ViewAllChildren { get; set; }
        /// <summary>
        /// Keys of the checked rows. Each grid builder replaces it with an empty list in its
        /// finally block, so keys never carry over from one grid to the next; CheckSelectKeys fills
        /// it again from the checkbox column.
        /// </summary>
        public List<WebTableKey> SelectedKeys { get; set; }
        /// <summary>
        /// Rows of the to-do grid: item i is drawn at grid row i + 2, and a double-click on row r
        /// reads item r - 2.
        /// </summary>
        public List<WorkFlowToDoItem> WorkFlowToDoItems { get; set; }
        /// <summary>
        /// Rows for the unload, uploaded and statistics grids. Item i is drawn at grid row i + 2.
        /// Count is read without a null check, so the builders need a list here; an empty list
        /// yields a grid with only the header row.
        /// </summary>
        public List<MyTableItem> GridData { get; set; }
        /// <summary>
        /// Chooses the branch in Refresh and is set by RefreshTab for each tab. The cell-click
        /// handler swaps it to Submit, Pass or Reject around the "OperateStatistics" action and
        /// then puts the saved value back.
        /// </summary>
        public RolDataState State { get; set; }
        /// <summary>
        /// Returned by JudegeTaskFlow right after the "Flow" action.
        /// </summary>
        public bool IsSupportUploadFlow { get; set; }
        public string ErrorInfo { get; set; }
        /// <summary>
        /// Set by the cell-click handler to the Gid of the clicked row's item, or to an empty
        /// string when no item matches, before the "OperateStatistics" action runs.
        /// </summary>
        public string EntityId { get; set; }
        public string Info { get; set; }
        public List<IFormulaErrorInfo> ErrorInfoUnhandle { get; set; }
        /// <summary>
        /// Read after the "OperateStatistics" action and handed to OperateStatisticsFrm for
        /// display.
        /// </summary>
        public List<CSTableTool> OperateStatistics { get; set; }
        /// <summary>
        /// When true, the uploaded and statistics grids get an extra "退回表单" column that shifts the
        /// later columns one place right, and Refresh adds the "部分退回" tab (key TabItem6). In this
        /// mode the cell-click handler returns at once for data rows, so no detail dialogs open.
        /// </summary>
        public bool ViewRejectForms { get; set; }
        /// <summary>
        /// TaskId, Period and DataAreaCode are not among the provider bindings listed in the
        /// designer; the only reads shown are the CheckRejectForms constructor calls in the
        /// cell-click handler.
        /// </summary>
        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        
        #endregion

        #region 事件
        /// <summary>
        /// 跳转到该页签前的加载动作
        /// </summary>
        /// <returns></returns>
        public bool JudegeTaskFlow()
        {
            // Runs the "Flow" model action first, so the returned IsSupportUploadFlow is the value
            // as it stands after that action.
            Action("ModelNDataUploadTab.Flow");
            return IsSupportUploadFlow;
        }

        /// <summary>
        /// 根据参数确定是否加载流程页签
        /// </summary>
        /// <param name="result"></param>
        public void HideFlowTab(bool result)
        {
            // A false result makes sure the "待办事项" tab (key TabItem7) exists and selects the first
            // tab. A true result removes that tab if present. In both cases the grid ends as the
            // unload grid, because UnloadGrid runs last.
            if (result == false)
            {
                // ContainsKey prevents a second TabItem7 when this is called more than once with
                // false.
                if (!tabControl1.TabPages.ContainsKey("TabItem7"))
                    tabControl1.TabPages.Add("TabItem7", "待办事项");
                // Setting SelectedIndex raises SelectedIndexChanged when the index actually
                // changes, which runs tabControl1_SelectedIndexChanged and refreshes that tab with
                // PageIndex back at 1.
                tabControl1.SelectedIndex = 0;
            }
            else if (tabControl1.TabPages.ContainsKey("TabItem7"))
            {
                tabControl1.TabPages.RemoveByKey("TabItem7");

                ToDodGrid();
            }

            // Runs on every path and empties SelectedKeys, so no selection survives a call to this
            // method.
            UnloadGrid();
        }

        private void DataUploadTab_Load(object sender, EventArgs e)
        {
            // Set before any action so the first queries use direct subordinate units, matching
            // combo index 0 set below.
            ViewAllChildren = false;

            // Tabs are created only after the "Tab" action, from whatever Items holds at that
            // point.
            Action("ModelNDataUploadTab.Tab");
            foreach (var item in Items)
            {
                // The key (item.Name) is what ContainsKey and RemoveByKey use for TabItem6 and
                // TabItem7; the caption (item.Text) is what Refresh and RefreshTab compare
                // against, so the captions must match the case labels exactly.
                tabControl1.TabPages.Add(item.Name, item.Text);
            }

            // State and PageIndex are set before the "Un" action, so the first grid shown is page
            // 1 of the unload list.
            State = RolDataState.NoSubmit;
            PageIndex = 1;
            Action("ModelNDataUploadTab.Un");
            UnloadGrid();
            // Raises comboBox1_SelectedIndexChanged, but with ViewAllChildren already false and
            // the item being "直接下级单位", neither branch matches and no second refresh runs.
            comboBox1.SelectedIndex = 0;//默认查看模式为直接下级单位

            // Document-only docking lets the content fill dockPanel1, which the designer docks to
            // Fill above the splitter.
            m_DefaulContent.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.Document;
            m_DefaulContent.TabText = "DockContent";
            // Reparenting removes panel2 (grid and pager) from this control's Controls and places
            // it inside the dock content, so it appears in dockPanel1 once the content is shown.
            panel2.Parent = m_DefaulContent;
            m_DefaulContent.Show(dockPanel1);

            // PageCount is assigned before PageIndex, and CheckPageState is called only after both
            // are set.
            pageSelect1.PageCount = this.PageCount;
            pageSelect1.PageIndex = this.PageIndex;
            pageSelect1.CheckPageState();
        }

        /// <summary>
        /// 上报事件类型
        /// </summary>
        /// <param name="state"></param>
        public delegate void EventUpdateToolBar(string state);
        /// <summary>
        /// Backing delegate for UpdateToolBarAfterEvent; it stays null until a handler is added, so
        /// RefreshTab checks it before invoking with the tab caption.
        /// </summary>
        private EventUpdateToolBar _updateToolBarAfterEvent;
        /// <summary>
        /// Custom accessors so that add and remove can carry MethodImplOptions.Synchronized.
        /// </summary>
        public event EventUpdateToolBar UpdateToolBarAfterEvent
        {
            // On instance methods Synchronized locks on this instance, so concurrent add and
            // remove calls cannot lose a handler while combining delegates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _updateToolBarAfterEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _updateToolBarAfterEvent -= value;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Rebuilds the current tab while keeping PageIndex and State, unlike RefreshTab, and
        /// raises no toolbar event. It has no override modifier, so only calls made through a
        /// DataUploadTab reference reach it; a call through a Control reference runs
        /// Control.Refresh.
        /// </summary>
        public void Refresh()
        {
            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
            try
            {
                // SelectedTab is null when the tab control has no pages, which would throw here;
                // the finally block still closes the wait indicator.
                if (tabControl1.SelectedTab.Text == "上报统计")
                {
                    // The statistics tab is chosen by caption, not by State, because RefreshTab
                    // sets State to ALL for it and the State switch below has no ALL case.
                    Action("ModelNDataUploadTab.All");
                    // Shows the "部分退回" tab (key TabItem6) only while ViewRejectForms is true after
                    // the action; the ContainsKey checks keep this idempotent, and the same toggle
                    // is repeated in each State branch below.
                    if (ViewRejectForms)
                    {
                        if (!tabControl1.TabPages.ContainsKey("TabItem6"))
                            tabControl1.TabPages.Add("TabItem6", "部分退回");
                    }
                    else
                    {
                        if (tabControl1.TabPages.ContainsKey("TabItem6"))
                            tabControl1.TabPages.RemoveByKey("TabItem6");
                    }
                    AllGrid();
                }
                else if (tabControl1.SelectedTab.Text == "待办事项")
                {
                    ToDodGrid();
                }
                else
                {
                    // A State without a case here, such as ALL, leaves the grid as it is, but the
                    // pager is still synced below.
                    switch (State)
                    {
                        case RolDataState.NoSubmit:
                            Action("ModelNDataUploadTab.Un");
                            if (ViewRejectForms)
                            {
                                if (!tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.Add("TabItem6", "部分退回");
                            }
                            else
                            {
                                if (tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.RemoveByKey("TabItem6");
                            }
                            UnloadGrid();
                            break;
                        // Submit, Pass and Reject share the "Uploaded" action and the UploadedGrid
                        // layout; PartialReject uses its own action name but the same layout.
                        case RolDataState.Submit:
                            Action("ModelNDataUploadTab.Uploaded");
                            if (ViewRejectForms)
                            {
                                if (!tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.Add("TabItem6", "部分退回");
                            }
                            else
                            {
                                if (tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.RemoveByKey("TabItem6");
                            }
                            UploadedGrid();
                            break;
                        case RolDataState.Pass:
                            Action("ModelNDataUploadTab.Uploaded");
                            if (ViewRejectForms)
                            {
                                if (!tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.Add("TabItem6", "部分退回");
                            }
                            else
                            {
                                if (tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.RemoveByKey("TabItem6");
                            }
                            UploadedGrid();
                            break;
                        case RolDataState.Reject:
                            Action("ModelNDataUploadTab.Uploaded");
                            if (ViewRejectForms)
                            {
                                if (!tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.Add("TabItem6", "部分退回");
                            }
                            else
                            {
                                if (tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.RemoveByKey("TabItem6");
                            }
                            UploadedGrid();
                            break;
                        case RolDataState.PartialReject:
                            Action("ModelNDataUploadTab.PartialReject");
                            if (ViewRejectForms)
                            {
                                if (!tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.Add("TabItem6", "部分退回");
                            }
                            else
                            {
                                if (tabControl1.TabPages.ContainsKey("TabItem6"))
                                    tabControl1.TabPages.RemoveByKey("TabItem6");
                            }
                            UploadedGrid();
                            break;
                    }
                }
                // Runs after every branch, so pageSelect1 shows the PageCount and PageIndex left
                // by whichever action ran.
                pageSelect1.PageCount = this.PageCount;
                pageSelect1.PageIndex = this.PageIndex;
                pageSelect1.CheckPageState();
            }
            finally
            {
                // Runs even when an action or builder throws: the owning form is reactivated and
                // the wait indicator started above is closed.
                if (this.ParentForm != null)
                {
                    this.ParentForm.Activate();
                }
                CaltaFen.CommonControl.ShowGIFProc.End();
            }
        }

        /// <summary>
        /// Builds the unload layout with three visible columns: checkbox, index and unit name. Each
        /// GridData item fills one row from row 2.
        /// </summary>
        private void UnloadGrid()
        {
            // BeginUpdate is paired with EndUpdate in the finally block, so the grid leaves update
            // mode even if building fails.
            axJQGridView1.BeginUpdate();
            try
            {
                // The first argument is one more than the highest column index used (columns 1 to
                // 3 here), and the second gives rows 0 and 1. Hiding row 0 and column 0 next
                // leaves row 1 as the header and column 1 as the first visible column.
                axJQGridView1.GridData.Reset(4, 2);
                axJQGridView1.set_RowVisible(0, false);
                axJQGridView1.set_ColVisible(0, false);
                JQGridViewControl.JQGridCell cell = axJQGridView1.GridData.GetCell(1, 1);
                cell.CellData = "选择";
                cell.CanModify = false;
                cell.DataType = JQGridViewControl.TxCellDataType.dtCheckBox;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(2, 1);
                cell.CellData = "序号";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                cell = axJQGridView1.GridData.GetCell(3, 1);
                cell.CellData = "单位名称";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                // LockHead(1, 1) is called after the header texts are written; the column widths
                // 60, 60 and 500 follow.
                axJQGridView1.LockHead(1, 1);
                axJQGridView1.GridData.set_ColWidths(1, 60);
                axJQGridView1.GridData.set_ColWidths(2, 60);
                axJQGridView1.GridData.set_ColWidths(3, 500);
                // Skipping the insert for an empty list leaves only the header row; a null
                // GridData throws here.
                if(GridData.Count != 0)
                {
                    // Inserts Count rows starting at row 2, so item i lands on row i + 2; with
                    // three items the data rows are 2, 3 and 4.
                    axJQGridView1.GridData.InsertMultiRow(2, GridData.Count);
                    for (int i = 0; i < GridData.Count; i++)
                    {
                        MyTableItem item = GridData.ElementAt(i);
                        axJQGridView1.GridData.GetCell(1, i + 2).DataType = JQGridViewControl.TxCellDataType.dtCheckBox;
                        // Column 2 shows item.Index rather than the loop position; the cell-click
                        // handler later parses this text back to an int to find the item by Index.
                        axJQGridView1.GridData.set_CellData(2, i + 2, item.Index.ToString());
                        axJQGridView1.GridData.set_CellData(3, i + 2, item.EntityName);
                        // 255 * 65536 is 16711680, the same value ColorToUint returns for
                        // Color.Blue (blue 255 shifted 16 bits), so unit names appear blue and
                        // underlined.
                        axJQGridView1.GridData.GetCell(3, i + 2).FontUnderLine = true;
                        axJQGridView1.GridData.GetCell(3, i + 2).FontColor = 255 * 65536;
                    }
                }
                // Applied after the per-cell settings, so the header row ends left-aligned
                // whatever HorzAlign was set on the single header cells above.
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                // ActOptions is a bit mask: &= ~flag clears only the txActLockPartCell bit, and |=
                // sets txActUpdateAndPaint without touching the other bits.
                axJQGridView1.ActOptions &= ~((int)JQGridViewControl.TxGridActOptions.txActLockPartCell);
                axJQGridView1.ActOptions |= (int)JQGridViewControl.TxGridActOptions.txActUpdateAndPaint;
            }
            finally
            {
                // EndUpdate and the SelectedKeys reset sit in finally, so a failure while filling
                // still ends the update and drops the old selection.
                axJQGridView1.EndUpdate();
                SelectedKeys = new List<WebTableKey>();
            }
        }

        private void JqGridViewOnDblClick(object sender, EventArgs e)
        {
            // Column 3 holds the to-do text, and rows above 1 are data rows; row r maps to
            // WorkFlowToDoItems[r - 2], e.g. row 2 gives item 0.
            if (axJQGridView1.CurCol == 3 && SelectedIndex == 7 && axJQGridView1.CurRow > 1)
            {
                var item = WorkFlowToDoItems[axJQGridView1.CurRow - 2];
                // Navigation parameters come from the to-do item itself (TaskId, Period, Unit,
                // DataAreaCode) plus an empty string as the fifth entry, unlike the unit-name
                // double-click, which takes them from _parent.
                var paramEvtArgs = new ParamsEventArgs { Parent = this.ParentForm, Params = new object[] { item.TaskId, item.Period, item.Unit, item.DataAreaCode, string.Empty } };
                // Tag is set before FeedBack is raised, so the same Tag value goes out with every
                // navigation request from this control.
                Tag = "CsDataInputPlugin";
                GlobleEvent.Instance.FeedBack(this, paramEvtArgs);
            }
        }

        /// <summary>
        /// Builds the four-column to-do layout from WorkFlowToDoItems and makes sure
        /// JqGridViewOnDblClick is attached.
        /// </summary>
        private void ToDodGrid()
        {
            axJQGridView1.BeginUpdate();
            try
            {
                Action("ModelNDataUploadTab.ToDo");
                // Five as the first argument gives columns 1 to 4: checkbox, number, to-do text
                // and node type.
                axJQGridView1.GridData.Reset(5, 2);
                axJQGridView1.set_RowVisible(0, false);
                axJQGridView1.set_ColVisible(0, false);
                JQGridViewControl.JQGridCell cell = axJQGridView1.GridData.GetCell(1, 1);
                cell.CellData = "选择";
                cell.CanModify = false;
                cell.DataType = JQGridViewControl.TxCellDataType.dtCheckBox;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(2, 1);
                cell.CellData = "序号";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                cell = axJQGridView1.GridData.GetCell(3, 1);
                cell.CellData = "待办事项";
                cell.CanInput = false;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(4, 1);
                cell.CellData = "活动";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                axJQGridView1.GridData.set_ColWidths(3, axJQGridView1.Width - 138);
                axJQGridView1.LockHead(1, 1);
                axJQGridView1.GridData.set_ColWidths(1, 60);
                axJQGridView1.GridData.set_ColWidths(2, 60);
                // The later width assignment is the one in effect. Column 3 takes the grid width
                // minus 180, so with the other three columns at 60 each the total equals the grid
                // width: for an 800-pixel grid, 60 + 60 + 620 + 60 = 800.
                axJQGridView1.GridData.set_ColWidths(3, axJQGridView1.Width - 180);
                axJQGridView1.GridData.set_ColWidths(4, 60);
                if (WorkFlowToDoItems.Count != 0)
                {
                    axJQGridView1.GridData.InsertMultiRow(2, WorkFlowToDoItems.Count);
                    for (int i = 0; i < WorkFlowToDoItems.Count; i++)
                    {
                        string type;
                        WorkFlowToDoItem item = WorkFlowToDoItems.ElementAt(i);
                        type = item.NodeName;
                        // Any NodeName containing "HandNode" is shown as "手工节点" and every other
                        // name as "自动节点"; a null NodeName throws here.
                        if (type.IndexOf("HandNode") >= 0)
                            type = "手工节点";
                        else
                            type = "自动节点";
                        axJQGridView1.GridData.GetCell(1, i + 2).DataType = JQGridViewControl.TxCellDataType.dtCheckBox;
                        // The number column holds the 0-based loop position, so the first row
                        // shows "0"; CheckSelectKeys copies this text into Gid for checked to-do
                        // rows.
                        axJQGridView1.GridData.set_CellData(2, i + 2, i.ToString());
                        axJQGridView1.GridData.set_CellData(3, i + 2, item.Information);
                        axJQGridView1.GridData.set_CellData(4, i + 2, type);
                    }

                }
                // Removing before adding keeps exactly one subscription however many times this
                // grid is rebuilt.
                axJQGridView1.OnDblClick -= JqGridViewOnDblClick;
                axJQGridView1.OnDblClick += JqGridViewOnDblClick;
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                axJQGridView1.ActOptions &= ~((int)JQGridViewControl.TxGridActOptions.txActLockPartCell);
                axJQGridView1.ActOptions |= (int)JQGridViewControl.TxGridActOptions.txActUpdateAndPaint;
            }
            finally
            {
                axJQGridView1.EndUpdate();
                SelectedKeys = new List<WebTableKey>();
            }
        }

        /// <summary>
        /// Builds the layout for the submitted, returned, confirmed and partially returned tabs:
        /// checkbox, index, name, three counts, returned-form total, an optional returned-forms
        /// column, two upload times, check state and check result.
        /// </summary>
        private void UploadedGrid()
        {
            axJQGridView1.BeginUpdate();
            try
            {
                // Thirteen versus twelve columns: with ViewRejectForms, column 8 becomes "退回表单"
                // and first upload, last upload, check state and check result move from columns
                // 8–11 to 9–12.
                if (ViewRejectForms)
                    axJQGridView1.GridData.Reset(13, 2);
                else
                    axJQGridView1.GridData.Reset(12, 2);
                axJQGridView1.set_RowVisible(0, false);
                axJQGridView1.set_ColVisible(0, false);
                JQGridViewControl.JQGridCell cell = axJQGridView1.GridData.GetCell(1, 1);
                cell.CellData = "选择";
                cell.CanModify = false;
                cell.DataType = JQGridViewControl.TxCellDataType.dtCheckBox;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                cell = axJQGridView1.GridData.GetCell(2, 1);
                cell.CellData = "序号";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                cell = axJQGridView1.GridData.GetCell(3, 1);
                cell.CellData = "单位名称";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                cell = axJQGridView1.GridData.GetCell(4, 1);
                cell.CellData = "上报次数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                cell = axJQGridView1.GridData.GetCell(5, 1);
                cell.CellData = "确认次数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                cell = axJQGridView1.GridData.GetCell(6, 1);
                cell.CellData = "退回次数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                cell = axJQGridView1.GridData.GetCell(7, 1);
                cell.CellData = "（总计/当前）退回表单数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                // The same flag chooses both the header layout here and the data columns in the
                // row loop below; the two must change together or values land under the wrong
                // headers.
                if (ViewRejectForms)
                {
                    cell = axJQGridView1.GridData.GetCell(8, 1);
                    cell.CellData = "退回表单";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell = axJQGridView1.GridData.GetCell(9, 1);
                    cell.CellData = "首次上报";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell = axJQGridView1.GridData.GetCell(10, 1);
                    cell.CellData = "最后上报";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell = axJQGridView1.GridData.GetCell(11, 1);
                    cell.CellData = "审核状态";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell = axJQGridView1.GridData.GetCell(12, 1);
                    cell.CellData = "审核结果";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell.FontUnderLine = true;
                    cell.FontColor = ColorToUint(Color.Blue);
                    axJQGridView1.GridData.set_ColWidths(8, 60);
                    axJQGridView1.GridData.set_ColWidths(9, 170);
                    axJQGridView1.GridData.set_ColWidths(10, 170);
                    axJQGridView1.GridData.set_ColWidths(11, 90);
                    axJQGridView1.GridData.set_ColWidths(12, 90);
                }
                else
                {
                    cell = axJQGridView1.GridData.GetCell(8, 1);
                    cell.CellData = "首次上报";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell = axJQGridView1.GridData.GetCell(9, 1);
                    cell.CellData = "最后上报";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell = axJQGridView1.GridData.GetCell(10, 1);
                    cell.CellData = "审核状态";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell = axJQGridView1.GridData.GetCell(11, 1);
                    cell.CellData = "审核结果";
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzRight;
                    cell.FontUnderLine = true;
                    cell.FontColor = ColorToUint(Color.Blue);
                    axJQGridView1.GridData.set_ColWidths(8, 170);
                    axJQGridView1.GridData.set_ColWidths(9, 170);
                    axJQGridView1.GridData.set_ColWidths(10, 90);
                    axJQGridView1.GridData.set_ColWidths(11, 90);
                }
                axJQGridView1.GridData.set_ColWidths(1, 60);
                axJQGridView1.GridData.set_ColWidths(2, 60);
                axJQGridView1.GridData.set_ColWidths(3, 250);
                axJQGridView1.GridData.set_ColWidths(4, 60);
                axJQGridView1.GridData.set_ColWidths(5, 60);
                axJQGridView1.GridData.set_ColWidths(6, 120);
                axJQGridView1.GridData.set_ColWidths(7, 170);
                // The count headers are made blue and underlined here and set back to plain black
                // after the rows are filled, so in the finished grid the header row shows them in
                // black.
                axJQGridView1.GridData.GetCell(4, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(5, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(6, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(7, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(4, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.GridData.GetCell(5, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.GridData.GetCell(6, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.GridData.GetCell(7, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.LockHead(1, 1);
                // Each GridData item fills row i + 2; the cell-click handler relies on this
                // position when it reads GridData.ElementAt(rowNum - 2).
                if (GridData.Count != 0)
                {
                    axJQGridView1.GridData.InsertMultiRow(2, GridData.Count);
                    for (int i = 0; i < GridData.Count; i++)
                    {
                        MyTableItem item = GridData.ElementAt(i);
                        axJQGridView1.GridData.GetCell(1, i + 2).DataType = JQGridViewControl.TxCellDataType.dtCheckBox;
                        axJQGridView1.GridData.set_CellData(2, i + 2, item.Index.ToString());
                        axJQGridView1.GridData.set_CellData(3, i + 2, item.EntityName);
                        axJQGridView1.GridData.GetCell(3, i + 2).FontUnderLine = true;
                        axJQGridView1.GridData.GetCell(3, i + 2).FontColor = 255 * 65536;
                        axJQGridView1.GridData.set_CellData(4, i + 2, item.UploadTime);
                        // Here only a count of "0" is shown plain black without underline; AllGrid
                        // also treats "——" this way.
                        if (item.UploadTime == "0")
                        {
                            axJQGridView1.GridData.GetCell(4, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(4, i + 2).FontUnderLine = false;
                        }
                        axJQGridView1.GridData.set_CellData(5, i + 2, item.ConfirmTime);
                        if (item.ConfirmTime == "0")
                        {
                            axJQGridView1.GridData.GetCell(5, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(5, i + 2).FontUnderLine = false;
                        }
                        axJQGridView1.GridData.set_CellData(6, i + 2, item.RejectTime);
                        if (item.RejectTime == "0")
                        {
                            axJQGridView1.GridData.GetCell(6, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(6, i + 2).FontUnderLine = false;
                        }
                        axJQGridView1.GridData.set_CellData(7, i + 2, item.RejectFormsTotal);
                        // RejectFormsTotal is a "total/current" string and the part before the
                        // first '/' is the total: "0/0" is shown plain, "3/1" keeps its styling.
                        // The cell is also plain when RejectTime is "0" or "——".
                        if (item.RejectTime == "0" || item.RejectTime == "——" || item.RejectFormsTotal.Split('/')[0].Equals("0"))
                        {
                            axJQGridView1.GridData.GetCell(7, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(7, i + 2).FontUnderLine = false;
                        }
                        if (ViewRejectForms)
                        {
                            axJQGridView1.GridData.set_CellData(8, i + 2, item.RejectForms);
                            axJQGridView1.GridData.set_CellData(9, i + 2, item.FirstUploadTime);
                            axJQGridView1.GridData.set_CellData(10, i + 2, item.LastUploadTime);
                            axJQGridView1.GridData.set_CellData(11, i + 2, item.CheckStateButton);
                            axJQGridView1.GridData.set_CellData(12, i + 2, item.CheckResultButton);
                            // "——" means no check result, so the cell is shown plain; the
                            // cell-click handler opens results only when the cell reads "查看".
                            if (item.CheckResultButton == "——")
                            {
                                axJQGridView1.GridData.GetCell(12, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                                axJQGridView1.GridData.GetCell(12, i + 2).FontUnderLine = false;
                            }
                        }
                        else
                        {
                            axJQGridView1.GridData.set_CellData(8, i + 2, item.FirstUploadTime);
                            axJQGridView1.GridData.set_CellData(9, i + 2, item.LastUploadTime);
                            axJQGridView1.GridData.set_CellData(10, i + 2, item.CheckStateButton);
                            axJQGridView1.GridData.set_CellData(11, i + 2, item.CheckResultButton);
                            if (item.CheckResultButton == "——")
                            {
                                axJQGridView1.GridData.GetCell(11, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                                axJQGridView1.GridData.GetCell(11, i + 2).FontUnderLine = false;
                            }
                        }
                    }
                }
                // The check-result header, made blue above, is set back to plain black and cannot
                // be selected; it sits in column 12 or 11 depending on the extra column.
                if (ViewRejectForms)
                {
                    axJQGridView1.GridData.GetCell(12, 1).FontUnderLine = false;
                    axJQGridView1.GridData.GetCell(12, 1).CanSelect = false;
                    axJQGridView1.GridData.GetCell(12, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                }
                else
                {
                    axJQGridView1.GridData.GetCell(11, 1).FontUnderLine = false;
                    axJQGridView1.GridData.GetCell(11, 1).CanSelect = false;
                    axJQGridView1.GridData.GetCell(11, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                }

                axJQGridView1.GridData.GetCell(4, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(5, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(6, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(7, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(4, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                axJQGridView1.GridData.GetCell(5, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                axJQGridView1.GridData.GetCell(6, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                axJQGridView1.GridData.GetCell(7, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                // The unit-name header cannot be selected either; the double-click handler tells
                // the name column apart by this header text.
                axJQGridView1.GridData.GetCell(3, 1).CanSelect = false;
                // Runs last, so it overrides the individual header alignments set earlier with
                // left alignment across the whole header row.
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                axJQGridView1.ActOptions &= ~((int)JQGridViewControl.TxGridActOptions.txActLockPartCell);
                axJQGridView1.ActOptions |= (int)JQGridViewControl.TxGridActOptions.txActUpdateAndPaint;
            }
            finally
            {
                axJQGridView1.EndUpdate();
                SelectedKeys = new List<WebTableKey>();
            }
        }

        /// <summary>
        /// Builds the statistics layout: the same columns as UploadedGrid with "上报状态"
        /// (item.DataState) added at column 4, so every later column sits one place further right.
        /// </summary>
        private void AllGrid()
        {
            axJQGridView1.BeginUpdate();
            try
            {
                // Fourteen columns with ViewRejectForms (up to check result in column 13),
                // thirteen without (check result in column 12).
                if (ViewRejectForms)
                    axJQGridView1.GridData.Reset(14, 2);
                else
                    axJQGridView1.GridData.Reset(13, 2);
                axJQGridView1.set_RowVisible(0, false);
                axJQGridView1.set_ColVisible(0, false);
                JQGridViewControl.JQGridCell cell = axJQGridView1.GridData.GetCell(1, 1);
                cell.CellData = "选择";
                cell.CanModify = false;
                cell.DataType = JQGridViewControl.TxCellDataType.dtCheckBox;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(2, 1);
                cell.CellData = "序号";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(3, 1);
                cell.CellData = "单位名称";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                cell = axJQGridView1.GridData.GetCell(4, 1);
                cell.CellData = "上报状态";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(5, 1);
                cell.CellData = "上报次数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(6, 1);
                cell.CellData = "确认次数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(7, 1);
                cell.CellData = "退回次数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                cell = axJQGridView1.GridData.GetCell(8, 1);
                cell.CellData = "（总计/当前）退回表单数";
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                // As in UploadedGrid, the extra "退回表单" column at 9 pushes the upload times, check
                // state and check result one column right.
                if (ViewRejectForms)
                {
                    cell = axJQGridView1.GridData.GetCell(9, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "退回表单";
                    cell.CanModify = false;
                    cell = axJQGridView1.GridData.GetCell(10, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "首次上报";
                    cell.CanModify = false;
                    cell = axJQGridView1.GridData.GetCell(11, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "最后上报";
                    cell.CanModify = false;
                    cell = axJQGridView1.GridData.GetCell(12, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "审核状态";
                    cell.CanModify = false;
                    cell = axJQGridView1.GridData.GetCell(13, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "审核结果";
                    cell.CanModify = false;

                    cell.FontUnderLine = true;
                    cell.FontColor = ColorToUint(Color.Blue);
                    axJQGridView1.GridData.set_ColWidths(9, 60);
                    axJQGridView1.GridData.set_ColWidths(10, 140);
                    axJQGridView1.GridData.set_ColWidths(11, 140);
                    axJQGridView1.GridData.set_ColWidths(12, 60);
                    axJQGridView1.GridData.set_ColWidths(13, 60);
                }
                else
                {
                    cell = axJQGridView1.GridData.GetCell(9, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "首次上报";
                    cell.CanModify = false;
                    cell = axJQGridView1.GridData.GetCell(10, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "最后上报";
                    cell.CanModify = false;
                    cell = axJQGridView1.GridData.GetCell(11, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "审核状态";
                    cell.CanModify = false;
                    cell = axJQGridView1.GridData.GetCell(12, 1);
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzCenter;
                    cell.CellData = "审核结果";
                    cell.FontUnderLine = true;
                    cell.FontColor = ColorToUint(Color.Blue);
                    cell.CanModify = false;
                    axJQGridView1.GridData.set_ColWidths(9, 140);
                    axJQGridView1.GridData.set_ColWidths(10, 140);
                    axJQGridView1.GridData.set_ColWidths(11, 60);
                    axJQGridView1.GridData.set_ColWidths(12, 60);
                }
                // Count headers 5–8 are made blue and underlined here and reset to plain black
                // after the rows are filled.
                axJQGridView1.GridData.GetCell(5, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(6, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(7, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(8, 1).FontUnderLine = true;
                axJQGridView1.GridData.GetCell(5, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.GridData.GetCell(6, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.GridData.GetCell(7, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.GridData.GetCell(8, 1).FontColor = ColorToUint(Color.Blue);
                axJQGridView1.GridData.set_ColWidths(1, 50);
                axJQGridView1.GridData.set_ColWidths(2, 40);
                axJQGridView1.GridData.set_ColWidths(3, 250);
                axJQGridView1.GridData.set_ColWidths(4, 60);
                axJQGridView1.GridData.set_ColWidths(5, 60);
                axJQGridView1.GridData.set_ColWidths(6, 60);
                axJQGridView1.GridData.set_ColWidths(7, 60);
                axJQGridView1.GridData.set_ColWidths(8, 170);
                axJQGridView1.LockHead(1, 1);
                // Data rows get no checkbox type in column 1, unlike the other builders, and the
                // finally block sets that column's width to 0.
                if (GridData.Count != 0)
                {
                    axJQGridView1.GridData.InsertMultiRow(2, GridData.Count);
                    for (int i = 0; i < GridData.Count; i++)
                    {
                        MyTableItem item = GridData.ElementAt(i);
                        axJQGridView1.GridData.set_CellData(2, i + 2, item.Index.ToString());
                        axJQGridView1.GridData.set_CellData(3, i + 2, item.EntityName);
                        axJQGridView1.GridData.GetCell(3, i + 2).FontUnderLine = true;
                        axJQGridView1.GridData.GetCell(3, i + 2).FontColor = 255 * 65536;
                        // Column 4 shows the upload state text, which is why the count columns
                        // here are 5–8 and the cell-click handler's statistics branch checks 5, 6,
                        // 7 and 8.
                        axJQGridView1.GridData.set_CellData(4, i + 2, item.DataState);
                        axJQGridView1.GridData.set_CellData(5, i + 2, item.UploadTime);
                        // A count of "0" or "——" is shown plain black without underline; the
                        // cell-click handler ignores clicks on either value in the count columns.
                        if (item.UploadTime == "0" || item.UploadTime == "——")
                        {
                            axJQGridView1.GridData.GetCell(5, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(5, i + 2).FontUnderLine = false;
                        }
                        axJQGridView1.GridData.set_CellData(6, i + 2, item.ConfirmTime);
                        if (item.ConfirmTime == "0" || item.ConfirmTime == "——")
                        {
                            axJQGridView1.GridData.GetCell(6, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(6, i + 2).FontUnderLine = false;
                        }
                        axJQGridView1.GridData.set_CellData(7, i + 2, item.RejectTime);
                        if (item.RejectTime == "0" || item.RejectTime == "——")
                        {
                            axJQGridView1.GridData.GetCell(7, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(7, i + 2).FontUnderLine = false;
                        }
                        axJQGridView1.GridData.set_CellData(8, i + 2, item.RejectFormsTotal);
                        // As in UploadedGrid, a returned-form total whose first '/' part is "0",
                        // or a reject count of "0" or "——", is shown plain.
                        if (item.RejectTime == "0" || item.RejectTime == "——" || item.RejectFormsTotal.Split('/')[0].Equals("0"))
                        {
                            axJQGridView1.GridData.GetCell(8, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                            axJQGridView1.GridData.GetCell(8, i + 2).FontUnderLine = false;
                        }
                        if (ViewRejectForms)
                        {
                            axJQGridView1.GridData.set_CellData(9, i + 2, item.RejectForms);
                            axJQGridView1.GridData.set_CellData(10, i + 2, item.FirstUploadTime);
                            axJQGridView1.GridData.set_CellData(11, i + 2, item.LastUploadTime);
                            axJQGridView1.GridData.set_CellData(12, i + 2, item.CheckStateButton);
                            axJQGridView1.GridData.set_CellData(13, i + 2, item.CheckResultButton);
                            if (item.CheckResultButton == "——")
                            {
                                axJQGridView1.GridData.GetCell(13, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                                axJQGridView1.GridData.GetCell(13, i + 2).FontUnderLine = false;
                            }
                        }
                        else
                        {
                            axJQGridView1.GridData.set_CellData(9, i + 2, item.FirstUploadTime);
                            axJQGridView1.GridData.set_CellData(10, i + 2, item.LastUploadTime);
                            axJQGridView1.GridData.set_CellData(11, i + 2, item.CheckStateButton);
                            axJQGridView1.GridData.set_CellData(12, i + 2, item.CheckResultButton);
                            if (item.CheckResultButton == "——")
                            {
                                axJQGridView1.GridData.GetCell(12, i + 2).FontColor = ColorToUint(System.Drawing.Color.Black);
                                axJQGridView1.GridData.GetCell(12, i + 2).FontUnderLine = false;
                            }
                        }
                    }
                }
                // The check-result header ends up plain black and not selectable in column 13 or
                // 12 according to ViewRejectForms.
                if (ViewRejectForms)
                {
                    axJQGridView1.GridData.GetCell(13, 1).FontUnderLine = false;
                    axJQGridView1.GridData.GetCell(13, 1).CanSelect = false;
                    axJQGridView1.GridData.GetCell(13, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                }
                else
                {
                    axJQGridView1.GridData.GetCell(12, 1).FontUnderLine = false;
                    axJQGridView1.GridData.GetCell(12, 1).CanSelect = false;
                    axJQGridView1.GridData.GetCell(12, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                }
                axJQGridView1.GridData.GetCell(5, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(6, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(7, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(8, 1).FontUnderLine = false;
                axJQGridView1.GridData.GetCell(5, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                axJQGridView1.GridData.GetCell(6, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                axJQGridView1.GridData.GetCell(7, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                axJQGridView1.GridData.GetCell(8, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                // Column 9 is "退回表单" with ViewRejectForms and "首次上报" without; either way its
                // header font ends black.
                axJQGridView1.GridData.GetCell(9, 1).FontColor = ColorToUint(System.Drawing.Color.Black);
                axJQGridView1.GridData.GetCell(3, 1).CanSelect = false;
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).HorzAlign = JQGridViewControl.TxCellTextAlign.txHorzLeft;
                axJQGridView1.ActOptions &= ~((int)JQGridViewControl.TxGridActOptions.txActLockPartCell);
                axJQGridView1.ActOptions |= (int)JQGridViewControl.TxGridActOptions.txActUpdateAndPaint;
            }
            finally
            {
                // The checkbox column, set to 50 above, is collapsed to width 0 here in finally,
                // so it is hidden even when filling fails.
                axJQGridView1.GridData.set_ColWidths(1, 0);
                axJQGridView1.EndUpdate();
                SelectedKeys = new List<WebTableKey>();
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new tab always starts on page 1; pager clicks keep the tab and change only the
            // page.
            PageIndex = 1;
            RefreshTab(tabControl1.SelectedTab.Text);
        }

        private void RefreshTab(string text)
        {
            // The wait indicator is closed in finally, so it does not stay open when an action or
            // builder throws.
            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
            try
            {
                // Matches on the tab caption; a caption with no case runs no action and leaves the
                // grid as it is, but the pager sync and the toolbar event below still happen.
                switch (text)
                {
                    case "未上报(不包含退回)":
                        // State and SelectedIndex are assigned before Action in every case, so the
                        // values are already in place when the named action runs.
                        State = RolDataState.NoSubmit;
                        SelectedIndex = 0;
                        Action("ModelNDataUploadTab.Un");
                        UnloadGrid();
                        break;
                    case "已上报(不包含确认)":
                        State = RolDataState.Submit;
                        SelectedIndex = 1;
                        Action("ModelNDataUploadTab.Uploaded");
                        UploadedGrid();
                        break;
                    case "已退回":
                        State = RolDataState.Reject;
                        SelectedIndex = 2;
                        Action("ModelNDataUploadTab.Uploaded");
                        UploadedGrid();
                        break;
                    case "已确认":
                        State = RolDataState.Pass;
                        SelectedIndex = 3;
                        Action("ModelNDataUploadTab.Uploaded");
                        UploadedGrid();
                        break;
                    // The statistics tab is the only one that sets State to ALL, which Refresh
                    // handles through its caption test instead of the State switch.
                    case "上报统计":
                        SelectedIndex = 4;
                        State = RolDataState.ALL;
                        Action("ModelNDataUploadTab.All");
                        AllGrid();
                        break;
                    // Partial returns use their own action name but the same UploadedGrid layout;
                    // SelectedIndex 6 is the value assigned here.
                    case "部分退回":
                        State = RolDataState.PartialReject;
                        SelectedIndex = 6;
                        Action("ModelNDataUploadTab.PartialReject");
                        UploadedGrid();
                        break;
                    // The to-do tab sets SelectedIndex 7, the value that CheckSelectKeys and
                    // JqGridViewOnDblClick test, and State NoSubmit.
                    case "待办事项":
                        State = RolDataState.NoSubmit;
                        SelectedIndex = 7;
                        Action("ModelNDataUploadTab.ToDo");
                        ToDodGrid();
                        break;
                }
                // Synced after the action, so the pager shows the PageCount and PageIndex left by
                // it.
                pageSelect1.PageCount = this.PageCount;
                pageSelect1.PageIndex = this.PageIndex;
                pageSelect1.CheckPageState();
                // Handlers receive the tab caption, not the State value.
                if (_updateToolBarAfterEvent != null)
                {
                    _updateToolBarAfterEvent.Invoke(text);
                }
            }
            finally
            {
                // Runs on success and on failure alike, reactivating the owning form before the
                // wait indicator is closed.
                if (this.ParentForm != null)
                {
                    this.ParentForm.Activate();
                }
                CaltaFen.CommonControl.ShowGIFProc.End();
            }
        }

        /// <summary>
        /// Rebuilds SelectedKeys from the checkbox column. Scanning starts at row 2, the first data row.
        /// </summary>
        private void CheckSelectKeys()
        {
            SelectedKeys = new List<WebTableKey>();
            // RowCount includes the hidden row 0 and the header row 1, so the loop covers exactly
            // the data rows.
            for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
            {
                // The checkbox state is read through the control-cell view of column 1.
                var cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                if (cell.state == JQGridViewControl.TControlCellStatus.ccsChecked)
                {
                    if (SelectedIndex == 7)
                    {
                        var index = axJQGridView1.GridData.GetCell(2, i).CellData;
                        var key = new WebTableKey();
                        key.Gid = index;
                        SelectedKeys.Add(key);
                    }
                    else
                    {
                        // A checked row is added only when its column-3 name equals GridData[i -
                        // 2].EntityName; e.g. a checked row 4 is compared with GridData[2] and
                        // yields that item's EntityCode. A row whose name does not match is left
                        // out.
                        var name = axJQGridView1.GridData.GetCell(3, i).CellData;
                        if (i >= 2 && GridData[i - 2].EntityName == name)
                        {
                            WebTableKey key = new WebTableKey();
                            key.Gid = GridData[i - 2].EntityCode;
                            SelectedKeys.Add(key);
                        }
                    }
                }
            }//end for
        }

        /// <summary>
        /// Refreshes only when the selected mode differs from ViewAllChildren, so choosing the mode
        /// already in effect runs no action. PageIndex is not reset here.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is an object, so == here compares references with the string literal
            // rather than calling string.Equals.
            if (comboBox1.SelectedItem == "直接下级单位" && ViewAllChildren)
            {
                ViewAllChildren = false;
                string text = tabControl1.SelectedTab.Text;
                RefreshTab(text);
            }
            else if (comboBox1.SelectedItem == "所有下级单位" && !ViewAllChildren)
            {
                ViewAllChildren = true;
                string text = tabControl1.SelectedTab.Text;
                RefreshTab(text);
            }
        }

        private void axJQGridView1_OnSetEditData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEvent e)
        {
            // Column 1, row 1 is the header checkbox: its new state is copied to every data row's
            // checkbox, and then the keys are rebuilt.
            if (e.colNum == 1 && e.rowNum == 1)
            {
                //全选或取消全选
                var cell = axJQGridView1.GridData.GetCell(1, 1).ConvertToControlCell();
                // Loops from row 2 so that only data rows change; the header cell keeps the state
                // the user just gave it.
                if (cell.state == JQGridViewControl.TControlCellStatus.ccsChecked)
                {
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                    {
                        var sCell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                        sCell.state = JQGridViewControl.TControlCellStatus.ccsChecked;
                    }
                }
                else
                {
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                    {
                        var sCell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                        sCell.state = JQGridViewControl.TControlCellStatus.ccsUnChecked;
                    }
                }
                CheckSelectKeys();
            }
            // Any edit of a data-row checkbox rebuilds SelectedKeys from scratch; edits in other
            // columns leave the keys unchanged.
            if (e.colNum == 1 && e.rowNum != 1)
            {
                CheckSelectKeys();
            }
        }

        private void pageSelect1_SelectPage(int index)
        {
            // The tab is kept and only the page changes; RefreshTab then reruns that tab's action
            // and rebuilds the grid.
            PageIndex = index;
            RefreshTab(tabControl1.SelectedTab.Text);
        }

        private void axJQGridView1_OnDblClick(object sender, EventArgs e)
        {
            int curCol = axJQGridView1.CurCol;
            int curRow = axJQGridView1.CurRow;

            // The name column is found by its header text, so this works in every layout where
            // "单位名称" heads the clicked column. The to-do grid's column 3 reads "待办事项", so this
            // handler does nothing there.
            if (axJQGridView1.GridData.GetCell(curCol, 1).CellData == "单位名称" && curRow > 1)
            {
                // Row r maps to GridData[r - 2]; e.g. a double-click on row 2 uses the first item.
                var entity = GridData[curRow - 2].EntityCode;
                if (!string.IsNullOrEmpty(entity))
                {
                    if (_parent != null)
                    {
                        // Task, period and data area come from _parent, not from this control's
                        // TaskId, Period and DataAreaCode properties.
                        var paramEvtArgs = new ParamsEventArgs { Parent = this.ParentForm, Params = new object[] { _parent.TaskId, _parent.Period, entity, _parent.DataArea } };
                        Tag = "CsDataInputPlugin";
                        GlobleEvent.Instance.FeedBack(this, paramEvtArgs);
                    }
                    else
                    {
                        CommonControl.CommonMsgDlg.MsgDlg("未找到父窗体，跳转失败。");
                    }
                }
                else
                {
                    CommonControl.CommonMsgDlg.MsgDlg("无法获取单位代码，跳转失败");
                }
            }
        }

        private void axJQGridView1_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            // 上报统计查看 上报 确认 退回数据
            if (e.rowNum != 1 && tabControl1.SelectedTab.Text != "待办事项")
            {
                // The surrounding test skips the header row and the to-do tab; with
                // ViewRejectForms every remaining click ends here, so the detail dialogs below
                // open only while it is false.
                if (ViewRejectForms)
                    return;
                //上报统计
                if (tabControl1.SelectedTab.Text == "上报统计")
                {
                    //上报次数
                    if (e.colNum == 5 && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "0" && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "——")
                    {
                        // EntityId is cleared first, so when no item has the clicked row's Index
                        // it stays an empty string; if several match, the last one's Gid wins.
                        this.EntityId = string.Empty;
                        int i = e.rowNum;
                        // Parses the column-2 Index text written by the builder; e.g. "5" selects
                        // the GridData item whose Index is 5, whatever its position.
                        var index = Convert.ToInt32(axJQGridView1.GridData.GetCell(2, i).CellData);
                        foreach (var item in GridData)
                        {
                            if (index == item.Index)
                            {
                                EntityId = item.Gid;
                            }
                        }
                        if (EntityId == null)
                            EntityId = string.Empty;
                        // The current State is saved, replaced with Submit for the
                        // "OperateStatistics" action, and restored after the dialog has been
                        // constructed.
                        var temp = this.State;
                        this.State = RolDataState.Submit;
                        try
                        {
                            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                            Action("ModelNDataUploadTab.OperateStatistics");
                        }
                        finally
                        {
                            CaltaFen.CommonControl.ShowGIFProc.End();
                        }
                        // In the statistics branch the dialog is built while the temporary State
                        // is still set, so it receives Submit; the confirm and reject cases below
                        // do the same with Pass and Reject.
                        var form = new OperateStatisticsFrm(this.State);
                        this.State = temp;
                        form.Text = "上报明细查看";
                        form.OperateStatistics = this.OperateStatistics;
                        form.StartPosition = FormStartPosition.CenterScreen;
                        form.ShowDialog();
                    }//确认次数
                    else if (e.colNum == 6 && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "0" && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "——")
                    {
                        // Same lookup as the submit-count case, followed by the action run with
                        // State set to Pass.
                        this.EntityId = string.Empty;
                        int i = e.rowNum;
                        var index = Convert.ToInt32(axJQGridView1.GridData.GetCell(2, i).CellData);
                        foreach (var item in GridData)
                        {
                            if (index == item.Index)
                            {
                                EntityId = item.Gid;
                            }
                        }
                        if (EntityId == null)
                            EntityId = string.Empty;
                        var temp = this.State;
                        this.State = RolDataState.Pass;
                        try
                        {
                            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                            Action("ModelNDataUploadTab.OperateStatistics");
                        }
                        finally
                        {
                            CaltaFen.CommonControl.ShowGIFProc.End();
                        }
                        var form = new OperateStatisticsFrm(this.State);
                        this.State = temp;
                        form.Text = "确认明细查看";
                        form.OperateStatistics = this.OperateStatistics;
                        form.StartPosition = FormStartPosition.CenterScreen;
                        form.ShowDialog();
                    }//退回次数
                    else if (e.colNum == 7 && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "0" && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "——")
                    {
                        // Same lookup again, followed by the action run with State set to Reject.
                        this.EntityId = string.Empty;
                        int i = e.rowNum;
                        var index = Convert.ToInt32(axJQGridView1.GridData.GetCell(2, i).CellData);
                        foreach (var item in GridData)
                        {
                            if (index == item.Index)
                            {
                                EntityId = item.Gid;
                            }
                        }
                        if (EntityId == null)
                            EntityId = string.Empty;
                        var temp = this.State;
                        this.State = RolDataState.Reject;
                        try
                        {
                            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                            Action("ModelNDataUploadTab.OperateStatistics");
                        }
                        finally
                        {
                            CaltaFen.CommonControl.ShowGIFProc.End();
                        }
                        var form = new OperateStatisticsFrm(this.State);
                        this.State = temp;
                        form.Text = "退回明细查看";
                        form.OperateStatistics = this.OperateStatistics;
                        form.StartPosition = FormStartPosition.CenterScreen;
                        form.ShowDialog();
                    }
                    else if (e.colNum == 8 && !axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData.ToString().Split('/')[0].Equals("0") && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "——")
                    {
                        // Unlike the count columns, this looks the item up by row position (row -
                        // 2), not by Index. The dialog receives this control's TaskId, Period and
                        // DataAreaCode together with the cell's edit data, and is owned by the
                        // parent's form.
                        string entityId = GridData.ElementAt(e.rowNum - 2).EntityCode;
                        CheckRejectForms form = new CheckRejectForms(TaskId, Period, DataAreaCode, entityId, axJQGridView1.GetEditData(e.colNum, e.rowNum));
                        form.ShowDialog(_parent.ParentForm);
                    }
                    else if ((e.colNum == 12 || e.colNum == 13) && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData == "查看")
                    {
                        // Opens check results for this one unit, passing its code in the list and
                        // its name in the code-to-name dictionary. Column 12 holds the result when
                        // ViewRejectForms is false, which is the only mode that reaches here.
                        var entityId = GridData.ElementAt(e.rowNum - 2).EntityCode;
                        var entityIds = new List<string>();
                        entityIds.Add(entityId);
                        var unitDic = new Dictionary<string, string>();
                        unitDic.Add(entityId, GridData.ElementAt(e.rowNum - 2).EntityName);
                        var frm = new CheckResultCtrl(_parent.TaskId, _parent.Period, _parent.DataArea, string.Empty, entityIds, unitDic, new List<string>());
                        CommonControl.FormUtil.ShowModalForm(_parent.ParentForm, frm);
                    }
                }
                else    //未上报 已上报 已退回 已确认
                {
                    //上报次数
                    if (e.colNum == 4 && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "0" && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != null)
                    {
                        // In this branch the UploadedGrid layout applies, so counts are in columns
                        // 4–6, the returned-form total in 7 and the check result in 11; the Index
                        // lookup is the same as in the statistics branch.
                        this.EntityId = string.Empty;
                        int i = e.rowNum;
                        var index = Convert.ToInt32(axJQGridView1.GridData.GetCell(2, i).CellData);
                        foreach (var item in GridData)
                        {
                            if (index == item.Index)
                            {
                                EntityId = item.Gid;
                            }
                        }
                        if (EntityId == null)
                            EntityId = string.Empty;
                        // Here State is restored before the dialog is built, so the confirm and
                        // reject dialogs below receive the tab's own State, not the temporary one.
                        var temp = this.State;
                        this.State = RolDataState.Submit;
                        try
                        {
                            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                            Action("ModelNDataUploadTab.OperateStatistics");
                        }
                        finally
                        {
                            CaltaFen.CommonControl.ShowGIFProc.End();
                        }
                        this.State = temp;
                        // The submit-count dialog uses the parameterless constructor, while the
                        // confirm and reject dialogs below pass State.
                        var form = new OperateStatisticsFrm();
                        form.Text = "上报明细查看";
                        form.OperateStatistics = this.OperateStatistics;
                        form.StartPosition = FormStartPosition.CenterScreen;
                        form.ShowDialog();
                    }//确认次数
                    else if (e.colNum == 5 && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "0" && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != null)
                    {
                        this.EntityId = string.Empty;
                        int i = e.rowNum;
                        var index = Convert.ToInt32(axJQGridView1.GridData.GetCell(2, i).CellData);
                        foreach (var item in GridData)
                        {
                            if (index == item.Index)
                            {
                                EntityId = item.Gid;
                            }
                        }
                        if (EntityId == null)
                            EntityId = string.Empty;
                        var temp = this.State;
                        this.State = RolDataState.Pass;
                        try
                        {
                            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                            Action("ModelNDataUploadTab.OperateStatistics");
                        }
                        finally
                        {
                            CaltaFen.CommonControl.ShowGIFProc.End();
                        }
                        this.State = temp;
                        var form = new OperateStatisticsFrm(this.State);
                        form.Text = "确认明细查看";
                        form.OperateStatistics = this.OperateStatistics;
                        // The confirm and reject dialogs here set no StartPosition, unlike the
                        // others, which are centred on the screen.
                        form.ShowDialog();
                    }//退回次数
                    else if (e.colNum == 6 && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "0" && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != null)
                    {
                        this.EntityId = string.Empty;
                        int i = e.rowNum;
                        var index = Convert.ToInt32(axJQGridView1.GridData.GetCell(2, i).CellData);
                        foreach (var item in GridData)
                        {
                            if (index == item.Index)
                            {
                                EntityId = item.Gid;
                            }
                        }
                        if (EntityId == null)
                            EntityId = string.Empty;
                        var temp = this.State;
                        this.State = RolDataState.Reject;
                        try
                        {
                            CaltaFen.CommonControl.ShowGIFProc.Start("", "系统正在处理当前请求，请稍候");
                            Action("ModelNDataUploadTab.OperateStatistics");
                        }
                        finally
                        {
                            CaltaFen.CommonControl.ShowGIFProc.End();
                        }
                        this.State = temp;
                        var form = new OperateStatisticsFrm(this.State);
                        form.Text = "退回明细查看";
                        form.OperateStatistics = this.OperateStatistics;
                        form.ShowDialog();
                    }//退回表单个数
                    else if (e.colNum == 7 && !axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData.ToString().Split('/')[0].Equals("0") && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData != "——")
                    {
                        // Same position-based lookup and dialog as column 8 in the statistics
                        // branch, shifted to column 7 because this layout has no upload-state
                        // column.
                        string entityId = GridData.ElementAt(e.rowNum - 2).EntityCode;
                        CheckRejectForms form = new CheckRejectForms(TaskId, Period, DataAreaCode, entityId, axJQGridView1.GetEditData(e.colNum, e.rowNum));
                        form.ShowDialog(_parent.ParentForm);
                    }
                    else if (e.colNum == 11 && axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellData == "查看")
                    {
                        // Column 11 is the check result in the UploadedGrid layout without the
                        // extra returned-forms column.
                        var entityId = GridData.ElementAt(e.rowNum - 2).EntityCode;
                        var entityIds = new List<string>();
                        entityIds.Add(entityId);
                        var unitDic = new Dictionary<string, string>();
                        unitDic.Add(entityId, GridData.ElementAt(e.rowNum - 2).EntityName);
                        var frm = new CheckResultCtrl(_parent.TaskId, _parent.Period, _parent.DataArea, string.Empty, entityIds, unitDic, new List<string>());
                        CommonControl.FormUtil.ShowModalForm(_parent.ParentForm, frm);
                    }
                }
            }
        }

        private void axJQGridView1_SizeChanged(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// color转uint
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private uint ColorToUint(Color c)
        {
            // Packs red into bits 0–7, green into 8–15 and blue into 16–23 and drops alpha:
            // Color.Blue gives 255 << 16 = 16711680, Color.Black gives 0.
            uint R = (uint)c.R;
            uint G = (uint)(c.G) << 8;
            uint B = (uint)(c.B) << 16;
            // The three parts never share bits, so adding them gives the same result as OR-ing
            // them; the largest possible value is 16777215.
            return R + G + B;
        }
    }
}
