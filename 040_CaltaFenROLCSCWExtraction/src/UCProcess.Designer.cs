namespace CaltaFen.ROL.CS.CWExtraction
{
    partial class UCProcess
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding17 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding18 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding19 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding20 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding21 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding22 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding23 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding24 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding25 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding26 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UCProcess));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblText = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskIdMember";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FormDefinesMember";
            propertyBinding2.Name = "FormDefines";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "FormCodeMember";
            propertyBinding3.Name = "FormCode";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "IsSuccessMember";
            propertyBinding4.Name = "IsSuccess";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "ExceptionMessageMember";
            propertyBinding5.Name = "ExceptionMessage";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "PeriodMember";
            propertyBinding6.Name = "Period";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "CompanyIdMember";
            propertyBinding7.Name = "CompanyId";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "CompanyNameMember";
            propertyBinding8.Name = "CompanyName";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "IsIncludeUnchargedMember";
            propertyBinding9.Name = "IsIncludeUncharged";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "DataAreaCodeMember";
            propertyBinding10.Name = "DataAreaCode";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "EntityKeysMember";
            propertyBinding11.Name = "EntityKeys";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "FormulaSchemeDefineMember";
            propertyBinding12.Name = "FormulaSchemeDefine";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "IpAddressMember";
            propertyBinding13.Name = "IpAddress";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "ComputerNameMember";
            propertyBinding14.Name = "ComputerName";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "FormulaSchemeListMember";
            propertyBinding15.Name = "FormulaSchemeList";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "IsCancelMember";
            propertyBinding16.Name = "IsCancel";
            propertyBinding17.Control = this;
            propertyBinding17.Member = "ResultJsonStringMember";
            propertyBinding17.Name = "ResultJsonString";
            propertyBinding18.Control = this;
            propertyBinding18.Member = "LogListMember";
            propertyBinding18.Name = "LogList";
            propertyBinding19.Control = this;
            propertyBinding19.Member = "UserIdMember";
            propertyBinding19.Name = "UserId";
            propertyBinding20.Control = this;
            propertyBinding20.Member = "UserNameMember";
            propertyBinding20.Name = "UserName";
            propertyBinding21.Control = this;
            propertyBinding21.Member = "IsChangePeriodMember";
            propertyBinding21.Name = "IsChangePeriod";
            propertyBinding22.Control = this;
            propertyBinding22.Member = "IsCoverDataMember";
            propertyBinding22.Name = "IsCoverData";
            propertyBinding23.Control = this;
            propertyBinding23.Member = "StartPeriodMember";
            propertyBinding23.Name = "StartPeriod";
            propertyBinding24.Control = this;
            propertyBinding24.Member = "EndPeriodMember";
            propertyBinding24.Name = "EndPeriod";
            propertyBinding25.Control = this;
            propertyBinding25.Member = "StartDateTime";
            propertyBinding25.Name = "StartDateTime";
            propertyBinding26.Control = this;
            propertyBinding26.Member = "EndDateTime";
            propertyBinding26.Name = "EndDateTime";
            this.providerSource.Bindings.Add(propertyBinding1);
            this.providerSource.Bindings.Add(propertyBinding2);
            this.providerSource.Bindings.Add(propertyBinding3);
            this.providerSource.Bindings.Add(propertyBinding4);
            this.providerSource.Bindings.Add(propertyBinding5);
            this.providerSource.Bindings.Add(propertyBinding6);
            this.providerSource.Bindings.Add(propertyBinding7);
            this.providerSource.Bindings.Add(propertyBinding8);
            this.providerSource.Bindings.Add(propertyBinding9);
            this.providerSource.Bindings.Add(propertyBinding10);
            this.providerSource.Bindings.Add(propertyBinding11);
            this.providerSource.Bindings.Add(propertyBinding12);
            this.providerSource.Bindings.Add(propertyBinding13);
            this.providerSource.Bindings.Add(propertyBinding14);
            this.providerSource.Bindings.Add(propertyBinding15);
            this.providerSource.Bindings.Add(propertyBinding16);
            this.providerSource.Bindings.Add(propertyBinding17);
            this.providerSource.Bindings.Add(propertyBinding18);
            this.providerSource.Bindings.Add(propertyBinding19);
            this.providerSource.Bindings.Add(propertyBinding20);
            this.providerSource.Bindings.Add(propertyBinding21);
            this.providerSource.Bindings.Add(propertyBinding22);
            this.providerSource.Bindings.Add(propertyBinding23);
            this.providerSource.Bindings.Add(propertyBinding24);
            this.providerSource.Bindings.Add(propertyBinding25);
            this.providerSource.Bindings.Add(propertyBinding26);
            this.providerSource.CanSetNull = false;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.panel1, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 4F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 53F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 43F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(418, 108);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel2.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 7);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(412, 51);
            this.tableLayoutPanel2.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblText);
            this.panel2.Controls.Add(this.pictureBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(44, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(323, 45);
            this.panel2.TabIndex = 0;
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(1, 6);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(47, 12);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "Content";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 25);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(323, 20);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(412, 41);
            this.panel1.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(294, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // UCProcess
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tableLayoutPanel);
            this.DomainName = "EfdcDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTCWFormulaScheme";
            modelDefine1.Name = "ModelNCWFormulaScheme";
            modelDefine1.Provider = this.providerSource;
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.CWExtraction.FormulaScheme.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Unchanged;
            this.Models.Add(modelDefine1);
            this.Name = "UCProcess";
            this.Size = new System.Drawing.Size(418, 108);
            this.Load += new System.EventHandler(this.UCProcess_Load);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.Panel panel2;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
