/*
 * Lists the indicator items of the current query block in a grid, each with a checkbox and an
 * ascending/descending choice. On OK it turns the ticked rows into a sort string. The caller sets
 * IsSort and CurrentBlockItem, calls InitSortFields to fill both SortFields and the grid, shows
 * the dialog, and reads SortString after it closes with OK. Grid row i and SortFields[i] always
 * describe the same item: both are filled in one loop, and the grid allows no added or deleted
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.QueryPanel.Common;

namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    /// <summary>
    /// 排序（排名）设置：勾选查询块的指标项并选升序或降序，结果为"代码+;代码-"形式的排序串
    /// </summary>
    public class QuerySortSettingForm : Form
    {
        /// <summary>
        /// These texts are both the combo values and the comparison key in buttonOK_Click, so
        /// changing one also changes which direction is parsed.
        /// </summary>
        private const string Ascending = "升序";
        private const string Descending = "降序";

        private readonly DataGridView gridFields = new DataGridView();
        private readonly DataGridViewCheckBoxColumn columnUse = new DataGridViewCheckBoxColumn();
        private readonly DataGridViewComboBoxColumn columnOrder = new DataGridViewComboBoxColumn();

        /// <summary>
        /// true为排序设置，false为排名设置
        /// </summary>
        public bool IsSort { get; set; }

        /// <summary>
        /// 当前查询块
        /// </summary>
        public QueryBlockItem CurrentBlockItem { get; set; }

        /// <summary>
        /// 可参与排序的指标项
        /// </summary>
        public List<QuerySelectItem> SortFields { get; private set; }

        /// <summary>
        /// 确定后的排序串，如"A01+;B02-"
        /// </summary>
        public string SortString { get; private set; }

        public QuerySortSettingForm()
        {
            SortFields = new List<QuerySelectItem>();
            // SortString starts empty, so a dialog closed without OK leaves an empty string, not
            // null.
            SortString = string.Empty;

            columnUse.HeaderText = "选择";
            columnUse.Width = 50;
            DataGridViewTextBoxColumn columnTitle = new DataGridViewTextBoxColumn();
            columnTitle.HeaderText = "指标";
            columnTitle.ReadOnly = true;
            columnTitle.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            columnOrder.HeaderText = "方式";
            columnOrder.Items.AddRange(Ascending, Descending);
            gridFields.Columns.AddRange(columnUse, columnTitle, columnOrder);
            // Blocking user-added and user-deleted rows keeps the grid rows index-aligned with
            // SortFields.
            gridFields.AllowUserToAddRows = false;
            gridFields.AllowUserToDeleteRows = false;
            gridFields.RowHeadersVisible = false;
            gridFields.Dock = DockStyle.Fill;

            Button buttonOK = new Button { Text = "确定", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right };
            Button buttonCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right };
            buttonOK.Click += buttonOK_Click;
            FlowLayoutPanel panelButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);

            this.Controls.Add(gridFields);
            this.Controls.Add(panelButtons);
            this.AcceptButton = buttonOK;
            this.CancelButton = buttonCancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Size = new System.Drawing.Size(360, 320);
        }

        /// <summary>
        /// 取当前查询块指标类拖拽项中的指标，列入表格
        /// </summary>
        public void InitSortFields()
        {
            this.Text = IsSort ? "排序设置" : "排名设置";
            // Both lists are cleared first, so calling this again after changing CurrentBlockItem
            // or IsSort rebuilds everything from scratch.
            SortFields.Clear();
            gridFields.Rows.Clear();
            if (CurrentBlockItem == null || CurrentBlockItem.QueryDrags == null)
            {
                return;
            }
            foreach (QueryDragDefine drag in CurrentBlockItem.QueryDrags)
            {
                // Only drags of type Field, GridFieldRow or GridFieldCol that have items
                // contribute rows; all other drags are skipped.
                if (drag.SelectItems == null || (drag.DragType != QueryDragType.Field && drag.DragType != QueryDragType.GridFieldRow && drag.DragType != QueryDragType.GridFieldCol))
                {
                    continue;
                }
                foreach (QuerySelectItem selectItem in drag.SelectItems)
                {
                    SortFields.Add(selectItem);
                    // Every row starts unticked with descending order.
                    gridFields.Rows.Add(false, selectItem.Title, Descending);
                }
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // EndEdit commits a checkbox or combo that is still being edited, so the last click is
            // included when the cell values are read.
            gridFields.EndEdit();
            List<string> values = new List<string>();
            for (int i = 0; i < SortFields.Count; i++)
            {
                DataGridViewRow row = gridFields.Rows[i];
                // Convert.ToBoolean turns a null cell value into false, so untouched rows count as
                // unticked.
                if (Convert.ToBoolean(row.Cells[0].Value))
                {
                    // Anything other than the ascending text maps to '-'. For example, A01 ticked
                    // ascending and B02 ticked descending give "A01+;B02-", and no ticks give an
                    // empty string.
                    values.Add(SortFields[i].Code + (Ascending.Equals(row.Cells[2].Value) ? "+" : "-"));
                }
            }
            SortString = string.Join(";", values.ToArray());
        }
    }
}
