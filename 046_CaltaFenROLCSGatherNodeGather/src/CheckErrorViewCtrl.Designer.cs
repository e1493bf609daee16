namespace CaltaFen.ROL.CS.Gather.NodeGather
{
    partial class CheckErrorViewCtrl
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckErrorViewCtrl));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.CheckErrorProviderSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.plClient = new System.Windows.Forms.Panel();
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            this.pageSelect1 = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.plBottom = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.pageSelect = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.plClient.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
            this.plBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // CheckErrorProviderSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "GetherTaskId";
            propertyBinding1.Name = "GatherTaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "CheckErrors";
            propertyBinding2.Name = "CheckErrors";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "PageInfo";
            propertyBinding3.Name = "PageInfo";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "ReturnObj";
            propertyBinding4.Name = "ActionResult";
            this.CheckErrorProviderSource.Bindings.Add(propertyBinding1);
            this.CheckErrorProviderSource.Bindings.Add(propertyBinding2);
            this.CheckErrorProviderSource.Bindings.Add(propertyBinding3);
            this.CheckErrorProviderSource.Bindings.Add(propertyBinding4);
            this.CheckErrorProviderSource.CanSetNull = false;
            // 
            // plClient
            // 
            this.plClient.Controls.Add(this.axJQGridView1);
            this.plClient.Controls.Add(this.pageSelect1);
            this.plClient.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plClient.Location = new System.Drawing.Point(0, 0);
            this.plClient.Name = "plClient";
            this.plClient.Padding = new System.Windows.Forms.Padding(5);
            this.plClient.Size = new System.Drawing.Size(597, 271);
            this.plClient.TabIndex = 1;
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView1.Location = new System.Drawing.Point(5, 5);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView1.OcxState")));
            this.axJQGridView1.Size = new System.Drawing.Size(587, 226);
            this.axJQGridView1.TabIndex = 2;
            // 
            // pageSelect1
            // 
            this.pageSelect1.AutoSize = true;
            this.pageSelect1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pageSelect1.Location = new System.Drawing.Point(5, 231);
            this.pageSelect1.Name = "pageSelect1";
            this.pageSelect1.PageCount = 0;
            this.pageSelect1.PageIndex = 0;
            this.pageSelect1.Size = new System.Drawing.Size(587, 35);
            this.pageSelect1.TabIndex = 1;
            this.pageSelect1.TotalCount = 0;
            this.pageSelect1.SelectPage += new CaltaFen.CommonControl.Control.PageSelect.DelegatePageSelect(this.pageSelect1_SelectPage);
            // 
            // plBottom
            // 
            this.plBottom.Controls.Add(this.btnClose);
            this.plBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plBottom.Location = new System.Drawing.Point(0, 271);
            this.plBottom.Name = "plBottom";
            this.plBottom.Size = new System.Drawing.Size(597, 51);
            this.plBottom.TabIndex = 2;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(256, 11);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pageSelect
            // 
            this.pageSelect.AutoSize = true;
            this.pageSelect.Location = new System.Drawing.Point(0, 0);
            this.pageSelect.Name = "pageSelect";
            this.pageSelect.PageCount = 0;
            this.pageSelect.PageIndex = 0;
            this.pageSelect.Size = new System.Drawing.Size(360, 35);
            this.pageSelect.TabIndex = 0;
            this.pageSelect.TotalCount = 0;
            // 
            // CheckErrorViewCtrl
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(597, 322);
            this.Controls.Add(this.plClient);
            this.Controls.Add(this.plBottom);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "CheckErrorViewTModel";
            modelDefine1.Name = "CheckErrorViewNModel";
            modelDefine1.Provider = this.CheckErrorProviderSource;
            modelDefine1.ProviderType = "UI.CS.Gather.CheckError.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.none;
            this.Models.Add(modelDefine1);
            this.Name = "CheckErrorViewCtrl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "汇总结果查看";
            this.plClient.ResumeLayout(false);
            this.plClient.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();
            this.plBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource CheckErrorProviderSource;
        private System.Windows.Forms.Panel plClient;
        private System.Windows.Forms.Panel plBottom;
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect;
        private AxJQGridViewControl.AxJQGridView axJQGridView1;
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect1;
        private System.Windows.Forms.Button btnClose;
    }
}
