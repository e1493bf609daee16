/*
 * Shows offset-entry detail records in a read-only grid that can be exported to Excel. A caller
 * creates the form, may set SegmentAndCompany and CldSys, then passes the records to LoadData.
 * LoadData loads the subject list once, sizes the grid through InitGridControl, and writes one row
 * per detail line, grouped under a merged number and mode cell for each record. Switching
 * SegmentAndCompany from null to a dictionary adds two segment columns and moves every later
 * column two places right. The toolbar, Escape key and FormClosed handler handle export, closing
 * and notifying the owner through CloseFrm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Client.CFS.Presentation.Presenter;
using CaltaFen.ROL.Client.CFS.Presentation.View;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.CFS.Service.Interfaces;
using System.Drawing;
using System.IO;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Client.CFS.View.Controls;
using JQGridViewControl;
using FontStyle = System.Drawing.FontStyle;
namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 调整抵销明细数据查询界面
    /// </summary>
    public class frmDetailQuery : Form, IDetailQueryView
    {
        #region 定义变量
        /// <summary>
        /// Stored by the second constructor only; nothing else in this form reads it.
        /// </summary>
        private WorkPaperUserControl workPaperUserControl;
        /// <summary>
        /// Subject list cached by the first LoadData call and reused by every later call, even if
        /// CldSys changes afterwards.
        /// </summary>
        private List<Subject> _subject;
        /// <summary>
        /// Value sent with DataCellClick when ParentFormCellClick raises it; the caller sets it
        /// first.
        /// </summary>
        public string SelectSubjectCode { get; set; }
        /// <summary>
        /// When not null, the grid uses the 13-column layout with a segment column after each
        /// company column. Each detail's Ccct_Srccomp is looked up here, so it must be set before
        /// LoadData runs.
        /// </summary>
        public Dictionary<string, string> SegmentAndCompany { get; set; }
        #endregion
        #region 定义事件
        /// <summary>
        /// Raised from FormClosed, but only the constructor taking a WorkPaperUserControl hooks
        /// that handler.
        /// </summary>
        public event EventHandler CloseFrm = null;
        /// <summary>
        /// Raised only by ParentFormCellClick, carrying SelectSubjectCode.
        /// </summary>
        public event EventHandler<CttQueryEventArgs<string>> DataCellClick;
        #endregion

        public frmDetailQuery(string id)
        {
            // Must run first, because jqgvDetailQuery is created inside InitializeComponent and
            // every following line uses it.
            InitializeComponent();//初始化grid控件的属性

            // -0x801 equals ~0x800 in two's complement, so these two lines clear bit 0x800 and
            // then set it, which leaves it set.
            this.jqgvDetailQuery.ActOptions &= (-0x801);
            this.jqgvDetailQuery.ActOptions |= 0x800;
            this.jqgvDetailQuery.ActOptions &= ~0x100;//修改双击时取消焦点高亮
            // Column 0 stays hidden, so the visible columns and their headers start at index 1.
            this.jqgvDetailQuery.set_ColVisible(0, false);
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(1, 1).CellData = "序号";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(2, 1).CellData = "形成方式";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(3, 1).CellData = "借方单位";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(4, 1).CellData = "借方科目";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(5, 1).CellData = "贷方单位";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(6, 1).CellData = "贷方科目";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(7, 1).CellData = "借方金额";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(8, 1).CellData = "贷方金额";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(9, 1).CellData = "差额数";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(10, 1).CellData = "描述";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(1, 1, this.jqgvDetailQuery.ColCount - 1, 1).SilverHead = true;
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(1, 1, this.jqgvDetailQuery.ColCount - 1, 1).HorzAlign = TxCellTextAlign.txCellAlignCenter;
            if (SegmentAndCompany != null)
            {
                ((IJQGridData)jqgvDetailQuery.GridData).InsertCol(4);
                ((IJQGridData)jqgvDetailQuery.GridData).GetCell(4, 1).CellData = "口径项";
                ((IJQGridData)jqgvDetailQuery.GridData).InsertCol(7);
                ((IJQGridData)jqgvDetailQuery.GridData).GetCell(7, 1).CellData = "口径项";
            }
        }

        /// <summary>
        /// Unlike the other constructor, this one writes no headers; the grid layout comes from
        /// InitGridControl when LoadData runs.
        /// </summary>
        public frmDetailQuery(WorkPaperUserControl frm)
        {
            workPaperUserControl = frm;
            InitializeComponent();//初始化grid控件的属性
            // Hooking FormClosed is what makes CloseFrm fire for forms built with this
            // constructor.
            this.FormClosed += frmDetailQuery_FormClosed;
        }

        /// <summary>
        /// Called from outside to forward a cell click. Does nothing when DataCellClick has no
        /// subscribers.
        /// </summary>
        public void ParentFormCellClick()
        {
            if (DataCellClick != null)
            {
                var arg = new CttQueryEventArgs<string>(SelectSubjectCode);
                DataCellClick(this, arg);
            }
        }

        /// <summary>
        /// Passes the original sender and FormClosedEventArgs through to CloseFrm subscribers
        /// unchanged.
        /// </summary>
        private void frmDetailQuery_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (CloseFrm != null)
            {
                CloseFrm(sender, e);
            }
        }

        /// <summary>
        /// 初始化grid控件
        /// </summary>
        private void InitGridControl(int rows)
        {
            //清空原有数据
            var tempColCOunt = ((IJQGridData)this.jqgvDetailQuery.GridData).ColCount;
            // Clears the whole current range, headers included, before the sizes change, so no
            // earlier text survives into the new layout.
            var tempRowCount = ((IJQGridData)this.jqgvDetailQuery.GridData).RowCount;
            ((IJQGridData)this.jqgvDetailQuery.GridData).Clear(0, 0, tempColCOunt - 1, tempRowCount - 1, true);

            //设置列数
            jqgvDetailQuery.ColCount = 11;

            // Row 0 is hidden and row 1 holds the headers, so data starts at row 2.
            if (rows == 0)
            {
                this.jqgvDetailQuery.RowCount = 2;
            }
            else
            {
                // For example, 5 detail lines give RowCount 7, and the data fills rows 2 to 6.
                this.jqgvDetailQuery.RowCount = rows + 2;
                this.jqgvDetailQuery.LockHead(1, 2);
            }
            // Reapplied on every rebuild, after the grid has been resized and cleared.
            this.jqgvDetailQuery.ActOptions &= ~0x100;//修改双击时取消焦点高亮
            jqgvDetailQuery.set_ColVisible(0, false);
            this.jqgvDetailQuery.set_RowVisible(0, false);
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(1, 1).CellData = "序号";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(2, 1).CellData = "形成方式";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(3, 1).CellData = "借方单位";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(4, 1).CellData = "借方科目";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(5, 1).CellData = "贷方单位";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(6, 1).CellData = "贷方科目";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(7, 1).CellData = "借方金额";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(8, 1).CellData = "贷方金额";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(9, 1).CellData = "差额数";
            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(10, 1).CellData = "描述";
            ((IJQGridData)jqgvDetailQuery.GridData).GetCells(1, 1, 10, 1).SilverHead = true;
            ((IJQGridData)jqgvDetailQuery.GridData).GetCells(1, 1, 10, 1).HorzAlign = TxCellTextAlign.txCellAlignCenter;
            // After both inserts, the header cells read 口径项 at columns 4 and 7. LoadData writes
            // segment names to exactly those columns, and the amount, margin and description
            // columns to 9 through 12.
            if (SegmentAndCompany != null)
            {
                ((IJQGridData)jqgvDetailQuery.GridData).InsertCol(4);
                ((IJQGridData)jqgvDetailQuery.GridData).GetCell(4, 1).CellData = "口径项";
                ((IJQGridData)jqgvDetailQuery.GridData).InsertCol(7);
                ((IJQGridData)jqgvDetailQuery.GridData).GetCell(7, 1).CellData = "口径项";
            }
        }

        #region IDetailQueryView 成员

        /// <summary>
        /// Passed to GetDefaultSubjectVersion on the first LoadData only; set it before that call.
        /// </summary>
        public int CldSys
        {
            get;
            set;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData(List<CttSubItems> cttSubItemses)
        {
            // Fetched once through Proxy and kept in _subject for the life of the form.
            if (_subject == null)
            {
                var s = Proxy.GetInstance<ISubject>();
                _subject = s.GetDefaultSubjectVersion(CldSys);
            }
            //清空表格
            ((IJQGridData)jqgvDetailQuery.GridData).Clear(0, 2, jqgvDetailQuery.ColCount - 1,
                jqgvDetailQuery.RowCount - 1, true);
            // Shrinks the grid to the hidden row and the header row. If the input is null or
            // empty, the method returns here and leaves only those two rows.
            jqgvDetailQuery.RowCount = 2;
            jqgvDetailQuery.set_RowVisible(0, false);
            if (cttSubItemses == null || cttSubItemses.Count == 0)
            {
                return;
            }

            // Counts every detail line across all records so InitGridControl can size the grid in
            // one step. For example, records with 3 and 2 lines give 5.
            var rows = 0;
            foreach (var query in cttSubItemses)
            {
                foreach (var detail in query.SIInfo)
                {
                    rows++;
                }
            }

            // Rebuilds columns and headers, so SegmentAndCompany has to be final before this
            // point.
            InitGridControl(rows);

            //开始插入表格数据,定义几个列的数值：
            int countRow = 2;
            // Starts one above the first data row because it is incremented before each write. The
            // first detail therefore lands on row 2.
            int rowindex = 1; //行数；
            // Display number of the current record, starting at 1 and written into the merged
            // column 1 cell.
            int queryIndex = 1;
            // Alternates per record. The first record is left unshaded, the second is grey, and so
            // on.
            var showSign = false;
            foreach (var query in cttSubItemses)
            {
                // Sorts each record's lines by direction and writes the sorted list back into the
                // caller's object. OrderBy is stable, so lines with the same direction keep their
                // order.
                query.SIInfo =
                    query.SIInfo.OrderBy(t => t.Ccct_Direct).ToList();
                foreach (var detail in query.SIInfo)
                {
                    rowindex += 1; //每循环一行则行数加1
                    List<Subject> model = this._subject.Where(s => s.SubjectCode == detail.Cfs_T1Code).ToList();

                    // Debit lines fill the debit company, subject and amount columns. Any other
                    // direction value goes to the credit columns in the else branch.
                    if (detail.Ccct_Direct.Equals(DebitCreditDirection.debit))
                    {
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(3, rowindex).CellData = detail.Ccct_SrccompName;
                        ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(3, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(3, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(3)));
                        // Plain layout: company in 3, subject in 4, debit amount in 7.
                        if (SegmentAndCompany == null)
                        {
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(4, rowindex).CellData = detail.Cfs_T1CodeName;
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(4, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(4, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(4)));
                            //设置借方金额
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(7, rowindex).CellData = detail.Ccct_Cttmoney.ToString();
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(7, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(7, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(7)));
                            var detailcell_ = ((IJQGridData)jqgvDetailQuery.GridData).GetCell(7, rowindex);
                            detailcell_.DataType = TxCellDataType.cellNumber;
                            detailcell_.HorzAlign = TxCellTextAlign.txCellAlignRight;
                            // The amount cell becomes a numeric, right-aligned currency cell with
                            // Decimal and Precision of 2 and ThoundsMark on.
                            var jqlvccell_ = detailcell_.ConvertToCurrency();
                            jqlvccell_.Decimal = 2;
                            jqlvccell_.Precision = 2;
                            jqlvccell_.ChineseNumber = false;
                            jqlvccell_.IsPercent = false;
                            jqlvccell_.ThoundsMark = true;
                        }
                        else
                        {
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(4, rowindex).CellData = SegmentAndCompany[detail.Ccct_Srccomp];
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(5, rowindex).CellData = detail.Cfs_T1CodeName;
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(5, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(5, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(5)));
                            //设置借方金额
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(9, rowindex).CellData = detail.Ccct_Cttmoney.ToString();
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(9, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(9, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(9)));
                            var detailcell_ = ((IJQGridData)jqgvDetailQuery.GridData).GetCell(9, rowindex);
                            detailcell_.DataType = TxCellDataType.cellNumber;
                            detailcell_.HorzAlign = TxCellTextAlign.txCellAlignRight;
                            var jqlvccell_ = detailcell_.ConvertToCurrency();
                            jqlvccell_.Decimal = 2;
                            jqlvccell_.Precision = 2;
                            jqlvccell_.ChineseNumber = false;
                            jqlvccell_.IsPercent = false;
                            jqlvccell_.ThoundsMark = true;
                        }
                    }
                    else
                    {
                        // Plain layout for credit lines: company in 5, subject in 6, credit amount
                        // in 8.
                        if (SegmentAndCompany == null)
                        {
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(5, rowindex).CellData = detail.Ccct_SrccompName;
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(5, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(5, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(5)));
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(6, rowindex).CellData = detail.Cfs_T1CodeName;
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(6, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(6, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(6)));
                            //设置贷方金额
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(8, rowindex).CellData = detail.Ccct_Cttmoney.ToString();
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(8, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(8, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(8)));
                            var detailcell_ = ((IJQGridData)jqgvDetailQuery.GridData).GetCell(8, rowindex);
                            detailcell_.DataType = TxCellDataType.cellNumber;
                            detailcell_.HorzAlign = TxCellTextAlign.txCellAlignRight;
                            var jqlvccell_ = detailcell_.ConvertToCurrency();
                            jqlvccell_.Decimal = 2;
                            jqlvccell_.Precision = 2;
                            jqlvccell_.ChineseNumber = false;
                            jqlvccell_.IsPercent = false;
                            jqlvccell_.ThoundsMark = true;
                        }
                        else
                        {
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(6, rowindex).CellData = detail.Ccct_SrccompName;
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(6, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(6, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(6)));
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(7, rowindex).CellData = SegmentAndCompany[detail.Ccct_Srccomp];
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(8, rowindex).CellData = detail.Cfs_T1CodeName;
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(8, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(8, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(8)));
                            //设置贷方金额
                            ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(10, rowindex).CellData = detail.Ccct_Cttmoney.ToString();
                            ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(10, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(10, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(10)));
                            var detailcell_ = ((IJQGridData)jqgvDetailQuery.GridData).GetCell(10, rowindex);
                            detailcell_.DataType = TxCellDataType.cellNumber;
                            detailcell_.HorzAlign = TxCellTextAlign.txCellAlignRight;
                            var jqlvccell_ = detailcell_.ConvertToCurrency();
                            jqlvccell_.Decimal = 2;
                            jqlvccell_.Precision = 2;
                            jqlvccell_.ChineseNumber = false;
                            jqlvccell_.IsPercent = false;
                            jqlvccell_.ThoundsMark = true;
                        }
                    }

                    //将其他列值插进行
                    if (SegmentAndCompany == null)
                    {
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(9, rowindex).CellData = detail.Ccct_Cttmargin.ToString();
                        ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(9, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(9, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(9)));
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(10, rowindex).CellData = detail.Ccct_Desc;
                        ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(10, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(10, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(10)));
                    }
                    else
                    {
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(11, rowindex).CellData = detail.Ccct_Cttmargin.ToString();
                        ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(11, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(11, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(11)));
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(12, rowindex).CellData = detail.Ccct_Desc;
                        ((IJQGridData)this.jqgvDetailQuery.GridData).set_ColWidths(12, SetCellWidth(((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(12, rowindex), ((IJQGridData)jqgvDetailQuery.GridData).get_ColWidths(12)));
                    }

                }
                ((IJQGridData)this.jqgvDetailQuery.GridData).Merge(1, countRow, 1, rowindex);//设置序号界面显示
                ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(1, countRow).CellData = queryIndex.ToString();
                ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(1, countRow).HorzAlign = TxCellTextAlign.txCellAlignCenter;
                ((IJQGridData)this.jqgvDetailQuery.GridData).Merge(2, countRow, 2, rowindex);//设置抵销事项界面显示
                // Shades the whole record block, from column 1 through the last column, on every
                // second record.
                if (showSign)
                {
                    ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(1, countRow, this.jqgvDetailQuery.ColCount - 1, rowindex).BackColor = GridViewHelper.ColorToUint(Color.FromArgb(0xe0e0e0));
                }
                showSign = !showSign;

                ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(2, countRow).CellData = query.Ccss_Mode == ProduceType.auto ? "自动"
                            : query.Ccss_Mode == ProduceType.man ? "手动"
                            : query.Ccss_Mode == ProduceType.import ? "补录" : "输入";
                ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(2, countRow).HorzAlign = TxCellTextAlign.txCellAlignCenter;
                // The next record starts on the row after this one's last line. With 3 and 2
                // lines, the first record covers rows 2 to 4 and the second covers rows 5 to 6.
                countRow = rowindex + 1;
                queryIndex += 1;
            }
            //设置单元格的边框显示
            for (int n = 3; n < ((IJQGridData)this.jqgvDetailQuery.GridData).ColCount; n++)
            {
                for (int i = 2; i < ((IJQGridData)this.jqgvDetailQuery.GridData).RowCount; i++)
                {
                    var cell = ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(n, i);
                    cell.LEdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;
                    cell.TEdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;
                    cell.REdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;
                    cell.BEdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;
                    cell.LEdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                    cell.TEdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                    cell.REdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                    cell.BEdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                }
            }
            //对于合并的单元格要单独处理重新设置所有框的边框显示
            for (int n = 1; n < ((IJQGridData)this.jqgvDetailQuery.GridData).ColCount; n++)
            {
                for (int i = 2; i < ((IJQGridData)this.jqgvDetailQuery.GridData).RowCount; i++)
                {
                    var cell = ((IJQGridData)this.jqgvDetailQuery.GridData).GetCell(n, i);
                    if (cell.ColSpan > 1 || cell.RowSpan > 1)
                    {
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).LEdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).TEdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).REdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).BEdgeStyle = TxCellEdgeStyle.txCellEdgeSingle;

                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).LEdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).TEdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).REdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                        ((IJQGridData)this.jqgvDetailQuery.GridData).GetCells(n, i, n + cell.ColSpan - 1, i + cell.RowSpan - 1).BEdgeColor = GridViewHelper.ColorToUint(Color.Gray);
                    }
                }
            }


        }
        /// <summary>
        /// Returns the larger of the measured text width and the current width, so a column only
        /// widens as rows are filled. For example, old 80 and measured 120 gives 120, while
        /// measured 60 keeps 80.
        /// </summary>
        private int SetCellWidth(JQGridCell cell, int oldwidth)
        {
            var fontname = cell.FontName;
            var fontsize = cell.FontSize;
            // Only bold or regular is passed to the measurement; other font attributes of the cell
            // are not considered.
            FontStyle fontsytle;
            if (cell.FontBold)
                fontsytle = FontStyle.Bold;
            else
                fontsytle = FontStyle.Regular;
            var width = StringCalWidth.GetStringWidth(fontname, fontsize, fontsytle, cell.CellData);
            if (width > oldwidth)
                return width;
            else
                return oldwidth;
        }
        #endregion
        #region 页面操作

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseWindow()
        {
            // FindForm walks up from this control to the first Form it reaches and closes that
            // form.
            if (FindForm() != null)
                FindForm().Close();
            else
            {
                Close();
            }
        }
        /// <summary>
        /// Toolbar close button; does the same as pressing Escape.
        /// </summary>
        private void btnShutDown_Click(object sender, EventArgs e)
        {
            CloseWindow();
        }

        #endregion

        #region 导出数据

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Replaces the designer's two-entry filter with the single Excel entry before the
            // dialog opens.
            sfdExport.Filter = "Excel文件(*.xls)|*.xls";
            if (sfdExport.ShowDialog() == DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(sfdExport.FileName))
                {
                    // Splitting on '|' gives label and pattern pairs. FilterIndex is 1-based, so
                    // index 1 is the first filter's pattern, "*.xls" with the filter set above.
                    var filters = sfdExport.Filter.Split('|');
                    if (!filters[sfdExport.FilterIndex].ToLower().Contains("txt"))
                    {
                        try
                        {
                            var str = sfdExport.FileName;
                            // Adds .xls when the typed name lacks it, comparing without regard to
                            // case, so "Data.XLS" is kept as it is.
                            if (!str.EndsWith(".xls", StringComparison.OrdinalIgnoreCase))
                            {
                                str += ".xls";
                            }
                            // An existing file at the final path is deleted before the export
                            // writes a new one.
                            if (File.Exists(str))
                            {
                                File.Delete(str); //路径存在删除旧的；
                            }
                            //先把5.0的jqgrid转化为6.1的；
                            JQGridViewControl.JQGridView _jqgvNewGrid = new JQGridViewControl.JQGridViewClass();
                            _jqgvNewGrid.BeginUpdate();
                            _jqgvNewGrid.SetWebGrid(jqgvDetailQuery.GetWebGrid());
                            _jqgvNewGrid.EndUpdate();
                            _jqgvNewGrid.CallExportToExcel(str);
                            MessageBox.Show("数据导出成功！", "完成提示", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("抱歉，数据导出失败，请与客服人员联系！\r\n" + "失败原因:" + ex.Message, "错误提示",
                                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                    else
                    {
                        // Text export is handled by the grid control itself, with no path from
                        // this dialog.
                        jqgvDetailQuery.CallExportToText();
                    }
                }
                else
                {
                    // Reached when the dialog returns OK with an empty file name.
                    MessageBox.Show("请输入导出的文件名", "错误", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
        #endregion
        /// <summary>
        /// KeyPreview is set in InitializeComponent, so Escape reaches this handler even while the
        /// grid has focus.
        /// </summary>
        private void frmDetailQuery_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CloseWindow();
            }
        }

        #region 窗体设计器生成的代码

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// ActiveX grid that every method here reads from and writes to through its GridData cast
        /// to IJQGridData.
        /// </summary>
        private AxJQGridViewControl.AxJQGridView jqgvDetailQuery;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnExport;
        /// <summary>
        /// Hidden in InitializeComponent and given no click handler.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnColumnSelect;
        private System.Windows.Forms.ToolStripButton btnShutDown;
        private System.Windows.Forms.SaveFileDialog sfdExport;

        /// <summary>
        /// Disposes designer components only when called from Dispose rather than from a finalizer,
        /// then lets the base Form release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar, save dialog and grid. The grid is docked to fill the space under the
        /// 43-pixel toolbar, and its initial state comes from the form's resources. The form opens
        /// maximized and centered on its parent.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDetailQuery));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnExport = new System.Windows.Forms.ToolStripButton();
            this.btnColumnSelect = new System.Windows.Forms.ToolStripButton();
            this.btnShutDown = new System.Windows.Forms.ToolStripButton();
            this.sfdExport = new System.Windows.Forms.SaveFileDialog();
            this.jqgvDetailQuery = new AxJQGridViewControl.AxJQGridView();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvDetailQuery)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(36, 36);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExport,
            this.btnColumnSelect,
            this.btnShutDown});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(571, 43);
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnExport
            // 
            this.btnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnExport.Image = global::CaltaFen.ROL.Client.CFS.Properties.Resources.调整抵销_导出;
            this.btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(40, 40);
            this.btnExport.Text = "导出";
            this.btnExport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExport.ToolTipText = "导出";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnColumnSelect
            // 
            this.btnColumnSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnColumnSelect.Image = global::CaltaFen.ROL.Client.CFS.Properties.Resources.调整抵销_列选;
            this.btnColumnSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnColumnSelect.Name = "btnColumnSelect";
            this.btnColumnSelect.Size = new System.Drawing.Size(40, 40);
            this.btnColumnSelect.Text = "列选";
            this.btnColumnSelect.Visible = false;
            // 
            // btnShutDown
            // 
            this.btnShutDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnShutDown.Image = global::CaltaFen.ROL.Client.CFS.Properties.Resources.调整抵销_退出;
            this.btnShutDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnShutDown.Name = "btnShutDown";
            this.btnShutDown.Size = new System.Drawing.Size(40, 40);
            this.btnShutDown.Text = "关闭";
            this.btnShutDown.Click += new System.EventHandler(this.btnShutDown_Click);
            // 
            // sfdExport
            // 
            this.sfdExport.Filter = "Excel 文件|*.xls|Txt文件|*.txt";
            // 
            // jqgvDetailQuery
            // 
            this.jqgvDetailQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvDetailQuery.Location = new System.Drawing.Point(0, 43);
            this.jqgvDetailQuery.Name = "jqgvDetailQuery";
            this.jqgvDetailQuery.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvDetailQuery.OcxState")));
            this.jqgvDetailQuery.Size = new System.Drawing.Size(571, 391);
            this.jqgvDetailQuery.TabIndex = 0;
            // 
            // frmDetailQuery
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(571, 434);
            this.Controls.Add(this.jqgvDetailQuery);
            this.Controls.Add(this.toolStrip1);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmDetailQuery";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "明细数据查询";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDetailQuery_KeyDown);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvDetailQuery)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
