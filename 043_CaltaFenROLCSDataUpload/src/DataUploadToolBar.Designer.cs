namespace CaltaFen.ROL.CS.DataUpload
{
    partial class DataUploadToolBar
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding11 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.DataBind.PropertyBinding propertyBinding12 = new ROL.UI.Window.DataBind.PropertyBinding();
            ROL.UI.Window.Core.ModelDefine modelDefine1 = new ROL.UI.Window.Core.ModelDefine();
            this.DataUploadToolBarProvider = new ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.HideToolStrip = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // DataUploadToolBarProvider
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "AlertMessage";
            propertyBinding1.Name = "AlertMessage";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "ItemDataSet";
            propertyBinding2.Name = "ItemDataSet";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "CommandName";
            propertyBinding3.Name = "CommandName";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "Items";
            propertyBinding4.Name = "Items";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "Comment";
            propertyBinding5.Name = "Comment";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "NowCommentState";
            propertyBinding6.Name = "NowCommentState";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "VisibleDic";
            propertyBinding7.Name = "VisibleDic";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "EnableDic";
            propertyBinding8.Name = "EnableDic";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "EntityTreeChangeState";
            propertyBinding9.Name = "EntityTreeChangeState";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "ServerId";
            propertyBinding10.Name = "ServerId";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "NeedSelectForm";
            propertyBinding11.Name = "NeedSelectForm";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "FormList";
            propertyBinding12.Name = "FormList";
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding1);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding2);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding3);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding4);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding5);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding6);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding7);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding8);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding9);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding10);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding11);
            this.DataUploadToolBarProvider.Bindings.Add(propertyBinding12);
            this.DataUploadToolBarProvider.CanSetNull = false;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.menuStrip);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(723, 26);
            this.panel1.TabIndex = 0;
            // 
            // menuStrip
            // 
            this.menuStrip.Dock = System.Windows.Forms.DockStyle.Fill;
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HideToolStrip});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.menuStrip.Size = new System.Drawing.Size(723, 26);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip1";
            // 
            // HideToolStrip
            // 
            this.HideToolStrip.Name = "HideToolStrip";
            this.HideToolStrip.Size = new System.Drawing.Size(77, 22);
            this.HideToolStrip.Text = "隐藏单位树";
            this.HideToolStrip.Click += new System.EventHandler(this.HideToolStrip_Click);
            // 
            // DataUploadToolBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.panel1);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTDataUploadToolBar";
            modelDefine1.Name = "ModelNDataUploadToolBar";
            modelDefine1.Provider = this.DataUploadToolBarProvider;
            modelDefine1.ProviderType = "UI.CS.DataUploadToolBar.Provider";
            modelDefine1.References = null;
            modelDefine1.State = ROL.UI.Window.Core.ModelStateCode.Alive;
            this.Models.Add(modelDefine1);
            this.Name = "DataUploadToolBar";
            this.Size = new System.Drawing.Size(723, 26);
            this.Load += new System.EventHandler(this.DataUploadToolBar_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ROL.UI.Window.DataBind.ProviderSource DataUploadToolBarProvider;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem HideToolStrip;
    }
}
