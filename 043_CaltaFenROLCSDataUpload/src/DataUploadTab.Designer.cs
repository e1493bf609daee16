namespace CaltaFen.ROL.CS.DataUpload
{
    partial class DataUploadTab
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding11 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding12 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding13 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding14 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding15 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding16 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataUploadTab));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.DataUploadTabProvider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            this.panel6 = new System.Windows.Forms.Panel();
            this.pageSelect1 = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // DataUploadTabProvider
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "Items";
            propertyBinding1.Name = "Items";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "SelectedIndex";
            propertyBinding2.Name = "SelectedIndex";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "GridData";
            propertyBinding3.Name = "GridData";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "State";
            propertyBinding4.Name = "State";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "SelectedKeys";
            propertyBinding5.Name = "SelectedKeys";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "ViewAllChildren";
            propertyBinding6.Name = "ViewAllChildren";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "PageIndex";
            propertyBinding7.Name = "PageIndex";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "PageCount";
            propertyBinding8.Name = "PageCount";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "ErrorInfo";
            propertyBinding9.Name = "ErrorInfo";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "Info";
            propertyBinding10.Name = "Info";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "EntityId";
            propertyBinding11.Name = "EntityId";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "ErrorInfoUnhandle";
            propertyBinding12.Name = "ErrorInfoUnhandle";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "OperateStatistics";
            propertyBinding13.Name = "OperateStatistics";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "ViewRejectForms";
            propertyBinding14.Name = "ViewRejectForms";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "WorkFlowToDoItems";
            propertyBinding15.Name = "WorkFlowToDoItems";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "IsSupportUploadFlow";
            propertyBinding16.Name = "IsSupportUploadFlow";
            this.DataUploadTabProvider.Bindings.Add(propertyBinding1);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding2);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding3);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding4);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding5);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding6);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding7);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding8);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding9);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding10);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding11);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding12);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding13);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding14);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding15);
            this.DataUploadTabProvider.Bindings.Add(propertyBinding16);
            this.DataUploadTabProvider.CanSetNull = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(624, 20);
            this.panel1.TabIndex = 2;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.tabControl1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(414, 20);
            this.panel4.TabIndex = 2;
            // 
            // tabControl1
            // 
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(414, 20);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.comboBox1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(414, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(210, 20);
            this.panel3.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 14);
            this.label1.TabIndex = 1;
            this.label1.Text = "查看模式：";
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "直接下级单位",
            "所有下级单位"});
            this.comboBox1.Location = new System.Drawing.Point(83, 0);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(124, 20);
            this.comboBox1.TabIndex = 0;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.Controls.Add(this.panel5);
            this.panel2.Controls.Add(this.panel6);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 20);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(624, 396);
            this.panel2.TabIndex = 3;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.axJQGridView1);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(624, 361);
            this.panel5.TabIndex = 0;
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView1.Location = new System.Drawing.Point(0, 0);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView1.OcxState")));
            this.axJQGridView1.Size = new System.Drawing.Size(624, 361);
            this.axJQGridView1.TabIndex = 1;
            this.axJQGridView1.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.axJQGridView1_OnCellClick);
            this.axJQGridView1.OnSetEditData += new AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEventHandler(this.axJQGridView1_OnSetEditData);
            this.axJQGridView1.OnDblClick += new System.EventHandler(this.axJQGridView1_OnDblClick);
            this.axJQGridView1.SizeChanged += new System.EventHandler(this.axJQGridView1_SizeChanged);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.pageSelect1);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel6.Location = new System.Drawing.Point(0, 361);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(624, 35);
            this.panel6.TabIndex = 1;
            // 
            // pageSelect1
            // 
            this.pageSelect1.AutoSize = true;
            this.pageSelect1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageSelect1.Location = new System.Drawing.Point(0, 0);
            this.pageSelect1.Name = "pageSelect1";
            this.pageSelect1.PageCount = 0;
            this.pageSelect1.PageIndex = 0;
            this.pageSelect1.Size = new System.Drawing.Size(624, 35);
            this.pageSelect1.TabIndex = 0;
            this.pageSelect1.TotalCount = 0;
            this.pageSelect1.SelectPage += new CaltaFen.CommonControl.Control.PageSelect.DelegatePageSelect(this.pageSelect1_SelectPage);
            // 
            // dockPanel1
            // 
            this.dockPanel1.ActiveAutoHideContent = null;
            this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel1.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingSdi;
            this.dockPanel1.Location = new System.Drawing.Point(0, 20);
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Size = new System.Drawing.Size(624, 393);
            this.dockPanel1.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 413);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(624, 3);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // DataUploadTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dockPanel1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTDataUploadTab";
            modelDefine1.Name = "ModelNDataUploadTab";
            modelDefine1.Provider = this.DataUploadTabProvider;
            modelDefine1.ProviderType = "UI.CS.DataUploadTab.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "DataUploadTab";
            this.Size = new System.Drawing.Size(624, 416);
            this.Load += new System.EventHandler(this.DataUploadTab_Load);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource DataUploadTabProvider;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel5;
        private AxJQGridViewControl.AxJQGridView axJQGridView1;
        private System.Windows.Forms.Panel panel6;
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect1;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel1;
        private System.Windows.Forms.Splitter splitter1;
    }
}
