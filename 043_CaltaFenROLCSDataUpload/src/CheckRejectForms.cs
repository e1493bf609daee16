/*
 * Shows, in a two-tab dialog, the forms that were sent back (returned) for one task, period, data
 * area and entity, with paging. The constructor stores the query parameters, and OnLoad shows or
 * hides the second tab and then loads page one. BindControl runs the model action
 * "ModelNCheckRejectForms.CheckRejectForms", whose provider is bound to this form's properties. It
 * then updates the pager and calls BindData, which redraws a single runtime-created grid inside
 * whichever tab is selected. Switching tabs or pages resets or changes PageIndex and repeats that
 * load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataUpload
{
    public class CheckRejectForms : CaltaFen.ROL.UI.Window.UIForm
    {
        /// <summary>
        /// Created in InitialGridFirst rather than by the designer; the same instance is moved
        /// between tabPage1 and tabPage2 by BindData.
        /// </summary>
        private AxJQGridViewControl.AxJQGridView _gridViewFirst;
        private IContainer components;
        private System.Windows.Forms.Panel panel1;
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TabControl tabReject;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        /// <summary>
        /// Carries the eight property bindings set up in InitializeComponent, linking this form's
        /// properties to the ModelNCheckRejectForms model.
        /// </summary>
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource CheckRejectFormsProvider;

        //String used to save current form slice info
        string _current = String.Empty;

        public CheckRejectForms(int taskId, string period, string dataAreaCode, string entityKey, string value)
        {
            InitializeComponent();
            TaskId = taskId;
            Period = period;
            DataAreaCode = dataAreaCode;
            EntityKey = entityKey;
            _current = value;
        }

        protected override void OnLoad(EventArgs e)
        {
            // With no current rejections the second tab (index 1, tabPage2) is removed, leaving
            // only the statistics tab.
            if (!HasCurrent)
                this.tabReject.TabPages.RemoveAt(1);
            else if (!this.tabReject.TabPages.ContainsKey("tabPage2"))
            {
                this.tabReject.TabPages.Add("当前退回表单");
            }
            // The grid must exist before InitialDataGridView, because BindData reparents and fills
            // it.
            InitialGridFirst();
            InitialDataGridView();
        }


        #region Parameters

        public string EntityKey { get; set; }

        /// <summary>
        /// Bound to the provider, so the loading action can tell which tab is being requested: 0
        /// for statistics, 1 for the current rejections.
        /// </summary>
        public int SelectedIndex { get; set; }

        /// <summary>
        /// Zero-based, while the pager is one-based; InitialDataGridView and pageSelect1_SelectPage
        /// convert between them.
        /// </summary>
        public int PageIndex { get; set; }

        public int PageCount { get; set; }

        /// <summary>
        /// Rows for the current page; each item supplies Index, FormName and RejectTimes to the
        /// grid.
        /// </summary>
        public List<CaltaFen.ROL.DataState.CSModel.CheckRejectFormsItem> CheckRejectFormItems { get; set; }

        public int TaskId { get; set; }
        public string Period { get; set; }
        public string DataAreaCode { get; set; }

        private bool HasCurrent
        {
            get
            {
                // For example "3/2" gives true and "3/0" gives false; a value without '/' makes
                // index 1 out of range and throws.
                return !(_current.Split('/')[1].Equals("0"));
            }
        }
        #endregion
        #region Events
        private void tabReject_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears the previous tab's rows before reloading, so BindData never shows the other
            // tab's items.
            this.CheckRejectFormItems = new List<CaltaFen.ROL.DataState.CSModel.CheckRejectFormsItem>();
            SelectedIndex = this.tabReject.SelectedIndex;
            InitialDataGridView();
        }
        #endregion

        #region Method
        private void InitialDataGridView()
        {
            // Always restarts at the first page: PageIndex 0 shown to the user as page 1.
            PageIndex = 0;
            this.pageSelect1.PageIndex = PageIndex + 1;
            BindControl();
        }

        /// <summary>
        /// Init GridView
        /// </summary>
        private void InitialGridFirst()
        {
            // The grid starts in tabPage1 with 4 columns and 20 rows; column 0 and row 0 are
            // hidden, so headers sit in row 1 and data begins at row 2.
            this._gridViewFirst = new AxJQGridViewControl.AxJQGridView();
            ((System.ComponentModel.ISupportInitialize)(this._gridViewFirst)).BeginInit();
            this.tabPage1.Controls.Add(this._gridViewFirst);
            this._gridViewFirst.Dock = System.Windows.Forms.DockStyle.Fill;
            ((System.ComponentModel.ISupportInitialize)(this._gridViewFirst)).EndInit();
            this._gridViewFirst.BeginUpdate();
            try
            {
                this._gridViewFirst.GridData.Reset(4, 20);
                this._gridViewFirst.set_ColVisible(0, false);
                this._gridViewFirst.set_RowVisible(0, false);

                JQGridViewControl.JQGridCell cell;
                cell = this._gridViewFirst.GridData.GetCell(1, 1);
                cell.CellData = "序号";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                cell = this._gridViewFirst.GridData.GetCell(2, 1);
                cell.CellData = "表单名称";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                cell = this._gridViewFirst.GridData.GetCell(3, 1);
                cell.CellData = "退回次数";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;
                // LockHead(1, 1) keeps the header row fixed while the grid scrolls.
                this._gridViewFirst.LockHead(1, 1);

                this._gridViewFirst.GridData.set_ColWidths(1, 60);
                // The name column takes what is left after the two 60-pixel columns plus 20 more;
                // a 480-wide grid gives it 340.
                this._gridViewFirst.GridData.set_ColWidths(2, this._gridViewFirst.Width - 140);
                this._gridViewFirst.GridData.set_ColWidths(3, 60);
            }
            finally
            {
                this._gridViewFirst.EndUpdate();
            }
        }

        #region Bind data
        private void BindControl()
        {
            try
            {
                // The wait animation is ended in the finally block, so it closes even if the
                // action throws.
                CaltaFen.CommonControl.ShowGIFProc.Start(string.Empty, "系统正在处理当前请求，请稍候");
                // Runs the model action, which works through CheckRejectFormsProvider; PageCount
                // and CheckRejectFormItems are read right after it returns.
                Action("ModelNCheckRejectForms.CheckRejectForms");
            }
            finally
            {
                // Brings the dialog back to the front once the wait animation has been shown over
                // it.
                this.Activate();
                CaltaFen.CommonControl.ShowGIFProc.End();
            }
            this.pageSelect1.PageCount = this.PageCount;
            // TotalCount is the number of items returned for this page, not a count across all
            // pages.
            this.pageSelect1.TotalCount = CheckRejectFormItems.Count;
            this.pageSelect1.CheckPageState();

            BindData();
        }
        /// <summary>
        /// Redraws the shared grid from CheckRejectFormItems. It first moves the grid into the page
        /// of the selected tab.
        /// </summary>
        public void BindData()
        {
            int fieldCount;
            JQGridViewControl.JQGridCell cell;
            if (tabReject.SelectedIndex == 0)
            {
                // Re-adding the control moves it out of tabPage2 if the other tab was shown last.
                this.tabPage1.Controls.Add(this._gridViewFirst);

                fieldCount = CheckRejectFormItems.Count;

                _gridViewFirst.BringToFront();
                this._gridViewFirst.BeginUpdate();

                // The statistics layout keeps a fixed 20 rows, so data rows run from 2 to 19.
                this._gridViewFirst.GridData.Reset(4, 20);
                this._gridViewFirst.set_ColVisible(0, false);
                this._gridViewFirst.set_RowVisible(0, false);

                cell = this._gridViewFirst.GridData.GetCell(1, 1);
                cell.CellData = "序号";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                cell = this._gridViewFirst.GridData.GetCell(2, 1);
                cell.CellData = "表单名称";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                cell = this._gridViewFirst.GridData.GetCell(3, 1);
                cell.CellData = "退回次数";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                this._gridViewFirst.LockHead(1, 1);

                this._gridViewFirst.GridData.set_ColWidths(1, 60);
                this._gridViewFirst.GridData.set_ColWidths(2, this._gridViewFirst.Width - 140);
                this._gridViewFirst.GridData.set_ColWidths(3, 60);

                int row;
                for (row = 0; row < fieldCount; row++)
                {
                    cell = this._gridViewFirst.GridData.GetCell(1, row + 2);
                    // The first column's back colour is copied to the other cells of the row so
                    // that all cells in the row match.
                    uint bckgcolor = cell.BackColor;
                    cell.BackColor = bckgcolor;

                    cell.CellData = CheckRejectFormItems[row].Index.ToString();
                    cell.CanModify = false;
                    cell.VertAlign = JQGridViewControl.TxCellTextAlign.cellTextLeft;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                    cell = this._gridViewFirst.GridData.GetCell(2, row + 2);
                    cell.CellData = CheckRejectFormItems[row].FormName;
                    cell.BackColor = bckgcolor;
                    cell.CanModify = false;
                    cell.WrapLine = true;
                    cell.VertAlign = JQGridViewControl.TxCellTextAlign.cellTextLeft;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextLeft;

                    cell = this._gridViewFirst.GridData.GetCell(3, row + 2);
                    cell.BackColor = bckgcolor;
                    cell.CellData = CheckRejectFormItems[row].RejectTimes.ToString();
                    cell.CanModify = false;
                    cell.VertAlign = JQGridViewControl.TxCellTextAlign.cellTextLeft;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;
                    cell.WrapLine = true;

                    // Lets the row height grow for wrapped form names.
                    this._gridViewFirst.GridData.set_RowAutoSize(row + 2, true);
                }
                this._gridViewFirst.AutoSize = true;
                this._gridViewFirst.EndUpdate();
            }
            else
            {
                // Current-rejection tab: same grid, but only the index and name columns, with no
                // reject count.
                this.tabPage2.Controls.Add(this._gridViewFirst);

                fieldCount = CheckRejectFormItems.Count;
                _gridViewFirst.BringToFront();
                this._gridViewFirst.BeginUpdate();

                // Rows are sized to the data: 5 items give 7 rows (hidden row 0, header row 1,
                // data rows 2 to 6).
                this._gridViewFirst.GridData.Reset(3, fieldCount + 2);
                this._gridViewFirst.set_ColVisible(0, false);
                this._gridViewFirst.set_RowVisible(0, false);

                cell = this._gridViewFirst.GridData.GetCell(1, 1);
                cell.CellData = "序号";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                cell = this._gridViewFirst.GridData.GetCell(2, 1);
                cell.CellData = "表单名称";
                cell.SilverHead = true;
                cell.CanModify = false;
                cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                this._gridViewFirst.LockHead(1, 1);

                this._gridViewFirst.GridData.set_ColWidths(1, 60);
                // With only one 60-pixel neighbour, the name column takes the width minus 80.
                this._gridViewFirst.GridData.set_ColWidths(2, this._gridViewFirst.Width - 80);
                int row;
                for (row = 0; row < fieldCount; row++)
                {
                    cell = this._gridViewFirst.GridData.GetCell(1, row + 2);
                    uint bckgcolor = cell.BackColor;
                    cell.BackColor = bckgcolor;

                    cell.CellData = CheckRejectFormItems[row].Index.ToString();
                    cell.CanModify = false;
                    cell.VertAlign = JQGridViewControl.TxCellTextAlign.cellTextLeft;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextCenter;

                    cell = this._gridViewFirst.GridData.GetCell(2, row + 2);
                    cell.CellData = CheckRejectFormItems[row].FormName;
                    cell.BackColor = bckgcolor;
                    cell.CanModify = false;
                    cell.WrapLine = true;
                    cell.VertAlign = JQGridViewControl.TxCellTextAlign.cellTextLeft;
                    cell.HorzAlign = JQGridViewControl.TxCellTextAlign.cellTextLeft;

                    this._gridViewFirst.GridData.set_RowAutoSize(row + 2, true);
                }
                this._gridViewFirst.AutoSize = true;
                this._gridViewFirst.EndUpdate();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// The pager reports one-based page numbers: selecting page 3 sets PageIndex to 2 before
        /// reloading.
        /// </summary>
        private void pageSelect1_SelectPage(int index)
        {
            PageIndex = index - 1;
            this.BindControl();
        }

        #region Component design
        /// <summary>
        /// Disposes designer components, including CheckRejectFormsProvider, which was created with
        /// this container.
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
        /// Designer layout: a pager docked at the bottom and the tab control filling the rest. It
        /// also registers ModelNCheckRejectForms in Models with CheckRejectFormsProvider, the model
        /// name that BindControl's action refers to.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.CheckRejectFormsProvider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.pageSelect1 = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabReject = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabReject.SuspendLayout();
            this.SuspendLayout();
            // 
            // CheckRejectFormsProvider
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "EntityKey";
            propertyBinding1.Name = "EntityKey";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "PageIndex";
            propertyBinding2.Name = "PageIndex";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "PageCount";
            propertyBinding3.Name = "PageCount";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "CheckRejectFormItems";
            propertyBinding4.Name = "CheckRejectFormItems";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "SelectedIndex";
            propertyBinding5.Name = "SelectedIndex";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "TaskId";
            propertyBinding6.Name = "TaskId";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "Period";
            propertyBinding7.Name = "Period";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "DataAreaCode";
            propertyBinding8.Name = "DataAreaCode";
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding1);
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding2);
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding3);
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding4);
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding5);
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding6);
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding7);
            this.CheckRejectFormsProvider.Bindings.Add(propertyBinding8);
            this.CheckRejectFormsProvider.CanSetNull = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pageSelect1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 412);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(490, 35);
            this.panel1.TabIndex = 1;
            // 
            // pageSelect1
            // 
            this.pageSelect1.AutoSize = true;
            this.pageSelect1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageSelect1.Location = new System.Drawing.Point(0, 0);
            this.pageSelect1.Name = "pageSelect1";
            this.pageSelect1.PageCount = 0;
            this.pageSelect1.PageIndex = 0;
            this.pageSelect1.Size = new System.Drawing.Size(490, 35);
            this.pageSelect1.TabIndex = 0;
            this.pageSelect1.TotalCount = 0;
            this.pageSelect1.SelectPage += new CaltaFen.CommonControl.Control.PageSelect.DelegatePageSelect(this.pageSelect1_SelectPage);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tabReject);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(490, 409);
            this.panel2.TabIndex = 2;
            // 
            // tabReject
            // 
            this.tabReject.Controls.Add(this.tabPage1);
            this.tabReject.Controls.Add(this.tabPage2);
            this.tabReject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabReject.Location = new System.Drawing.Point(0, 0);
            this.tabReject.Name = "tabReject";
            this.tabReject.SelectedIndex = 0;
            this.tabReject.Size = new System.Drawing.Size(490, 409);
            this.tabReject.TabIndex = 0;
            this.tabReject.SelectedIndexChanged += new System.EventHandler(this.tabReject_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(482, 384);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "退回表单统计";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(482, 384);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "当前退回表单";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // CheckRejectForms
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 450);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTCheckRejectForms";
            modelDefine1.Name = "ModelNCheckRejectForms";
            modelDefine1.Provider = this.CheckRejectFormsProvider;
            modelDefine1.ProviderType = "UI.CS.CheckRejectForms.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Browse;
            this.Models.Add(modelDefine1);
            this.Name = "CheckRejectForms";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "查看退回表单";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tabReject.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
