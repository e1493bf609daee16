/*
 * Edits the rows of enumeration tables in a paged grid, filtered by a unit chosen in an entity
 * tree. Data passes through named model actions (InitEnumTree, InitGridData, LoadFormData,
 * SaveFormData), which exchange values with the form through the properties bound in
 * InitializeComponent, such as FormData, GridColTitles, PageIndex and AlertMsg. A non-empty
 * AlertMsg after an action is treated as a failure. Loaded rows are copied into the grid, and
 * their region records are kept in _enumRowItems by row key; edits mark those records Updated or
 * Deleted, and UpdateFormData rebuilds the region from the grid before saving. The grid has a
 * hidden key column 0, a hidden row 0, a header row 1 and a numbering column 1, so data starts at
 * row 2 and fields start at column 2. Before a tree selection, a page change or a close,
 * CheckSaveOrNot offers to save pending edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using System.Text.RegularExpressions;
using CaltaFen.ROL.UI.Controls.Grid;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.ROL.Definitions;
using System.Runtime.Serialization.Json;
using CaltaFen.ROL.UI.Window.Core;
using static CaltaFen.ROL.UI.DataInput.New.ModelConst;
using System.Drawing;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.JavaLib.src.grid.convertor;
using CaltaFen.ROL.CS.EntityDataManager;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Registory;


// 主界面"枚举数据管理"菜单(EnumDataManage)打开的窗口
[assembly: Window("EnumDataManage", typeof(CaltaFen.ROL.CS.DataInput.EnumManage.EnumDataManageForm))]

namespace CaltaFen.ROL.CS.DataInput.EnumManage
{
    /// <summary>
    /// Hosts the enumeration tree on the left, the unit tree with its version date in the middle,
    /// and the editable grid with its toolbar and pager on the right.
    /// </summary>
    public class EnumDataManageForm : UIControl
    {
        #region Fields

        /// <summary>
        /// True while SetDataToGrid writes cells, so the grid's edit events do not enable Save,
        /// recolour cells or change record states during a load.
        /// </summary>
        private bool _isInitData;

       
        /// <summary>
        /// rowKey,EnumRowItem
        /// </summary>
        private Dictionary<string, EnumRowItem> _enumRowItems = new Dictionary<string, EnumRowItem>();

        /// <summary>
        /// fieldIndex,nullable
        /// </summary>
        private Dictionary<int, bool> _fieldNullableCache;

        /// <summary>
        /// fieldIndex,canContainChinese
        /// </summary>
        private Dictionary<int, bool> _fieldCanContainChinese;

        /// <summary>
        /// Matches any character in the CJK unified ideograph range U+4E00 to U+9FA5; one such
        /// character is enough for IsMatch to return true.
        /// </summary>
        private Regex regex = new Regex(@"[\u4e00-\u9fa5]");

        /// <summary>
        /// True only during the first LoadGridData call in OnLoad, so a failed initial load throws
        /// instead of leaving a half-built form.
        /// </summary>
        private bool _isInitForm;

        #endregion

        /// <summary>
        /// Sets the version label to today, which overrides the designer's fixed date.
        /// HideSelection is also set to true here, which replaces the designer's false, so the
        /// selected enum node's colours are set by hand in InitEnumTree and treeView_AfterSelect.
        /// </summary>
        public EnumDataManageForm()
        {
            InitializeComponent();
            this.linkVerDate.Text = DateTime.Today.ToString("yyyy-MM-dd");
            this.treeView.HideSelection = true;
            this.tsbtnDeleteRow.Enabled = false;
            this.tsbtnSave.Enabled = false;
            this.Text = "枚举数据管理";
            this.GridColTitles = new List<string>();
            this._fieldNullableCache = new Dictionary<int, bool>();
            this._fieldCanContainChinese = new Dictionary<int, bool>();
            // The dictionary is allocated again here even though the field initializer already
            // created one.
            this._enumRowItems = new Dictionary<string, EnumRowItem>();
        }

        #region Properties

        /// <summary>
        /// Entity view used to build the unit tree. A value of zero or below makes InitEntityTree
        /// look up the default view of the "DW" table.
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// Filled by the InitEnumTree action. Each key becomes a node name, which must parse as an
        /// int to select a table, and each value becomes the node text.
        /// </summary>
        public Dictionary<string, string> EnumTreeItems { get; set; }

        /// <summary>
        /// 枚举定义的ID
        /// </summary>
        public int TableId { get; set; }

        /// <summary>
        /// Name of the selected unit node. It is set from the entity tree at load and on every
        /// later unit selection.
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// Field titles for the grid. LoadGridData clears the list before each InitGridData action,
        /// and InitGridStyle then inserts the numbering title at index 0.
        /// </summary>
        public List<string> GridColTitles { get; set; }

        /// <summary>
        /// Form data exchanged with the model. The Fload, Fixed and Tags parts are each read under
        /// the "EnumDataRegion" key.
        /// </summary>
        public FormData FormData { get; set; }

        /// <summary>
        /// Zero-based page number; pageSelect shows it plus one.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Set by a model action to report a failure. Callers clear it before each action and test
        /// it afterwards.
        /// </summary>
        public string AlertMsg { get; set; }

        public sealed override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        #endregion

        #region Events
        
        /// <summary>
        /// Loads the enum tree first, because it sets TableId, and the entity tree second, because
        /// it sets EntityKey; both are set before the grid data is requested. Handlers are attached
        /// only after this, so selecting the first nodes in code fires no save prompt or reload.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {

            this._isInitForm = true;
            this.InitEnumTree();
            this.InitEntityTree();
            this.LoadGridData();
            this._isInitForm = false;

            //events
            this.treeView.BeforeSelect += new TreeViewCancelEventHandler(treeView_BeforeSelect);
            this.treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
            this.entityTree.EntityTreeAfterSelectEvent += new CaltaFen.ROL.Client.EntityTree.EntityTree.EntityTreeAfterSelectHandler(EntityTreeAfterSelect);
            this.entityTree.UserTreeMember.TreeViewBeforeSelect += new CaltaFen.Library.UIClient.TreeControlEx.DelegateOnTreeViewBeforeSelect(EntityTreeBeforeSelect);
            this.pageSelect.SelectPage += new CaltaFen.CommonControl.Control.PageSelect.DelegatePageSelect(pageSelect_SelectPage);
            this.pageSelect.BeforePageSelect += new CaltaFen.CommonControl.Control.PageSelect.BeforePageSelectHandler(pageSelect_BeforePageSelect);
            this.axJQGridView.AfterSelectCell += new AxJQGridViewControl.IJQGridViewEvents_AfterSelectCellEventHandler(axJQGridView_AfterSelectCell);
            this.axJQGridView.AfterDataChange += new AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEventHandler(axJQGridView_AfterDataChange);
            this.axJQGridView.OnSetCellData += new AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEventHandler(axJQGridView_OnSetCellData);
        }

        /// <summary>
        /// Runs when a cell is being set. Outside a load it enables Save and resets the cell to
        /// blue text on white. It then warns when the new value breaks the column's rules. e.data
        /// holds the incoming value, while the cell still holds the old one.
        /// </summary>
        private void axJQGridView_OnSetCellData(object sender, IJQGridViewEvents_OnSetCellDataEvent e)
        {
            //edit or load data
            if (!this._isInitData)
            {
                //检查数据
                this.tsbtnSave.Enabled = true;
                JQGridCell cell = this.axJQGridView.GridData.GetCell(e.colNum, e.rowNum);
                cell.FontColor = GridColorConverter.HtmlColorToUint("#0000FF");
                cell.BackColor = GridColorConverter.HtmlColorToUint("#FFFFFF");

                string cellValue = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();
                string val = string.IsNullOrEmpty(e.data) ? string.Empty : e.data.Trim();

                // Warns only when a value that was present is being cleared in a column marked not
                // nullable. Setting a cell that was already empty to empty gives no warning.
                if (string.IsNullOrEmpty(val) && this._fieldNullableCache.ContainsKey(e.colNum) && (!string.IsNullOrEmpty(cellValue)) && (!this._fieldNullableCache[e.colNum]))
                {
                    cell = this.axJQGridView.GridData.GetCell(e.colNum, e.rowNum);
                    cell.BackColor = GridColorConverter.HtmlColorToUint("#FF0000");
                    // Row 1 is the header row, so the cell at (column, 1) gives the field title
                    // used in the message.
                    CommonMsgDlg.WarnDlg("【" + this.axJQGridView.GridData.GetCell(e.colNum, 1).CellData + "】值不能为空。");
                }

                // Checks the incoming text against the no-Chinese rule for the column. Columns
                // missing from the cache are never checked.
                if (!string.IsNullOrEmpty(val) && this._fieldCanContainChinese.ContainsKey(e.colNum) && (this.regex.IsMatch(val)) && (!this._fieldCanContainChinese[e.colNum]))
                {
                    cell = this.axJQGridView.GridData.GetCell(e.colNum, e.rowNum);
                    cell.BackColor = GridColorConverter.HtmlColorToUint("#FF0000");
                    CommonMsgDlg.WarnDlg("【" + this.axJQGridView.GridData.GetCell(e.colNum, 1).CellData + "】值不能包含汉字。");
                }
            }
        }

        /// <summary>
        /// After an edit, trims the stored text. If the row came from the server, it also marks the
        /// record Updated and copies the value into it. New rows have no key in column 0 and are
        /// picked up later by UpdateFormData.
        /// </summary>
        private void axJQGridView_AfterDataChange(object sender, IJQGridViewEvents_AfterDataChangeEvent e)
        {
            if (!this._isInitData)
            {
                this.tsbtnSave.Enabled = true;
                JQGridCell cell = this.axJQGridView.GridData.GetCell(e.col, e.row);
                string data = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();
                cell.CellData = data;

                cell = this.axJQGridView.GridData.GetCell(0, e.row);
                string rowKey = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();

                if (!string.IsNullOrEmpty(rowKey) && this._enumRowItems.ContainsKey(rowKey))
                {
                    EnumRowItem rowItem = this._enumRowItems[rowKey];
                    rowItem.RegionData.State = (int)FormDataFloadRegionData.StateCode.Updated;
                    // Looks up the field by the column number as a string, so the value lands on
                    // the right link only when the links are numbered like the grid columns, as
                    // SetGridData lays them out in order.
                    FormDataCell fieldCell = rowItem.RegionData[e.col.ToString()];
                    fieldCell.Value = data;
                }
            }
        }

        /// <summary>
        /// Rows 0 and 1 are never editable. A row with no key is a newly inserted row and is
        /// editable. A loaded row is editable only when its record has IsEnumIsolated set, and in
        /// that case dataChange becomes true so a delete enables Save. A key missing from
        /// _enumRowItems gives false.
        /// </summary>
        private bool CheckCanEditRow(int rowNum, ref bool dataChange)
        {
            if (rowNum < 2)
            {
                return false;
            }

            JQGridCell cell = this.axJQGridView.GridData.GetCell(0, rowNum);
            string cellValue = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();

            if (string.IsNullOrEmpty(cellValue))
            {
                return true;
            }
            else
            {
                if (this._enumRowItems.ContainsKey(cellValue))
                {
                    EnumRowItem rowItem = this._enumRowItems[cellValue];
                    if (rowItem.IsEnumIsolated == true)
                    {
                        dataChange = true;
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Stops grid editing so the current cell is committed, then asks about unsaved changes
        /// only if Save is enabled. The caller cancels its pending action when this returns true.
        /// That happens for Yes, after SaveData has run, and for Cancel. Only No, or an unchanged
        /// form, returns false and lets the action go ahead.
        /// </summary>
        private bool CheckSaveOrNot()
        {
            this.axJQGridView.Editing = false;
            if (this.tsbtnSave.Enabled)
            {
                DialogResult dr = CommonMsgDlg.YesNoCancelDlg("数据已经修改，是否保存？");
                if (dr == DialogResult.Yes)
                {
                    SaveData();
                    return true;
                }
                else if (dr == DialogResult.Cancel)
                {
                    return true;
                }
            }

            return false;
        }

        #region Grid(Load data, save data)

        /// <summary>
        /// Requests column titles and form data for the current TableId and EntityKey, then
        /// rebuilds the grid layout and its contents. The wait animation is ended and the parent
        /// form reactivated even if the action throws.
        /// </summary>
        private void LoadGridData()
        {
            this.GridColTitles.Clear();
            this.AlertMsg = string.Empty;
            ShowGIFProc.Start(string.Empty, "正在加载数据，请稍候");
            try { this.Action("ModelNEnumDataManage.InitGridData"); }
            finally { if (this.ParentForm != null) { this.ParentForm.Activate(); } ShowGIFProc.End(); }

            // On failure the form is closed. During the first load an exception is also thrown to
            // abort OnLoad; after that, execution goes on to build the grid from whatever data is
            // present.
            if (!string.IsNullOrEmpty(this.AlertMsg))
            {
                CommonMsgDlg.WarnDlg(this.AlertMsg);
                this.FormClose();
                if (this._isInitForm)
                {
                    throw new Exception("Oops,something wrong!");
                }
            }
            this.InitGridStyle();
            this.SetDataToGrid();
        }

        /// <summary>
        /// Resets all per-load state before filling the grid: known rows, the column rule caches
        /// and the toolbar buttons. _isInitData is held true for the whole fill so that cell events
        /// are ignored.
        /// </summary>
        private void SetDataToGrid()
        {
            this._isInitData = true;
            this._enumRowItems.Clear();
            this._fieldNullableCache.Clear();
            this._fieldCanContainChinese.Clear();
            this.tsbtnDeleteRow.Enabled = false;
            this.tsbtnSave.Enabled = false;

            int curIndex;
            this.SetPageInfo(out curIndex);

            this.SetGridData(curIndex);
            
            this._isInitData = false;
        }

        /// <summary>
        /// Copies the loaded region into rows 2 and below and registers each loaded row's record in
        /// _enumRowItems. It also applies the per-column rules from the fixed region. All of this
        /// runs inside BeginUpdate and EndUpdate, so the grid repaints once.
        /// </summary>
        private void SetGridData(int curIndex)
        {
            this.axJQGridView.BeginUpdate();
            try
            {
                FormDataFload fload = (FormDataFload)(Dictionary<string, object>)this.FormData.Fload;
                FormDataFloadRegion region = (FormDataFloadRegion)fload["EnumDataRegion"];

                FormDataFixed fixedPoint = (FormDataFixed)(Dictionary<string, object>)this.FormData.Fixed;
                FormDataFixedRegion fixedRegion = (FormDataFixedRegion)(Dictionary<string, object>)fixedPoint["EnumDataRegion"];

                #region Set Data

                // Keeps only the hidden row 0 and header row 1 before inserting exactly one grid
                // row per region record.
                if (this.axJQGridView.RowCount > 2)
                {
                    this.axJQGridView.GridData.DeleteMultiRow(2, this.axJQGridView.RowCount);
                }

                this.axJQGridView.GridData.InsertMultiRow(2, region.Count);

                for (int rIndex = 0; rIndex < region.Count; rIndex++)
                {
                    FormDataFloadRegionData rowData = (FormDataFloadRegionData)(Dictionary<string, object>)region[rIndex];
                    // Link "0" is skipped. The first remaining link fills column 1, which shows a
                    // running number instead of the link's value, and each later link fills the
                    // next column.
                    int colIndex = 1;
                    foreach (string link in rowData.DataLinks)
                    {
                        FormDataCell cell = rowData[link]; 

                        if (!link.Equals("0"))
                        {
                            if (link.Equals("1"))
                            {
                                // Link "1" carries the row's key and flags. The key is written to
                                // the hidden column 0, which is how later edits, deletes and saves
                                // find this record again.
                                JQGridCell rowKeyCell = this.axJQGridView.GridData.GetCell(0, rIndex + 2);
                                EnumRowItem rowItem = new EnumRowItem();
                                if ((cell.Attributes.ContainsKey("isEnumIsolated") && cell.Attributes["isEnumIsolated"].Equals("1")))
                                { rowItem.IsEnumIsolated = true; }
                                if ((cell.Attributes.ContainsKey("isDataRow") && cell.Attributes["isDataRow"].Equals("1")))
                                { rowItem.IsDataRow = true; }
                                rowKeyCell.CellData = string.IsNullOrEmpty(rowData.Key) ? string.Empty : rowData.Key.Trim();
                                rowItem.RegionData = rowData;
                                // Rows with an empty key, or a key already registered, stay in the
                                // grid but are not tracked. Their edits are then treated like new
                                // rows in UpdateFormData.
                                if ((!string.IsNullOrEmpty(rowData.Key)) && (!this._enumRowItems.ContainsKey(rowData.Key)))
                                {
                                    this._enumRowItems.Add(rowData.Key, rowItem);
                                }
                            }

                            //cell
                            JQGridCell curCell = this.axJQGridView.GridData.GetCell(colIndex, rIndex + 2);
                            if (colIndex == 1)
                            {
                                // The number counts across pages: with curIndex 40, the third
                                // record (rIndex 2) shows 43.
                                curCell.CellData = (curIndex + rIndex + 1).ToString();
                                curCell.HorzAlign = TxCellTextAlign.DT_CENTER;
                                curCell.BackColor = GridColorConverter.HtmlColorToUint("#E0E0E0");
                                curCell.CanModify = false;
                                curCell.BackStyle = TxCellBGStyle.CELL_BG_STYLE_COLOR;
                            }
                            else
                            {
                                curCell.CellData = string.IsNullOrEmpty(cell.Value) ? string.Empty : cell.Value.Trim();
                                curCell.HorzAlign = TxCellTextAlign.DT_LEFT;

                                // Cells whose "roc" attribute is "1" are shown grey and read-only;
                                // all other cells are editable on white.
                                if (cell.Attributes.ContainsKey("roc") && cell.Attributes["roc"].Equals("1"))
                                {
                                    curCell.CanModify = false;
                                    curCell.BackColor = GridColorConverter.HtmlColorToUint("#E0E0E0");
                                    curCell.BackStyle = TxCellBGStyle.CELL_BG_STYLE_COLOR;
                                }
                                else
                                {
                                    curCell.CanModify = true;
                                    curCell.BackColor = GridColorConverter.HtmlColorToUint("#FFFFFF");
                                    curCell.BackStyle = TxCellBGStyle.CELL_BG_STYLE_COLOR;
                                }
                            }
                            
                            curCell.FontColor = GridColorConverter.HtmlColorToUint("#000000");
                            curCell.SilverHead = false;
                            colIndex++;
                        }
                        
                    }
                }

                // Column rules are applied after all rows exist, because UpdateGridSize sets a
                // maximum length on every data row.
                this.UpdateGridSize(fixedRegion);
                #endregion


            }
            finally
            {
                this.axJQGridView.EndUpdate();
            }
        }

        /// <summary>
        /// Sets all visible rows to 25 pixels high. Then, for each field in the fixed region, it
        /// sets the column width, text length limit, nullable flag and Chinese flag. Fields map to
        /// columns 2, 3 and so on in DataLinks order, because colIndex is incremented before use.
        /// </summary>
        private void UpdateGridSize(FormDataFixedRegion fixedRegion)
        {
            int rowIndex;
            for (rowIndex = 1; rowIndex < this.axJQGridView.RowCount; rowIndex++)
            {
                this.axJQGridView.GridData.set_RowHeights(rowIndex, 25);
            }

            int colIndex = 1;
            foreach (string link in fixedRegion.DataLinks)
            {
                colIndex++;
                FormDataCell cell = fixedRegion[link];

                int length;
                // Width is 120 plus the field length, capped at 240. A length of 30 gives 150, and
                // a length of 250 gives 240. If the attribute is missing or not a number, the
                // column keeps the 120 set by InitGridStyle and gets no length limit.
                if (cell.Attributes.ContainsKey("fieldLength"))
                {
                    int colWidth;
                    if (int.TryParse(Convert.ToString(cell.Attributes["fieldLength"]), out length))
                    {
                        colWidth = 120;
                        if (length > 100)
                        {
                            colWidth += 120;
                        }
                        else
                        {
                            colWidth += length;
                        }
                        this.axJQGridView.GridData.set_ColWidths(colIndex, colWidth);
                        for (int r = 2; r < this.axJQGridView.RowCount; r++)
                        {
                            JQGridCell cell2 = this.axJQGridView.GridData.GetCell(colIndex, r);
                            cell2.DataType = TxCellDataType.CELL_DATA_TYPE_STRING;
                            cell2.ConvertToText().MaxLength = length;
                        }
                    }
                }

                // A column counts as nullable unless isNullable is exactly "0". Add cannot meet a
                // duplicate key here because the caches were cleared in SetDataToGrid and colIndex
                // grows each pass.
                if (cell.Attributes.ContainsKey("isNullable") && cell.Attributes["isNullable"].Equals("0"))
                {
                    this._fieldNullableCache.Add(colIndex, false);
                }
                else
                {
                    this._fieldNullableCache.Add(colIndex, true);
                }

                // Chinese is allowed unless canContainChinese is exactly "0".
                if (cell.Attributes.ContainsKey("canContainChinese") && cell.Attributes["canContainChinese"].Equals("0"))
                {
                    this._fieldCanContainChinese.Add(colIndex, false);
                }
                else
                {
                    this._fieldCanContainChinese.Add(colIndex, true);
                }
            }
        }

        /// <summary>
        /// Reads the record and page totals from the Tags part; a value that does not parse becomes
        /// 0. curIndex is the zero-based position of the page's first record, which SetGridData
        /// uses for numbering. The pager uses one-based pages, so PageIndex 2 shows as page 3.
        /// </summary>
        private void SetPageInfo(out int curIndex)
        {
            FormDataFixed fixedPoint = (FormDataFixed)(Dictionary<string, object>)this.FormData.Tags;
            PageCountTag tag = (PageCountTag)(Dictionary<string, object>)fixedPoint["EnumDataRegion"];

            int totalCount;
            int.TryParse(tag.RecCount, out totalCount);

            int count;
            int.TryParse(tag.PageCount, out count);

            this.pageSelect.TotalCount = totalCount;
            this.pageSelect.PageCount = count;
            this.pageSelect.PageIndex = this.PageIndex + 1;

            curIndex = this.PageIndex * EnumDataManageConst.PageSize;
            this.pageSelect.SetTotalCount(string.Format("共{0}项", totalCount));
            this.pageSelect.CheckPageState();
        }

        /// <summary>
        /// Resets the grid to one hidden key column plus the numbering column and the field
        /// columns, with the hidden row 0 and header row 1. It locks row 1 and column 1 as headers
        /// and writes the titles. Row and cell selection and tooltips are turned off through
        /// ActOptions.
        /// </summary>
        private void InitGridStyle()
        {
            this.axJQGridView.BeginUpdate();
            try
            {
                // With field titles A and B the list becomes the numbering title, A and B, and
                // Reset makes 4 columns: key, number, A and B.
                this.GridColTitles.Insert(0, "序号");
                this.axJQGridView.GridData.Reset(this.GridColTitles.Count + 1, 2);
                this.axJQGridView.set_ColVisible(0, false);
                this.axJQGridView.set_RowVisible(0, false);
                this.axJQGridView.LockHead(1, 1);

                for (int col = 0; col < this.GridColTitles.Count; col++)
                {
                    JQGridCell cell = this.axJQGridView.GridData.GetCell(col + 1, 1);
                    cell.CellData = this.GridColTitles[col];
                    cell.SilverHead = true;
                    cell.FontColor = GridColorConverter.HtmlColorToUint("#000000");
                    cell.CanModify = false;
                    cell.HorzAlign = TxCellTextAlign.DT_CENTER;
                    this.axJQGridView.GridData.set_ColWidths(col + 1, 120);
                }

                this.axJQGridView.GridData.set_ColWidths(1, 40);

                this.axJQGridView.ActOptions |= JQActOptionConst.actNoSelect;
                this.axJQGridView.ActOptions |= JQActOptionConst.actDisableToolTip;
            }
            finally
            {
                this.axJQGridView.EndUpdate();
            }
        }

        #endregion
        /// <summary>
        /// Runs the InitEnumTree action and fills the tree with one node per item. With no items it
        /// returns and leaves TableId unchanged; EndUpdate still runs in the finally block.
        /// Otherwise it selects the first node and takes its numeric name as TableId.
        /// </summary>
        private void InitEnumTree()
        {
            this.Action("ModelNEnumDataManage.InitEnumTree");
            this.treeView.BeginUpdate();
            try
            {
                this.treeView.Nodes.Clear();
                foreach (var item in this.EnumTreeItems)
                {
                    this.treeView.Nodes.Add(item.Key, item.Value);
                }

                if (this.treeView.Nodes.Count <= 0)
                {
                    return;
                }

                this.treeView.SelectedNode = this.treeView.Nodes[0];
                this.treeView.SelectedNode.BackColor = SystemColors.ActiveCaption;
                this.treeView.SelectedNode.ForeColor = Color.White;
                // Lets the manual highlight paint before the slower grid load runs.
                System.Windows.Forms.Application.DoEvents();

                int tmp;
                if (int.TryParse(this.treeView.SelectedNode.Name, out tmp))
                {
                    this.TableId = tmp;
                }
            }
            finally
            {
                this.treeView.EndUpdate();
            }
        }

        /// <summary>
        /// If no entity view is given, it falls back to the default view of the "DW" table. If none
        /// is found, EntityViewId stays at zero and the tree is not initialised. EntityKey is taken
        /// from whatever node the tree has selected.
        /// </summary>
        private void InitEntityTree()
        {
            //若实体为空则使用系统默认。
            if (this.EntityViewId <= 0)
            {
                TableDefine dwTableDefine = CacheMgr.RuntimeDataController.QueryTableDefineByCode("DW");//单位代码表。
                if (dwTableDefine != null)
                {
                    EntityViewDefine entityView = CacheMgr.RuntimeViewController.GetDefaultEntityViewByTable(dwTableDefine.ID);
                    this.EntityViewId = entityView == null ? 0 : entityView.ID;
                }
            }
            //初始化实体树
            this.entityTree.BtnRefreshVisible = false;
            this.entityTree.BtnEntityViewChangeVisible = false;
            if (this.EntityViewId > 0)
            {
                this.entityTree.QueryVersionDate = DateTime.Today;
                this.entityTree.Init(this.EntityViewId, 0, false);
            }
            if ((this.entityTree.UserTreeMember.TreeView.SelectedNode != null))
            {
                this.EntityKey = this.entityTree.UserTreeMember.TreeView.SelectedNode.Name;
            }
        }

        /// <summary>
        /// Inserts rowCount blank rows after the current row, or at the end when the current row is
        /// the header or hidden row. It then renumbers column 1 from the insertion point down, with
        /// row r showing r - 1. For example, with CurRow 4 and rowCount 5, rows 5 to 9 are new and
        /// rows 5 onward show 4, 5 and so on.
        /// </summary>
        private void InsertRow(int rowCount)
        {
            this.axJQGridView.BeginUpdate();

            try
            {
                int row = this.axJQGridView.RowCount;
                if (this.axJQGridView.CurRow > 1)
                {
                    row = this.axJQGridView.CurRow + 1;
                }

                if (rowCount > 1)
                {
                    this.axJQGridView.GridData.InsertMultiRow(row, rowCount);
                }
                else
                {
                    this.axJQGridView.GridData.InsertRow(row);
                }

                for (int r_tmp = row; r_tmp < this.axJQGridView.RowCount; r_tmp++)
                {
                    JQGridCell cell = this.axJQGridView.GridData.GetCell(1, r_tmp);
                    cell.CellData = (r_tmp - 1).ToString();
                    cell.HorzAlign = TxCellTextAlign.DT_CENTER;
                    cell.BackColor = GridColorConverter.HtmlColorToUint("#E0E0E0");
                    cell.CanModify = false;
                    cell.BackStyle = TxCellBGStyle.CELL_BG_STYLE_COLOR;
                }

                //新增的行只有非序号列与行键列可修改
                for (int col_tmp = 0; col_tmp < this.axJQGridView.ColCount; col_tmp++)
                {
                    for (int row_tmp = 0; row_tmp < rowCount; row_tmp++)
                    {
                        if (col_tmp != 1)
                        {
                            JQGridCell cell = this.axJQGridView.GridData.GetCell(col_tmp, row + row_tmp);
                            cell.CanModify = true;
                            cell.HorzAlign = TxCellTextAlign.DT_LEFT;
                            cell.BackColor = GridColorConverter.HtmlColorToUint("#FFFFFF");
                            cell.BackStyle = TxCellBGStyle.CELL_BG_STYLE_COLOR;
                        }
                    }
                }
            }
            finally
            {
                this.axJQGridView.EndUpdate();
            }
        }

        /// <summary>
        /// Rebuilds the region so that it holds only what the save must send. Loaded rows are sent
        /// only when Updated. Keyless rows that hold any field text are sent as Added records.
        /// Deleted records are sent last, because their grid rows are already gone. Unchanged
        /// loaded rows are left out.
        /// </summary>
        private void UpdateFormData()
        {
            FormDataFload fload = (FormDataFload)(Dictionary<string, object>)this.FormData.Fload;
            FormDataFloadRegion region = (FormDataFloadRegion)fload["EnumDataRegion"];
            region.Clear();

            for (int row = 2; row < this.axJQGridView.RowCount; row++)
            {
                JQGridCell cell = this.axJQGridView.GridData.GetCell(0, row);
                string rowKey = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();

                if (!string.IsNullOrEmpty(rowKey) && this._enumRowItems.ContainsKey(rowKey))
                {
                    EnumRowItem rowItem = this._enumRowItems[rowKey];
                    FormDataFloadRegionData.StateCode state = (FormDataFloadRegionData.StateCode)rowItem.RegionData.State;
                    if (state == FormDataFloadRegionData.StateCode.Updated)
                    {
                        region.Add(rowItem.RegionData);
                    }
                }
                else
                {
                    bool hasData = this.HasData(row);

                    if (hasData)
                    {
                        // New records hold every column, including the empty key column 0 and the
                        // number in column 1, each stored under its column number as a string.
                        FormDataFloadRegionData rowData = new FormDataFloadRegionData();
                        rowData.State = (int)FormDataFloadRegionData.StateCode.Added;

                        for (int col = 0; col < this.axJQGridView.ColCount; col++)
                        {
                            FormDataCell fieldCell = rowData[col.ToString()];
                            cell = this.axJQGridView.GridData.GetCell(col, row);
                            fieldCell.Value = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();
                        }

                        region.Add(rowData);
                    }
                }
            }

            //已经删除的还是需要加进
            foreach (KeyValuePair<string, EnumRowItem> item in this._enumRowItems)
            {
                EnumRowItem rowItem = item.Value;
                if (rowItem.RegionData.State == (int)FormDataFloadRegionData.StateCode.Deleted)
                {
                    region.Add(rowItem.RegionData);
                }
            }
        }

        /// <summary>
        /// Returns true when the grid holds invalid data, and puts a message for the user in msg.
        /// Only editable rows that contain data are checked. Each checked cell is first reset to
        /// white and then turned red for each broken rule. The empty-value message is replaced by
        /// each later hit, while the Chinese message is used only if no message has been set yet.
        /// </summary>
        private bool CheckBeforeSaveData(out string msg)
        {
            bool result = false;
            bool dataChange = false;
            msg = string.Empty;

            this.axJQGridView.BeginUpdate();//为了不失去焦点
            try
            {
                for (int row = 2; row < this.axJQGridView.RowCount; row++)
                {
                    bool canEdit = this.CheckCanEditRow(row, ref dataChange);

                    if (canEdit)
                    {
                        bool hasData = this.HasData(row);

                        if (hasData)
                        {
                            for (int col = 2; col < this.axJQGridView.ColCount; col++)
                            {
                                JQGridCell cell = this.axJQGridView.GridData.GetCell(col, row);
                                string cellValue = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();
                                cell.BackColor = GridColorConverter.HtmlColorToUint("#FFFFFF");
                                if ((this._fieldNullableCache.ContainsKey(col)) && (!this._fieldNullableCache[col]) && (string.IsNullOrEmpty(cellValue)))
                                {
                                    cell.BackColor = GridColorConverter.HtmlColorToUint("#FF0000");
                                    msg = "【" + this.axJQGridView.GridData.GetCell(col, 1).CellData + "】值不能为空。";
                                    result = true;
                                }
                                if ((this._fieldCanContainChinese.ContainsKey(col)) && (!this._fieldCanContainChinese[col]) && (!string.IsNullOrEmpty(cellValue)) && (this.regex.IsMatch(cellValue)))
                                {
                                    cell.BackColor = GridColorConverter.HtmlColorToUint("#FF0000");
                                    if (string.IsNullOrEmpty(msg))
                                    {
                                        msg = "【" + this.axJQGridView.GridData.GetCell(col, 1).CellData + "】值不能含有中文。";
                                    }
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                this.axJQGridView.EndUpdate();
            }

            return result;
        }

        /// <summary>
        /// True when any field cell from column 2 on has text. The text is not trimmed, so a cell
        /// holding only spaces still counts as data.
        /// </summary>
        private bool HasData(int row)
        {
            bool hasData = false;
            for (int col = 2; col < this.axJQGridView.ColCount; col++)
            {
                JQGridCell cell = this.axJQGridView.GridData.GetCell(col, row);
                if (!string.IsNullOrEmpty(cell.CellData))
                {
                    hasData = true;
                    break;
                }
            }

            return hasData;
        }

        /// <summary>
        /// Validates first and stops without saving on any error. Otherwise it rebuilds the region,
        /// runs the save action and, if AlertMsg stays empty, redraws the grid from the returned
        /// FormData. On a save failure the grid and its edits are kept.
        /// </summary>
        private void SaveData()
        {
            this.axJQGridView.Editing = false;
            string msg;
            bool checkResult = this.CheckBeforeSaveData(out msg);
            if (checkResult)
            {
                CommonMsgDlg.WarnDlg(msg);
                return;
            }

            this.UpdateFormData();

            this.AlertMsg = string.Empty;
            ShowGIFProc.Start(string.Empty, "正在保存数据，请稍候");
            try
            {
                this.Action("ModelNEnumDataManage.SaveFormData");
            }
            finally
            {
                if (this.ParentForm != null)
                {
                    this.ParentForm.Activate();
                }
                ShowGIFProc.End();
            }

            if (!string.IsNullOrEmpty(this.AlertMsg))
            {
                CommonMsgDlg.WarnDlg(this.AlertMsg);
                return;
            }

            this.SetDataToGrid();

            CommonMsgDlg.MsgDlg("保存成功。");
        }

        #endregion

        #region Events

        /// <summary>
        /// Enables Delete only for rows that CheckCanEditRow accepts: new rows and isolated loaded
        /// rows.
        /// </summary>
        private void axJQGridView_AfterSelectCell(object sender, IJQGridViewEvents_AfterSelectCellEvent e)
        {
            bool dataChange = false;
            bool canEdit = this.CheckCanEditRow(e.rowNum, ref dataChange);
            this.tsbtnDeleteRow.Enabled = canEdit;
        }

        /// <summary>
        /// The pager passes a one-based page, so page 3 sets PageIndex 2 before LoadFormData runs.
        /// </summary>
        private void pageSelect_SelectPage(int index)
        {
            this.PageIndex = index - 1;//翻页会自动刷新
            ShowGIFProc.Start(string.Empty, "正在加载数据，请稍候");
            try
            {
                this.Action("ModelNEnumDataManage.LoadFormData");
            }
            finally
            {
                if (this.ParentForm != null)
                {
                    this.ParentForm.Activate();
                }
                ShowGIFProc.End();
            }

            this.SetDataToGrid();
        }

        /// <summary>
        /// Cancels the page change when CheckSaveOrNot returns true.
        /// </summary>
        private void pageSelect_BeforePageSelect(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool saveResult = this.CheckSaveOrNot();
            e.Cancel = saveResult;
        }

        private void EntityTreeBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            bool saveResult = this.CheckSaveOrNot();
            e.Cancel = saveResult;
        }

        /// <summary>
        /// Reloads the grid for the newly selected unit while staying on the pager's current page.
        /// </summary>
        private void EntityTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            this.EntityKey = e.Node.Name;
            this.PageIndex = this.pageSelect.PageIndex - 1;//翻页会自动刷新
            ShowGIFProc.Start(string.Empty, "正在加载数据，请稍候");
            try
            {
                this.Action("ModelNEnumDataManage.LoadFormData");
            }
            finally
            {
                if (this.ParentForm != null)
                {
                    this.ParentForm.Activate();
                }
                ShowGIFProc.End();
            }

            this.SetDataToGrid();
        }

        /// <summary>
        /// Clears the manual colours on every node, highlights the new one, and reloads the grid
        /// only when the node name parses as a table id. LoadGridData runs InitGridData again, so
        /// the column layout is rebuilt for the new table.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.ResetTreeBackColor(this.treeView.Nodes);
            e.Node.BackColor = SystemColors.ActiveCaption;
            e.Node.ForeColor = Color.White;
            System.Windows.Forms.Application.DoEvents();
            
            int tmp;
            if (int.TryParse(e.Node.Name, out tmp))
            {
                this.TableId = tmp;
                this.LoadGridData();
            }
        }

        /// <summary>
        /// Walks the whole node tree recursively, so nested nodes are reset as well.
        /// </summary>
        private void ResetTreeBackColor(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                node.BackColor = SystemColors.Window;
                node.ForeColor = SystemColors.WindowText;
                if (node.Nodes.Count > 0)
                {
                    this.ResetTreeBackColor(node.Nodes);
                }
            }
        }

        private void treeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            bool saveResult = this.CheckSaveOrNot();
            e.Cancel = saveResult;
        }

        private void tsbtnSave_Click(object sender, System.EventArgs e)
        {
            this.SaveData();
        }

        /// <summary>
        /// Collects every row in the selected ranges that CheckCanEditRow accepts, once each, and
        /// marks the loaded records Deleted so that UpdateFormData still sends them. Removing a new
        /// row only drops it from the grid and does not enable Save.
        /// </summary>
        private void tsbtnDeleteRow_Click(object sender, EventArgs e)
        {
            this.axJQGridView.BeginUpdate();
            try
            {
                HashSet<int> rowIndexs = new HashSet<int>();
                int fieldCount = this.axJQGridView.GetSelectedFieldCount();
                for (int num = 0; num < fieldCount; num++)
                {
                    GridField field = this.axJQGridView.GetSelectedField(num);
                    for (int row = field.Top; row <= field.Bottom; row++)
                    {
                        bool dataChange = false;
                        bool canDel = this.CheckCanEditRow(row, ref dataChange);

                        if (canDel)
                        {
                            if (dataChange)
                            {
                                if (!this.tsbtnSave.Enabled)
                                {
                                    this.tsbtnSave.Enabled = true;
                                }
                            }

                            if (!rowIndexs.Contains(row))
                            {
                                rowIndexs.Add(row);
                            }

                            JQGridCell cell = this.axJQGridView.GridData.GetCell(0, row);
                            string rowKey = string.IsNullOrEmpty(cell.CellData) ? string.Empty : cell.CellData.Trim();

                            if (!string.IsNullOrEmpty(rowKey) && this._enumRowItems.ContainsKey(rowKey))
                            {
                                EnumRowItem rowItem = this._enumRowItems[rowKey];
                                rowItem.RegionData.State = (int)FormDataFloadRegionData.StateCode.Deleted;
                            }
                        }
                    }
                }

                List<int> sortedIndexs = rowIndexs.ToList<int>();
                sortedIndexs = (from s in sortedIndexs orderby s select s).ToList();//升序

                // Rows are removed from the highest index down so that earlier indexes stay valid;
                // rows {3, 5} are removed as 5, then 3.
                for (int num = sortedIndexs.Count - 1; num >= 0; num--)//删除
                {
                    int rowIndex = sortedIndexs[num];
                    this.axJQGridView.GridData.DeleteRow(rowIndex);
                }

                this.tsbtnDeleteRow.Enabled = false;
            }
            finally
            {
                this.axJQGridView.EndUpdate();
            }
        }

        private void tsbtnInsertOneRow_Click(object sender, EventArgs e)
        {
            this.InsertRow(1);
        }

        private void tsbtnInsertMultiRows_Click(object sender, EventArgs e)
        {
            this.InsertRow(5);
        }

        private void tsbtnClose_Click(object sender, EventArgs e)
        {
            bool result = this.CheckSaveOrNot();
            if (result)
            {
                return;
            }

            this.FormClose();
        }

        /// <summary>
        /// With System rendering, painting is clipped 2 pixels short of the right and bottom edges.
        /// </summary>
        private void toolStrip_Paint(object sender, PaintEventArgs e)
        {
            if (toolStrip.RenderMode == ToolStripRenderMode.System)
            {
                Rectangle bounds = new Rectangle(0, 0, toolStrip.Width - 2, toolStrip.Height - 2);
                e.Graphics.SetClip(bounds);
            }
        }

        /// <summary>
        /// Opens the version picker starting from the label's date, or today if the label does not
        /// parse. Only a confirmed, different date updates the label and rebuilds the unit tree for
        /// that date. The grid itself is not reloaded here.
        /// </summary>
        private void linkVerDate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //修改表数据的时候需要选择版本
            VersionTimeSelect versionTime = new VersionTimeSelect();
            DateTime selDate;
            if (!DateTime.TryParse(linkVerDate.Text, out selDate))
            {
                selDate = DateTime.Today;
            }
            versionTime.VersionDataTime = selDate;
            if (OpenModalForm(versionTime, "选择版本时期", FormBorderStyle.FixedSingle) == System.Windows.Forms.DialogResult.OK
                && !versionTime.VersionDataTime.Equals(selDate))
            {
                this.linkVerDate.Text = versionTime.VersionDataTime.ToString("yyyy-MM-dd");
                this.entityTree.QueryVersionDate = versionTime.VersionDataTime;//刷新实体树
                this.entityTree.Init(this.EntityViewId, 0, false);
            }
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides laying out the controls, this binds eight of the form's properties to the
        /// provider and registers the form's model with that provider. The unit tree receives nine
        /// model definitions of its own.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnumDataManageForm));
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine3 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine4 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine5 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine6 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine7 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine8 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine9 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine10 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.provider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.pnlCenter = new System.Windows.Forms.Panel();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pageSelect = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.pnlTop3 = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbtnSave = new System.Windows.Forms.ToolStripButton();
            this.tsbtnDeleteRow = new System.Windows.Forms.ToolStripButton();
            this.tsbtnInsertOneRow = new System.Windows.Forms.ToolStripButton();
            this.tsbtnInsertMultiRows = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnClose = new System.Windows.Forms.ToolStripButton();
            this.xpSplitContainer = new CaltaFen.CommonControl.Control.XPSplitContainer.XPSplitContainer();
            this.pnlEnumTree = new System.Windows.Forms.Panel();
            this.treeView = new System.Windows.Forms.TreeView();
            this.pnlTop1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.pnlEntityTree = new System.Windows.Forms.Panel();
            this.entityTree = new CaltaFen.ROL.Client.EntityTree.EntityTree();
            this.pnlTop2 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.splitter = new System.Windows.Forms.Splitter();
            this.pnlTop4 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.linkVerDate = new System.Windows.Forms.LinkLabel();
            this.pnlCenter.SuspendLayout();
            this.pnlGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.pnlTop3.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.xpSplitContainer.Panel1.SuspendLayout();
            this.xpSplitContainer.Panel2.SuspendLayout();
            this.xpSplitContainer.SuspendLayout();
            this.pnlEnumTree.SuspendLayout();
            this.pnlTop1.SuspendLayout();
            this.pnlEntityTree.SuspendLayout();
            this.pnlTop2.SuspendLayout();
            this.pnlTop4.SuspendLayout();
            this.SuspendLayout();
            // 
            // provider
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "EntityViewId";
            propertyBinding1.Name = "EntityViewId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "EnumTreeItems";
            propertyBinding2.Name = "EnumTreeItems";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "TableId";
            propertyBinding3.Name = "TableId";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "EntityKey";
            propertyBinding4.Name = "EntityKey";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "GridColTitles";
            propertyBinding5.Name = "GridColTitles";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "FormData";
            propertyBinding6.Name = "FormData";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "PageIndex";
            propertyBinding7.Name = "PageIndex";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "AlertMsg";
            propertyBinding8.Name = "AlertMsg";
            this.provider.Bindings.Add(propertyBinding1);
            this.provider.Bindings.Add(propertyBinding2);
            this.provider.Bindings.Add(propertyBinding3);
            this.provider.Bindings.Add(propertyBinding4);
            this.provider.Bindings.Add(propertyBinding5);
            this.provider.Bindings.Add(propertyBinding6);
            this.provider.Bindings.Add(propertyBinding7);
            this.provider.Bindings.Add(propertyBinding8);
            this.provider.CanSetNull = false;
            // 
            // pnlCenter
            // 
            this.pnlCenter.Controls.Add(this.pnlGrid);
            this.pnlCenter.Controls.Add(this.pnlBottom);
            this.pnlCenter.Controls.Add(this.pnlTop3);
            this.pnlCenter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCenter.Location = new System.Drawing.Point(530, 0);
            this.pnlCenter.Name = "pnlCenter";
            this.pnlCenter.Size = new System.Drawing.Size(413, 596);
            this.pnlCenter.TabIndex = 2;
            // 
            // pnlGrid
            // 
            this.pnlGrid.Controls.Add(this.axJQGridView);
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(0, 25);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new System.Windows.Forms.Padding(3);
            this.pnlGrid.Size = new System.Drawing.Size(413, 541);
            this.pnlGrid.TabIndex = 3;
            // 
            // axJQGridView
            // 
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView.Location = new System.Drawing.Point(3, 3);
            this.axJQGridView.Name = "axJQGridView";
            this.axJQGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView.OcxState")));
            this.axJQGridView.Size = new System.Drawing.Size(407, 535);
            this.axJQGridView.TabIndex = 0;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.pageSelect);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 566);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(413, 30);
            this.pnlBottom.TabIndex = 0;
            // 
            // pageSelect
            // 
            this.pageSelect.AutoSize = true;
            this.pageSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageSelect.Location = new System.Drawing.Point(0, 0);
            this.pageSelect.Name = "pageSelect";
            this.pageSelect.PageCount = 0;
            this.pageSelect.PageIndex = 0;
            this.pageSelect.Size = new System.Drawing.Size(413, 30);
            this.pageSelect.TabIndex = 1;
            this.pageSelect.TotalCount = 0;
            // 
            // pnlTop3
            // 
            this.pnlTop3.Controls.Add(this.toolStrip);
            this.pnlTop3.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop3.Location = new System.Drawing.Point(0, 0);
            this.pnlTop3.Name = "pnlTop3";
            this.pnlTop3.Size = new System.Drawing.Size(413, 25);
            this.pnlTop3.TabIndex = 1;
            // 
            // toolStrip
            // 
            this.toolStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnSave,
            this.tsbtnDeleteRow,
            this.tsbtnInsertOneRow,
            this.tsbtnInsertMultiRows,
            this.toolStripSeparator1,
            this.tsbtnClose});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.Size = new System.Drawing.Size(413, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            this.toolStrip.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStrip_Paint);
            // 
            // tsbtnSave
            // 
            this.tsbtnSave.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.save;
            this.tsbtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSave.Name = "tsbtnSave";
            this.tsbtnSave.Size = new System.Drawing.Size(52, 22);
            this.tsbtnSave.Text = "保存";
            this.tsbtnSave.Click += new System.EventHandler(this.tsbtnSave_Click);
            // 
            // tsbtnDeleteRow
            // 
            this.tsbtnDeleteRow.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Delete;
            this.tsbtnDeleteRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnDeleteRow.Name = "tsbtnDeleteRow";
            this.tsbtnDeleteRow.Size = new System.Drawing.Size(52, 22);
            this.tsbtnDeleteRow.Text = "删行";
            this.tsbtnDeleteRow.Click += new System.EventHandler(this.tsbtnDeleteRow_Click);
            // 
            // tsbtnInsertOneRow
            // 
            this.tsbtnInsertOneRow.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.insert;
            this.tsbtnInsertOneRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnInsertOneRow.Name = "tsbtnInsertOneRow";
            this.tsbtnInsertOneRow.Size = new System.Drawing.Size(71, 22);
            this.tsbtnInsertOneRow.Text = "增加1行";
            this.tsbtnInsertOneRow.Click += new System.EventHandler(this.tsbtnInsertOneRow_Click);
            // 
            // tsbtnInsertMultiRows
            // 
            this.tsbtnInsertMultiRows.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.insert;
            this.tsbtnInsertMultiRows.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnInsertMultiRows.Name = "tsbtnInsertMultiRows";
            this.tsbtnInsertMultiRows.Size = new System.Drawing.Size(71, 22);
            this.tsbtnInsertMultiRows.Text = "增加5行";
            this.tsbtnInsertMultiRows.Click += new System.EventHandler(this.tsbtnInsertMultiRows_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtnClose
            // 
            this.tsbtnClose.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.close;
            this.tsbtnClose.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.tsbtnClose.Name = "tsbtnClose";
            this.tsbtnClose.Size = new System.Drawing.Size(52, 22);
            this.tsbtnClose.Text = "关闭";
            this.tsbtnClose.Click += new System.EventHandler(this.tsbtnClose_Click);
            // 
            // xpSplitContainer
            // 
            this.xpSplitContainer.Cursor = System.Windows.Forms.Cursors.Default;
            this.xpSplitContainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.xpSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.xpSplitContainer.MouseHoverColor = System.Drawing.SystemColors.ControlDark;
            this.xpSplitContainer.Name = "xpSplitContainer";
            // 
            // xpSplitContainer.Panel1
            // 
            this.xpSplitContainer.Panel1.Controls.Add(this.pnlEnumTree);
            this.xpSplitContainer.Panel1.Controls.Add(this.pnlTop1);
            this.xpSplitContainer.Panel1MinSize = 0;
            // 
            // xpSplitContainer.Panel2
            // 
            this.xpSplitContainer.Panel2.Controls.Add(this.pnlEntityTree);
            this.xpSplitContainer.Panel2.Controls.Add(this.pnlTop4);
            this.xpSplitContainer.Panel2.Controls.Add(this.pnlTop2);
            this.xpSplitContainer.Panel2MinSize = 0;
            this.xpSplitContainer.Size = new System.Drawing.Size(530, 596);
            this.xpSplitContainer.SplitterDistance = 232;
            this.xpSplitContainer.SplitterWidth = 9;
            this.xpSplitContainer.TabIndex = 0;
            // 
            // pnlEnumTree
            // 
            this.pnlEnumTree.Controls.Add(this.treeView);
            this.pnlEnumTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlEnumTree.Location = new System.Drawing.Point(0, 25);
            this.pnlEnumTree.Name = "pnlEnumTree";
            this.pnlEnumTree.Padding = new System.Windows.Forms.Padding(3);
            this.pnlEnumTree.Size = new System.Drawing.Size(232, 571);
            this.pnlEnumTree.TabIndex = 1;
            // 
            // treeView
            // 
            this.treeView.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.ItemHeight = 20;
            this.treeView.Location = new System.Drawing.Point(3, 3);
            this.treeView.Name = "treeView";
            this.treeView.Size = new System.Drawing.Size(226, 565);
            this.treeView.TabIndex = 0;
            // 
            // pnlTop1
            // 
            this.pnlTop1.Controls.Add(this.label1);
            this.pnlTop1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop1.Location = new System.Drawing.Point(0, 0);
            this.pnlTop1.Name = "pnlTop1";
            this.pnlTop1.Size = new System.Drawing.Size(232, 25);
            this.pnlTop1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(3, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "枚举分类";
            // 
            // pnlEntityTree
            // 
            this.pnlEntityTree.Controls.Add(this.entityTree);
            this.pnlEntityTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlEntityTree.Location = new System.Drawing.Point(0, 53);
            this.pnlEntityTree.Name = "pnlEntityTree";
            this.pnlEntityTree.Size = new System.Drawing.Size(289, 543);
            this.pnlEntityTree.TabIndex = 2;
            // 
            // entityTree
            // 
            this.entityTree.AllEntityViews = null;
            this.entityTree.AreaCodeMember = null;
            this.entityTree.ChildNodesMember = null;
            this.entityTree.CurrentNodeMember = null;
            this.entityTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityTree.DomainName = null;
            this.entityTree.EntityGroupId = 0;
            this.entityTree.EntityViewIdMember = null;
            this.entityTree.ExpandNodeKey = null;
            this.entityTree.ExpandNodesPath = null;
            this.entityTree.FilterIndex = 0;
            this.entityTree.FilterNodeNameMember = null;
            this.entityTree.FilterPageCount = 0;
            this.entityTree.FilterResultMember = null;
            this.entityTree.GenerateSizeMember = 0;
            this.entityTree.IndexMember = 0;
            this.entityTree.IsFilter = false;
            this.entityTree.IsLoadedAllNodesMember = false;
            this.entityTree.IsUploadTree = false;
            this.entityTree.KeyWordsMember = null;
            this.entityTree.Location = new System.Drawing.Point(0, 0);
            this.entityTree.Margin = new System.Windows.Forms.Padding(0);
            this.entityTree.ModelNameBaseMember = null;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTEntityTree";
            modelDefine1.Name = "ModelNEntityTree";
            modelDefine1.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTEntityTree";
            modelDefine2.Name = "ModelNEntityTree";
            modelDefine2.Provider = null;
            modelDefine2.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine3.IsPostBack = false;
            modelDefine3.ModelType = "ModelTEntityTree";
            modelDefine3.Name = "ModelNEntityTree";
            modelDefine3.Provider = null;
            modelDefine3.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine3.References = null;
            modelDefine3.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine4.IsPostBack = false;
            modelDefine4.ModelType = "ModelTEntityTree";
            modelDefine4.Name = "ModelNEntityTree";
            modelDefine4.Provider = null;
            modelDefine4.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine4.References = null;
            modelDefine4.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine5.IsPostBack = false;
            modelDefine5.ModelType = "ModelTEntityTree";
            modelDefine5.Name = "ModelNEntityTree";
            modelDefine5.Provider = null;
            modelDefine5.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine5.References = null;
            modelDefine5.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine6.IsPostBack = false;
            modelDefine6.ModelType = "ModelTEntityTree";
            modelDefine6.Name = "ModelNEntityTree";
            modelDefine6.Provider = null;
            modelDefine6.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine6.References = null;
            modelDefine6.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine7.IsPostBack = false;
            modelDefine7.ModelType = "ModelTEntityTree";
            modelDefine7.Name = "ModelNEntityTree";
            modelDefine7.Provider = null;
            modelDefine7.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine7.References = null;
            modelDefine7.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine8.IsPostBack = false;
            modelDefine8.ModelType = "ModelTEntityTree";
            modelDefine8.Name = "ModelNEntityTree";
            modelDefine8.Provider = null;
            modelDefine8.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine8.References = null;
            modelDefine8.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            modelDefine9.IsPostBack = false;
            modelDefine9.ModelType = "ModelTEntityTree";
            modelDefine9.Name = "ModelNEntityTree";
            modelDefine9.Provider = null;
            modelDefine9.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine9.References = null;
            modelDefine9.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            this.entityTree.Models.Add(modelDefine1);
            this.entityTree.Models.Add(modelDefine2);
            this.entityTree.Models.Add(modelDefine3);
            this.entityTree.Models.Add(modelDefine4);
            this.entityTree.Models.Add(modelDefine5);
            this.entityTree.Models.Add(modelDefine6);
            this.entityTree.Models.Add(modelDefine7);
            this.entityTree.Models.Add(modelDefine8);
            this.entityTree.Models.Add(modelDefine9);
            this.entityTree.Name = "entityTree";
            this.entityTree.Padding = new System.Windows.Forms.Padding(3);
            this.entityTree.PeriodIdMember = null;
            this.entityTree.SelectedEntityKeyDatasMember = null;
            this.entityTree.SelfTag = null;
            this.entityTree.Size = new System.Drawing.Size(289, 543);
            this.entityTree.TabIndex = 0;
            this.entityTree.TaskIdMember = 0;
            this.entityTree.TreeRoots = null;
            this.entityTree.WindowStyle = CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle.MainForm;
            // 
            // pnlTop2
            // 
            this.pnlTop2.Controls.Add(this.label2);
            this.pnlTop2.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop2.Location = new System.Drawing.Point(0, 0);
            this.pnlTop2.Name = "pnlTop2";
            this.pnlTop2.Size = new System.Drawing.Size(289, 25);
            this.pnlTop2.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(3, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "单位信息";
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.Control;
            this.splitter.Location = new System.Drawing.Point(530, 0);
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(5, 596);
            this.splitter.TabIndex = 1;
            this.splitter.TabStop = false;
            // 
            // pnlTop4
            // 
            this.pnlTop4.Controls.Add(this.linkVerDate);
            this.pnlTop4.Controls.Add(this.label3);
            this.pnlTop4.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop4.Location = new System.Drawing.Point(0, 25);
            this.pnlTop4.Name = "pnlTop4";
            this.pnlTop4.Size = new System.Drawing.Size(289, 28);
            this.pnlTop4.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(79, 8);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "当前版本：";
            // 
            // linkVerDate
            // 
            this.linkVerDate.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.linkVerDate.AutoSize = true;
            this.linkVerDate.Location = new System.Drawing.Point(145, 8);
            this.linkVerDate.Name = "linkVerDate";
            this.linkVerDate.Size = new System.Drawing.Size(65, 12);
            this.linkVerDate.TabIndex = 1;
            this.linkVerDate.TabStop = true;
            this.linkVerDate.Text = "2013-05-06";
            this.linkVerDate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkVerDate_LinkClicked);
            // 
            // EnumDataManageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitter);
            this.Controls.Add(this.pnlCenter);
            this.Controls.Add(this.xpSplitContainer);
            modelDefine10.IsPostBack = false;
            modelDefine10.ModelType = "ModelTEnumDataManage";
            modelDefine10.Name = "ModelNEnumDataManage";
            modelDefine10.Provider = this.provider;
            modelDefine10.ProviderType = "CS.DataInput.EnumDataManageProvider";
            modelDefine10.References = null;
            modelDefine10.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.FormLoading;
            this.Models.Add(modelDefine10);
            this.Name = "EnumDataManageForm";
            this.Size = new System.Drawing.Size(943, 596);
            this.pnlCenter.ResumeLayout(false);
            this.pnlGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.pnlTop3.ResumeLayout(false);
            this.pnlTop3.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.xpSplitContainer.Panel1.ResumeLayout(false);
            this.xpSplitContainer.Panel2.ResumeLayout(false);
            this.xpSplitContainer.ResumeLayout(false);
            this.pnlEnumTree.ResumeLayout(false);
            this.pnlTop1.ResumeLayout(false);
            this.pnlTop1.PerformLayout();
            this.pnlEntityTree.ResumeLayout(false);
            this.pnlTop2.ResumeLayout(false);
            this.pnlTop2.PerformLayout();
            this.pnlTop4.ResumeLayout(false);
            this.pnlTop4.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Windows Designer members

        private System.ComponentModel.IContainer components;
        private Panel pnlCenter;
        private CaltaFen.CommonControl.Control.XPSplitContainer.XPSplitContainer xpSplitContainer;
        private Panel pnlTop1;
        private Panel pnlEnumTree;
        private Panel pnlGrid;
        private Panel pnlTop3;
        private Panel pnlEntityTree;
        private Panel pnlTop2;
        private Panel pnlBottom;
        private Label label1;
        private Label label2;
        private ToolStrip toolStrip;
        private ToolStripButton tsbtnSave;
        private ToolStripButton tsbtnDeleteRow;
        private ToolStripButton tsbtnInsertOneRow;
        private ToolStripButton tsbtnInsertMultiRows;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbtnClose;
        private CaltaFen.ROL.Client.EntityTree.EntityTree entityTree;
        private TreeView treeView;
        /// <summary>
        /// Grid whose hidden column 0 holds each loaded row's key. That key links grid rows to
        /// _enumRowItems.
        /// </summary>
        private AxJQGridView axJQGridView;
        /// <summary>
        /// Carries the property bindings that model actions use to read and fill the form's
        /// properties.
        /// </summary>
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource provider;
        /// <summary>
        /// Pager whose page numbers start at 1, while PageIndex starts at 0.
        /// </summary>
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect;
        private Splitter splitter;
        private Panel pnlTop4;
        private Label label3;
        private LinkLabel linkVerDate;

        #endregion
    }
}
