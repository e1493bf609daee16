namespace CaltaFen.ROL.CS.EntityDataManager
{
    partial class DWVersionEditor
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel P_Top;
        private System.Windows.Forms.Panel P_Buttom;
        private System.Windows.Forms.Panel P_Right;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private AxJQGridViewControl.AxJQGridView axJQGridView1;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnReLoad;
        private System.Windows.Forms.MonthCalendar monthCalendar = new System.Windows.Forms.MonthCalendar();
        private System.Windows.Forms.Panel P_Left;
        private CaltaFen.ROL.Client.EntityTree.EntityTree entityTree1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel P_Center;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.Button btnForever;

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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DWVersionEditor));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine3 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine4 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine5 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine6 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine7 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine8 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine9 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.P_Top = new System.Windows.Forms.Panel();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnReLoad = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.P_Buttom = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.P_Right = new System.Windows.Forms.Panel();
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            this.P_Left = new System.Windows.Forms.Panel();
            this.entityTree1 = new CaltaFen.ROL.Client.EntityTree.EntityTree();
            this.P_Center = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.btnForever = new System.Windows.Forms.Button();
            this.P_Top.SuspendLayout();
            this.P_Buttom.SuspendLayout();
            this.P_Right.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
            this.P_Left.SuspendLayout();
            this.P_Center.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "CurrentEntityID";
            propertyBinding1.Name = "CurrentEntityID";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "CurrentTitle";
            propertyBinding2.Name = "CurrentTitle";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "CurrentDate";
            propertyBinding3.Name = "CurrentDate";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "Tables";
            propertyBinding4.Name = "Tables";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "NewTables";
            propertyBinding5.Name = "NewTables";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "ViewID";
            propertyBinding6.Name = "ViewID";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "ViewTableID";
            propertyBinding7.Name = "ViewTableID";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.CanSetNull = false;
            // 
            // P_Top
            // 
            this.P_Top.Controls.Add(this.btnForever);
            this.P_Top.Controls.Add(this.btnInsert);
            this.P_Top.Controls.Add(this.btnReLoad);
            this.P_Top.Controls.Add(this.btnDel);
            this.P_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.P_Top.Location = new System.Drawing.Point(5, 5);
            this.P_Top.Name = "P_Top";
            this.P_Top.Size = new System.Drawing.Size(741, 33);
            this.P_Top.TabIndex = 0;
            // 
            // btnInsert
            // 
            this.btnInsert.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnInsert.Enabled = false;
            this.btnInsert.Location = new System.Drawing.Point(554, 4);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(75, 23);
            this.btnInsert.TabIndex = 4;
            this.btnInsert.Text = "插入(&I)";
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnReLoad
            // 
            this.btnReLoad.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReLoad.Location = new System.Drawing.Point(451, 4);
            this.btnReLoad.Name = "btnReLoad";
            this.btnReLoad.Size = new System.Drawing.Size(75, 23);
            this.btnReLoad.TabIndex = 3;
            this.btnReLoad.Text = "重置(&R)";
            this.btnReLoad.UseVisualStyleBackColor = true;
            this.btnReLoad.Click += new System.EventHandler(this.btnReLoad_Click);
            // 
            // btnDel
            // 
            this.btnDel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDel.Enabled = false;
            this.btnDel.Location = new System.Drawing.Point(657, 4);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(75, 23);
            this.btnDel.TabIndex = 2;
            this.btnDel.Text = "撤销(&D)";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // P_Buttom
            // 
            this.P_Buttom.Controls.Add(this.btnCancel);
            this.P_Buttom.Controls.Add(this.btnSave);
            this.P_Buttom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Buttom.Location = new System.Drawing.Point(5, 490);
            this.P_Buttom.Name = "P_Buttom";
            this.P_Buttom.Size = new System.Drawing.Size(741, 44);
            this.P_Buttom.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(657, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "关闭(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSave.Location = new System.Drawing.Point(554, 9);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 23);
            this.btnSave.TabIndex = 0;
            this.btnSave.Text = "保存(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // P_Right
            // 
            this.P_Right.Controls.Add(this.axJQGridView1);
            this.P_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Right.Location = new System.Drawing.Point(5, 38);
            this.P_Right.Name = "P_Right";
            this.P_Right.Size = new System.Drawing.Size(741, 452);
            this.P_Right.TabIndex = 2;
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView1.Location = new System.Drawing.Point(0, 0);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView1.OcxState")));
            this.axJQGridView1.Size = new System.Drawing.Size(741, 452);
            this.axJQGridView1.TabIndex = 0;
            this.axJQGridView1.OnDblClick += new System.EventHandler(this.axJQGridView1_OnDblClick);
            this.axJQGridView1.OnSetEditData += new AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEventHandler(this.axJQGridView1_OnSetEditData);
            // 
            // P_Left
            // 
            this.P_Left.Controls.Add(this.entityTree1);
            this.P_Left.Dock = System.Windows.Forms.DockStyle.Left;
            this.P_Left.Location = new System.Drawing.Point(0, 0);
            this.P_Left.Name = "P_Left";
            this.P_Left.Size = new System.Drawing.Size(257, 539);
            this.P_Left.TabIndex = 3;
            // 
            // entityTree1
            // 
            this.entityTree1.AllEntityViews = null;
            this.entityTree1.AreaCodeMember = null;
            this.entityTree1.ChildNodesMember = null;
            this.entityTree1.CurrentNodeMember = null;
            this.entityTree1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityTree1.DomainName = null;
            this.entityTree1.EntityGroupId = 0;
            this.entityTree1.EntityViewIdMember = null;
            this.entityTree1.FilterIndex = 0;
            this.entityTree1.FilterNodeNameMember = null;
            this.entityTree1.FilterPageCount = 0;
            this.entityTree1.FilterResultMember = null;
            this.entityTree1.GenerateSizeMember = 0;
            this.entityTree1.IndexMember = 0;
            this.entityTree1.IsFilter = false;
            this.entityTree1.IsLoadedAllNodesMember = false;
            this.entityTree1.IsUploadTree = false;
            this.entityTree1.KeyWordsMember = null;
            this.entityTree1.Location = new System.Drawing.Point(0, 0);
            this.entityTree1.Margin = new System.Windows.Forms.Padding(0);
            this.entityTree1.ModelNameBaseMember = null;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTEntityTree";
            modelDefine1.Name = "ModelNEntityTree";
            modelDefine1.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTEntityTree";
            modelDefine2.Name = "ModelNEntityTree";
            modelDefine2.Provider = null;
            modelDefine2.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            modelDefine3.IsPostBack = false;
            modelDefine3.ModelType = "ModelTEntityTree";
            modelDefine3.Name = "ModelNEntityTree";
            modelDefine3.Provider = null;
            modelDefine3.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine3.References = null;
            modelDefine3.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            modelDefine4.IsPostBack = false;
            modelDefine4.ModelType = "ModelTEntityTree";
            modelDefine4.Name = "ModelNEntityTree";
            modelDefine4.Provider = null;
            modelDefine4.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine4.References = null;
            modelDefine4.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            modelDefine5.IsPostBack = false;
            modelDefine5.ModelType = "ModelTEntityTree";
            modelDefine5.Name = "ModelNEntityTree";
            modelDefine5.Provider = null;
            modelDefine5.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine5.References = null;
            modelDefine5.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            modelDefine6.IsPostBack = false;
            modelDefine6.ModelType = "ModelTEntityTree";
            modelDefine6.Name = "ModelNEntityTree";
            modelDefine6.Provider = null;
            modelDefine6.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine6.References = null;
            modelDefine6.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            modelDefine7.IsPostBack = false;
            modelDefine7.ModelType = "ModelTEntityTree";
            modelDefine7.Name = "ModelNEntityTree";
            modelDefine7.Provider = null;
            modelDefine7.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine7.References = null;
            modelDefine7.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            modelDefine8.IsPostBack = false;
            modelDefine8.ModelType = "ModelTEntityTree";
            modelDefine8.Name = "ModelNEntityTree";
            modelDefine8.Provider = null;
            modelDefine8.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine8.References = null;
            modelDefine8.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            this.entityTree1.Models.Add(modelDefine1);
            this.entityTree1.Models.Add(modelDefine2);
            this.entityTree1.Models.Add(modelDefine3);
            this.entityTree1.Models.Add(modelDefine4);
            this.entityTree1.Models.Add(modelDefine5);
            this.entityTree1.Models.Add(modelDefine6);
            this.entityTree1.Models.Add(modelDefine7);
            this.entityTree1.Models.Add(modelDefine8);
            this.entityTree1.Name = "entityTree1";
            this.entityTree1.Padding = new System.Windows.Forms.Padding(3);
            this.entityTree1.PeriodIdMember = null;
            this.entityTree1.SelectedEntityKeyDatasMember = null;
            this.entityTree1.Size = new System.Drawing.Size(257, 539);
            this.entityTree1.TabIndex = 0;
            this.entityTree1.TaskIdMember = 0;
            this.entityTree1.TreeRoots = null;
            this.entityTree1.WindowStyle = CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle.None;
            this.entityTree1.EntityTreeAfterSelectEvent += new CaltaFen.ROL.Client.EntityTree.EntityTree.EntityTreeAfterSelectHandler(this.entityTree1_EntityTreeAfterSelectEvent);
            // 
            // P_Center
            // 
            this.P_Center.Controls.Add(this.P_Right);
            this.P_Center.Controls.Add(this.P_Top);
            this.P_Center.Controls.Add(this.P_Buttom);
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(257, 0);
            this.P_Center.Name = "P_Center";
            this.P_Center.Padding = new System.Windows.Forms.Padding(5);
            this.P_Center.Size = new System.Drawing.Size(751, 539);
            this.P_Center.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(257, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 539);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // btnForever
            // 
            this.btnForever.Location = new System.Drawing.Point(311, 4);
            this.btnForever.Name = "btnForever";
            this.btnForever.Size = new System.Drawing.Size(108, 23);
            this.btnForever.TabIndex = 5;
            this.btnForever.Text = "设为永久有效(&F)";
            this.btnForever.UseVisualStyleBackColor = true;
            this.btnForever.Click += new System.EventHandler(this.btnForever_Click);
            // 
            // DWVersionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 539);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.P_Center);
            this.Controls.Add(this.P_Left);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            modelDefine9.IsPostBack = false;
            modelDefine9.ModelType = "ModelTDwManage";
            modelDefine9.Name = "ModelNDwManage";
            modelDefine9.Provider = this.providerSource1;
            modelDefine9.ProviderType = "UI.CS.ModelTDwManage.Provider";
            modelDefine9.References = null;
            modelDefine9.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.LOAD;
            this.Models.Add(modelDefine9);
            this.Name = "DWVersionEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "系统单位多版本管理";
            this.Load += new System.EventHandler(this.DWVersionEditor_Load);
            this.P_Top.ResumeLayout(false);
            this.P_Buttom.ResumeLayout(false);
            this.P_Right.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();
            this.P_Left.ResumeLayout(false);
            this.P_Center.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
