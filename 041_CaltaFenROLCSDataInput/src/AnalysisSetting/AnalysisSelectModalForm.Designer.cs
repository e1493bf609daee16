namespace CaltaFen.ROL.CS.DataInput.AnalysisSetting
{
    partial class AnalysisSelectModalForm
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSelectModel = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.pnlTree = new System.Windows.Forms.Panel();
            this.P_Top = new System.Windows.Forms.Panel();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtSearchString = new System.Windows.Forms.TextBox();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.pnlLeft.SuspendLayout();
            this.P_Top.SuspendLayout();
            this.pnlButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSelectModel
            //
            propertyBinding1.Control = this;
            propertyBinding1.Member = "ModalId";
            propertyBinding1.Name = "ModalId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FormId";
            propertyBinding2.Name = "FormId";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "AlertMsg";
            propertyBinding3.Name = "AlertMsg";
            this.providerSelectModel.Bindings.Add(propertyBinding1);
            this.providerSelectModel.Bindings.Add(propertyBinding2);
            this.providerSelectModel.Bindings.Add(propertyBinding3);
            this.providerSelectModel.CanSetNull = false;
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.pnlTree);
            this.pnlLeft.Controls.Add(this.P_Top);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(431, 503);
            this.pnlLeft.TabIndex = 0;
            // 
            // pnlTree
            // 
            this.pnlTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTree.Location = new System.Drawing.Point(0, 34);
            this.pnlTree.Name = "pnlTree";
            this.pnlTree.Size = new System.Drawing.Size(431, 469);
            this.pnlTree.TabIndex = 4;
            // 
            // P_Top
            // 
            this.P_Top.Controls.Add(this.btnSearch);
            this.P_Top.Controls.Add(this.txtSearchString);
            this.P_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.P_Top.Location = new System.Drawing.Point(0, 0);
            this.P_Top.Name = "P_Top";
            this.P_Top.Size = new System.Drawing.Size(431, 34);
            this.P_Top.TabIndex = 3;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right);
            this.btnSearch.Location = new System.Drawing.Point(341, 6);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(80, 23);
            this.btnSearch.TabIndex = 1;
            this.btnSearch.Text = "检索(&S)";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtSearchString
            // 
            this.txtSearchString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearchString.Location = new System.Drawing.Point(7, 7);
            this.txtSearchString.Name = "txtSearchString";
            this.txtSearchString.Size = new System.Drawing.Size(328, 21);
            this.txtSearchString.TabIndex = 0;
            this.txtSearchString.TextChanged += new System.EventHandler(this.txtSearchString_TextChanged);
            // 
            // pnlButton
            // 
            this.pnlButton.Controls.Add(this.btnClose);
            this.pnlButton.Controls.Add(this.btnSubmit);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlButton.Location = new System.Drawing.Point(431, 0);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(94, 503);
            this.pnlButton.TabIndex = 1;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(10, 58);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Location = new System.Drawing.Point(10, 19);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(75, 23);
            this.btnSubmit.TabIndex = 0;
            this.btnSubmit.Text = "确定(&O)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // AnalysisSelectModalForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(525, 503);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlButton);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTAnalysisSelectModal";
            modelDefine1.Name = "ModelNAnalysisSelectModal";
            modelDefine1.Provider = this.providerSelectModel;
            modelDefine1.ProviderType = "CS.DataInput.AnalysisSelectModalProvider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Normal;
            this.Models.Add(modelDefine1);
            this.Name = "AnalysisSelectModalForm";
            this.Text = "选择模板";
            this.pnlLeft.ResumeLayout(false);
            this.P_Top.ResumeLayout(false);
            this.P_Top.PerformLayout();
            this.pnlButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private const int FunType = 0;
        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel pnlButton;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSubmit;
        private CaltaFen.ROL.Client.Query.TempletTree.QueryTempletTree templetTree;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSelectModel;
        private System.Windows.Forms.Panel pnlTree;
        private System.Windows.Forms.Panel P_Top;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtSearchString;
        public string searchString;

        public int ModalId { get; set; }

        public int FormId { get; set; }

        public string AlertMsg { get; set; }
    }
}
