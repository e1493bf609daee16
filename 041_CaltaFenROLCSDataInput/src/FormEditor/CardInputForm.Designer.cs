namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    partial class CardInputForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Windows 窗体设计器支持所需的方法 - 不要修改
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
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsbtnAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbtnDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbtnUndo = new System.Windows.Forms.ToolStripButton();
            this.tsbtnRefresh = new System.Windows.Forms.ToolStripButton();
            this.tsbtnSaveData = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnFirstItem = new System.Windows.Forms.ToolStripButton();
            this.tsbtnPrevItem = new System.Windows.Forms.ToolStripButton();
            this.tsbtnNextItem = new System.Windows.Forms.ToolStripButton();
            this.tsbtnLastItem = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnClose = new System.Windows.Forms.ToolStripButton();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.tsslLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslCurOperation = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslCurState = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsslPageInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.pnlGrid = new System.Windows.Forms.Panel();
            this.toolStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskId";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "Period";
            propertyBinding2.Name = "Period";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "EntityKeyData";
            propertyBinding3.Name = "EntityKeyData";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "DataAreaCode";
            propertyBinding4.Name = "DataAreaCode";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "RegionId";
            propertyBinding5.Name = "RegionId";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "FormId";
            propertyBinding6.Name = "FormId";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "FormData";
            propertyBinding7.Name = "FormData";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "AlertMsg";
            propertyBinding8.Name = "AlertMsg";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "PageIndex";
            propertyBinding9.Name = "PageIndex";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "RowKeyData";
            propertyBinding10.Name = "RowKeyData";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "TotalCount";
            propertyBinding11.Name = "TotalCount";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "IsDelete";
            propertyBinding12.Name = "IsDelete";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "DataLinkFontColor";
            propertyBinding13.Name = "DataLinkFontColor";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "DataLinkBackgroundColor";
            propertyBinding14.Name = "DataLinkBackgroundColor";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "DataLinkEditable";
            propertyBinding15.Name = "DataLinkEditable";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "DataLinksMap";
            propertyBinding16.Name = "DataLinksMap";
            propertyBinding17.Control = this;
            propertyBinding17.Member = "MultiDimSet";
            propertyBinding17.Name = "MultiDimSet";
            propertyBinding18.Control = this;
            propertyBinding18.Member = "RegNewRecordMark";
            propertyBinding18.Name = "RegNewRecordMark";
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
            this.providerSource.CanSetNull = false;
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnAdd,
            this.tsbtnDelete,
            this.tsbtnUndo,
            this.tsbtnRefresh,
            this.tsbtnSaveData,
            this.toolStripSeparator2,
            this.tsbtnFirstItem,
            this.tsbtnPrevItem,
            this.tsbtnNextItem,
            this.tsbtnLastItem,
            this.toolStripSeparator1,
            this.tsbtnClose});
            this.toolStrip.Location = new System.Drawing.Point(1, 1);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.Size = new System.Drawing.Size(582, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip";
            // 
            // tsbtnAdd
            // 
            this.tsbtnAdd.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Icon_New_Item;
            this.tsbtnAdd.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnAdd.Name = "tsbtnAdd";
            this.tsbtnAdd.Size = new System.Drawing.Size(52, 22);
            this.tsbtnAdd.Text = "新增";
            this.tsbtnAdd.Click += new System.EventHandler(this.tsbtnAdd_Click);
            // 
            // tsbtnDelete
            // 
            this.tsbtnDelete.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Icon_DeleteItem;
            this.tsbtnDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnDelete.Name = "tsbtnDelete";
            this.tsbtnDelete.Size = new System.Drawing.Size(52, 22);
            this.tsbtnDelete.Text = "删除";
            this.tsbtnDelete.Click += new System.EventHandler(this.tsbtnDelete_Click);
            // 
            // tsbtnUndo
            // 
            this.tsbtnUndo.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Icon_Undo;
            this.tsbtnUndo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnUndo.Name = "tsbtnUndo";
            this.tsbtnUndo.Size = new System.Drawing.Size(52, 22);
            this.tsbtnUndo.Text = "取消";
            this.tsbtnUndo.Click += new System.EventHandler(this.tsbtnUndo_Click);
            // 
            // tsbtnRefresh
            // 
            this.tsbtnRefresh.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.refresh;
            this.tsbtnRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnRefresh.Name = "tsbtnRefresh";
            this.tsbtnRefresh.Size = new System.Drawing.Size(52, 22);
            this.tsbtnRefresh.Text = "刷新";
            this.tsbtnRefresh.Click += new System.EventHandler(this.tsbtnRefresh_Click);
            // 
            // tsbtnSaveData
            // 
            this.tsbtnSaveData.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.save;
            this.tsbtnSaveData.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnSaveData.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSaveData.Name = "tsbtnSaveData";
            this.tsbtnSaveData.Size = new System.Drawing.Size(52, 22);
            this.tsbtnSaveData.Text = "保存";
            this.tsbtnSaveData.Click += new System.EventHandler(this.tsbtnSaveData_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtnFirstItem
            // 
            this.tsbtnFirstItem.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Icon_FirstItem;
            this.tsbtnFirstItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnFirstItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnFirstItem.Name = "tsbtnFirstItem";
            this.tsbtnFirstItem.Size = new System.Drawing.Size(44, 22);
            this.tsbtnFirstItem.Text = "首张";
            this.tsbtnFirstItem.Click += new System.EventHandler(this.tsbtnFirstItem_Click);
            // 
            // tsbtnPrevItem
            // 
            this.tsbtnPrevItem.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Icon_PreItem;
            this.tsbtnPrevItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnPrevItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnPrevItem.Name = "tsbtnPrevItem";
            this.tsbtnPrevItem.Size = new System.Drawing.Size(41, 22);
            this.tsbtnPrevItem.Text = "上张";
            this.tsbtnPrevItem.Click += new System.EventHandler(this.tsbtnPrevItem_Click);
            // 
            // tsbtnNextItem
            // 
            this.tsbtnNextItem.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Icon_NextItem;
            this.tsbtnNextItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnNextItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnNextItem.Name = "tsbtnNextItem";
            this.tsbtnNextItem.Size = new System.Drawing.Size(41, 22);
            this.tsbtnNextItem.Text = "下张";
            this.tsbtnNextItem.Click += new System.EventHandler(this.tsbtnNextItem_Click);
            // 
            // tsbtnLastItem
            // 
            this.tsbtnLastItem.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.Icon_LastItem;
            this.tsbtnLastItem.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsbtnLastItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnLastItem.Name = "tsbtnLastItem";
            this.tsbtnLastItem.Size = new System.Drawing.Size(44, 22);
            this.tsbtnLastItem.Text = "末张";
            this.tsbtnLastItem.Click += new System.EventHandler(this.tsbtnLastItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtnClose
            // 
            this.tsbtnClose.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.close;
            this.tsbtnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnClose.Name = "tsbtnClose";
            this.tsbtnClose.Size = new System.Drawing.Size(52, 22);
            this.tsbtnClose.Text = "关闭";
            this.tsbtnClose.Click += new System.EventHandler(this.tsbtnClose_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsslLabel1,
            this.tsslCurOperation,
            this.tsslLabel2,
            this.tsslCurState,
            this.tsslPageInfo});
            this.statusStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip.Location = new System.Drawing.Point(1, 489);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(582, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "statusStrip";
            // 
            // tsslLabel1
            // 
            this.tsslLabel1.AutoSize = false;
            this.tsslLabel1.Name = "tsslLabel1";
            this.tsslLabel1.Size = new System.Drawing.Size(68, 17);
            this.tsslLabel1.Text = "当前操作：";
            this.tsslLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslCurOperation
            // 
            this.tsslCurOperation.AutoSize = false;
            this.tsslCurOperation.ForeColor = System.Drawing.Color.Blue;
            this.tsslCurOperation.Name = "tsslCurOperation";
            this.tsslCurOperation.Size = new System.Drawing.Size(32, 17);
            this.tsslCurOperation.Text = "查看";
            this.tsslCurOperation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslLabel2
            // 
            this.tsslLabel2.ActiveLinkColor = System.Drawing.Color.Red;
            this.tsslLabel2.AutoSize = false;
            this.tsslLabel2.Name = "tsslLabel2";
            this.tsslLabel2.Size = new System.Drawing.Size(68, 17);
            this.tsslLabel2.Text = "数据状态：";
            this.tsslLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslCurState
            // 
            this.tsslCurState.AutoSize = false;
            this.tsslCurState.ForeColor = System.Drawing.Color.Blue;
            this.tsslCurState.Name = "tsslCurState";
            this.tsslCurState.Size = new System.Drawing.Size(50, 17);
            this.tsslCurState.Text = "未修改";
            this.tsslCurState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tsslPageInfo
            // 
            this.tsslPageInfo.AutoSize = false;
            this.tsslPageInfo.Name = "tsslPageInfo";
            this.tsslPageInfo.Size = new System.Drawing.Size(100, 17);
            this.tsslPageInfo.Text = "0/0";
            this.tsslPageInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlGrid
            // 
            this.pnlGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGrid.Location = new System.Drawing.Point(1, 26);
            this.pnlGrid.Name = "pnlGrid";
            this.pnlGrid.Padding = new System.Windows.Forms.Padding(3);
            this.pnlGrid.Size = new System.Drawing.Size(582, 463);
            this.pnlGrid.TabIndex = 2;
            // 
            // CardInputForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 512);
            this.Controls.Add(this.pnlGrid);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.toolStrip);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTCardInputForm";
            modelDefine1.Name = "ModelNCardInputForm";
            modelDefine1.Provider = this.providerSource;
            modelDefine1.ProviderType = "CS.DataInput.CardInputProvider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Valid;
            this.Models.Add(modelDefine1);
            this.Name = "CardInputForm";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Text = "卡片录入";
            this.ResizeEnd += new System.EventHandler(this.CardInputForm_ResizeEnd);
            this.Resize += new System.EventHandler(this.CardInputForm_Resize);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsbtnAdd;
        private System.Windows.Forms.ToolStripButton tsbtnSaveData;
        private System.Windows.Forms.ToolStripButton tsbtnRefresh;
        private System.Windows.Forms.ToolStripButton tsbtnDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtnClose;
        private System.Windows.Forms.ToolStripButton tsbtnUndo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton tsbtnFirstItem;
        private System.Windows.Forms.ToolStripButton tsbtnPrevItem;
        private System.Windows.Forms.ToolStripButton tsbtnNextItem;
        private System.Windows.Forms.ToolStripButton tsbtnLastItem;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel tsslLabel1;
        private System.Windows.Forms.Panel pnlGrid;
        private System.Windows.Forms.ToolStripStatusLabel tsslLabel2;
        private System.Windows.Forms.ToolStripStatusLabel tsslPageInfo;
        private System.Windows.Forms.ToolStripStatusLabel tsslCurOperation;
        private System.Windows.Forms.ToolStripStatusLabel tsslCurState;
    }
}
