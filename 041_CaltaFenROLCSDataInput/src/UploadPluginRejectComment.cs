/*
 * Shows a grid of upload states, one for each task and each direct child unit, using data bound to
 * a model named in the designer. The grid can be drawn in either orientation, can hide units that
 * are missing from a filter chosen in a query dialog, and opens a comment viewer when a cell that
 * holds a comment is clicked. _displayFlag picks the orientation and _unitFilter picks the visible
 * units. Both drawing methods read the same bound properties, and Reflash chooses between them
 * after each button click.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.ROL.UI.Window;
using static CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.ModelTUploadPluginRejectComment;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.JavaLib.src.grid.convertor;

namespace CaltaFen.ROL.CS.DataInput
{
    public partial class UploadPluginRejectComment : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// False draws tasks across columns and units down rows (TransposeNormal); true draws the
        /// reverse (Transpose).
        /// </summary>
        public bool _displayFlag = false;
        public bool _filterFlag = false;
        /// <summary>
        /// Holds the keys of the units to keep visible. When it is null or empty, every unit is
        /// shown.
        /// </summary>
        private Dictionary<string, string> _unitFilter;
        /// <summary>
        /// The designer's provider source binds these properties by their member names, so a rename
        /// must be matched there.
        /// </summary>
        public int PluginTask { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }
        public string EntityKey { get; set; }
        public List<CSTaskUploadStateListItem> ListItems { get; set; }
        /// <summary>
        /// TaskArray[i][ii] holds task i (a position in TaskTitles) for unit ii (a position in
        /// DirectChilds' enumeration order).
        /// </summary>
        public CSTaskArray[][] TaskArray { get; set; }
        public List<string> TaskTitles { get; set; }
        public Dictionary<string, string> DirectChilds { get; set; }
        public string Statistics { get; set; }
        public UploadPluginRejectComment()
        {
            InitializeComponent();
        }
        void UploadPluginRejectComment_Load(object sender, EventArgs e)
        {            
            TransposeNormal();
        }

        private void TransposeNormal()
        {
            // Runs the model's Init action before the bound Statistics and TaskArray are read, so
            // every redraw in this orientation starts from the model again.
            Action("ModelNUploadPluginRejectComment.Init");
            lblInfo.Text = "当前单位任务" + Statistics;
            // When TaskArray is non-empty, TaskTitles and DirectChilds must also be non-null,
            // because the grid is sized from their counts.
            if (TaskArray!=null && TaskArray.Length > 0)
            {
                axJQGridView1.BeginUpdate();
                try
                {

                    // Index 0 of both axes is hidden, and index 1 holds the headers. For example,
                    // 3 tasks and 4 units give 5 columns and 6 rows.
                    axJQGridView1.GridData.Reset(TaskTitles.Count + 2, DirectChilds.Count + 2);

                    axJQGridView1.set_RowVisible(0, false);
                    axJQGridView1.set_ColVisible(0, false);
                    JQGridCell cell;
                    cell = axJQGridView1.GridData.GetCell(1, 1);
                    cell.CellData = "单位";
                    cell.CanModify = false;
                    cell.HorzAlign = TxCellTextAlign.tctaCenter;

                    int colIndex = 2;
                    int rowIndex = 2;
                    foreach (var title in TaskTitles)
                    {
                        // GetCell takes the column first and the row second. Task titles go across
                        // row 1, starting at column 2.
                        cell = axJQGridView1.GridData.GetCell(colIndex, 1);
                        cell.CellData = title;
                        cell.CanInput = false;
                        cell.CanModify = false;
                        cell.HorzAlign = TxCellTextAlign.tctaCenter;
                        axJQGridView1.GridData.set_ColWidths(colIndex, 248);
                        colIndex++;
                    }

                    foreach (var item in DirectChilds)
                    {
                        cell = axJQGridView1.GridData.GetCell(1, rowIndex);
                        // A unit's row is hidden only when a non-empty filter lacks its key. Its
                        // label is still written, so showing the row again needs no refill.
                        if (_unitFilter != null && _unitFilter.Count != 0 && !_unitFilter.ContainsKey(item.Key))
                        {
                            axJQGridView1.set_RowVisible(rowIndex, false);
                        }
                        cell.CellData = item.Value;
                        cell.CanInput = false;
                        cell.CanModify = false;
                        cell.HorzAlign = TxCellTextAlign.tctaLeft;
                        rowIndex++;
                    }

                    for (int i = 0; i < TaskArray.Length; i++)
                    {
                        for (int ii = 0; ii < TaskArray[i].Length; ii++)
                        {
                            // Task i goes to column i+2 and unit ii to row ii+2. For example,
                            // TaskArray[0][3] lands at column 2, row 5.
                            cell = axJQGridView1.GridData.GetCell(i + 2, ii + 2);
                            cell.HorzAlign = TxCellTextAlign.tctaCenter;
                            // A state outside these five strings leaves the cell's text as the
                            // grid holds it.
                            switch (TaskArray[i][ii].State)
                            {
                                case "Original":
                                    cell.CellData = "初始状态";
                                    break;
                                case "Uploaded":
                                    cell.CellData = "已上报";
                                    break;
                                case "Confirmed":
                                    cell.CellData = "已确认";
                                    break;
                                case "Rejected":
                                    cell.CellData = "被退回";
                                    break;
                                case "PartialRejected":
                                    cell.CellData = "部分退回";
                                    break;
                            }
                            if (!string.IsNullOrEmpty(TaskArray[i][ii].Comment))
                            {
                                // The comment text is kept in CellScript, which the click handler
                                // reads back. The blue underline marks the cell as clickable.
                                cell.CellScript = TaskArray[i][ii].Comment;
                                cell.FontUnderLine = true;
                                cell.FontColor = GridColorConverter.ColorToUint(Color.Blue);
                            }
                            cell.CanModify = false;
                        }
                    }

                    // Applies the header style across row 1, from column 0 to the last column.
                    axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                    // The bit is cleared and then set, so after this pair it always ends up set.
                    axJQGridView1.ActOptions &= ~2048;
                    axJQGridView1.ActOptions |= 2048;
                }
                finally
                {
                    // EndUpdate runs in finally, so an exception during filling cannot leave the
                    // grid stuck in update mode.
                    axJQGridView1.EndUpdate();
                }
            }
        }
        /// <summary>
        /// Mirrors TransposeNormal with the axes swapped. It does not run the Init action or update
        /// lblInfo, so it redraws from the property values already loaded.
        /// </summary>
        private void Transpose()
        {
            if (TaskArray != null && TaskArray.Length > 0)
            {
                axJQGridView1.BeginUpdate();
                try
                {

                    axJQGridView1.GridData.Reset(DirectChilds.Count + 2, TaskTitles.Count + 2);

                    axJQGridView1.set_RowVisible(0, false);
                    axJQGridView1.set_ColVisible(0, false);
                    JQGridCell cell;
                    cell = axJQGridView1.GridData.GetCell(1, 1);
                    cell.CellData = "任务";
                    cell.CanModify = false;
                    cell.HorzAlign = TxCellTextAlign.tctaCenter;
                    // Column 1 now holds the task titles, so it gets the wider width that task
                    // columns get in the other orientation.
                    axJQGridView1.GridData.set_ColWidths(1, 248);

                    int colIndex = 2;
                    int rowIndex = 2;
                    foreach (var item in DirectChilds)
                    {
                        // Here the filter hides unit columns instead of rows.
                        if (_unitFilter != null && _unitFilter.Count != 0 && !_unitFilter.ContainsKey(item.Key))
                        {
                            axJQGridView1.set_ColVisible(colIndex, false);
                        }
                        cell = axJQGridView1.GridData.GetCell(colIndex, 1);
                        cell.CellData = item.Value;
                        cell.CanInput = false;
                        cell.CanModify = false;
                        cell.HorzAlign = TxCellTextAlign.tctaCenter;
                        axJQGridView1.GridData.set_ColWidths(colIndex, 248);
                        colIndex++;
                    }

                    foreach (var title in TaskTitles)
                    {
                        cell = axJQGridView1.GridData.GetCell(1, rowIndex);
                        cell.CellData = title;
                        cell.CanInput = false;
                        cell.CanModify = false;
                        cell.HorzAlign = TxCellTextAlign.tctaLeft;
                        rowIndex++;
                    }
                    for (int i = 0; i < TaskArray.Length; i++)
                    {
                        for (int ii = 0; ii < TaskArray[i].Length; ii++)
                        {
                            // The indices are swapped: task i goes to row i+2 and unit ii to
                            // column ii+2.
                            cell = axJQGridView1.GridData.GetCell(ii + 2, i + 2);
                            cell.HorzAlign = TxCellTextAlign.tctaCenter;
                            switch (TaskArray[i][ii].State)
                            {
                                case "Original":
                                    cell.CellData = "初始状态";
                                    break;
                                case "Uploaded":
                                    cell.CellData = "已上报";
                                    break;
                                case "Confirmed":
                                    cell.CellData = "已确认";
                                    break;
                                case "Rejected":
                                    cell.CellData = "被退回";
                                    break;
                                case "PartialRejected":
                                    cell.CellData = "部分退回";
                                    break;
                            }
                            if (!string.IsNullOrEmpty(TaskArray[i][ii].Comment))
                            {
                                cell.CellScript = TaskArray[i][ii].Comment;
                                cell.FontUnderLine = true;
                                cell.FontColor = GridColorConverter.ColorToUint(Color.Blue);
                            }
                            cell.CanModify = false;
                        }
                    }
                    axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                    axJQGridView1.ActOptions &= ~2048;
                    axJQGridView1.ActOptions |= 2048;
                }
                finally
                {
                    axJQGridView1.EndUpdate();
                }
            }
        }

        private void axJQGridView1_OnCellClick(object sender, IJQGridViewEvents_OnCellClickEvent e)
        {
            // Only data cells (column and row at least 2) that carry a comment open the viewer.
            // Header clicks and cells without comments are ignored.
            if (e.colNum >= 2 && e.rowNum >= 2 && !string.IsNullOrEmpty(axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellScript))
            {
                ViewTaskPostil frm = new ViewTaskPostil(axJQGridView1.GridData.GetCell(e.colNum, e.rowNum).CellScript);
                frm.StartPosition = FormStartPosition.CenterScreen;
                frm.FormBorderStyle = FormBorderStyle.FixedSingle;
                frm.ShowDialog();
            }
        }

        private void BtnTransposeClick(object sender, EventArgs e)
        {
            // Each click flips the orientation, and Reflash redraws the whole grid in the new
            // layout.
            _displayFlag = !_displayFlag;
            Reflash();
        }

        private void Reflash()
        {
            if (!_displayFlag)
            {
                TransposeNormal();
            }
            else
            {
                Transpose();
            }
        }

        private void BtnFilterClick(object sender, EventArgs e)
        {
            // The button's caption doubles as the filter state: "过滤" means no filter is active,
            // and "取消过滤" means one is.
            if (btnFilter.Text == "过滤")
            {
                _filterFlag = true;
                // The filter is reset to empty before the dialog opens. If the dialog is
                // cancelled, the empty filter leaves every unit visible, and the caption stays
                // "过滤".
                _unitFilter = new Dictionary<string, string>();
                QueryConditionFrm frm = new QueryConditionFrm(PluginTask, Period, DataAreaCode);
                if (OpenModalForm((CaltaFen.ROL.UI.Window.Core.IWindow)frm, "查询条件", FormBorderStyle.FixedSingle) == DialogResult.OK)
                {
                    // The selected keys replace the filter. The grid is redrawn in the current
                    // orientation, hiding units whose keys are missing.
                    _unitFilter = frm.EntityKeyValue;
                    Reflash();
                    btnFilter.Text = "取消过滤";
                }
            }
            else if (btnFilter.Text == "取消过滤")
            {
                // Using DirectChilds as the filter keeps every key present, so no unit is hidden
                // on the redraw.
                _unitFilter = DirectChilds;
                _filterFlag = false;
                Reflash();
                btnFilter.Text = "过滤";
            }

        }


    }
}
