/*
 * Small modal dialog asking whether row-direction or column-direction data forms the chart axis;
 * the caller shows it and reads Direction afterwards.
 */
using System;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput.ChartDataSource
{
    /// <summary>
    /// 图形分析的方向选择：行方向数据作坐标轴（Direction = true）还是列方向数据作坐标轴。
    /// Direction goes to GenerateChartDataSource as "DataInupt_Chart_RowDirDataIsAxis".
    /// </summary>
    public class RowOrColFrm : Form
    {
        private readonly RadioButton _rdoRow = new RadioButton();
        private readonly RadioButton _rdoCol = new RadioButton();

        public RowOrColFrm()
        {
            Text = "选择数据方向";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new System.Drawing.Size(240, 110);
            _rdoRow.Text = "按行方向数据作坐标轴";
            _rdoRow.AutoSize = true;
            // Row direction is preselected, so Direction is true unless the user picks the column
            // option.
            _rdoRow.Checked = true;
            _rdoRow.Location = new System.Drawing.Point(20, 14);
            _rdoCol.Text = "按列方向数据作坐标轴";
            _rdoCol.AutoSize = true;
            _rdoCol.Location = new System.Drawing.Point(20, 40);
            Button btnOk = new Button();
            btnOk.Text = "确定";
            // Setting DialogResult on the buttons closes the modal dialog with that result without
            // a click handler.
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new System.Drawing.Point(54, 74);
            Button btnCancel = new Button();
            btnCancel.Text = "取消";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(136, 74);
            Controls.Add(_rdoRow);
            Controls.Add(_rdoCol);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            // Enter confirms and Escape cancels.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// true：行方向数据作坐标轴；false：列方向数据作坐标轴
        /// </summary>
        public bool Direction
        {
            // Both radio buttons sit in the same container, so they exclude each other and an
            // unchecked row option means column. The value stays readable after Cancel, so callers
            // check the dialog result first.
            get { return _rdoRow.Checked; }
        }
    }
}
