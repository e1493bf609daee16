/*
 * Lets the user pick a segment report, then loads its grid from SegmentReportHandler: the saved
 * current version if one exists, otherwise a freshly calculated one. The grid is shown in the
 * AxJQGridView, with data cells formatted as two-decimal currency. Three parsed snapshots
 * (calculation, current, history) and their version guids are kept as fields; CompareVersion uses
 * guid equality to choose which snapshots to compare against the grid, then marks differing cells
 * gray. Edits set isChanged, which drives the save prompts before switching report, recalculating
 * or closing. The toolbar also exports to Excel and opens detail queries built from the CellScript
 * of the chosen cell and of column 1 in its row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using CaltaFen.CommonControl;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Task.Task;
using System.Data;
using JQGridViewControl;
using FontStyle = System.Drawing.FontStyle;
using Font = System.Drawing.Font;
using CaltaFen.ROL.Client.Query.SelectModel;
using CaltaFen.ROL.UI.QueryPanel.Common;
using com.miletra.grid;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 分部报告用户控件
    /// </summary>
    public partial class SegmentReportUserControl : CfsUserControlBaseNew
    {
        #region 属性变量

        /// <summary>
        /// Columns before index 2 hold row headers; GridRefresh, CancelBackColor, CompareVersion
        /// and tsrBtnDetail_Click all treat columns from 2 onward as editable numeric cells.
        /// </summary>
        private const int jqgvColBegin = 2; //分部报告起始列
        /// <summary>
        /// Rows 0 to 4 form the header block frozen by LockHead; data rows start at 5, the same
        /// literal used by the comparison loops and by OnConvertShowText.
        /// </summary>
        private const int jqgvRowBegin = 5; //分部报告起始行
        /// <summary>
        /// Equals the column literal 1 that tsrBtnDetail_Click and OnConvertShowText read for a
        /// row's subject script.
        /// </summary>
        private const int subjectIndex = 1; //科目列所在下标
        /// <summary>
        /// Taken from the combo box Tag list at the selected index; passed to every handler call,
        /// and to ClearSession on closing and in Dispose.
        /// </summary>
        private int _segmentId; //分部报告ID
        /// <summary>
        /// CompareVersion runs the current-versus-history comparison only when this guid equals
        /// _historyGridGuid, and the current-versus-calculation comparison only when it equals
        /// _calculateGridGuid.
        /// </summary>
        private String _currentGridGuid; // 当前版本的分部报表版本guid
        private String _historyGridGuid; //历史版本的分部报表版本guid
        /// <summary>
        /// Cleared after a save, so a comparison against the calculation is possible again only
        /// after the next calculation.
        /// </summary>
        private String _calculateGridGuid; //计算结果的分部报表版本guid
        /// <summary>
        /// Snapshots are parsed by CacheDataVersion from the server's grid string; a snapshot is
        /// null when the server returned an empty string, although its guid is still stored.
        /// </summary>
        private GridData _currentGridData; //当前版本的分部报告
        private GridData _historyGridData; //历史版本的分部报告
        private GridData _calculateGridData; //计算结果的分部报告
        /// <summary>
        /// Set by AfterDataChange for edits in the data area and by GetGridData(Recalculate), so a
        /// freshly calculated grid counts as unsaved; cleared by a save, by a declined save prompt,
        /// or by a failed load.
        /// </summary>
        private bool isChanged; // gridview 当前数据是否已更改
        /// <summary>
        /// Decides in the selection handler whether the saved version is loaded or a calculation is
        /// run; set to true after a successful save.
        /// </summary>
        private bool isExistSegment; //指定分部报告数据是否已经存在
        /// <summary>
        /// The bitmap exists only to supply m_Graphics for MeasureString in GetStringWidth; its 100
        /// by 100 size does not limit what can be measured.
        /// </summary>
        private Bitmap m_Bitmap;
        private Graphics m_Graphics;
        /// <summary>
        /// Set when loading or calculating fails; while it is true, Save and the version comparison
        /// checkbox do nothing. Reset at the start of each selection and calculation.
        /// </summary>
        private bool isError;
        /// <summary>
        /// Version guid of the selected report from comboGirdGuid; sent with every save and cached
        /// as the current guid after Save.
        /// </summary>
        private string _segmentGuid = string.Empty;
        public static DelegateCalc Calc;
        private System.Threading.Thread invokeThread;
        /// <summary>
        /// By the code, it is 2 after loading an existing report or after any successful save, and
        /// after a calculation it is 0 if the report existed and 1 if it did not. The value is sent
        /// to SaveSegmentReport.
        /// </summary>
        private int updateType = -1;//更新类型，0：已存在数据 1：不存在数据
        /// <summary>
        /// Parallel to the combo items and the Tag id list: index i in all three describes the same
        /// report.
        /// </summary>
        private List<string> comboGirdGuid = new List<string>();
        private string commonValue = string.Empty;

        /// <summary>
        /// 定义委托
        /// </summary>
        /// <param name="form1"></param>
        public delegate void DelegateCalc(Form form1);

        /// <summary>
        /// 定义委托
        /// </summary>
        public delegate void DelegateClose();

        /// <summary>
        /// 用来判断要根据什么数据更新界面
        /// </summary>
        private enum DataType
        {
            /// <summary>
            /// Selects which SegmentReportHandler call GetGridData makes and which cache slot
            /// CacheDataVersion fills.
            /// </summary>
            Recalculate = 0,
            HistoryVersion = 1,
            CurrentVersion = 2
        }

        #endregion

        #region 构造函数

        public SegmentReportUserControl()
        {
            InitializeComponent();
            // Runs before Load selects index 0. It throws when no reports are configured, so in
            // that case construction fails and the exception reaches whoever creates the control.
            InitSegmentReportList();

            // Indices follow the key order set in the designer: imageList1 holds calculate at 0,
            // save at 1 and export at 2. These replace the images loaded from resources.
            this.tsrBtnSave.Image = this.imageList1.Images[1];
            this.tsrBtnCalculate.Image = this.imageList1.Images[0];
            this.tsrBtnExport.Image = this.imageList1.Images[2];
            this.tsrBtnDetail.Image = this.imageList2.Images[0];

            //首列数据替换
            this.jqgvSegmentReport.OnConvertShowText += jqgvSegmentReport_OnConvertShowText;

            //设置加载分部报告下拉列表后，自适应宽度
            m_Bitmap = new Bitmap(100, 100);
            // A Graphics object tied to the bitmap lets text be measured without a visible
            // surface, for column auto-sizing.
            m_Graphics = System.Drawing.Graphics.FromImage(this.m_Bitmap);
            grpSelectArea.Paint += new PaintEventHandler(panel_Paint);
            
        }
        #endregion
        #region GridView相关内容
        /// <summary>
        /// 恢复并最大化窗体
        /// </summary>
        /// <param name="form1"></param>
        private void MaximizeForm(Form form1)
        {
            // Re-enables the form before maximizing it, undoing the disable done while
            // calculating.
            form1.Enabled = true;
            form1.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Acts only on the current cell. When its data contains a colon, the text after the first
        /// colon becomes the cell data and the event is marked handled; for example "x:12.5"
        /// becomes "12.5".
        /// </summary>
        private void jqgvSegmentReport_OnSetCellData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnSetCellDataEvent e)
        {
            int i = jqgvSegmentReport.CurCol;
            int j = jqgvSegmentReport.CurRow;

            if ((e.colNum == i) && (e.rowNum == j) && (!string.IsNullOrEmpty(e.data))
                && e.data.Contains(":"))
            {
                e.data = e.data.Split(':')[1];
                e.handled = true;
            }
        }

        /// <summary>
        /// For the current cell, when it is gray (a comparison mark) and has data, the editor
        /// receives the part after the first colon instead of the full text.
        /// </summary>
        private void jqgvSegmentReport_OnSetEditData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEvent e)
        {
            int i = jqgvSegmentReport.CurCol;
            int j = jqgvSegmentReport.CurRow;

            if ((e.colNum == i) && (e.rowNum == j))
            {
                JQGridViewControl.JQGridCell dc = jqgvSegmentReport.GridData.GetCell(i, j);
                if (!string.IsNullOrEmpty(e.data))
                {
                    if (dc.BackColor.Equals(GridViewHelper.ColorToUint(Color.Gray)))
                    {
                        e.data = e.data.Split(':')[1];
                    }
                }

            }
        }

        /// <summary>
        /// In the subject column of data rows, only the text before the first '|' is displayed; for
        /// example "A|B|C" shows "A". The cell data itself is left unchanged.
        /// </summary>
        private void jqgvSegmentReport_OnConvertShowText(object sender, AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEvent e)
        {
            if (!string.IsNullOrEmpty(e.data) && e.col == 1 && e.row >= 5)
            {
                e.show = e.data.Split('|')[0];
            }
        }
        #endregion

        #region 工具栏按钮操作


        /// <summary>
        /// 选中分部报告类型 触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboSegmentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Clearing first ensures a later comparison never mixes snapshots from the
                // previously selected report.
                ClearCache();
                isError = false;
                // isError is reset just before this line, so unchecking reaches the checkbox
                // handler's else branch and clears any gray comparison marks.
                chkVersionComopare.Checked = false;
                //判断当前版本数据是否已经发生更改,如果发生了更改提示是否需要保存
                IsSaveCurrentData();

                // The save prompt runs before this line, so unsaved edits are saved under the
                // previous report's id and guid. The id and guid are then taken from the parallel
                // lists at the new index.
                _segmentId = ((List<int>)(this.comboSegmentType.Tag))[this.comboSegmentType.SelectedIndex];
                _segmentGuid = this.comboGirdGuid[this.comboSegmentType.SelectedIndex];
                isExistSegment = SegmentReportHandler.IsExistSegmentReport(TaskId, Period, DataArea, CurrentCompanyNode, CmpVersionId, _segmentId);
                string[] gridData = new string[2];

                if (isExistSegment)
                {
                    // The report exists, so the saved version is fetched (and cached as current)
                    // and updateType becomes 2 before the grid is drawn.
                    gridData = GetGridData(DataType.CurrentVersion);
                    updateType = 2;
                    GridRefresh(gridData[0]);
                }
                else
                {
                    // No saved data, so a calculation runs with the parent form disabled;
                    // StartMethod's finally block always re-enables it.
                    this.FindForm().Enabled = false;//禁用父窗体
                    StartMethod();
                }
            }
            catch (Exception ex)
            {
                // On any failure the grid is reset to the report's empty style, so it does not
                // keep the previous report's figures, and isError blocks saving and comparison.
                isChanged = false;
                isError = true;
                GridRefresh(SegmentReportHandler.GetGridStyle(_segmentId));
                MessageBox.Show(ex.Message);

            }
        }

        /// <summary>
        /// 删除缓存中的数据
        /// </summary>
        private void ClearCache()
        {
            // Drops all three snapshots and guids; CompareVersion then finds no matching guids
            // until new data is fetched.
            _historyGridData = null;
            _historyGridGuid = null;
            _calculateGridData = null;
            _calculateGridGuid = null;
            _currentGridData = null;
            _currentGridGuid = null;
        }

        /// <summary>
        /// 单击保存按钮 触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrBtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                //保存当前系统已经缓存的分部报告数据
                if (isError)
                {
                    // After a failed load the grid only holds the style template, so saving is
                    // silently skipped.
                    return;
                }
                if (MessageBox.Show("确认保存当前数据？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
                // Gray marks are removed before GetWebGrid so comparison coloring is not written
                // into the saved grid.
                CancelBackColor();
                SaveCurrentData(jqgvSegmentReport.GetWebGrid());

                //保存成功后,将数据保存至缓存中
                var gridData = new[]{jqgvSegmentReport.GetWebGrid(),_segmentGuid};
                // The grid just saved becomes the cached current version, keyed by the report's
                // own guid.
                CacheDataVersion(gridData, DataType.CurrentVersion);
                
                _calculateGridData = null;
                _calculateGridGuid = null;

                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 记录开始调用计算方法
        /// </summary>
        private void StartMethod()
        {
            try
            {
                // The progress display is closed in the finally block whatever happens.
                ShowGIFProc.Start("", "正在计算中，请等待"); //显示进度条
                // GetGridData(Recalculate) also sets isChanged, so the calculated result must be
                // saved or discarded before leaving.
                var gridData = GetGridData(DataType.Recalculate);
                GridRefresh(gridData[0]);
                // Set only after the grid has drawn successfully; on failure the previous value
                // remains.
                updateType = isExistSegment ? 0 : 1;
            }
            catch (Exception ex)
            {
                isError = true;
                isChanged = false;
                // Same recovery as in the selection handler: empty styled grid, no pending
                // changes, and isError set.
                GridRefresh(SegmentReportHandler.GetGridStyle(_segmentId));
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // Callers disable the parent form before calling, and this always undoes that,
                // even when the calculation throws.
                ShowGIFProc.End(); //关闭进度条
                this.FindForm().Activate();//激活当前窗体
                this.FindForm().Enabled = true;//父窗体可用
            }
            
        }

        /// <summary>
        /// 单击计算按钮 触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrBtnCalculate_Click(object sender, EventArgs e)
        {
            // Ends any in-progress cell edit before isChanged is read.
            jqgvSegmentReport.Editing = false;
            //判断是否改变当前数据
            if (isChanged)
            {
                // Yes saves and then calculates, No calculates and discards the edits, and Cancel
                // stops. Unmodified data gets a plain Yes/No confirmation instead.
                DialogResult isSave = MessageBox.Show("当前数据已经修改，是否保存？", "提示", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (isSave.Equals(DialogResult.Cancel))
                {
                    return;
                }
                if (isSave.Equals(DialogResult.Yes))
                {
                    CancelBackColor();
                    SaveCurrentData(jqgvSegmentReport.GetWebGrid());
                }
            }
            else
            {
                DialogResult isRecalculate = MessageBox.Show("确认要执行计算吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (isRecalculate.Equals(DialogResult.No))
                {
                    return;
                }
            }

            try
            {
                // Comparison is unchecked and marks are removed, so the new calculation is shown
                // without stale gray cells.
                isError = false;
                chkVersionComopare.Checked = false;
                CancelBackColor();
                this.FindForm().Enabled = false;
                StartMethod();
            }
            catch (Exception ex)
            {
                isError = true;
                throw new Exception(ex.Message);
            }

            
        }

        /// <summary>
        /// 去掉灰色
        /// </summary>
        private void CancelBackColor()
        {
            // Scans every data cell (rows from 5, columns from 2) and turns each gray one white
            // with the normal editor mode, undoing CompareVersion's marks. GetCell takes the
            // column first, then the row.
            jqgvSegmentReport.Editing = false;
            for (int i = 5; i < jqgvSegmentReport.GridData.RowCount; i++)
            {
                for (int j = 2; j < jqgvSegmentReport.GridData.ColCount; j++)
                {
                    if(jqgvSegmentReport.GridData.GetCell(j,i).BackColor.Equals(GridViewHelper.ColorToUint(Color.Gray)))
                    {
                        jqgvSegmentReport.GridData.GetCell(j, i).BackColor = GridViewHelper.ColorToUint(Color.White);
                        jqgvSegmentReport.SetEditorMode(j,i,j,i,JQGridViewControl.TxEditMode.em_normal);
                    }
                    
                }
            }
        }

        /// <summary>
        /// 单击导出 按钮 触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrBtnExport_Click(object sender, EventArgs e)
        {
            sfileDialog.Filter = "Excel文件(*.xls)|*.xls";
            DialogResult dr = sfileDialog.ShowDialog(this);
            if (dr == DialogResult.OK)
            {
                // Unchecking the comparison clears gray marks through the checkbox handler before
                // the grid is written to the file.
                chkVersionComopare.Checked = false;
                 jqgvSegmentReport.CallExportToExcel(sfileDialog.FileName);
                MessageBox.Show("分部报告导出成功！", "完成提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion

        #region 窗体相关的操作
        /// <summary>
        /// 窗体加载触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SegmentReportUserControl_Load(object sender, EventArgs e)
        {
            try
            {
                // Assigning index 0 raises SelectedIndexChanged, which loads or calculates the
                // first report as soon as the control loads.
                comboSegmentType.SelectedIndex = 0;
                // Subscribed here, after the first report is shown, so the closing handler sees a
                // populated control.
                base.FunTabClosing += SegmentReportUserControl_Closing;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 窗体关闭触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SegmentReportUserControl_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Pending edits are offered for saving first; only then are the server sessions
            // cleared, so the save still has its session data.
            try
            {
                //判断当前gridView是否已经发生更改
                IsSaveCurrentData();
                CttSIHandler.ClearSession();
                //清空服务端session中缓存的分部报告数据
                SegmentReportHandler.ClearSession(_segmentId);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 初始化分部报告列表
        /// </summary>
        private void InitSegmentReportList()
        {
            // Fills the combo items, comboGirdGuid and the id list in the same order, keeping
            // index i consistent across all three.
            IList<SegmentRpt> segmentList = SegmentReportHandler.GetSegmentReportList(CldSysId);
            if (segmentList == null || segmentList.Count == 0)
            {
                throw new Exception("没有找到分部报告,请设置后重试");
            }
            comboGirdGuid.Clear();
            List<int> values = new List<int>();
            foreach (var segmentRpt in segmentList)
            {
                comboSegmentType.Items.Add(segmentRpt.Title);
                this.comboGirdGuid.Add(segmentRpt.VersionGuid);
                values.Add(segmentRpt.Id);
            }
            // Read back by casting Tag to List<int> in the selection handler.
            this.comboSegmentType.Tag = values;
        }

        /// <summary>
        /// 获取分部报告数据
        /// </summary>
        /// <param name="dataType">需要的数据类型.</param>
        private string[] GetGridData(DataType dataType)
        {
            // Every handler result is a two-element array: the grid string at 0 and the version
            // guid at 1, the layout CacheDataVersion expects. Each branch caches its result before
            // returning.
            string[] gridData = new string[2];
            switch (dataType)
            {
                case DataType.HistoryVersion:
                    gridData =SegmentReportHandler.GetHistorySegmentReport(TaskId, Period, DataArea, CurrentCompanyNode, CmpVersionId, _segmentId);
                    CacheDataVersion(gridData, dataType);
                    break;
                case DataType.CurrentVersion:
                    gridData = SegmentReportHandler.GetCurrentSegmentReport(TaskId, Period, DataArea, CurrentCompanyNode, CmpVersionId, _segmentId);
                    CacheDataVersion(gridData, dataType);
                    break;
                case DataType.Recalculate:
                     isChanged = true;
                     gridData = SegmentReportHandler.GetNewSegmentReport(TaskId, Period, DataArea, CurrentCompanyNode, CmpVersionId, _segmentId);
                     CacheDataVersion(gridData, dataType);
                    break;
            }

            return gridData;
        }

        /// <summary>
        /// 根据选择的分部报告获取不同状态的模型数据
        /// </summary>
        private string[] GetNewData()
        {
            
            // The same server call as the Recalculate branch, but without caching the result or
            // setting isChanged.
            return SegmentReportHandler.GetNewSegmentReport(TaskId, Period, DataArea, CurrentCompanyNode, CmpVersionId, _segmentId);

        }
        
        /// <summary>
        /// 设置JqGridView数据
        /// </summary>
        /// <param name="gridStr"></param>
        private void GridRefresh(string gridStr)
        {
            // An empty string throws, and the callers' catch blocks then draw the style template
            // instead.
            if (string.IsNullOrEmpty(gridStr))
            {
                throw new Exception("没有找到分部报告数据");
            }
            //设置表格数据
            jqgvSegmentReport.BeginUpdate();
            // SetWebGrid replaces the whole grid, including colors, so any earlier comparison
            // marks disappear.
            this.jqgvSegmentReport.SetWebGrid(gridStr);

            // Formatting is skipped when the grid has no cells beyond the header rows and columns.
            if (jqgvSegmentReport.ColCount > jqgvColBegin && jqgvSegmentReport.RowCount > jqgvRowBegin)
            {
                // Selects header rows 1 to 4 across the data columns (for 10 columns, columns 2 to
                // 9) to set their right and bottom edge colors; LockHead then freezes the first 2
                // columns and 5 rows.
                JQGridCells jgridIdCells = jqgvSegmentReport.GridData.GetCells(jqgvColBegin, 1, jqgvSegmentReport.ColCount - 1, jqgvRowBegin - 1);
                jgridIdCells.REdgeColor = 8421504u;
                jgridIdCells.BEdgeColor = 8421504u;
                jqgvSegmentReport.LockHead(jqgvColBegin, jqgvRowBegin);

                for (int i = jqgvRowBegin; i < jqgvSegmentReport.GridData.RowCount; i++)
                {
                    for (int j = jqgvColBegin; j < jqgvSegmentReport.GridData.ColCount; j++)
                    {
                        JQGridCell jcids = jqgvSegmentReport.GridData.GetCell(j, i);
                        // Each data cell becomes a right-aligned currency value with 2 decimals
                        // and thousands marks; the marks add width, which is why SetCellWidths
                        // allows for commas.
                        jcids.DataType = TxCellDataType.cdt_currency;
                        jcids.HorzAlign = TxCellTextAlign.ha_right;
                        JQGridViewControl.JQGridCurrencyCell cc = jcids.ConvertToCurrency();
                        cc.Decimal = 2;
                        cc.Precision = 2;
                        cc.ChineseNumber = false;
                        cc.IsPercent = false;
                        cc.ThoundsMark = true;


                        // Run per cell, so each column ends up as wide as its widest cell.
                        SetCellWidths(jcids, jqgvSegmentReport);
                    }
                }
                
            }
            // Pairs with BeginUpdate so the grid repaints once after all cells are formatted.
            jqgvSegmentReport.EndUpdate();
            
        }
        /// <summary>
        /// 得到自适应宽度
        /// </summary>
        /// <param name="fontName"></param>
        /// <param name="fontSize"></param>
        /// <param name="style"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public int GetStringWidth(string fontName, int fontSize, FontStyle style, string text)
        {
            // Measures text the way it will be displayed with thousands marks. Example:
            // "1234567.89" has 7 digits before the point, so factor is 7/3 = 2, plus 1 for the
            // remainder, giving 3; the width is the measured width + 2 + 3 comma widths.
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            Font font = new Font(fontName, fontSize, style);

            int index = 0;  //找到小数点前的数
            if (text.Contains("."))
            {
                index = text.IndexOf(".");
            }
            else
            {
                index = text.Length;
            }
            // Counts groups of up to three digits before the decimal point, or across the whole
            // text when it has no point.
            int factor = index / 3;  //有几个千分位
            if (index % 3 > 0)
            {
                factor++;
            }

            System.Drawing.SizeF size = m_Graphics.MeasureString(text, font);
            return (int)size.Width + 2 + factor * (int)m_Graphics.MeasureString(",", font).Width;
        }  

            /// <summary>
        /// 设置自适应宽度
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="gridView"></param>
        private void SetCellWidths(JQGridViewControl.JQGridCell cell, AxJQGridViewControl.AxJQGridView gridView)
        {
            // Uses the cell's own font name, size and bold flag, so bold total rows are measured
            // wider.
            string fontName = cell.FontName;
            int fontSize = cell.FontSize;
            FontStyle style;
            if (cell.FontBold)
            {
                style = FontStyle.Bold;
            }
            else
            {
                style = FontStyle.Regular;
            }
            int width = GetStringWidth(fontName, fontSize, style, cell.CellData);
            int colWidth = gridView.GridData.get_ColWidths(cell.ColNum);
            // Columns only grow: a narrower measurement never shrinks a width already set.
            if (width > colWidth)
            {
                gridView.GridData.set_ColWidths(cell.ColNum, width);
            }
        }
        /// <summary>
        /// Caches the data version.(将下拉列表的版本数据存入对应的版本变量中)
        /// </summary>
        /// <param name="gridData">The grid data.</param>
        /// <param name="dataType">The data type.</param>
        private void CacheDataVersion(string[] gridData, DataType dataType)
        {
            // An empty grid string stores a null snapshot but still stores the guid, so guid
            // equality can enable a comparison whose snapshot is null.
            switch (dataType)
            {
                case DataType.HistoryVersion:
                    _historyGridData=string.IsNullOrEmpty(gridData[0]) ? null :GridData.base64ToGrid(gridData[0]);
                    _historyGridGuid = gridData[1];
                    break;

                case DataType.CurrentVersion:
                    _currentGridData = string.IsNullOrEmpty(gridData[0]) ? null : GridData.base64ToGrid(gridData[0]);
                    _currentGridGuid = gridData[1];
                    break;

                case DataType.Recalculate:
                    _calculateGridData = string.IsNullOrEmpty(gridData[0]) ? null : GridData.base64ToGrid(gridData[0]);
                    _calculateGridGuid = gridData[1];
                    break;
            }
        }
        /// <summary>
        /// 判断当前gridView效果是否发生变化
        /// </summary>
        private void IsSaveCurrentData()
        {
            // Only Yes or No is offered. No discards the change flag and unchecks comparison; Yes
            // removes gray marks and saves the displayed grid.
            jqgvSegmentReport.Editing = false;
            if (isChanged)
            {
                if (MessageBox.Show("当前数据已经修改，是否保存？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    isChanged = false;
                    chkVersionComopare.Checked = false;
                    return;
                }
                CancelBackColor();
                SaveCurrentData(jqgvSegmentReport.GetWebGrid());
               
            }
        }

        /// <summary>
        /// 保存指定分部报告数据
        /// </summary>
        /// <param name="gridStr"></param>
        private void SaveCurrentData(string gridStr)
        {
            // Cleared before the server call, so a failed save still leaves the data marked as
            // unchanged.
            isChanged = false;

            jqgvSegmentReport.Editing = false;
            bool success = SegmentReportHandler.SaveSegmentReport(TaskId, Period, DataArea, CurrentCompanyNode, CmpVersionId,
                _segmentId, gridStr,updateType,_segmentGuid);
            // Unchecking after the save returns the checkbox to its default state whatever the
            // result.
            chkVersionComopare.Checked = false;
            if (success)
            {
                MessageBox.Show("数据保存成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // From now on the report counts as existing, so later saves send updateType 2.
                updateType = 2;
                isExistSegment = true;
            }
            else
            {
                // A false result becomes an exception that reaches the caller, after isChanged has
                // already been cleared.
                throw new Exception("数据保存失败");
            }
        }

        /// <summary>
        /// 比较当前版本和历史版本的数据
        /// </summary>
        private void CompareVersion()//分部报告版本比
        {
            // The comparison starts from what is displayed now, including unsaved edits, not from
            // any cached snapshot.
            jqgvSegmentReport.Editing = false;
            var currentGrid = GridData.base64ToGrid(jqgvSegmentReport.GetWebGrid());
            var currStr = string.Empty;
            var calStr = string.Empty;
            var hisStr = string.Empty;
            var currentCell = string.Empty;
            var historyCell = string.Empty;
            var compareVersion =new List<bool>();
            // Slot 0 enables the current-versus-calculation comparison: true only when a
            // calculation exists and its guid equals the current version's guid.
            if (!string.IsNullOrEmpty(_calculateGridGuid)&&_calculateGridGuid.Equals(_currentGridGuid))
            {
                compareVersion.Add(true);
            }
            else
            {
                compareVersion.Add(false);
            }
            // Slot 1 enables the current-versus-history comparison: true when the current guid is
            // set and equals the history guid.
            if (!string.IsNullOrEmpty(_currentGridGuid) && _currentGridGuid.Equals(_historyGridGuid))
            {
                compareVersion.Add(true);
            }
            else
            {
                compareVersion.Add(false);
            }

            // With neither pairing possible this throws; the checkbox handler catches it and
            // unchecks the box.
            if(compareVersion.Count(s=>s.Equals(true))==0)
            {
                throw new Exception("没有找到可以进行比较的分部报告历史数据");
            }
            //将当前版本 历史版本和重算结果做比较
            if (compareVersion.Count(s => s.Equals(true)) == 2)
            {
                // A cell turns gray when the displayed value differs from any of the three
                // snapshots. Example: displayed 100, history 100, current 100, calculation 120
                // gives a gray cell with {120, 100, 100} recorded.
                for (var row = 5; row < currentGrid.RowCount; row++)
                {
                    for (var col = 2; col < currentGrid.ColCount; col++)
                    {
                        currStr = currentGrid.getCellData(col, row);
                        historyCell = _historyGridData.getCellData(col, row);
                        currentCell = _currentGridData.getCellData(col, row);
                        calStr = _calculateGridData.getCellData(col, row);
                        // A cell is skipped when it is missing in any of the grids, so differences
                        // in grid size are ignored rather than marked.
                        if ((currentCell != null) && (calStr != null) && (currStr != null) && (historyCell != null))
                        {
                            if (!(currStr.Equals(historyCell) && currStr.Equals(currentCell) &&
                                  currStr.Equals(calStr)))
                            {
                                jqgvSegmentReport.GridData.GetCell(col, row).BackColor =
                                    GridViewHelper.ColorToUint(Color.Gray);
                                SetHistoryGridData(col, row, calStr, currentCell, historyCell);
                            }
                        }
                    }
                }
            }
            //将当前版本和重算结果做比较
            else if(compareVersion[0].Equals(true))
            {
                // Only the calculation pairing holds, so history is not consulted and null is
                // recorded in its slot.
                for (var row = 5; row < currentGrid.RowCount; row++)
                {
                    for (var col = 2; col < currentGrid.ColCount; col++)
                    {
                        currStr = currentGrid.getCellData(col, row);
                        currentCell = _currentGridData.getCellData(col, row);
                        calStr = _calculateGridData.getCellData(col, row);
                        if ((currentCell != null) && (calStr != null) && (currStr != null))
                        {
                            if (!(currStr.Equals(currentCell) && currStr.Equals(calStr)))
                            {
                                jqgvSegmentReport.GridData.GetCell(col, row).BackColor =
                                    GridViewHelper.ColorToUint(Color.Gray);
                                SetHistoryGridData(col, row, calStr, currentCell, null);
                            }
                        }
                    }
                }
            }
            //将当前版本和历史版本做比较
            else if(compareVersion[1].Equals(true))
            {
                // Only the history pairing holds, so the calculation slot is recorded as null.
                for (int row = 5; row < currentGrid.RowCount; row++)
                {
                    for (int col = 2; col < currentGrid.ColCount; col++)
                    {
                        currStr = currentGrid.getCellData(col, row);

                        currentCell = _currentGridData.getCellData(col, row);
                        historyCell = _historyGridData.getCellData(col, row);
                        if ((currStr != null) && (currentCell != null) && (historyCell != null))
                        {
                            if (!(currStr.Equals(currentCell) && currStr.Equals(historyCell)))
                            {
                                jqgvSegmentReport.GridData.GetCell(col, row).BackColor =
                                    GridViewHelper.ColorToUint(Color.Gray);
                                SetHistoryGridData(col, row, null, currentCell, historyCell);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 版本比较中不一致的单元格：列、行 -> {重算结果, 当前版本, 历史版本}（未参与比较的版本为null）
        /// </summary>
        private readonly Dictionary<Point, string[]> _historyCompareCells = new Dictionary<Point, string[]>();

        /// <summary>
        /// 记录版本比较中不一致单元格的各版本数据
        /// </summary>
        private void SetHistoryGridData(int col, int row, string calculateData, string currentData, string historyData)
        {
            // Keyed by the Point (column, row), so comparing again overwrites a cell's earlier
            // entry rather than adding a duplicate.
            _historyCompareCells[new Point(col, row)] = new[] { calculateData, currentData, historyData };
        }

        private void listEditor_OnClick()
        {

        }

        #endregion

        #region Job
        #region 参数

        /// <summary>
        /// 细查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrBtnDetail_Click(object sender, EventArgs e)
        {
            //判断当前选中的单元格
            int curCol = jqgvSegmentReport.CurCol;
            // Only data cells trigger a query; header rows and columns are ignored.
            int curRow = jqgvSegmentReport.CurRow;
            if (curCol >= jqgvColBegin && curRow >= jqgvRowBegin)
            {
                // The row's subject cell script is split on '|': part 0 is the subject code and
                // part 2 set to "1" means calculated subtotals. At least three parts are expected.
                string[] cellProperty = jqgvSegmentReport.GridData.GetCell(1, curRow).CellScript.Split('|');
                string subjectCode = cellProperty[0];
                if (string.IsNullOrEmpty(subjectCode))
                {
                    return;
                }
                bool isCalcSub = cellProperty[2] == "1" ? true : false;//是否计算合计子类
                //判断当前单元格是否需要查询细化到公司级
                JQGridViewControl.JQGridCell cell = jqgvSegmentReport.GridData.GetCell(curCol, curRow);
                // A green underlined cell opens the entity-level query: its own script is split on
                // '|' into caliber, caliber item and type for GetFinalDetails.
                if (cell.FontUnderLine && cell.FontColor==GridViewHelper.ColorToUint(Color.Green))
                {
                    string[] queryParam = cell.CellScript.Split('|');
                    GetFinalDetails(queryParam[0], queryParam[1], isCalcSub, subjectCode, queryParam[2]);
                }
                else if (cell.FontUnderLine && cell.FontColor == GridViewHelper.ColorToUint(Color.Red))
                {
                    // A red underlined cell opens the detail dialog instead; this cell's script is
                    // split on ';' rather than '|'.
                    try
                    {

                        frmDetailQuery rs = new frmDetailQuery(subjectCode);
                        rs.CldSys = CldSysId;
                        string cellValue = jqgvSegmentReport.GridData.GetCell(curCol, curRow).CellScript;
                        // The parts are: 0 a comma-separated list of integer ids, 1 a caliber type
                        // code, 2 an optional value. For example "3,7;A;" gives ids [3, 7] and
                        // code "A"; a non-numeric id makes Convert.ToInt32 throw.
                        string[] cellValueArry = cellValue.Split(';');
                        string csiStr = string.IsNullOrEmpty(cellValueArry[2])? String.Empty : cellValueArry[2];
                        string calibertypecode = cellValueArry[1];
                        List<string> csiIdStrs = cellValueArry[0].Split(',').ToList();
                        List<int> csiIds = csiIdStrs.Select(s => Convert.ToInt32(s)).ToList();
                        List<CttSubItems> csiValues =
                            SegmentReportHandler.GetSegmentReportDetail(TaskId, Period, DataArea, CurrentCompanyNode, CmpVersionId,
                                _segmentId, csiIds);
                        
                        var queryCompanys =SegmentReportHandler.GetSegmentCompany(TaskId,Period,DataArea,_segmentId,CurrentCompanyNode,CmpVersionId);
                        var segmentAndCompany = new Dictionary<string, string>();
                        // Keeps only the company groups whose key starts with the code followed by
                        // '|', then flattens them into one map. A key repeated across groups makes
                        // Dictionary.Add throw.
                        var tempSegmentAndCompany = queryCompanys.Where(s => s.Key.StartsWith(calibertypecode + "|"));
                        foreach (var temp in tempSegmentAndCompany)
                        {
                            foreach (var tinyTemp in temp.Value)
                            {
                                segmentAndCompany.Add(tinyTemp.Key, tinyTemp.Value);
                            }
                        }

                        rs.SegmentAndCompany = segmentAndCompany;
                        rs.LoadData(csiValues);
                        rs.ShowDialog(this);
                    }
                    catch (Exception)
                    {
                        throw;
                    }


                }
            }
        }
        #endregion

        /// <summary>
        /// Checking fetches and caches fresh history and current snapshots, then compares them with
        /// the grid; the calculation snapshot is whatever the last calculation cached. Unchecking
        /// removes the marks.
        /// </summary>
        private void chkVersionComopare_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (isError)
                {
                    return;
                }

                if (chkVersionComopare.Checked)
                {
                    var gridData = GetGridData(DataType.HistoryVersion);
                    CacheDataVersion(gridData, DataType.HistoryVersion);
                    gridData = GetGridData(DataType.CurrentVersion);
                    CacheDataVersion(gridData, DataType.CurrentVersion);
                    CompareVersion();
                }
                else
                {
                    CancelBackColor();
                }
            }
            catch (Exception ex)
            {
                // Unchecking re-enters this handler with Checked false, so the marks are cleared
                // before the exception is rethrown.
                chkVersionComopare.Checked = false;
                throw ex;
            }
        }

        /// <summary>
        /// 获取最末级的分部报告
        /// </summary>
        /// <param name="caliber">维度编号</param>
        /// <param name="caliberItem">维度条目编号</param>
        /// <param name="isCalcSub">是否计算合计子类</param>
        /// <param name="subjectCode">科目编号</param>
        /// <param name="type">维度类型标志</param>
        private void GetFinalDetails(string caliber, string caliberItem,bool isCalcSub, string subjectCode,string type)
        {
            // Companies are resolved on the server from the caliber, item and type; when there are
            // none, no query window opens.
            string[] companys = SegmentReportHandler.GetShowCompaniesCode(TaskId, Period, DataArea, _segmentId, CurrentCompanyNode, CmpVersionId, caliber, caliberItem, type);
            if (companys.Length == 0)
            {
                return;
            }

            #region 精简流程

            // The company codes become an entity selection, which is combined with the task id and
            // the subject's field list into one query block.
            CaltaFen.ROL.UI.EntityTree.MSGSelectEntitys entity = CttSIHandler.GetEntityInfo(companys, TaskId);
            //任务编号
            int[] taskid = new int[] { TaskId };
            //科目编号,公式编号和公式名称

            List<CaltaFen.ROL.UI.QueryPanel.CS.QuerySelectFieldItem> fieldInfo
                = SegmentReportHandler.GetFieldInfo(TaskId, Period, isCalcSub, subjectCode);

            CaltaFen.ROL.Client.Query.SelectModel.SelectModelGuid model = new Query.SelectModel.SelectModelGuid(false);
            QueryBlockItem queryBlockItem = model.GenerateQueryBlockItem(taskid, entity, fieldInfo, 0);
            var queryForm = new CaltaFen.ROL.Client.Query.QueryForm();
            // Function type 3 is set both on the form and on its query tree before the query block
            // is loaded.
            queryForm.FunType = 3;
            queryForm.SetQueryTreeFunType(3);

            queryForm.SetNewModalProperty(queryBlockItem, taskid, string.Empty, Period);
            queryForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            queryForm.MaximizeBox = true;
            queryForm.MinimizeBox = false;
            queryForm.Icon = this.ParentForm.Icon;

            // Shown modally over the parent form and disposed right after it closes, since a
            // window closed from ShowDialog is not disposed automatically.
            queryForm.ShowDialog(this.FindForm());
            queryForm.Dispose();

            #endregion
        }
        #endregion
        #region 消息事件 只有连线页头上有

        /// <summary>
        /// 消息注册函数(虚函数-被重写)
        /// </summary>
        public override void RegisterMessage()
        {
            //暂时没有要接受的消息
        }

        /// <summary>
        /// Has no registrations to undo, mirroring RegisterMessage.
        /// </summary>
        public override void UnRegisterMessage()
        {
            //暂时没有要接受的消息        
        }

        /// <summary>
        /// 消息响应函数（虚函数-被重写）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public override void OnMessage(object sender, object msg)
        {
 
        }


        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The server session is cleared after base disposal; on a normal tab close the closing
            // handler has already cleared it once.
            base.Dispose(disposing);
            //关闭窗口的时候清空session
            SegmentReportHandler.ClearSession(_segmentId);
        }

        /// <summary>
        /// Any edit in the data area marks the grid as changed.
        /// </summary>
        private void jqgvSegmentReport_AfterDataChange(object sender, AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEvent e)
        {
            if(e.col >= jqgvColBegin  && e.row >= jqgvRowBegin)
            {
                isChanged = true;
                JQGridViewControl.JQGridCell dc = jqgvSegmentReport.GridData.GetCell(e.col, e.row);
                if (!string.IsNullOrEmpty(dc.CellData))
                {
                    // A gray cell holding '|' keeps only the text after the first '|'.
                    if (dc.BackColor.Equals(GridViewHelper.ColorToUint(Color.Gray)) && dc.CellData.Contains("|"))
                    {
                        dc.CellData = dc.CellData.Split('|')[1];
                    }
                }
                // Non-numeric input is replaced with 0, so the data cells always hold numbers; for
                // example "abc" becomes "0".
                bool isNum = CttSIHandler.IsDecimal(dc.CellData);
                if (!isNum)
                {
                    dc.CellData = Convert.ToDecimal(0).ToString();
                }
            }
            
        }   
    }
}
