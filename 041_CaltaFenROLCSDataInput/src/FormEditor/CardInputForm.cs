/*
 * A card-style data entry window that shows one record at a time in a grid control, lets the user
 * page through records, add, edit, delete, save and undo, and opens an attachment dialog for
 * cross-area data links. The public properties share their names with the property bindings
 * registered on providerSource, which the designer attaches to the ModelNCardInputForm model. Each
 * load or save first sets flags such as PageIndex, RowKeyData or IsDelete, then calls Action with
 * a model action name, then renders the resulting FormData through InitFormData. _currentOperation
 * drives toolbar state, _lastOperation and _lastPageIndex remember where Undo returns to, and
 * _dataModified decides when to ask about saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.BLL.MultiDimInput;
using CaltaFen.ROL.Client.GridEditor;
using CaltaFen.ROL.CS.DataInput.DataCache;

using CaltaFen.ROL.UI.Controls.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Model.Types;
using com.miletra.grid;

using JQGridViewControl;
using AxJQGridViewControl;
using com.miletra.expression.common;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    public partial class CardInputForm : UIForm
    {
        #region 表单数据字段

        public int TaskId { get; set; }

        public string Period { get; set; }

        public string EntityKeyData { get; set; }

        public string DataAreaCode { get; set; }

        public int RegionId { get; set; }

        public int FormId { get; set; }

        public FormData FormData { get; set; }

        /// <summary>
        /// One-based position of the shown record, displayed as PageIndex/TotalCount; 0 stands for
        /// the new-record card and is forced by RefreshBtnState whenever the operation is Add.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Cleared on Add and before every navigation, so only PageIndex is left to pick the record
        /// for the next load.
        /// </summary>
        public string RowKeyData { get; set; }

        /// <summary>
        /// Shown once as a warning or message, then set to null or empty so it is not shown again
        /// on the next render.
        /// </summary>
        public string AlertMsg { get; set; }

        public int TotalCount { get; set; }

        /// <summary>
        /// Set by the save and delete buttons just before SaveData; both buttons then run the same
        /// save action.
        /// </summary>
        public bool IsDelete { get; set; }

        /// <summary>
        /// Keyed by numeric link id; used to check that a double-clicked link is known and to find
        /// the link highlighted through CurLinkId.
        /// </summary>
        public Dictionary<int, DataLinkItem> DataLinksMap { get; set; }

        public Dictionary<string, object> DataLinkFontColor { get; set; }

        public Dictionary<string, Object> DataLinkBackgroundColor { get; set; }

        /// <summary>
        /// Keyed by link id text; each value is converted with ToString and parsed as a bool, and
        /// anything missing or unparsable counts as false.
        /// </summary>
        public Dictionary<string, Object> DataLinkEditable { get; set; }

        /// <summary>
        /// One-shot highlight request: InitFormData colours this link once and then resets it to 0.
        /// </summary>
        public int CurLinkId { get; set; }

        /// <summary>
        /// Starts false and is set to true by the first save; nothing in this class sets it back,
        /// so a caller can tell whether any save ran while the form was open.
        /// </summary>
        public bool IsDataChange { get; private set; }

        public bool CanModify { get; set; }

        public NameValueSet EntityKeys { get; set; }

        public List<MultiDimItem> MultiDimSet { get; set; }

        public Dictionary<int, bool> RegNewRecordMark { get; set; }

        #endregion

        /// <summary>
        /// Texts for the data-state label: unsaved while adding or editing, unchanged while
        /// viewing.
        /// </summary>
        private const string Const_UnSaveData = "未保存";

        private const string Const_UnChangeData = "未修改";

        private const string Const_Add = "新建";

        private const string Const_Edit = "编辑";

        private const string Const_View = "查看";

        /// <summary>
        /// Lower size bounds applied only when a user resize ends.
        /// </summary>
        private const int Const_MinWidth = 550;

        private const int Const_MinHeight = 450;

        /// <summary>
        /// Supplies the form parameters for FormId, which InitFormData fetches again on every
        /// render.
        /// </summary>
        private readonly FormParaCache _formCache;

        private CardInputOperationEnum _currentOperation;

        /// <summary>
        /// Operation and page that Undo restores; set when Add starts and on edits according to the
        /// rule in _formGridEditor_AfterDataChange.
        /// </summary>
        private CardInputOperationEnum _lastOperation;

        private int _lastPageIndex;

        private AxJQGridView axJQGridView;

        private FormGridEditor _formGridEditor;

        /// <summary>
        /// True while there are unsaved edits; paging, refresh, undo and closing prompt the user
        /// when it is set.
        /// </summary>
        private bool _dataModified;

        private FormParaPackage ParaHelper;

        private Dictionary<string, GridColorInfo> _colorInfo = new Dictionary<string, GridColorInfo>();

        public CardInputForm(int taskId, string entityKeyData, string period, string areaCode, int regionId,
            string rowKeyData, NameValueSet entityKeys, bool canModify,
            List<MultiDimItem> multiDim, Dictionary<int, bool> regNewRecord)
        {
            // Must run first because UpdateStatusLabelWidth reads the status labels and InitGrid
            // adds the grid to pnlGrid.
            InitializeComponent();

            TaskId = taskId;
            EntityKeyData = entityKeyData;
            Period = period;
            DataAreaCode = areaCode;
            RegionId = regionId;
            RowKeyData = rowKeyData;
            EntityKeys = entityKeys;
            CanModify = canModify;
            MultiDimSet = multiDim;
            RegNewRecordMark = regNewRecord;
            UpdateStatusLabelWidth();
            _formCache = DataCache.DataController.CsDataInputCacheManager.NewFormParaCache();
            // Runs after CanModify is assigned because DataWritable copies its value only once;
            // later changes to CanModify only affect the grid's ActOptions during rendering.
            InitGrid();
            PageIndex = 1;
            IsDataChange = false;
            _dataModified = false;

            // Subscribed here rather than in the designer so the unsaved-data prompt runs before
            // the form closes.
            FormClosing += CardInputForm_FormClosing;
        }

        /// <summary>
        /// Public entry point that applies the requested operation, runs the load action and
        /// renders the result.
        /// </summary>
        public void LoadData(CardInputOperationEnum cardInput)
        {
            _currentOperation = cardInput;
            // Opening in Add mode records Add with page 0 as the Undo target, so Undo reloads a
            // blank new card instead of some earlier record.
            if (_currentOperation == CardInputOperationEnum.Add)
            {
                _lastOperation = CardInputOperationEnum.Add;
                _lastPageIndex = 0;
            }
            // Runs before the action so that, in Add mode, PageIndex is already 0 when the model
            // reads it.
            RefreshBtnState();

            Action("ModelNCardInputForm.LoadData");

            InitFormData();
        }

        private void ClearColorInfo()
        {
            _colorInfo.Clear();
        }

        #region 界面上用到的方法

        /// <summary>
        /// 将JQGridView控件加入Panel控件中，并加入hander
        /// </summary>
        private void InitGrid()
        {
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            // BeginInit and EndInit wrap adding the grid control to the panel so its
            // initialization completes only once it has a parent.
            this.pnlGrid.Controls.Add(this.axJQGridView);
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();


            _formGridEditor = new FormGridEditor(axJQGridView);
            _formGridEditor.DataWritable = CanModify;

            // Edits in the grid reach this form only through AfterDataChange, which is what turns
            // View into Edit.
            _formGridEditor.AfterDataChange += _formGridEditor_AfterDataChange;
            axJQGridView.OnDblClick += axJQGridView_OnDblClick;
        }

        private void axJQGridView_OnDblClick(object sender, EventArgs e)
        {
            if (_formGridEditor == null) return;

            // Resolves the clicked cell, then its record info; if the cell belongs to no record
            // nothing happens.
            JQGridCell cell = axJQGridView.GridData.GetCell(axJQGridView.CurCol, axJQGridView.CurRow);
            IRecInfo info = _formGridEditor.GetRecInfo(cell.CellTop, cell.CellLeft);
            if (info == null) return;
            // A LinkCol or LinkRow of 0 falls back to the clicked cell itself; for example LinkCol
            // 0 with CellLeft 3 gives column 3.
            string linkId = _formGridEditor.GetLinkId(new LinkPos()
            {
                Col = info.LinkCol == 0 ? cell.CellLeft : info.LinkCol,
                Row = info.LinkRow == 0 ? cell.CellTop : info.LinkRow
            });
            int linkIdInt;
            // An empty or non-numeric link id means the cell carries no usable data link, so the
            // double-click is ignored.
            if (string.IsNullOrEmpty(linkId) || !int.TryParse(linkId, out linkIdInt))
            {
                return;
            }
            EditMode editMode = _formGridEditor.GetEditModeByLinkId(linkId);
            // Only cross-area data links with a positive id known to DataLinksMap open the
            // attachment dialog.
            if (editMode == EditMode.CrossAreaData && linkIdInt > 0 && DataLinksMap != null && DataLinksMap.ContainsKey(linkIdInt))
            {
                IRecInfo recrInfo = _formGridEditor.GetRecInfo(_formGridEditor.CurRow, _formGridEditor.CurCol);
                FormDataFixedRegion fixedRegion = recrInfo.RegionData as FormDataFixedRegion;
                if (fixedRegion != null && fixedRegion.DataLinks.Contains(linkIdInt.ToString()))
                {
                    FormDataCell dataCell = fixedRegion[linkIdInt.ToString()];
                    if (dataCell != null)
                    {
                        bool canEdit = false;
                        if (DataLinkEditable != null && DataLinkEditable.ContainsKey(linkId))
                        {
                            // canEdit stays false unless the stored value's text parses as true,
                            // and the dialog receives CanModify && !canEdit.
                            bool.TryParse(DataLinkEditable[linkId].ToString(), out canEdit);
                        }
                        AttachManageCtrl attachCtrl = new AttachManageCtrl(TaskId, EntityKeys, DataAreaCode,
                                DataLinksMap[linkIdInt].DataLinkId, false, this.RowKeyData,
                                (CanModify && !canEdit), dataCell, MultiDimSet, RegNewRecordMark);
                        DialogResult rs = OpenModalForm(attachCtrl, "附件管理", FormBorderStyle.Sizable);
                        // On OK the attachment list is stored in the cell as text and the form is
                        // marked unsaved directly, without raising AfterDataChange, so the
                        // operation label is left unchanged.
                        if (rs == DialogResult.OK)
                        {
                            dataCell.Value = this.GetJsonArrayFromBlobFiles(attachCtrl.BlobFiles);
                            dataCell.Modified = true;
                            _formGridEditor.DataModified = true;

                            tsbtnSaveData.Enabled = true;
                            _dataModified = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据附件信息获取保存到表单数据单元格中的值
        /// </summary>
        private string GetJsonArrayFromBlobFiles(List<FileItem> blobFiles)
        {
            // A null list gives an empty string; an empty list still goes through the JsonArray
            // conversion.
            if (blobFiles == null) return string.Empty;
            JsonArray array = new JsonArray();
            foreach (FileItem item in blobFiles)
            {
                array.Add(item);
            }
            // Relies on JsonArray's explicit conversion to string for the stored text.
            return (string)array;
        }


        /// <summary>
        /// 初始化表单数据
        /// </summary>
        private void InitFormData()
        {
            // Fetched again on each render because FormId is a bound property and may change after
            // an action.
            ParaHelper = _formCache.GetFormParas(FormId);

            RefreshBtnState();
            ClearColorInfo();

            CheckPageState();

            // With no form data, the blank form layout is shown only when there is an alert to
            // display; otherwise the grid is left as it was.
            if (FormData == null)
            {
                if (!string.IsNullOrEmpty(AlertMsg))
                {
                    axJQGridView.SetWebGrid(com.miletra.text.Base64.byteArrayToBase64(ParaHelper.FormDefine.BinaryData));
                    CommonMsgDlg.WarnDlg(AlertMsg);

                    // Clears the 0x100 option bit, the same bit that is set only when no alert is
                    // pending and CanModify is true.
                    axJQGridView.ActOptions &= ~0x100;
                    AlertMsg = null;
                }
                return;
            }

            // Editing is switched off, and the grid update is bracketed so EndGridUpdate in the
            // finally block always closes it, even if Load throws.
            _formGridEditor.Editing = false;
            _formGridEditor.BeginGridUpdate();
            try
            {
                _formGridEditor.DataLinkFontColor = DataLinkFontColor;
                _formGridEditor.DataLinkBackgroundColor = DataLinkBackgroundColor;
                _formGridEditor.DataLinkEditable = DataLinkEditable;
                _formGridEditor.ParaHelper = ParaHelper;
                _formGridEditor.Load(FormData, com.miletra.text.Base64.byteArrayToBase64(ParaHelper.FormDefine.BinaryData));
                ResizeForm();

                // Highlights the requested link by its region and link ids, then clears the
                // request so later renders do not repeat it.
                if (CurLinkId > 0 && DataLinksMap != null && DataLinksMap.ContainsKey(CurLinkId))
                {
                    DataLinkItem dataLinkItem = DataLinksMap[CurLinkId];
                    _formGridEditor.SetColorCommon(dataLinkItem.RegionId.ToString(),
                        dataLinkItem.DataLinkId.ToString(), string.Empty, string.Empty, string.Empty, true);

                    CurLinkId = 0;
                }
            }
            finally
            {
                _formGridEditor.EndGridUpdate();
                axJQGridView.Focus();

                // A pending alert takes priority: it is shown and the option bit is cleared even
                // when CanModify is true.
                if (!string.IsNullOrEmpty(AlertMsg))
                {
                    CommonMsgDlg.WarnDlg(AlertMsg);
                    axJQGridView.ActOptions &= ~0x100;
                    AlertMsg = null;
                }
                else if (CanModify)
                {
                    axJQGridView.ActOptions |= 0x100;
                }
                else
                {
                    axJQGridView.ActOptions &= ~0x100;
                }
            }
        }


        /// <summary>
        /// 根据表单的宽度和高度调整窗口大小
        /// </summary>
        private void ResizeForm()
        {
            // Sums the widths of visible columns and heights of visible rows, then only ever grows
            // the window. For example, a grid 500 wide whose columns total 620 makes Width grow by
            // 130.
            int totalWidth = 0;
            int totalHeight = 0;

            int col, row;
            bool isVisible;

            for (col = 0; col < axJQGridView.ColCount; col++)
            {
                isVisible = axJQGridView.get_ColVisible(col);
                if (isVisible)
                {
                    totalWidth += axJQGridView.GridData.get_ColWidths(col);
                }
            }

            for (row = 0; row < axJQGridView.RowCount; row++)
            {
                isVisible = axJQGridView.get_RowVisible(row);
                if (isVisible)
                {
                    totalHeight += axJQGridView.GridData.get_RowHeights(row);
                }
            }

            if (axJQGridView.Width < totalWidth)
            {
                Width += totalWidth - axJQGridView.Width + 10;
            }

            if (axJQGridView.Height < totalHeight)
            {
                Height += totalHeight - axJQGridView.Height + 10;
            }

            int screenWidth, screenHeight;
            Rectangle rc = Screen.PrimaryScreen.WorkingArea;
            screenWidth = rc.Width;
            screenHeight = Screen.PrimaryScreen.WorkingArea.Height;
            // When the grown window no longer fits the primary screen's working area, it is
            // maximized instead.
            if (Width > screenWidth || Height > screenHeight)
            {
                WindowState = FormWindowState.Maximized;
            }
        }


        /// <summary>
        /// 检查工具栏按钮的状态
        /// </summary>
        private void CheckPageState()
        {
            // Enables all four paging buttons, then disables them by position. Page 0 of 5 leaves
            // only First enabled, page 1 of 1 disables all four, page 1 of 4 disables First and
            // Prev, and page 4 of 4 disables Next and Last.
            tsslPageInfo.Text = string.Format("{0}/{1}", PageIndex, TotalCount);

            tsbtnFirstItem.Enabled = tsbtnPrevItem.Enabled = tsbtnNextItem.Enabled = tsbtnLastItem.Enabled = true;
            tsbtnPrevItem.Enabled = true;
            tsbtnNextItem.Enabled = true;
            tsbtnLastItem.Enabled = true;

            //进入新建页面
            if (PageIndex == 0)
            {
                if (TotalCount > 0)
                {
                    tsbtnPrevItem.Enabled = tsbtnNextItem.Enabled = tsbtnLastItem.Enabled = false;
                }
                else
                {
                    tsbtnFirstItem.Enabled = tsbtnPrevItem.Enabled = tsbtnNextItem.Enabled = tsbtnLastItem.Enabled = false;
                }

            }

            if (PageIndex == 1 && TotalCount == 1)
            {
                tsbtnFirstItem.Enabled = tsbtnPrevItem.Enabled = tsbtnNextItem.Enabled = tsbtnLastItem.Enabled = false;
            }

            if (PageIndex == 1 && TotalCount > 1)
            {
                tsbtnFirstItem.Enabled = tsbtnPrevItem.Enabled = false;
            }

            if (PageIndex == TotalCount && TotalCount != 1)
            {
                tsbtnNextItem.Enabled = tsbtnLastItem.Enabled = false;
            }
        }


        /// <summary>
        /// 加载表单数据
        /// </summary>
        private void LoadData()
        {
            // Every internal reload returns to View and discards the unsaved flag; the action runs
            // before rendering so FormData reflects the current PageIndex.
            Action("ModelNCardInputForm.LoadData");
            _currentOperation = CardInputOperationEnum.View;
            _dataModified = false;
            InitFormData();
        }

        private void RefreshBtnState()
        {
            // Add and Edit enable only Save and Undo; View enables Add, Delete and Refresh. Add
            // also forces PageIndex to 0 for the new-record card.
            switch (_currentOperation)
            {
                case CardInputOperationEnum.Add:
                    tsslCurOperation.Text = Const_Add;
                    tsbtnAdd.Enabled = tsbtnDelete.Enabled = tsbtnRefresh.Enabled = false;
                    tsbtnSaveData.Enabled = tsbtnUndo.Enabled = true;
                    PageIndex = 0;
                    break;
                case CardInputOperationEnum.Edit:
                    tsslCurOperation.Text = Const_Edit;
                    tsbtnAdd.Enabled = tsbtnDelete.Enabled = tsbtnRefresh.Enabled = false;
                    tsbtnSaveData.Enabled = tsbtnUndo.Enabled = true;
                    break;
                case CardInputOperationEnum.View:
                    tsslCurOperation.Text = Const_View;
                    tsbtnAdd.Enabled = tsbtnDelete.Enabled = tsbtnRefresh.Enabled = true;
                    tsbtnSaveData.Enabled = tsbtnUndo.Enabled = false;
                    break;
            }

            // Without modify rights Add and Delete stay disabled whatever the operation is.
            if (!CanModify)
            {
                tsbtnAdd.Enabled = false;
                tsbtnDelete.Enabled = false;
            }

            tsslCurState.Text = _currentOperation == CardInputOperationEnum.View ? Const_UnChangeData : Const_UnSaveData;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private void SaveData()
        {
            // Runs the save action for both save and delete, as chosen by IsDelete, then shows any
            // returned message once and re-renders in View mode.
            Action("ModelNCardInputForm.SaveData");

            if (!string.IsNullOrEmpty(AlertMsg))
            {
                CommonMsgDlg.MsgDlg(AlertMsg);
                // Clearing the message here stops InitFormData from warning about it a second
                // time.
                AlertMsg = string.Empty;
            }

            _dataModified = false;

            if (!IsDataChange)
            {
                IsDataChange = true;
            }

            _currentOperation = CardInputOperationEnum.View;
            RefreshBtnState();

            InitFormData();
        }

        /// <summary>
        /// 检查是否需要保存数据
        /// </summary>
        private bool CheckSaveData()
        {
            // Returns true when the caller should stop: after Yes, because SaveData has already
            // reloaded the form, or after Cancel. Returns false when nothing changed or on No, and
            // the caller then drops the edits.
            if (_dataModified)
            {
                DialogResult rs = CommonMsgDlg.YesNoCancelDlg("表单数据已修改，是否保存数据？");
                if (rs == DialogResult.Yes)
                {
                    SaveData();
                    return true;
                }

                if (rs == DialogResult.Cancel)
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateStatusLabelWidth()
        {
            // Splits the leftover width evenly between the operation and page labels. For example
            // 584 - 40 - 68 - 68 - 50 = 358 gives 179 each.
            int width = Width - 40 -
                        tsslLabel2.Width -
                        tsslLabel1.Width -
                        tsslCurState.Width;
            tsslCurOperation.Width = width / 2;
            tsslPageInfo.Width = width / 2;
        }

        #endregion

        #region 界面事件

        /// <summary>
        /// 新增
        /// </summary>
        private void tsbtnAdd_Click(object sender, EventArgs e)
        {
            // Remembers the operation and page being left so Undo can return to them.
            _lastOperation = _currentOperation;
            _lastPageIndex = PageIndex;

            _currentOperation = CardInputOperationEnum.Add;
            RefreshBtnState();

            // Blanks the value, original value and title of every cell in the fixed areas, so the
            // re-render shows an empty card for the new record.
            RowKeyData = string.Empty;
            var fixedRegion = (FormDataFixed)(Dictionary<string, object>)FormData.Fixed;
            foreach (string areaName in fixedRegion.Areas)
            {
                var fixedAreaData = (FormDataFixedRegion)(Dictionary<string, object>)fixedRegion[areaName];
                foreach (string regionData in fixedAreaData.DataLinks)
                {
                    var childRegion = fixedAreaData[regionData];
                    childRegion.Value = null;
                    childRegion.OrigValue = null;
                    childRegion.Title = null;
                }
            }
            InitFormData();
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void tsbtnSaveData_Click(object sender, EventArgs e)
        {
            // Clears the delete flag so a delete that ran earlier does not carry into this save.
            IsDelete = false;
            SaveData();
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void tsbtnRefresh_Click(object sender, EventArgs e)
        {
            if (CheckSaveData()) return;
            LoadData();
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void tsbtnDelete_Click(object sender, EventArgs e)
        {
            IsDelete = true;
            SaveData();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void tsbtnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 首条
        /// </summary>
        private void tsbtnFirstItem_Click(object sender, EventArgs e)
        {
            if (CheckSaveData()) return;

            // Page 1 is the first record; page 0 is the new-record card in CheckPageState.
            PageIndex = 1;
            RowKeyData = string.Empty;
            LoadData();
        }

        /// <summary>
        /// 上一条
        /// </summary>
        private void tsbtnPrevItem_Click(object sender, EventArgs e)
        {
            if (CheckSaveData()) return;

            // CheckPageState disables this button on page 1, which keeps PageIndex from going
            // below 1 through it.
            PageIndex--;
            RowKeyData = string.Empty;
            LoadData();
        }

        /// <summary>
        /// 下一条
        /// </summary>
        private void tsbtnNextItem_Click(object sender, EventArgs e)
        {
            if (CheckSaveData()) return;

            PageIndex++;
            RowKeyData = string.Empty;
            LoadData();
        }

        /// <summary>
        /// 末条
        /// </summary>
        private void tsbtnLastItem_Click(object sender, EventArgs e)
        {
            if (CheckSaveData()) return;

            // Jumps to the last record by using the total count as the page.
            PageIndex = TotalCount;
            RowKeyData = string.Empty;
            LoadData();
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void tsbtnUndo_Click(object sender, EventArgs e)
        {
            // Restores the remembered operation and page; _dataModified is reset afterwards
            // because the public LoadData does not reset it.
            if (CheckSaveData())
            {
                return;
            }

            _currentOperation = _lastOperation;
            PageIndex = _lastPageIndex;
            RowKeyData = string.Empty;
            LoadData(_currentOperation);
            _dataModified = false;
        }

        /// <summary>
        /// 窗口大小改变时，控制状态栏各项的宽度
        /// </summary>
        private void CardInputForm_Resize(object sender, System.EventArgs e)
        {
            UpdateStatusLabelWidth();
        }


        /// <summary>
        /// 限制宽度不低于最小值
        /// </summary>
        private void CardInputForm_ResizeEnd(object sender, System.EventArgs e)
        {
            // Applied when the resize ends rather than on every Resize event, so the window snaps
            // back to the minimum after the drag.
            if (Width < Const_MinWidth)
            {
                Width = Const_MinWidth;
            }

            if (Height < Const_MinHeight)
            {
                Height = Const_MinHeight;
            }
        }

        /// <summary>
        /// Yes saves and cancels the close, so the user must close again; Cancel keeps the form
        /// open; No lets it close without saving.
        /// </summary>
        private void CardInputForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_dataModified)
            {
                DialogResult rs = CommonMsgDlg.YesNoCancelDlg("表单数据已修改，是否保存数据？");
                if (rs == DialogResult.Yes)
                {
                    SaveData();
                    e.Cancel = true;
                    return;
                }

                if (rs == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Any grid edit marks the data unsaved and locks Add and Delete until the next save or
        /// reload.
        /// </summary>
        private void _formGridEditor_AfterDataChange(object sender, EventArgs e)
        {
            _dataModified = true;
            tsbtnSaveData.Enabled = tsbtnUndo.Enabled = true;
            tsbtnAdd.Enabled = tsbtnDelete.Enabled = false;

            tsslCurState.Text = Const_UnSaveData;

            // The Undo target is updated unless the form is in an Add started from another state.
            // For example, viewing page 3 and pressing Add stores View and page 3, later edits
            // keep them, and Undo returns to page 3.
            if (_currentOperation != CardInputOperationEnum.Add || _lastOperation == CardInputOperationEnum.Add)
            {
                _lastOperation = _currentOperation;
                _lastPageIndex = PageIndex;
            }

            // The first edit in View switches to Edit; RefreshBtnState then sets the toolbar again
            // and enables Add, Delete and Refresh.
            if (_currentOperation == CardInputOperationEnum.View)
            {
                _currentOperation = CardInputOperationEnum.Edit;
                RefreshBtnState();
            }
        }

        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

    }
}
