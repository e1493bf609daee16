/*
 * A dialog that shows a read-only grid of operation statistics. The caller sets OperateStatistics,
 * and on load GetInformations flattens each entry into one row per form name. It also records in
 * _merge how many rows each entry produced. The grid then gets a header row titled according to
 * the RolDataState passed to the constructor and one data row per flattened item. Its first two
 * columns are merged over each entry's rows, so that entry's count and time show once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.DataState.CSModel;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.UI.Controls.UIDataQuery;
using CaltaFen.ROL.Workflow.Report;
using JQGridViewControl;
using CaltaFen.ROL.UI.EntityTree;


namespace CaltaFen.ROL.CS.DataUpload
{
    public class OperateStatisticsFrm : Form
    {
        private AxJQGridViewControl.AxJQGridView _gridView;
        private List<Information> _informations;
        /// <summary>
        /// Number of rows contributed by each OperateStatistics entry, in order; the load handler
        /// uses these counts to compute merge ranges.
        /// </summary>
        private List<int> _merge;

        private System.ComponentModel.IContainer components = null;
        private Button btnOK;
        private Panel panel2;
        private Panel panel1;

        private string ColumnNameFirst { get; set; }
        private string ColumnNameSecond { get; set; }
        private RolDataState State { get; set; }


        /// <summary>
        /// Leaves State and both column titles unset, so the first two header cells get null.
        /// </summary>
        public OperateStatisticsFrm()
        {
            InitializeComponent();
        }
        public OperateStatisticsFrm(RolDataState state)
        {
            InitializeComponent();
            this.State = state;
            // Any state other than the three handled here leaves both titles null.
            switch (state)
            {
                case RolDataState.DelayBacked:
                    ColumnNameFirst = "上报次序";
                    ColumnNameSecond = "上报时间";
                    break;
                case RolDataState.Confirmed:
                    ColumnNameFirst = "确认次序";
                    ColumnNameSecond = "确认时间";
                    break;
                case RolDataState.Backed:
                    ColumnNameFirst = "退回次序";
                    ColumnNameSecond = "退回时间";
                    break;
            }
        }

        /// <summary>
        /// Must be assigned before the form loads, since the Load handler reads it through
        /// GetInformations.
        /// </summary>
        public List<CSTableTool> OperateStatistics { get; set; }

        public void GetInformations()
        {
            _informations = new List<Information>();
            _merge = new List<int>();
            // Precondition: OperateStatistics is not null and each entry's Illustrates has at
            // least as many items as its FormNames, otherwise the list indexer throws. An entry
            // with no form names adds a 0 to _merge and no rows.
            for (int i = 0; i < OperateStatistics.Count(); i++)
            {
                int c = OperateStatistics[i].FormNames.Count;
                _merge.Add(c);
                for (int j = 0; j < c; j++)
                {                  
                    Information information = new Information(OperateStatistics[i].UploadCount, OperateStatistics[i].UploadTime, OperateStatistics[i].FormNames[j],OperateStatistics[i].Illustrates[j]);
                    _informations.Add(information);
                }
            }
        }

        void  OperateStatisticsFrm_Load(object sender,EventArgs e)
        {
            _informations = new List<Information>();
            _gridView = new AxJQGridViewControl.AxJQGridView();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit(); 
            this.panel1.Controls.Add(_gridView);
            _gridView.Dock = DockStyle.Fill;
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
            GetInformations();
            _gridView.BeginUpdate();
            try
            {
                // Five columns and two more rows than items: column 0 and row 0 are hidden, row 1
                // holds the headers and data starts at row 2.
                _gridView.GridData.Reset(5, _informations.Count + 2);
                _gridView.set_ColVisible(0, false);
                _gridView.set_RowVisible(0, false);

                JQGridCell cell = _gridView.GridData.GetCell(1, 1);
                cell.CellData = ColumnNameFirst;
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = TxCellTextAlign.teCellRight;

                cell = _gridView.GridData.GetCell(2, 1);
                cell.CellData = ColumnNameSecond;
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = TxCellTextAlign.teCellRight;

                cell = _gridView.GridData.GetCell(3, 1);
                cell.CellData = "报表/单位";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = TxCellTextAlign.teCellRight;

                cell = _gridView.GridData.GetCell(4, 1);
                cell.CellData = "说明";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = TxCellTextAlign.teCellRight;

                _gridView.LockHead(1, 1);

                _gridView.GridData.set_ColWidths(1, 60);
                _gridView.GridData.set_ColWidths(2, 90);
                // The form-name column takes the grid width minus 415, while the other columns
                // have fixed widths.
                _gridView.GridData.set_ColWidths(3, _gridView.Width - 415);
                _gridView.GridData.set_ColWidths(4, 200);
                int c = _informations.Count;
                for (int i = 0; i < c; i++)
                {             
                    cell = _gridView.GridData.GetCell(1, i + 2);
                    // The first cell's current background colour is read, written back, and then
                    // applied to the other three cells of the row.
                    uint col = cell.BackColor;
                    cell.BackColor = col;
                    cell.CellData = _informations[i].UploadCount;
                    cell.CanModify = false;
                    cell.VertAlign = TxCellTextAlign.teCellCenter;
                    cell.HorzAlign = TxCellTextAlign.teCellRight;

                    cell = _gridView.GridData.GetCell(2, i + 2);
                    cell.CellData = _informations[i].UploadTime;
                    cell.BackColor = col;
                    cell.CanModify = false;
                    cell.WrapLine = true;
                    cell.VertAlign = TxCellTextAlign.teCellCenter;
                    cell.HorzAlign = TxCellTextAlign.teCellRight;
                    
                    cell = _gridView.GridData.GetCell(3, i + 2);
                    cell.BackColor = col;
                    cell.CellData = _informations[i].FormName;
                    cell.CanModify = false;
                    cell.WrapLine = true;

                    cell = _gridView.GridData.GetCell(4, i + 2);
                    cell.BackColor = col;
                    // An empty or null illustration shows a dash placeholder instead of a blank
                    // cell.
                    cell.CellData = string.IsNullOrEmpty(_informations[i].Illustrate) ? "——" : _informations[i].Illustrate;
                    cell.CanModify = false;
                    cell.WrapLine = true;
                    _gridView.GridData.set_RowAutoSize(i + 2, true);
                }
                int k = 0;
                foreach (int cou in _merge)
                {
                    // Each entry's rows are merged in columns 1 and 2 from row 2+k to row 1+k+cou.
                    // For example, _merge = [2, 3] first merges rows 2–3, then with k = 2 merges
                    // rows 4–6.
                    _gridView.GridData.Merge(1, 2 + k, 1, 1 + k + cou);
                    _gridView.GridData.Merge(2, 2 + k, 2, 1 + k + cou);
                    k += cou; 
                }

                _gridView.AutoSize = true;
            }
            finally
            {
                // This sits in finally so the grid leaves update mode even if filling throws.
                _gridView.EndUpdate();
            }

        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Also wires Load to the grid-building handler and makes btnOK the accept button, so
        /// pressing Enter closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.panel2 = new Panel();
            this.panel1 = new Panel();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.None;
            this.btnOK.Location = new Point(282, 10);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 549);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(644, 45);
            this.panel2.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(644, 549);
            this.panel1.TabIndex = 4;
            // 
            // OperateStatisticsFrm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(644, 594);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OperateStatisticsFrm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "退回明细查看";
            this.Load += new EventHandler(this.OperateStatisticsFrm_Load);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
