namespace CaltaFen.ROL.Client.Query.GridBlock
{
    partial class GridBlockCtrl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridBlockCtrl));
            this.Gridpanel = new System.Windows.Forms.Panel();
            this._gridView = new AxJQGridViewControl.AxJQGridView();
            this.UpTitlePanel = new System.Windows.Forms.Panel();
            this.TopTitlePanel = new System.Windows.Forms.Panel();
            this.TopMidLbl = new System.Windows.Forms.Label();
            this.TopRightLbl = new System.Windows.Forms.Label();
            this.TopLeftLbl = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pageSelect = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.DownTitlepanel = new System.Windows.Forms.Panel();
            this.BottomTitlepanel = new System.Windows.Forms.Panel();
            this.BottomRightLbl = new System.Windows.Forms.Label();
            this.BottomMidLbl = new System.Windows.Forms.Label();
            this.BottonLeftLbl = new System.Windows.Forms.Label();
            this.conditionTreeCtrl = new ConditionTreeCtrl();
            this.Gridpanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
            this.TopTitlePanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.BottomTitlepanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Gridpanel
            // 
            this.Gridpanel.Controls.Add(this._gridView);
            this.Gridpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Gridpanel.Location = new System.Drawing.Point(0, 26);
            this.Gridpanel.Name = "Gridpanel";
            this.Gridpanel.Size = new System.Drawing.Size(399, 257);
            this.Gridpanel.TabIndex = 6;
            // 
            // _gridView
            // 
            this._gridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridView.Location = new System.Drawing.Point(0, 0);
            this._gridView.Name = "_gridView";
            this._gridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_gridView.OcxState")));
            this._gridView.Size = new System.Drawing.Size(399, 257);
            this._gridView.TabIndex = 0;
            // 
            // UpTitlePanel
            // 
            this.UpTitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.UpTitlePanel.Location = new System.Drawing.Point(0, 0);
            this.UpTitlePanel.Name = "UpTitlePanel";
            this.UpTitlePanel.Size = new System.Drawing.Size(399, 0);
            this.UpTitlePanel.TabIndex = 17;
            this.UpTitlePanel.Visible = false;
            // 
            // TopTitlePanel
            // 
            this.TopTitlePanel.Controls.Add(this.TopMidLbl);
            this.TopTitlePanel.Controls.Add(this.TopRightLbl);
            this.TopTitlePanel.Controls.Add(this.TopLeftLbl);
            this.TopTitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopTitlePanel.Location = new System.Drawing.Point(0, 0);
            this.TopTitlePanel.Name = "TopTitlePanel";
            this.TopTitlePanel.Size = new System.Drawing.Size(399, 0);
            this.TopTitlePanel.TabIndex = 15;
            this.TopTitlePanel.Visible = false;
            // 
            // TopMidLbl
            // 
            this.TopMidLbl.AutoSize = true;
            this.TopMidLbl.Location = new System.Drawing.Point(156, 6);
            this.TopMidLbl.Name = "TopMidLbl";
            this.TopMidLbl.Size = new System.Drawing.Size(0, 12);
            this.TopMidLbl.TabIndex = 2;
            // 
            // TopRightLbl
            // 
            this.TopRightLbl.AutoSize = true;
            this.TopRightLbl.Location = new System.Drawing.Point(388, 6);
            this.TopRightLbl.Name = "TopRightLbl";
            this.TopRightLbl.Size = new System.Drawing.Size(0, 12);
            this.TopRightLbl.TabIndex = 1;
            // 
            // TopLeftLbl
            // 
            this.TopLeftLbl.AutoSize = true;
            this.TopLeftLbl.Location = new System.Drawing.Point(8, 6);
            this.TopLeftLbl.Name = "TopLeftLbl";
            this.TopLeftLbl.Size = new System.Drawing.Size(0, 12);
            this.TopLeftLbl.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.pageSelect);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 283);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(399, 37);
            this.panel1.TabIndex = 21;
            this.panel1.Visible = false;
            // 
            // pageSelect
            // 
            this.pageSelect.AutoSize = true;
            this.pageSelect.BackColor = System.Drawing.SystemColors.Control;
            this.pageSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageSelect.Location = new System.Drawing.Point(0, 0);
            this.pageSelect.Name = "pageSelect";
            this.pageSelect.PageCount = 0;
            this.pageSelect.PageIndex = 0;
            this.pageSelect.Size = new System.Drawing.Size(399, 37);
            this.pageSelect.TabIndex = 10;
            this.pageSelect.TotalCount = 0;
            this.pageSelect.Visible = false;
            this.pageSelect.Click += new System.EventHandler(this.OnCellClick);
            // 
            // DownTitlepanel
            // 
            this.DownTitlepanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.DownTitlepanel.Location = new System.Drawing.Point(0, 320);
            this.DownTitlepanel.Name = "DownTitlepanel";
            this.DownTitlepanel.Size = new System.Drawing.Size(399, 0);
            this.DownTitlepanel.TabIndex = 20;
            this.DownTitlepanel.Visible = false;
            // 
            // BottomTitlepanel
            // 
            this.BottomTitlepanel.Controls.Add(this.BottomRightLbl);
            this.BottomTitlepanel.Controls.Add(this.BottomMidLbl);
            this.BottomTitlepanel.Controls.Add(this.BottonLeftLbl);
            this.BottomTitlepanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BottomTitlepanel.Location = new System.Drawing.Point(0, 320);
            this.BottomTitlepanel.Name = "BottomTitlepanel";
            this.BottomTitlepanel.Size = new System.Drawing.Size(399, 0);
            this.BottomTitlepanel.TabIndex = 19;
            this.BottomTitlepanel.Visible = false;
            // 
            // BottomRightLbl
            // 
            this.BottomRightLbl.AutoSize = true;
            this.BottomRightLbl.Location = new System.Drawing.Point(347, 8);
            this.BottomRightLbl.Name = "BottomRightLbl";
            this.BottomRightLbl.Size = new System.Drawing.Size(0, 12);
            this.BottomRightLbl.TabIndex = 2;
            // 
            // BottomMidLbl
            // 
            this.BottomMidLbl.AutoSize = true;
            this.BottomMidLbl.Location = new System.Drawing.Point(156, 8);
            this.BottomMidLbl.Name = "BottomMidLbl";
            this.BottomMidLbl.Size = new System.Drawing.Size(0, 12);
            this.BottomMidLbl.TabIndex = 1;
            // 
            // BottonLeftLbl
            // 
            this.BottonLeftLbl.AutoSize = true;
            this.BottonLeftLbl.Location = new System.Drawing.Point(8, 8);
            this.BottonLeftLbl.Name = "BottonLeftLbl";
            this.BottonLeftLbl.Size = new System.Drawing.Size(0, 12);
            this.BottonLeftLbl.TabIndex = 0;
            // 
            // conditionTreeCtrl
            // 
            this.conditionTreeCtrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.conditionTreeCtrl.Location = new System.Drawing.Point(0, 0);
            this.conditionTreeCtrl.Name = "conditionTreeCtrl";
            this.conditionTreeCtrl.Size = new System.Drawing.Size(399, 26);
            this.conditionTreeCtrl.TabIndex = 1;
            this.conditionTreeCtrl.Visible = false;
            // 
            // GridBlockCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Gridpanel);
            this.Controls.Add(this.conditionTreeCtrl);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.DownTitlepanel);
            this.Controls.Add(this.BottomTitlepanel);
            this.Controls.Add(this.UpTitlePanel);
            this.Controls.Add(this.TopTitlePanel);
            this.Name = "GridBlockCtrl";
            this.Size = new System.Drawing.Size(399, 320);
            this.Load += new System.EventHandler(this.GridBlockCtrl_Load);
            this.Gridpanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
            this.TopTitlePanel.ResumeLayout(false);
            this.TopTitlePanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.BottomTitlepanel.ResumeLayout(false);
            this.BottomTitlepanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.Panel Gridpanel;
        private System.Windows.Forms.Panel UpTitlePanel;
        private System.Windows.Forms.Panel TopTitlePanel;
        private System.Windows.Forms.Label TopMidLbl;
        private System.Windows.Forms.Label TopRightLbl;
        private System.Windows.Forms.Label TopLeftLbl;
        private System.Windows.Forms.Panel panel1;
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect;
        private System.Windows.Forms.Panel DownTitlepanel;
        private System.Windows.Forms.Panel BottomTitlepanel;
        private System.Windows.Forms.Label BottomRightLbl;
        private System.Windows.Forms.Label BottomMidLbl;
        private System.Windows.Forms.Label BottonLeftLbl;
        private ConditionTreeCtrl conditionTreeCtrl;
    }
}
