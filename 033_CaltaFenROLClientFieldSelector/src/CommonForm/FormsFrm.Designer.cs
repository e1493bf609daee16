using AxJQGridViewControl;
namespace CaltaFen.ROL.Client.FieldSelector.CommonForm
{
    partial class FormsFrm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormsFrm));
            this.panel_leftInMain = new System.Windows.Forms.Panel();
            this.panel_leftInMain_down = new System.Windows.Forms.Panel();
            this.GV_Form = new AxJQGridView();
            this.panel_leftInMain_up = new System.Windows.Forms.Panel();
            this.panel_leftInMain_up_left = new System.Windows.Forms.Panel();
            this.tabControl_form = new System.Windows.Forms.TabControl();
            this.panel_leftInMain_up_right = new System.Windows.Forms.Panel();
            this.button_chooseLast = new System.Windows.Forms.Button();
            this.button_chooseOneForm = new System.Windows.Forms.Button();
            this.button_chooseFirst = new System.Windows.Forms.Button();
            this.CMS_GridLeft = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.显示隐藏行列ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel_leftInMain.SuspendLayout();
            this.panel_leftInMain_down.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GV_Form)).BeginInit();
            this.panel_leftInMain_up.SuspendLayout();
            this.panel_leftInMain_up_left.SuspendLayout();
            this.panel_leftInMain_up_right.SuspendLayout();
            this.CMS_GridLeft.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_leftInMain
            // 
            this.panel_leftInMain.Controls.Add(this.panel_leftInMain_down);
            this.panel_leftInMain.Controls.Add(this.panel_leftInMain_up);
            this.panel_leftInMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_leftInMain.Location = new System.Drawing.Point(0, 0);
            this.panel_leftInMain.Name = "panel_leftInMain";
            this.panel_leftInMain.Size = new System.Drawing.Size(1117, 725);
            this.panel_leftInMain.TabIndex = 1;
            // 
            // panel_leftInMain_down
            // 
            this.panel_leftInMain_down.Controls.Add(this.GV_Form);
            this.panel_leftInMain_down.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_leftInMain_down.Location = new System.Drawing.Point(0, 19);
            this.panel_leftInMain_down.Name = "panel_leftInMain_down";
            this.panel_leftInMain_down.Padding = new System.Windows.Forms.Padding(2);
            this.panel_leftInMain_down.Size = new System.Drawing.Size(1117, 706);
            this.panel_leftInMain_down.TabIndex = 0;
            // 
            // GV_Form
            // 
            this.GV_Form.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GV_Form.Location = new System.Drawing.Point(2, 2);
            this.GV_Form.Name = "GV_Form";
            this.GV_Form.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("GV_Form.OcxState")));
            this.GV_Form.Size = new System.Drawing.Size(1113, 702);
            this.GV_Form.TabIndex = 0;
            this.GV_Form.OnDblClick += new System.EventHandler(this.axJQGridView1_OnDblClick);
            this.GV_Form.AfterSelectCell += new AxJQGridViewControl.IJQGridViewEvents_AfterSelectCellEventHandler(this.axJQGridView1_AfterSelectCell);
            this.GV_Form.OnMouseDown += new AxJQGridViewControl.IJQGridViewEvents_OnMouseDownEventHandler(this.GV_Form_OnMouseDown);
            // 
            // panel_leftInMain_up
            // 
            this.panel_leftInMain_up.Controls.Add(this.panel_leftInMain_up_left);
            this.panel_leftInMain_up.Controls.Add(this.panel_leftInMain_up_right);
            this.panel_leftInMain_up.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_leftInMain_up.Location = new System.Drawing.Point(0, 0);
            this.panel_leftInMain_up.Name = "panel_leftInMain_up";
            this.panel_leftInMain_up.Size = new System.Drawing.Size(1117, 19);
            this.panel_leftInMain_up.TabIndex = 0;
            // 
            // panel_leftInMain_up_left
            // 
            this.panel_leftInMain_up_left.Controls.Add(this.tabControl_form);
            this.panel_leftInMain_up_left.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_leftInMain_up_left.Location = new System.Drawing.Point(0, 0);
            this.panel_leftInMain_up_left.Name = "panel_leftInMain_up_left";
            this.panel_leftInMain_up_left.Size = new System.Drawing.Size(1052, 19);
            this.panel_leftInMain_up_left.TabIndex = 0;
            // 
            // tabControl_form
            // 
            this.tabControl_form.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_form.Location = new System.Drawing.Point(0, 0);
            this.tabControl_form.Name = "tabControl_form";
            this.tabControl_form.SelectedIndex = 0;
            this.tabControl_form.Size = new System.Drawing.Size(1052, 19);
            this.tabControl_form.TabIndex = 0;
            this.tabControl_form.SelectedIndexChanged += new System.EventHandler(this.tabControl_form_SelectedIndexChanged);
            // 
            // panel_leftInMain_up_right
            // 
            this.panel_leftInMain_up_right.Controls.Add(this.button_chooseLast);
            this.panel_leftInMain_up_right.Controls.Add(this.button_chooseOneForm);
            this.panel_leftInMain_up_right.Controls.Add(this.button_chooseFirst);
            this.panel_leftInMain_up_right.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_leftInMain_up_right.Location = new System.Drawing.Point(1052, 0);
            this.panel_leftInMain_up_right.Name = "panel_leftInMain_up_right";
            this.panel_leftInMain_up_right.Size = new System.Drawing.Size(65, 19);
            this.panel_leftInMain_up_right.TabIndex = 0;
            // 
            // button_chooseLast
            // 
            this.button_chooseLast.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_chooseLast.Location = new System.Drawing.Point(39, 1);
            this.button_chooseLast.Name = "button_chooseLast";
            this.button_chooseLast.Size = new System.Drawing.Size(21, 18);
            this.button_chooseLast.TabIndex = 0;
            this.button_chooseLast.Text = "→";
            this.button_chooseLast.UseVisualStyleBackColor = true;
            this.button_chooseLast.Click += new System.EventHandler(this.button_chooseLast_Click);
            // 
            // button_chooseOneForm
            // 
            this.button_chooseOneForm.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_chooseOneForm.Location = new System.Drawing.Point(20, 1);
            this.button_chooseOneForm.Name = "button_chooseOneForm";
            this.button_chooseOneForm.Size = new System.Drawing.Size(21, 18);
            this.button_chooseOneForm.TabIndex = 0;
            this.button_chooseOneForm.Text = "…";
            this.button_chooseOneForm.UseVisualStyleBackColor = true;
            this.button_chooseOneForm.Click += new System.EventHandler(this.button_chooseOneForm_Click);
            // 
            // button_chooseFirst
            // 
            this.button_chooseFirst.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.button_chooseFirst.Location = new System.Drawing.Point(1, 1);
            this.button_chooseFirst.Name = "button_chooseFirst";
            this.button_chooseFirst.Size = new System.Drawing.Size(21, 18);
            this.button_chooseFirst.TabIndex = 0;
            this.button_chooseFirst.Text = "←";
            this.button_chooseFirst.UseVisualStyleBackColor = true;
            this.button_chooseFirst.Click += new System.EventHandler(this.button_chooseFirst_Click);
            // 
            // CMS_GridLeft
            // 
            this.CMS_GridLeft.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.显示隐藏行列ToolStripMenuItem});
            this.CMS_GridLeft.Name = "CMS_GridLeft";
            this.CMS_GridLeft.Size = new System.Drawing.Size(153, 48);
            // 
            // 显示隐藏行列ToolStripMenuItem
            // 
            this.显示隐藏行列ToolStripMenuItem.Name = "显示隐藏行列ToolStripMenuItem";
            this.显示隐藏行列ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.显示隐藏行列ToolStripMenuItem.Text = "显示隐藏行列";
            this.显示隐藏行列ToolStripMenuItem.Click += new System.EventHandler(this.显示隐藏行列ToolStripMenuItem_Click);
            // 
            // FormsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1117, 725);
            this.Controls.Add(this.panel_leftInMain);
            this.Name = "FormsFrm";
            this.Text = "FormsFrm";
            this.Load += new System.EventHandler(this.FormsFrm_Load);
            this.panel_leftInMain.ResumeLayout(false);
            this.panel_leftInMain_down.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GV_Form)).EndInit();
            this.panel_leftInMain_up.ResumeLayout(false);
            this.panel_leftInMain_up_left.ResumeLayout(false);
            this.panel_leftInMain_up_right.ResumeLayout(false);
            this.CMS_GridLeft.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel_leftInMain;
        private System.Windows.Forms.Panel panel_leftInMain_down;
        private AxJQGridViewControl.AxJQGridView GV_Form;
        private System.Windows.Forms.Panel panel_leftInMain_up;
        private System.Windows.Forms.Panel panel_leftInMain_up_left;
        private System.Windows.Forms.TabControl tabControl_form;
        private System.Windows.Forms.Panel panel_leftInMain_up_right;
        private System.Windows.Forms.Button button_chooseLast;
        private System.Windows.Forms.Button button_chooseOneForm;
        private System.Windows.Forms.Button button_chooseFirst;
        private System.Windows.Forms.ContextMenuStrip CMS_GridLeft;
        private System.Windows.Forms.ToolStripMenuItem 显示隐藏行列ToolStripMenuItem;

    }
}
