namespace CaltaFen.ROL.CS.DataInput.ButtonConfig
{
    partial class CsButtonConfig
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CsButtonConfig));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnToTarget = new System.Windows.Forms.Button();
            this.btnToTargetAll = new System.Windows.Forms.Button();
            this.btnToSource = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.lbNumberTarget = new System.Windows.Forms.Label();
            this.lbNumberSource = new System.Windows.Forms.Label();
            this.btnToSourceAll = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lbxTarget = new System.Windows.Forms.ListBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lbxSource = new System.Windows.Forms.ListBox();
            this.btnReset = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(144, 430);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.TabIndex = 9;
            this.btnSave.Text = "确定(&O)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(360, 430);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 11;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "arrow_up.png");
            this.imageList1.Images.SetKeyName(1, "arrow_down.png");
            this.imageList1.Images.SetKeyName(2, "下.PNG");
            this.imageList1.Images.SetKeyName(3, "上.PNG");
            this.imageList1.Images.SetKeyName(4, "up.png");
            this.imageList1.Images.SetKeyName(5, "back.png");
            this.imageList1.Images.SetKeyName(6, "down.png");
            this.imageList1.Images.SetKeyName(7, "first.png");
            this.imageList1.Images.SetKeyName(8, "forward.png");
            this.imageList1.Images.SetKeyName(9, "last.png");
            // 
            // btnToTarget
            // 
            this.btnToTarget.BackColor = System.Drawing.Color.Transparent;
            this.btnToTarget.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnToTarget.FlatAppearance.BorderSize = 0;
            this.btnToTarget.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnToTarget.ImageIndex = 8;
            this.btnToTarget.ImageList = this.imageList1;
            this.btnToTarget.Location = new System.Drawing.Point(252, 92);
            this.btnToTarget.Name = "btnToTarget";
            this.btnToTarget.Size = new System.Drawing.Size(40, 25);
            this.btnToTarget.TabIndex = 2;
            this.btnToTarget.UseVisualStyleBackColor = false;
            this.btnToTarget.Click += new System.EventHandler(this.btnToTarget_Click);
            // 
            // btnToTargetAll
            // 
            this.btnToTargetAll.BackColor = System.Drawing.Color.Transparent;
            this.btnToTargetAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnToTargetAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnToTargetAll.FlatAppearance.BorderSize = 0;
            this.btnToTargetAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnToTargetAll.ImageIndex = 9;
            this.btnToTargetAll.ImageList = this.imageList1;
            this.btnToTargetAll.Location = new System.Drawing.Point(252, 126);
            this.btnToTargetAll.Name = "btnToTargetAll";
            this.btnToTargetAll.Size = new System.Drawing.Size(40, 25);
            this.btnToTargetAll.TabIndex = 3;
            this.btnToTargetAll.UseVisualStyleBackColor = false;
            this.btnToTargetAll.Click += new System.EventHandler(this.btnToTargetAll_Click);
            // 
            // btnToSource
            // 
            this.btnToSource.BackColor = System.Drawing.Color.Transparent;
            this.btnToSource.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnToSource.FlatAppearance.BorderSize = 0;
            this.btnToSource.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnToSource.ImageIndex = 5;
            this.btnToSource.ImageList = this.imageList1;
            this.btnToSource.Location = new System.Drawing.Point(252, 218);
            this.btnToSource.Name = "btnToSource";
            this.btnToSource.Size = new System.Drawing.Size(40, 25);
            this.btnToSource.TabIndex = 4;
            this.btnToSource.UseVisualStyleBackColor = false;
            this.btnToSource.Click += new System.EventHandler(this.btnToSource_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Controls.Add(this.lbNumberTarget);
            this.groupBox1.Controls.Add(this.lbNumberSource);
            this.groupBox1.Controls.Add(this.btnToSourceAll);
            this.groupBox1.Controls.Add(this.btnToSource);
            this.groupBox1.Controls.Add(this.btnToTargetAll);
            this.groupBox1.Controls.Add(this.btnToTarget);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Location = new System.Drawing.Point(14, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(584, 400);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Controls.Add(this.btnDown);
            this.panel1.Controls.Add(this.btnUp);
            this.panel1.Location = new System.Drawing.Point(536, 29);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(33, 341);
            this.panel1.TabIndex = 7;
            // 
            // btnDown
            // 
            this.btnDown.BackColor = System.Drawing.Color.Transparent;
            this.btnDown.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDown.FlatAppearance.BorderSize = 0;
            this.btnDown.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnDown.ImageIndex = 6;
            this.btnDown.ImageList = this.imageList1;
            this.btnDown.Location = new System.Drawing.Point(3, 42);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(25, 30);
            this.btnDown.TabIndex = 8;
            this.btnDown.UseVisualStyleBackColor = false;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.BackColor = System.Drawing.Color.Transparent;
            this.btnUp.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUp.FlatAppearance.BorderSize = 0;
            this.btnUp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnUp.ImageIndex = 4;
            this.btnUp.ImageList = this.imageList1;
            this.btnUp.Location = new System.Drawing.Point(3, 6);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(25, 30);
            this.btnUp.TabIndex = 7;
            this.btnUp.UseVisualStyleBackColor = false;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // lbNumberTarget
            // 
            this.lbNumberTarget.AutoSize = true;
            this.lbNumberTarget.Location = new System.Drawing.Point(366, 379);
            this.lbNumberTarget.Name = "lbNumberTarget";
            this.lbNumberTarget.Size = new System.Drawing.Size(41, 12);
            this.lbNumberTarget.TabIndex = 7;
            this.lbNumberTarget.Text = "label3";
            // 
            // lbNumberSource
            // 
            this.lbNumberSource.AutoSize = true;
            this.lbNumberSource.Location = new System.Drawing.Point(16, 380);
            this.lbNumberSource.Name = "lbNumberSource";
            this.lbNumberSource.Size = new System.Drawing.Size(41, 12);
            this.lbNumberSource.TabIndex = 6;
            this.lbNumberSource.Text = "label3";
            // 
            // btnToSourceAll
            // 
            this.btnToSourceAll.BackColor = System.Drawing.Color.Transparent;
            this.btnToSourceAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnToSourceAll.FlatAppearance.BorderSize = 0;
            this.btnToSourceAll.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnToSourceAll.ImageIndex = 7;
            this.btnToSourceAll.ImageList = this.imageList1;
            this.btnToSourceAll.Location = new System.Drawing.Point(252, 252);
            this.btnToSourceAll.Name = "btnToSourceAll";
            this.btnToSourceAll.Size = new System.Drawing.Size(40, 25);
            this.btnToSourceAll.TabIndex = 5;
            this.btnToSourceAll.UseVisualStyleBackColor = false;
            this.btnToSourceAll.Click += new System.EventHandler(this.btnToSourceAll_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox3.Controls.Add(this.lbxTarget);
            this.groupBox3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.groupBox3.Location = new System.Drawing.Point(303, 20);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(230, 352);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "显示按钮列表";
            // 
            // lbxTarget
            // 
            this.lbxTarget.BackColor = System.Drawing.SystemColors.Window;
            this.lbxTarget.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbxTarget.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbxTarget.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbxTarget.FormattingEnabled = true;
            this.lbxTarget.ItemHeight = 16;
            this.lbxTarget.Location = new System.Drawing.Point(3, 17);
            this.lbxTarget.Name = "lbxTarget";
            this.lbxTarget.Size = new System.Drawing.Size(224, 332);
            this.lbxTarget.TabIndex = 6;
            this.lbxTarget.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbxTarget_MouseDoubleClick);
            this.lbxTarget.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbxSource_DrawItem);
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox2.Controls.Add(this.lbxSource);
            this.groupBox2.Location = new System.Drawing.Point(13, 20);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(230, 352);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "隐藏按钮列表：";
            // 
            // lbxSource
            // 
            this.lbxSource.BackColor = System.Drawing.SystemColors.Window;
            this.lbxSource.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbxSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbxSource.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbxSource.FormattingEnabled = true;
            this.lbxSource.ItemHeight = 16;
            this.lbxSource.Location = new System.Drawing.Point(3, 17);
            this.lbxSource.Name = "lbxSource";
            this.lbxSource.Size = new System.Drawing.Size(224, 332);
            this.lbxSource.TabIndex = 1;
            this.lbxSource.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbxSource_MouseDoubleClick);
            this.lbxSource.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbxSource_DrawItem);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(250, 430);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 25);
            this.btnReset.TabIndex = 10;
            this.btnReset.Text = "重置(&R)";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // CsButtonConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.groupBox1);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTButtonConfig";
            modelDefine1.Name = "ModelNButtonConfig";
            modelDefine1.Provider = null;
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.DataInput.ButtonConfig.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "CsButtonConfig";
            this.Size = new System.Drawing.Size(613, 477);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnToTarget;
        private System.Windows.Forms.Button btnToTargetAll;
        private System.Windows.Forms.Button btnToSource;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnToSourceAll;
        private System.Windows.Forms.ImageList imageList1;
        internal System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label lbNumberTarget;
        private System.Windows.Forms.Label lbNumberSource;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ListBox lbxTarget;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListBox lbxSource;
    }
}
