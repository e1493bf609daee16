namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    partial class CttSIUserControl
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CttSIUserControl));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsrBtnManual = new System.Windows.Forms.ToolStripButton();
            this.tsrAllow = new System.Windows.Forms.ToolStripButton();
            this.tsrForbid = new System.Windows.Forms.ToolStripButton();
            this.tsrDelete = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnInputAdjust = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnMarginAdjust = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnAddCommon = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnColSelect = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnImport = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnShow = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsrMenuShowAll = new System.Windows.Forms.ToolStripMenuItem();
            this.tsrMenuShowCtt = new System.Windows.Forms.ToolStripMenuItem();
            this.tsrMenuShowNonCtt = new System.Windows.Forms.ToolStripMenuItem();
            this.splAreaVertical = new System.Windows.Forms.SplitContainer();
            this.tvwCompany = new System.Windows.Forms.TreeView();
            this.splUpAreaHorizontal = new System.Windows.Forms.SplitContainer();
            this.grpCttSI = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.jqgvCttSI = new AxJQGridViewControl.AxJQGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblCttSi = new System.Windows.Forms.Label();
            this.splDowmAreaHorizontal = new System.Windows.Forms.SplitContainer();
            this.grpSrcNonCtt = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.jqgvSrcNonCtt = new AxJQGridViewControl.AxJQGridView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lblSrcNonCtt = new System.Windows.Forms.Label();
            this.grpDstNonCtt = new System.Windows.Forms.Panel();
            this.jqgvDstNonCtt = new AxJQGridViewControl.AxJQGridView();
            this.grpBrowseType = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkShowCompCode = new System.Windows.Forms.CheckBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numEnd = new System.Windows.Forms.NumericUpDown();
            this.numBegin = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.chkShowNonCtt = new System.Windows.Forms.CheckBox();
            this.comboTreeSuject = new CaltaFen.ROL.Client.CFS.View.CldCalc.ComboTree(true);
            this.lblSubject = new System.Windows.Forms.Label();
            this.comboCttType = new System.Windows.Forms.ComboBox();
            this.lblCttType = new System.Windows.Forms.Label();
            this.comboClassify = new CaltaFen.ROL.Client.CFS.View.CldCalc.ComboTree(true);
            this.lblClassify = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.imageList4 = new System.Windows.Forms.ImageList(this.components);
            this.sfileDialog = new System.Windows.Forms.SaveFileDialog();
            this.imageList5 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.toolStrip.SuspendLayout();
            this.splAreaVertical.Panel1.SuspendLayout();
            this.splAreaVertical.Panel2.SuspendLayout();
            this.splAreaVertical.SuspendLayout();
            this.splUpAreaHorizontal.Panel1.SuspendLayout();
            this.splUpAreaHorizontal.Panel2.SuspendLayout();
            this.splUpAreaHorizontal.SuspendLayout();
            this.grpCttSI.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvCttSI)).BeginInit();
            this.panel2.SuspendLayout();
            this.splDowmAreaHorizontal.Panel1.SuspendLayout();
            this.splDowmAreaHorizontal.Panel2.SuspendLayout();
            this.splDowmAreaHorizontal.SuspendLayout();
            this.grpSrcNonCtt.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvSrcNonCtt)).BeginInit();
            this.panel4.SuspendLayout();
            this.grpDstNonCtt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvDstNonCtt)).BeginInit();
            this.grpBrowseType.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEnd)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBegin)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.SystemColors.Menu;
            this.toolStrip.CanOverflow = false;
            this.toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(0, 0);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsrBtnManual,
            this.tsrAllow,
            this.tsrForbid,
            this.tsrDelete,
            this.tsrBtnInputAdjust,
            this.tsrBtnMarginAdjust,
            this.tsrBtnAddCommon,
            this.tsrBtnColSelect,
            this.tsrBtnImport,
            this.tsrBtnShow});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStrip.Size = new System.Drawing.Size(1280, 52);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.TabStop = true;
            this.toolStrip.Text = "toolStrip1";
            this.toolStrip.Paint += new System.Windows.Forms.PaintEventHandler(this.toolStrip_Paint);
            // 
            // tsrBtnManual
            // 
            this.tsrBtnManual.AutoSize = false;
            this.tsrBtnManual.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnManual.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnManual.Image")));
            this.tsrBtnManual.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnManual.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnManual.Name = "tsrBtnManual";
            this.tsrBtnManual.Size = new System.Drawing.Size(38, 38);
            this.tsrBtnManual.Text = "手动";
            this.tsrBtnManual.Click += new System.EventHandler(this.tsrBtnManual_Click);
            // 
            // tsrAllow
            // 
            this.tsrAllow.AutoSize = false;
            this.tsrAllow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrAllow.Image = ((System.Drawing.Image)(resources.GetObject("tsrAllow.Image")));
            this.tsrAllow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrAllow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrAllow.Name = "tsrAllow";
            this.tsrAllow.Size = new System.Drawing.Size(38, 38);
            this.tsrAllow.Text = "允许";
            this.tsrAllow.Click += new System.EventHandler(this.tsrAllow_Click);
            // 
            // tsrForbid
            // 
            this.tsrForbid.AutoSize = false;
            this.tsrForbid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrForbid.Image = ((System.Drawing.Image)(resources.GetObject("tsrForbid.Image")));
            this.tsrForbid.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrForbid.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrForbid.Name = "tsrForbid";
            this.tsrForbid.Size = new System.Drawing.Size(38, 38);
            this.tsrForbid.Text = "禁止";
            this.tsrForbid.Click += new System.EventHandler(this.tsrForbid_Click);
            // 
            // tsrDelete
            // 
            this.tsrDelete.AutoSize = false;
            this.tsrDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsrDelete.Image")));
            this.tsrDelete.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrDelete.Name = "tsrDelete";
            this.tsrDelete.Size = new System.Drawing.Size(38, 38);
            this.tsrDelete.Text = "删除";
            this.tsrDelete.Click += new System.EventHandler(this.tsrDelete_Click);
            // 
            // tsrBtnInputAdjust
            // 
            this.tsrBtnInputAdjust.AutoSize = false;
            this.tsrBtnInputAdjust.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnInputAdjust.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnInputAdjust.Image")));
            this.tsrBtnInputAdjust.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnInputAdjust.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnInputAdjust.Name = "tsrBtnInputAdjust";
            this.tsrBtnInputAdjust.Size = new System.Drawing.Size(64, 38);
            this.tsrBtnInputAdjust.Text = "输入调整";
            this.tsrBtnInputAdjust.Click += new System.EventHandler(this.tsrBtnInputAdjust_Click);
            // 
            // tsrBtnMarginAdjust
            // 
            this.tsrBtnMarginAdjust.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnMarginAdjust.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnMarginAdjust.Image")));
            this.tsrBtnMarginAdjust.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnMarginAdjust.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnMarginAdjust.Name = "tsrBtnMarginAdjust";
            this.tsrBtnMarginAdjust.Size = new System.Drawing.Size(23, 44);
            this.tsrBtnMarginAdjust.Text = "差额调整";
            this.tsrBtnMarginAdjust.Click += new System.EventHandler(this.tsrBtnMarginAdjust_Click);
            // 
            // tsrBtnAddCommon
            // 
            this.tsrBtnAddCommon.AutoSize = false;
            this.tsrBtnAddCommon.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnAddCommon.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnAddCommon.Image")));
            this.tsrBtnAddCommon.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnAddCommon.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnAddCommon.Name = "tsrBtnAddCommon";
            this.tsrBtnAddCommon.Size = new System.Drawing.Size(90, 38);
            this.tsrBtnAddCommon.Text = "添加常用分录";
            this.tsrBtnAddCommon.Click += new System.EventHandler(this.tsrBtnAddCommon_Click);
            // 
            // tsrBtnColSelect
            // 
            this.tsrBtnColSelect.AutoSize = false;
            this.tsrBtnColSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnColSelect.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnColSelect.Image")));
            this.tsrBtnColSelect.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnColSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnColSelect.Name = "tsrBtnColSelect";
            this.tsrBtnColSelect.Size = new System.Drawing.Size(38, 38);
            this.tsrBtnColSelect.Text = "列选";
            this.tsrBtnColSelect.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // tsrBtnImport
            // 
            this.tsrBtnImport.AutoSize = false;
            this.tsrBtnImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnImport.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnImport.Image")));
            this.tsrBtnImport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnImport.Name = "tsrBtnImport";
            this.tsrBtnImport.Size = new System.Drawing.Size(38, 38);
            this.tsrBtnImport.Text = "导出";
            this.tsrBtnImport.Click += new System.EventHandler(this.tsrBtnImport_Click);
            // 
            // tsrBtnShow
            // 
            this.tsrBtnShow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnShow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsrMenuShowAll,
            this.tsrMenuShowCtt,
            this.tsrMenuShowNonCtt});
            this.tsrBtnShow.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnShow.Image")));
            this.tsrBtnShow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnShow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnShow.Name = "tsrBtnShow";
            this.tsrBtnShow.Size = new System.Drawing.Size(29, 44);
            this.tsrBtnShow.Text = "显示区域";
            // 
            // tsrMenuShowAll
            // 
            this.tsrMenuShowAll.Checked = true;
            this.tsrMenuShowAll.CheckOnClick = true;
            this.tsrMenuShowAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsrMenuShowAll.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tsrMenuShowAll.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrMenuShowAll.Name = "tsrMenuShowAll";
            this.tsrMenuShowAll.Size = new System.Drawing.Size(130, 22);
            this.tsrMenuShowAll.Text = "全部记录";
            this.tsrMenuShowAll.CheckedChanged += new System.EventHandler(this.tsrMenuShowAll_CheckedChanged);
            this.tsrMenuShowAll.Click += new System.EventHandler(this.tsrMenuShowAll_Click);
            // 
            // tsrMenuShowCtt
            // 
            this.tsrMenuShowCtt.CheckOnClick = true;
            this.tsrMenuShowCtt.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tsrMenuShowCtt.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrMenuShowCtt.Name = "tsrMenuShowCtt";
            this.tsrMenuShowCtt.Size = new System.Drawing.Size(130, 22);
            this.tsrMenuShowCtt.Text = "已抵销分录";
            this.tsrMenuShowCtt.CheckedChanged += new System.EventHandler(this.tsrMenuShowCtt_CheckedChanged);
            this.tsrMenuShowCtt.Click += new System.EventHandler(this.tsrMenuShowCtt_Click);
            // 
            // tsrMenuShowNonCtt
            // 
            this.tsrMenuShowNonCtt.CheckOnClick = true;
            this.tsrMenuShowNonCtt.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tsrMenuShowNonCtt.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrMenuShowNonCtt.Name = "tsrMenuShowNonCtt";
            this.tsrMenuShowNonCtt.Size = new System.Drawing.Size(130, 22);
            this.tsrMenuShowNonCtt.Text = "未抵销记录";
            this.tsrMenuShowNonCtt.CheckedChanged += new System.EventHandler(this.tsrMenuShowNonCtt_CheckedChanged);
            this.tsrMenuShowNonCtt.Click += new System.EventHandler(this.tsrMenuShowNonCtt_Click);
            // 
            // splAreaVertical
            // 
            this.splAreaVertical.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splAreaVertical.Location = new System.Drawing.Point(0, 52);
            this.splAreaVertical.Name = "splAreaVertical";
            // 
            // splAreaVertical.Panel1
            // 
            this.splAreaVertical.Panel1.Controls.Add(this.tvwCompany);
            this.splAreaVertical.Panel1.Padding = new System.Windows.Forms.Padding(3);
            // 
            // splAreaVertical.Panel2
            // 
            this.splAreaVertical.Panel2.Controls.Add(this.splUpAreaHorizontal);
            this.splAreaVertical.Panel2.Controls.Add(this.grpBrowseType);
            this.splAreaVertical.Panel2.Padding = new System.Windows.Forms.Padding(3);
            this.splAreaVertical.Size = new System.Drawing.Size(1280, 848);
            this.splAreaVertical.SplitterDistance = 254;
            this.splAreaVertical.TabIndex = 1;
            this.splAreaVertical.TabStop = false;
            // 
            // tvwCompany
            // 
            this.tvwCompany.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvwCompany.Location = new System.Drawing.Point(3, 3);
            this.tvwCompany.Name = "tvwCompany";
            this.tvwCompany.Size = new System.Drawing.Size(248, 842);
            this.tvwCompany.TabIndex = 1;
            this.tvwCompany.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwCompany_AfterSelect);
            this.tvwCompany.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvwCompany_NodeMouseClick);
            this.tvwCompany.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvwCompany_BeforeSelect);
            // 
            // splUpAreaHorizontal
            // 
            this.splUpAreaHorizontal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splUpAreaHorizontal.Location = new System.Drawing.Point(3, 39);
            this.splUpAreaHorizontal.Name = "splUpAreaHorizontal";
            this.splUpAreaHorizontal.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splUpAreaHorizontal.Panel1
            // 
            this.splUpAreaHorizontal.Panel1.Controls.Add(this.grpCttSI);
            // 
            // splUpAreaHorizontal.Panel2
            // 
            this.splUpAreaHorizontal.Panel2.Controls.Add(this.splDowmAreaHorizontal);
            this.splUpAreaHorizontal.Size = new System.Drawing.Size(1016, 806);
            this.splUpAreaHorizontal.SplitterDistance = 280;
            this.splUpAreaHorizontal.TabIndex = 0;
            this.splUpAreaHorizontal.TabStop = false;
            // 
            // grpCttSI
            // 
            this.grpCttSI.Controls.Add(this.panel3);
            this.grpCttSI.Controls.Add(this.panel2);
            this.grpCttSI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpCttSI.Font = new System.Drawing.Font("宋体", 9F);
            this.grpCttSI.Location = new System.Drawing.Point(0, 0);
            this.grpCttSI.Name = "grpCttSI";
            this.grpCttSI.Size = new System.Drawing.Size(1016, 280);
            this.grpCttSI.TabIndex = 15;
            this.grpCttSI.Text = "已抵销分录";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.jqgvCttSI);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 27);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1016, 253);
            this.panel3.TabIndex = 1;
            // 
            // jqgvCttSI
            // 
            this.jqgvCttSI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvCttSI.Location = new System.Drawing.Point(0, 0);
            this.jqgvCttSI.Name = "jqgvCttSI";
            this.jqgvCttSI.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvCttSI.OcxState")));
            this.jqgvCttSI.Size = new System.Drawing.Size(1016, 253);
            this.jqgvCttSI.TabIndex = 17;
            this.jqgvCttSI.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.jqgvCttSI_OnCellClick);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblCttSi);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1016, 27);
            this.panel2.TabIndex = 0;
            // 
            // lblCttSi
            // 
            this.lblCttSi.AutoSize = true;
            this.lblCttSi.BackColor = System.Drawing.Color.Transparent;
            this.lblCttSi.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCttSi.Location = new System.Drawing.Point(0, 0);
            this.lblCttSi.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.lblCttSi.Name = "lblCttSi";
            this.lblCttSi.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            this.lblCttSi.Size = new System.Drawing.Size(35, 18);
            this.lblCttSi.TabIndex = 0;
            this.lblCttSi.Text = "lbel";
            // 
            // splDowmAreaHorizontal
            // 
            this.splDowmAreaHorizontal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splDowmAreaHorizontal.Location = new System.Drawing.Point(0, 0);
            this.splDowmAreaHorizontal.Name = "splDowmAreaHorizontal";
            this.splDowmAreaHorizontal.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splDowmAreaHorizontal.Panel1
            // 
            this.splDowmAreaHorizontal.Panel1.Controls.Add(this.grpSrcNonCtt);
            // 
            // splDowmAreaHorizontal.Panel2
            // 
            this.splDowmAreaHorizontal.Panel2.Controls.Add(this.grpDstNonCtt);
            this.splDowmAreaHorizontal.Size = new System.Drawing.Size(1016, 522);
            this.splDowmAreaHorizontal.SplitterDistance = 291;
            this.splDowmAreaHorizontal.TabIndex = 0;
            this.splDowmAreaHorizontal.TabStop = false;
            // 
            // grpSrcNonCtt
            // 
            this.grpSrcNonCtt.Controls.Add(this.panel5);
            this.grpSrcNonCtt.Controls.Add(this.panel4);
            this.grpSrcNonCtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpSrcNonCtt.Font = new System.Drawing.Font("宋体", 9F);
            this.grpSrcNonCtt.Location = new System.Drawing.Point(0, 0);
            this.grpSrcNonCtt.Name = "grpSrcNonCtt";
            this.grpSrcNonCtt.Size = new System.Drawing.Size(1016, 291);
            this.grpSrcNonCtt.TabIndex = 17;
            this.grpSrcNonCtt.Text = "本方单位未抵销记录";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.jqgvSrcNonCtt);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(0, 31);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(1016, 260);
            this.panel5.TabIndex = 1;
            // 
            // jqgvSrcNonCtt
            // 
            this.jqgvSrcNonCtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvSrcNonCtt.Location = new System.Drawing.Point(0, 0);
            this.jqgvSrcNonCtt.Name = "jqgvSrcNonCtt";
            this.jqgvSrcNonCtt.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvSrcNonCtt.OcxState")));
            this.jqgvSrcNonCtt.Size = new System.Drawing.Size(1016, 260);
            this.jqgvSrcNonCtt.TabIndex = 19;
            this.jqgvSrcNonCtt.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.jqgvSrcNonCtt_OnCellClick);
            this.jqgvSrcNonCtt.OnDblClick += new System.EventHandler(this.jqgvSrcNonCtt_OnDblClick);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.lblSrcNonCtt);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(1016, 31);
            this.panel4.TabIndex = 0;
            // 
            // lblSrcNonCtt
            // 
            this.lblSrcNonCtt.AutoSize = true;
            this.lblSrcNonCtt.BackColor = System.Drawing.Color.Transparent;
            this.lblSrcNonCtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSrcNonCtt.Location = new System.Drawing.Point(0, 0);
            this.lblSrcNonCtt.Name = "lblSrcNonCtt";
            this.lblSrcNonCtt.Padding = new System.Windows.Forms.Padding(6, 8, 0, 0);
            this.lblSrcNonCtt.Size = new System.Drawing.Size(29, 20);
            this.lblSrcNonCtt.TabIndex = 0;
            this.lblSrcNonCtt.Text = "lbl";
            // 
            // grpDstNonCtt
            // 
            this.grpDstNonCtt.Controls.Add(this.jqgvDstNonCtt);
            this.grpDstNonCtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDstNonCtt.Font = new System.Drawing.Font("宋体", 9F);
            this.grpDstNonCtt.Location = new System.Drawing.Point(0, 0);
            this.grpDstNonCtt.Name = "grpDstNonCtt";
            this.grpDstNonCtt.Size = new System.Drawing.Size(1016, 227);
            this.grpDstNonCtt.TabIndex = 10;
            this.grpDstNonCtt.Text = "对方单位未抵销记录";
            // 
            // jqgvDstNonCtt
            // 
            this.jqgvDstNonCtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvDstNonCtt.Location = new System.Drawing.Point(0, 0);
            this.jqgvDstNonCtt.Name = "jqgvDstNonCtt";
            this.jqgvDstNonCtt.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvDstNonCtt.OcxState")));
            this.jqgvDstNonCtt.Size = new System.Drawing.Size(1016, 227);
            this.jqgvDstNonCtt.TabIndex = 10;
            this.jqgvDstNonCtt.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.jqgvDstNonCtt_OnCellClick);
            this.jqgvDstNonCtt.OnDblClick += new System.EventHandler(this.jqgvDstNonCtt_OnDblClick);
            // 
            // grpBrowseType
            // 
            this.grpBrowseType.BackColor = System.Drawing.Color.Transparent;
            this.grpBrowseType.Controls.Add(this.panel1);
            this.grpBrowseType.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpBrowseType.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.grpBrowseType.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpBrowseType.Location = new System.Drawing.Point(3, 3);
            this.grpBrowseType.Name = "grpBrowseType";
            this.grpBrowseType.Size = new System.Drawing.Size(1016, 36);
            this.grpBrowseType.TabIndex = 3;
            this.grpBrowseType.Text = "查看方式";
            this.grpBrowseType.Resize += new System.EventHandler(this.grpBrowseType_Resize);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.chkShowCompCode);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.numEnd);
            this.panel1.Controls.Add(this.numBegin);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.chkShowNonCtt);
            this.panel1.Controls.Add(this.comboTreeSuject);
            this.panel1.Controls.Add(this.lblSubject);
            this.panel1.Controls.Add(this.comboCttType);
            this.panel1.Controls.Add(this.lblCttType);
            this.panel1.Controls.Add(this.comboClassify);
            this.panel1.Controls.Add(this.lblClassify);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1016, 36);
            this.panel1.TabIndex = 0;
            // 
            // chkShowCompCode
            // 
            this.chkShowCompCode.AutoSize = true;
            this.chkShowCompCode.Location = new System.Drawing.Point(905, 12);
            this.chkShowCompCode.Name = "chkShowCompCode";
            this.chkShowCompCode.Size = new System.Drawing.Size(96, 16);
            this.chkShowCompCode.TabIndex = 14;
            this.chkShowCompCode.Text = "显示单位编码";
            this.chkShowCompCode.UseVisualStyleBackColor = true;
            this.chkShowCompCode.CheckedChanged += new System.EventHandler(this.chkShowCompCode_CheckedChanged);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.Location = new System.Drawing.Point(721, 12);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.TabIndex = 21;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.MouseLeave += new System.EventHandler(this.pictureBox2_MouseLeave);
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            this.pictureBox2.MouseHover += new System.EventHandler(this.pictureBox2_MouseHover);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Location = new System.Drawing.Point(699, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.MouseHover += new System.EventHandler(this.pictureBox1_MouseHover);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(583, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(11, 12);
            this.label2.TabIndex = 11;
            this.label2.Text = "-";
            // 
            // numEnd
            // 
            this.numEnd.DecimalPlaces = 2;
            this.numEnd.Location = new System.Drawing.Point(595, 9);
            this.numEnd.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.numEnd.Minimum = new decimal(new int[] {
            -727379968,
            232,
            0,
            -2147483648});
            this.numEnd.Name = "numEnd";
            this.numEnd.Size = new System.Drawing.Size(87, 21);
            this.numEnd.TabIndex = 12;
            this.numEnd.ThousandsSeparator = true;
            this.numEnd.ValueChanged += new System.EventHandler(this.numEnd_ValueChanged);
            // 
            // numBegin
            // 
            this.numBegin.DecimalPlaces = 2;
            this.numBegin.Location = new System.Drawing.Point(496, 9);
            this.numBegin.Maximum = new decimal(new int[] {
            -727379968,
            232,
            0,
            0});
            this.numBegin.Minimum = new decimal(new int[] {
            -727379968,
            232,
            0,
            -2147483648});
            this.numBegin.Name = "numBegin";
            this.numBegin.Size = new System.Drawing.Size(87, 21);
            this.numBegin.TabIndex = 10;
            this.numBegin.ThousandsSeparator = true;
            this.numBegin.ValueChanged += new System.EventHandler(this.numBegin_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(455, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 12);
            this.label1.TabIndex = 9;
            this.label1.Text = "金额:";
            // 
            // chkShowNonCtt
            // 
            this.chkShowNonCtt.AutoSize = true;
            this.chkShowNonCtt.Location = new System.Drawing.Point(791, 12);
            this.chkShowNonCtt.Name = "chkShowNonCtt";
            this.chkShowNonCtt.Size = new System.Drawing.Size(108, 16);
            this.chkShowNonCtt.TabIndex = 13;
            this.chkShowNonCtt.Text = "显示上级未抵销";
            this.chkShowNonCtt.UseVisualStyleBackColor = true;
            this.chkShowNonCtt.CheckedChanged += new System.EventHandler(this.chkShowNonCtt_CheckedChanged);
            // 
            // comboTreeSuject
            // 
            this.comboTreeSuject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTreeSuject.FormattingEnabled = true;
            this.comboTreeSuject.Location = new System.Drawing.Point(321, 10);
            this.comboTreeSuject.Name = "comboTreeSuject";
            this.comboTreeSuject.Size = new System.Drawing.Size(122, 20);
            this.comboTreeSuject.TabIndex = 8;
            this.comboTreeSuject.TextChanged += new System.EventHandler(this.comboTreeSuject_TextChanged);
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(280, 14);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(35, 12);
            this.lblSubject.TabIndex = 7;
            this.lblSubject.Text = "科目:";
            // 
            // comboCttType
            // 
            this.comboCttType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboCttType.FormattingEnabled = true;
            this.comboCttType.Location = new System.Drawing.Point(205, 10);
            this.comboCttType.Name = "comboCttType";
            this.comboCttType.Size = new System.Drawing.Size(64, 20);
            this.comboCttType.TabIndex = 6;
            this.comboCttType.SelectedIndexChanged += new System.EventHandler(this.comboCttType_SelectedIndexChanged);
            // 
            // lblCttType
            // 
            this.lblCttType.AutoSize = true;
            this.lblCttType.Location = new System.Drawing.Point(164, 13);
            this.lblCttType.Name = "lblCttType";
            this.lblCttType.Size = new System.Drawing.Size(35, 12);
            this.lblCttType.TabIndex = 5;
            this.lblCttType.Text = "方式:";
            // 
            // comboClassify
            // 
            this.comboClassify.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboClassify.FormattingEnabled = true;
            this.comboClassify.Location = new System.Drawing.Point(45, 10);
            this.comboClassify.Name = "comboClassify";
            this.comboClassify.Size = new System.Drawing.Size(111, 20);
            this.comboClassify.TabIndex = 4;
            this.comboClassify.TextChanged += new System.EventHandler(this.comboClassify_TextChanged);
            // 
            // lblClassify
            // 
            this.lblClassify.AutoSize = true;
            this.lblClassify.Location = new System.Drawing.Point(4, 13);
            this.lblClassify.Name = "lblClassify";
            this.lblClassify.Size = new System.Drawing.Size(35, 12);
            this.lblClassify.TabIndex = 3;
            this.lblClassify.Text = "分类:";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "调整抵销-手动.gif");
            this.imageList1.Images.SetKeyName(1, "调整抵销-允许.gif");
            this.imageList1.Images.SetKeyName(2, "调整抵销-禁止.gif");
            this.imageList1.Images.SetKeyName(3, "调整抵销-删除.gif");
            this.imageList1.Images.SetKeyName(4, "调整抵销-筛选.gif");
            this.imageList1.Images.SetKeyName(5, "调整抵销-列选.gif");
            this.imageList1.Images.SetKeyName(6, "调整抵销-导出.gif");
            // 
            // imageList3
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
            this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList3.Images.SetKeyName(0, "调整抵销-合并单位.gif");
            this.imageList3.Images.SetKeyName(1, "调整抵销-参与合并单位2.gif");
            this.imageList3.Images.SetKeyName(2, "调整抵销-参与合并单位1.gif");
            this.imageList3.Images.SetKeyName(3, "调整抵销-搜索.gif");
            this.imageList3.Images.SetKeyName(4, "调整抵销-搜索2.gif");
            this.imageList3.Images.SetKeyName(5, "调整抵销-全部记录01.gif");
            this.imageList3.Images.SetKeyName(6, "调整抵销-已抵销分录01.gif");
            this.imageList3.Images.SetKeyName(7, "调整抵销-未抵销记录01.gif");
            this.imageList3.Images.SetKeyName(8, "调整抵销-撤销1.gif");
            this.imageList3.Images.SetKeyName(9, "调整抵销-撤销2.gif");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "调整抵销-添加常用分录.gif");
            // 
            // imageList4
            // 
            this.imageList4.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList4.ImageStream")));
            this.imageList4.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList4.Images.SetKeyName(0, "调整抵销-输入调整.gif");
            this.imageList4.Images.SetKeyName(1, "调整抵销-差额调整.gif");
            this.imageList4.Images.SetKeyName(2, "调整抵销-数据补录.gif");
            this.imageList4.Images.SetKeyName(3, "调整抵销-显示区域.gif");
            // 
            // imageList5
            // 
            this.imageList5.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList5.ImageStream")));
            this.imageList5.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList5.Images.SetKeyName(0, "调整抵销-显示已抵销.gif");
            this.imageList5.Images.SetKeyName(1, "调整抵销-显示未抵销.gif");
            this.imageList5.Images.SetKeyName(2, "调整抵销-全部显示.gif");
            // 
            // CttSIUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoSize = true;
            this.Controls.Add(this.splAreaVertical);
            this.Controls.Add(this.toolStrip);
            this.Name = "CttSIUserControl";
            this.Size = new System.Drawing.Size(1280, 900);
            this.Load += new System.EventHandler(this.CttSIUserControl_Load);
            this.Leave += new System.EventHandler(this.CttSIUserControl_Leave);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.splAreaVertical.Panel1.ResumeLayout(false);
            this.splAreaVertical.Panel2.ResumeLayout(false);
            this.splAreaVertical.ResumeLayout(false);
            this.splUpAreaHorizontal.Panel1.ResumeLayout(false);
            this.splUpAreaHorizontal.Panel2.ResumeLayout(false);
            this.splUpAreaHorizontal.ResumeLayout(false);
            this.grpCttSI.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvCttSI)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.splDowmAreaHorizontal.Panel1.ResumeLayout(false);
            this.splDowmAreaHorizontal.Panel2.ResumeLayout(false);
            this.splDowmAreaHorizontal.ResumeLayout(false);
            this.grpSrcNonCtt.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvSrcNonCtt)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.grpDstNonCtt.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvDstNonCtt)).EndInit();
            this.grpBrowseType.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numEnd)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBegin)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
