namespace CaltaFen.ROL.CS.DataInput
{
    partial class FormSelector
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
            CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase treeControlBase1 = new CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("");
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.FormSelectorProviderSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.CodeCheckBox = new System.Windows.Forms.CheckBox();
            this.SerialNumberCheckBox = new System.Windows.Forms.CheckBox();
            this.TitleCheckBox = new System.Windows.Forms.CheckBox();
            this.SubTitleCheckBox = new System.Windows.Forms.CheckBox();
            this.treeControlEx1 = new CaltaFen.Library.UIClient.TreeControlEx.TreeControlEx();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbFormType = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // FormSelectorProviderSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "OldCode";
            propertyBinding1.Name = "OldCode";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "EntityKeys";
            propertyBinding2.Name = "EntityKeys";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "TitleProfix";
            propertyBinding3.Name = "TitleProfix";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "TitleSuffix";
            propertyBinding4.Name = "TitleSuffix";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "FontColor";
            propertyBinding5.Name = "FontColor";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "BackgroundColor";
            propertyBinding6.Name = "BackgroundColor";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "OldFormGroupSelectId";
            propertyBinding7.Name = "OldFormGroupSelectId";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "NewFormGroupSelectId";
            propertyBinding8.Name = "NewFormGroupSelectId";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "ActiveFormDefine";
            propertyBinding9.Name = "ActiveFormDefine";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "GroupFormItems";
            propertyBinding10.Name = "FormGroupItem";
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding1);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding2);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding3);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding4);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding5);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding6);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding7);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding8);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding9);
            this.FormSelectorProviderSource.Bindings.Add(propertyBinding10);
            this.FormSelectorProviderSource.CanSetNull = false;
            // 
            // CodeCheckBox
            // 
            this.CodeCheckBox.AutoSize = true;
            this.CodeCheckBox.Location = new System.Drawing.Point(36, 39);
            this.CodeCheckBox.Name = "CodeCheckBox";
            this.CodeCheckBox.Size = new System.Drawing.Size(72, 16);
            this.CodeCheckBox.TabIndex = 3;
            this.CodeCheckBox.Text = "显示标识";
            this.CodeCheckBox.UseVisualStyleBackColor = true;
            // 
            // SerialNumberCheckBox
            // 
            this.SerialNumberCheckBox.AutoSize = true;
            this.SerialNumberCheckBox.Location = new System.Drawing.Point(219, 39);
            this.SerialNumberCheckBox.Name = "SerialNumberCheckBox";
            this.SerialNumberCheckBox.Size = new System.Drawing.Size(72, 16);
            this.SerialNumberCheckBox.TabIndex = 4;
            this.SerialNumberCheckBox.Text = "显示编号";
            this.SerialNumberCheckBox.UseVisualStyleBackColor = true;
            // 
            // TitleCheckBox
            // 
            this.TitleCheckBox.AutoSize = true;
            this.TitleCheckBox.Location = new System.Drawing.Point(36, 67);
            this.TitleCheckBox.Name = "TitleCheckBox";
            this.TitleCheckBox.Size = new System.Drawing.Size(84, 16);
            this.TitleCheckBox.TabIndex = 5;
            this.TitleCheckBox.Text = "显示主标题";
            this.TitleCheckBox.UseVisualStyleBackColor = true;
            // 
            // SubTitleCheckBox
            // 
            this.SubTitleCheckBox.AutoSize = true;
            this.SubTitleCheckBox.Location = new System.Drawing.Point(219, 67);
            this.SubTitleCheckBox.Name = "SubTitleCheckBox";
            this.SubTitleCheckBox.Size = new System.Drawing.Size(84, 16);
            this.SubTitleCheckBox.TabIndex = 6;
            this.SubTitleCheckBox.Text = "显示副标题";
            this.SubTitleCheckBox.UseVisualStyleBackColor = true;
            // 
            // treeControlEx1
            // 
            this.treeControlEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeControlEx1.FilterIndex = -1;
            this.treeControlEx1.FilterListSelectionMode = System.Windows.Forms.SelectionMode.One;
            this.treeControlEx1.FilterSelectedIndex = -1;
            this.treeControlEx1.IsAllTreeViewLoaded = false;
            this.treeControlEx1.IsShowReusltColor = true;
            this.treeControlEx1.IsStaticTree = true;
            this.treeControlEx1.IsUploadTree = false;
            this.treeControlEx1.LastFilterString = "";
            this.treeControlEx1.Location = new System.Drawing.Point(15, 15);
            this.treeControlEx1.MouseClicks = 1;
            this.treeControlEx1.Name = "treeControlEx1";
            this.treeControlEx1.NodeFullPath = null;
            this.treeControlEx1.OnFilterTreeNodes = null;
            this.treeControlEx1.OnGetAllRoots = null;
            this.treeControlEx1.OnGetChildNodes = null;
            this.treeControlEx1.OnGetExpandNodes = null;
            this.treeControlEx1.OnGetFilterNodePath = null;
            this.treeControlEx1.Padding = new System.Windows.Forms.Padding(1);
            this.treeControlEx1.Size = new System.Drawing.Size(308, 252);
            this.treeControlEx1.TabIndex = 10;
            treeControlBase1.CurrentLoadType = default(CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase.LoadType);
            treeNode1.Name = "";
            treeNode1.Text = "";
            treeControlBase1.CurrentSearchNode = treeNode1;
            treeControlBase1.DefaultPathString = "";
            treeControlBase1.EntityTreeNodes = null;
            treeControlBase1.GenerateSize = 0;
            treeControlBase1.IsLoadedAllNodes = false;
            treeControlBase1.IsLoadFromEntitySelect = false;
            treeControlBase1.IsSearched = false;
            treeControlBase1.OnFilterTreeNodes = null;
            treeControlBase1.OnGetAllRoots = null;
            treeControlBase1.OnGetChildNodes = null;
            treeControlBase1.OnGetExpandNodes = null;
            treeControlBase1.OnGetFilterNodePath = null;
            treeControlBase1.SearchResultColor = System.Drawing.Color.Yellow;
            treeControlBase1.SearchTexts = null;
            this.treeControlEx1.TreeControlBase = treeControlBase1;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(173, 104);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(58, 23);
            this.btnClose.TabIndex = 11;
            this.btnClose.Text = "取消(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(108, 104);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(58, 23);
            this.btnOK.TabIndex = 12;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbFormType);
            this.panel1.Controls.Add(this.btnClose);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.CodeCheckBox);
            this.panel1.Controls.Add(this.SerialNumberCheckBox);
            this.panel1.Controls.Add(this.TitleCheckBox);
            this.panel1.Controls.Add(this.SubTitleCheckBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 396);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(338, 138);
            this.panel1.TabIndex = 13;
            // 
            // cmbFormType
            // 
            this.cmbFormType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormType.FormattingEnabled = true;
            this.cmbFormType.Items.AddRange(new object[] {
            "默认（全部表单）",
            "已填报表单",
            "未填报表单",
            "标记已填报表单"});
            this.cmbFormType.Location = new System.Drawing.Point(36, 6);
            this.cmbFormType.Name = "cmbFormType";
            this.cmbFormType.Size = new System.Drawing.Size(130, 20);
            this.cmbFormType.TabIndex = 13;
            this.cmbFormType.SelectedIndexChanged += new System.EventHandler(this.cmbFormType_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.treeControlEx1);
            this.panel2.Controls.Add(this.listBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 38);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(15);
            this.panel2.Size = new System.Drawing.Size(338, 358);
            this.panel2.TabIndex = 14;
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(15, 267);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(308, 76);
            this.listBox1.TabIndex = 11;
            this.listBox1.Visible = false;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            this.listBox1.DoubleClick += new System.EventHandler(this.listBox1_DoubleClick);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBox1);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(338, 38);
            this.panel3.TabIndex = 15;
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(60, 16);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(243, 21);
            this.textBox1.TabIndex = 1;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.Leave += new System.EventHandler(this.textBox1_Leave);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "检索：";
            // 
            // FormSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFormSelectorBase";
            modelDefine1.Name = "AnotherModelNFormSelectorBase";
            modelDefine1.Provider = this.FormSelectorProviderSource;
            modelDefine1.ProviderType = "UI.CS.DataInput.FormSelector.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "FormSelector";
            this.Size = new System.Drawing.Size(338, 534);
            this.Load += new System.EventHandler(this.FormSelector_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.CheckBox CodeCheckBox;
        private System.Windows.Forms.CheckBox SerialNumberCheckBox;
        private System.Windows.Forms.CheckBox TitleCheckBox;
        private System.Windows.Forms.CheckBox SubTitleCheckBox;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource FormSelectorProviderSource;
        private CaltaFen.Library.UIClient.TreeControlEx.TreeControlEx treeControlEx1;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbFormType;
    }
}
