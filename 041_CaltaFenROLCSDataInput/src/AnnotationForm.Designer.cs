namespace CaltaFen.ROL.CS.DataInput
{
    partial class AnnotationForm
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.RichTextBox rtxText;
        private System.Windows.Forms.Panel panelcontect;
        private System.Windows.Forms.Panel panelset;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        private AxJQGridViewControl.AxJQGridView axJQGridView;
        private System.Windows.Forms.CheckBox chksynAll;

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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.rtxText = new System.Windows.Forms.RichTextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.panelcontect = new System.Windows.Forms.Panel();
            this.panelset = new System.Windows.Forms.Panel();
            this.chksynAll = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.panelset.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "OperateName";
            propertyBinding1.Name = "OperateName";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "MultiContent";
            propertyBinding2.Name = "MultiContent";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "CurrentWorkInfo";
            propertyBinding3.Name = "CurrentWorkInfo";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "EachContents";
            propertyBinding4.Name = "EachContents";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "Commets";
            propertyBinding5.Name = "Commets";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "WorkItems";
            propertyBinding6.Name = "WorkItems";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.CanSetNull = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(0, 2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(551, 264);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.rtxText);
            this.tabPage1.Location = new System.Drawing.Point(4, 21);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(543, 239);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "整表填写";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // rtxText
            // 
            this.rtxText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtxText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtxText.Location = new System.Drawing.Point(-1, 0);
            this.rtxText.Name = "rtxText";
            this.rtxText.Size = new System.Drawing.Size(543, 236);
            this.rtxText.TabIndex = 0;
            this.rtxText.Text = "";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.panelcontect);
            this.tabPage2.Controls.Add(this.panelset);
            this.tabPage2.Location = new System.Drawing.Point(4, 21);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(543, 239);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "分表填写";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // panelcontect
            // 
            this.panelcontect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelcontect.Location = new System.Drawing.Point(3, 32);
            this.panelcontect.Name = "panelcontect";
            this.panelcontect.Size = new System.Drawing.Size(537, 204);
            this.panelcontect.TabIndex = 1;
            // 
            // panelset
            // 
            this.panelset.Controls.Add(this.chksynAll);
            this.panelset.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelset.Location = new System.Drawing.Point(3, 3);
            this.panelset.Name = "panelset";
            this.panelset.Size = new System.Drawing.Size(537, 29);
            this.panelset.TabIndex = 0;
            // 
            // chksynAll
            // 
            this.chksynAll.AutoSize = true;
            this.chksynAll.Location = new System.Drawing.Point(3, 6);
            this.chksynAll.Name = "chksynAll";
            this.chksynAll.Size = new System.Drawing.Size(72, 16);
            this.chksynAll.TabIndex = 0;
            this.chksynAll.Text = "同步所有";
            this.chksynAll.UseVisualStyleBackColor = true;
            this.chksynAll.CheckedChanged += new System.EventHandler(this.chksynAll_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(160, 282);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(290, 282);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AnnotationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.tabControl1);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTCsCommentModel";
            modelDefine1.Name = "ModelNCsCommentModel";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "CS.DataInput.AnnotationForm.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Normal;
            this.Models.Add(modelDefine1);
            this.Name = "AnnotationForm";
            this.Size = new System.Drawing.Size(550, 317);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.panelset.ResumeLayout(false);
            this.panelset.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
