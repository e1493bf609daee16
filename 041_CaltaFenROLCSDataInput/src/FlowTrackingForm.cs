/*
 * Shows a workflow trace as a read-only table in a dockable window. SetFlowDisplay clears the
 * ActiveX grid and rebuilds it from a list of FormTraceItem: a header row first, then one row per
 * item, all done between BeginUpdate and EndUpdate. The Informations property only stores and
 * returns a list reference, and SetFlowDisplay takes its list as a parameter instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.Workflow.Report.Trace;
using CaltaFen.ROL.UI.Window.Util;

namespace CaltaFen.ROL.CS.DataInput
{
    public partial class FlowTrackingForm : DockContent
    {
        /// <summary>
        /// Backing field for Informations. It holds whatever reference the setter was given and
        /// stays null until it is set.
        /// </summary>
        List<FormTraceItem> infos;

        public List<FormTraceItem> Informations
        {
            get
            {
                return infos;
            }
            set
            {
                infos = value;
            }
        }
        public FlowTrackingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each call rebuilds the whole grid, because Reset discards the previous layout. A null
        /// list throws at info.Count inside the try block, so the finally block still runs
        /// EndUpdate.
        /// </summary>
        public void SetFlowDisplay(List<FormTraceItem> info)
        {
            // EndUpdate sits in the finally block, so the grid is never left in update mode when
            // filling throws.
            axJQGridView.BeginUpdate();
            try
            {
                // Reset takes 8 columns and Count+2 rows. Row 0 and column 0 are hidden, row 1
                // holds the headers and data starts at row 2. For example, 3 items give rows 0 to
                // 4, with items in rows 2, 3 and 4. An empty list gives only the hidden row and
                // the header row.
                axJQGridView.GridData.Reset(8, info.Count+2);
                // Hiding index 0 makes the visible table start at column 1 and row 1, which is the
                // indexing used by every GetCell call below.
                axJQGridView.set_ColVisible(0, false);
                axJQGridView.set_RowVisible(0, false);
                JQGridViewControl.JQGridCell cell;
                #region 设置表头
                // The header cells fill row 1, columns 1 to 7. Each is read-only, centered and
                // marked SilverHead.
                cell= axJQGridView.GridData.GetCell(1, 1);
                cell.CellData = "序号";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                cell = axJQGridView.GridData.GetCell(2, 1);
                cell.CellData = "节点";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                cell = axJQGridView.GridData.GetCell(3, 1);
                cell.CellData = "参与者";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                cell = axJQGridView.GridData.GetCell(4, 1);
                cell.CellData = "动作";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;


                cell = axJQGridView.GridData.GetCell(5, 1);
                cell.CellData = "执行时间";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;


                cell = axJQGridView.GridData.GetCell(6, 1);
                cell.CellData = "状态";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;


                cell = axJQGridView.GridData.GetCell(7, 1);
                cell.CellData = "批注";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;
                #endregion
                axJQGridView.LockHead(1, 1);

                // Columns 1 to 4 and 6 are 100 wide and column 5 is 200 wide. The comment column
                // takes what is left.
                axJQGridView.GridData.set_ColWidths(1, 100);
                axJQGridView.GridData.set_ColWidths(2, 100);
                axJQGridView.GridData.set_ColWidths(3, 100);
                axJQGridView.GridData.set_ColWidths(4, 100);
                axJQGridView.GridData.set_ColWidths(5, 200);
                axJQGridView.GridData.set_ColWidths(6, 100);
                // The width comes from the form's width at the time of the call. A form 671 wide
                // gives 671 - 320 = 351.
                axJQGridView.GridData.set_ColWidths(7, this.Width - 320);


                // i counts the items, so the item at position i is written to grid row i + 2.
                int i = 0;
                //填充数据
                foreach (FormTraceItem item in info)
                {

                    //序号
                    cell = axJQGridView.GridData.GetCell(1, i + 2);
                    cell.CellData = item.No;
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                    //节点
                    cell = axJQGridView.GridData.GetCell(2, i + 2);
                    cell.CellData = item.Node;
                    cell.WrapLine = true;
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                    //参与者
                    cell = axJQGridView.GridData.GetCell(3,  i + 2);
                    cell.CellData = item.Participants;
                    cell.WrapLine = true;
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                    //动作
                    cell = axJQGridView.GridData.GetCell(4,  i + 2);
                    cell.CellData = item.Action;
                    cell.WrapLine = true;
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                    //执行时间
                    cell = axJQGridView.GridData.GetCell(5,  i + 2);
                    cell.CellData = item.DateTime;
                    cell.WrapLine = true;
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                    //状态
                    cell = axJQGridView.GridData.GetCell(6,  i + 2);
                    // When State is null, CellData is not assigned for this cell. The other
                    // columns assign their values even when those values are null.
                    if (item.State != null)
                    {
                        cell.CellData = item.State;
                    }
                    cell.WrapLine = true;
                    cell.CanModify = false;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;

                    //批注
                    cell = axJQGridView.GridData.GetCell(7,  i + 2);
                    cell.CellData = item.Comment;
                    cell.CanModify = false;
                    cell.WrapLine = true;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.Align_Center;
                    // Row auto-size is turned on for each data row once its cells are filled and
                    // set to wrap.
                    axJQGridView.GridData.set_RowAutoSize(i + 2, true);
                    i++;
                };
            }
            finally
            {
                axJQGridView.EndUpdate();
            }
        }
    }
}
