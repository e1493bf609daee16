/*
 * Shows plugin tasks in a grid where the user can tick tasks, enter a rejection comment for one
 * task or for all ticked tasks, and submit. The designer binds PluginTask, Period, DataAreaCode,
 * EntityKey, TaskItem and ShowMessage to the model provider. OnLoad runs the model's InitReject
 * action before building grid rows from TaskItem. The comment dialogs write text into column 3. OK
 * rebuilds TaskItem from the ticked rows and their comments, runs RejectSubmit and closes the
 * parent form.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin;
using CaltaFen.ROL.UI.Window;
using JQGridViewControl;

namespace CaltaFen.ROL.CS.DataInput
{
    public partial class PluginRejectCtrl : UIControl
    {
        /// <summary>
        /// Holds the text from the most recent comment dialog; each handler writes it to the grid
        /// at once, so it never carries anything beyond the last entry.
        /// </summary>
        private string _comment;
        /// <summary>
        /// Maps grid row number to task title for each ticked row; it is filled by btnOK_Click and
        /// then used to match titles back to TaskItem.
        /// </summary>
        private Dictionary<int, string> _selectedTask = new Dictionary<int, string>();

        public PluginRejectCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 插件任务
        /// </summary>
        public int PluginTask { get; set; }

        /// <summary>
        /// 当前环境上下文内的时间戳属性。
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 当前环境上下文内的数据域属性。
        /// </summary>
        public string DataAreaCode { get; set; }

        /// <summary>
        /// 当前作用实体。
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 所有分支
        /// </summary>
        public IList<CommonWebTableItem> TaskItem { get; set; }

        /// <summary>
        /// 提示信息框提示内容。
        /// </summary>
        public string ShowMessage { get; set; }


        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            #region 窗体载入

            // Runs before the grid is built so that bound values, TaskItem in particular, are in
            // place when the rows are filled.
            Action("ModelNUploadPluginRejectComment.InitReject");

            #region 初始化Grid
            // The try/finally makes sure the update lock is released even if grid setup throws.
            axJQGridView1.BeginUpdate();
            try
            {
                // Cells are addressed as (column, row). Five columns by two rows, with column 0
                // and row 0 hidden, leaves columns 1 to 4 for data and row 1 as the header. Task
                // rows therefore start at row 2.
                axJQGridView1.GridData.Reset(5, 2);
                axJQGridView1.set_RowVisible(0, false);
                axJQGridView1.set_ColVisible(0, false);
                var cell = axJQGridView1.GridData.GetCell(1, 1);
                cell.CellData = @"选择";
                cell.CanInput = false;
                // The header cell in column 1 is a checkbox-style cell; OnSetEditData reads its
                // state to tick or clear every row.
                cell.DataType = TxCellDataType.jqdatEnumDrop;
                cell.HorzAlign = TxCellTextAlign.jqalCenter;

                cell = axJQGridView1.GridData.GetCell(2, 1);
                cell.CellData = @"任务名称";
                cell.CanInput = false;
                cell.HorzAlign = TxCellTextAlign.jqalCenter;

                cell = axJQGridView1.GridData.GetCell(3, 1);
                cell.CellData = @"退回说明";
                cell.CanInput = false;
                cell.HorzAlign = TxCellTextAlign.jqalCenter;

                cell = axJQGridView1.GridData.GetCell(4, 1);
                cell.CellData = @"填写退回说明";
                cell.CanInput = false;
                cell.HorzAlign = TxCellTextAlign.jqalCenter;


                // Freezes the header row and first column so they stay visible while scrolling.
                axJQGridView1.LockHead(1, 1);
                axJQGridView1.GridData.set_ColWidths(1, 60);
                axJQGridView1.GridData.set_ColWidths(2, 350);
                axJQGridView1.GridData.set_ColWidths(3, 100);
                axJQGridView1.GridData.set_ColWidths(4, 80);

                if (TaskItem != null)
                {
                    // Inserts one row per task starting at row 2, so task i lands on row i + 2;
                    // for example, three tasks fill rows 2 to 4.
                    axJQGridView1.GridData.InsertMultiRow(2, TaskItem.Count);
                    for (int i = 0; i < TaskItem.Count; i++)
                    {
                        CommonWebTableItem item = TaskItem.ElementAt(i);

                        axJQGridView1.GridData.GetCell(1, i + 2).DataType = TxCellDataType.jqdatEnumDrop;
                        axJQGridView1.GridData.set_CellData(2, i + 2, item.Title);
                        axJQGridView1.GridData.set_CellData(3, i + 2, item.Comment);
                        // The underlined text in column 4 serves as the clickable link that
                        // OnCellClick reacts to.
                        axJQGridView1.GridData.set_CellData(4, i + 2, "填写");
                        axJQGridView1.GridData.GetCell(4, i + 2).FontUnderLine = true;
                    }
                    // Shades the header row across every column.
                    axJQGridView1.GridData.GetCells(0, 1, axJQGridView1.ColCount - 1, 1).SilverHead = true;
                }

            }
            finally
            {
                axJQGridView1.EndUpdate();
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// 单击填写说明按钮
        /// </summary>
        private void axJQGridView1_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            // Only column 4 of task rows opens the dialog; clicks on the header row or other
            // columns are ignored.
            if (e.colNum == 4 && e.rowNum >= 2)
            {
                ConfirmComment form = new ConfirmComment { IsPlugin = true, CommentType = "Reject" };
                // If the dialog is cancelled, the row's existing comment is kept.
                if (OpenModalForm(form, @"填写退回说明", System.Windows.Forms.FormBorderStyle.FixedSingle) == System.Windows.Forms.DialogResult.OK)
                {
                    _comment = form.Comment;
                    axJQGridView1.GridData.set_CellData(3, e.rowNum, _comment);
                }
            }
        }

        private void axJQGridView1_OnSetEditData(object sender, AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEvent e)
        {
            // Only reacts to edits of the header checkbox at (1, 1), copying its new state to the
            // checkbox of every task row.
            if (e.colNum == 1 && e.rowNum == 1)
            {
                if (axJQGridView1.GridData.GetCell(1, 1).ConvertToControlCell().state == TControlCellStatus.jqccsChecked)
                {
                    //全选
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                    {
                        JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                        cell.state = TControlCellStatus.jqccsChecked;
                    }
                }
                else
                {
                    //全不选
                    for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
                    {
                        JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();
                        cell.state = TControlCellStatus.jqccsNotChecked;
                    }
                }
            }
        }

        /// <summary>
        /// 批量填写退回描述
        /// </summary>
        private void btnBatch_Click(object sender, System.EventArgs e)
        {
            //选中的行号
            List<int> selectedRow = new List<int>();
            // Collects the rows whose column 1 checkbox is ticked, starting below the header.
            for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
            {
                JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();

                if (cell.state == TControlCellStatus.jqccsChecked)
                {
                    selectedRow.Add(i);
                }
            }

            if (selectedRow.Count == 0)
            {
                CommonMsgDlg.MsgDlg("请至少选择一个任务！");
                return;
            }

            ConfirmComment form = new ConfirmComment { IsPlugin = true, CommentType = "Reject" };

            if (OpenModalForm(form, @"批量填写退回说明", System.Windows.Forms.FormBorderStyle.FixedSingle) == System.Windows.Forms.DialogResult.OK)
            {
                _comment = form.Comment;

                // The same comment overwrites column 3 of each ticked row; unticked rows keep
                // their text.
                foreach (int i in selectedRow)
                {
                    axJQGridView1.GridData.set_CellData(3, i, _comment);
                }
            }
        }

        /// <summary>
        /// 确认按钮。
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            #region 确定

            // Records each ticked row's number together with the task title from column 2.
            for (int i = 2; i < axJQGridView1.GridData.RowCount; i++)
            {
                JQControlCell cell = axJQGridView1.GridData.GetCell(1, i).ConvertToControlCell();

                if (cell.state == TControlCellStatus.jqccsChecked)
                {
                    string taskName = axJQGridView1.GridData.GetCell(2, i).CellData;
                    _selectedTask.Add(i, taskName);
                }
            }

            if (_selectedTask.Count == 0)
            {
                CommonMsgDlg.MsgDlg("请至少选择一个任务！");
                return;
            }

            IList<CommonWebTableItem> item = new List<CommonWebTableItem>();
            // Matching is by title, not position. Each ticked title is compared with every
            // TaskItem entry, and every entry with that title receives the column 3 comment from
            // that row and is added to the result.
            foreach (KeyValuePair<int, string> kv in _selectedTask)
            {
                foreach (CommonWebTableItem i in TaskItem)
                {
                    if (i.Title == kv.Value)
                    {
                        i.Comment = axJQGridView1.GridData.GetCell(3, kv.Key).CellData;
                        item.Add(i);
                    }
                }
            }
            // Replaces TaskItem with only the ticked tasks, so the bound model sees just these
            // when RejectSubmit runs.
            TaskItem = item;

            Action("ModelNUploadPluginRejectComment.RejectSubmit");
            //关闭
            ParentForm.Close();

            #endregion
        }

        /// <summary>
        /// 取消按钮。
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            #region 取消
            // Closes without running any model action and leaves TaskItem as loaded.
            ParentForm.Close();
            #endregion
        }

    }
}
