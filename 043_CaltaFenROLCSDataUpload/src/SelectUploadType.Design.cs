/*
 * Holds the layout of the upload-option dialog: two radio buttons inside a group box, two link
 * labels that open form selection, and OK and Cancel buttons wired to handlers in the other half
 * of the partial class. InitializeComponent has to run before any of these fields are used, which
 * is why both constructors call it first.
 */
namespace CaltaFen.ROL.CS.DataUpload
{
    partial class SelectUploadType
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent here never assigns components, so this null check is what lets
            // Dispose reach the base call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.llblUploadFormsByNum = new System.Windows.Forms.LinkLabel();
            this.llblUploadForms = new System.Windows.Forms.LinkLabel();
            this.rbtUploadForm = new System.Windows.Forms.RadioButton();
            this.rbtUploadEntity = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.groupBox1.Controls.Add(this.llblUploadFormsByNum);
            this.groupBox1.Controls.Add(this.llblUploadForms);
            this.groupBox1.Controls.Add(this.rbtUploadForm);
            this.groupBox1.Controls.Add(this.rbtUploadEntity);
            this.groupBox1.Location = new System.Drawing.Point(24, 40);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(336, 100);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "选择操作选项";
            // 
            // llblUploadFormsByNum
            // 
            this.llblUploadFormsByNum.LinkArea = new System.Windows.Forms.LinkArea(3, 1);
            this.llblUploadFormsByNum.Location = new System.Drawing.Point(208, 65);
            this.llblUploadFormsByNum.Name = "llblUploadFormsByNum";
            this.llblUploadFormsByNum.Size = new System.Drawing.Size(72, 19);
            this.llblUploadFormsByNum.TabIndex = 2;
            this.llblUploadFormsByNum.TabStop = true;
            this.llblUploadFormsByNum.Text = "（已选0张）";
            this.llblUploadFormsByNum.UseCompatibleTextRendering = true;
            this.llblUploadFormsByNum.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblUploadFormsByNum_LinkClicked);
            // 
            // llblUploadForms
            // 
            this.llblUploadForms.AutoSize = true;
            this.llblUploadForms.LinkArea = new System.Windows.Forms.LinkArea(2, 2);
            this.llblUploadForms.Location = new System.Drawing.Point(102, 65);
            this.llblUploadForms.Name = "llblUploadForms";
            this.llblUploadForms.Size = new System.Drawing.Size(103, 19);
            this.llblUploadForms.TabIndex = 1;
            this.llblUploadForms.TabStop = true;
            this.llblUploadForms.Text = "点击这里选择表单";
            this.llblUploadForms.UseCompatibleTextRendering = true;
            this.llblUploadForms.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblUploadForms_LinkClicked);
            // 
            // rbtUploadForm
            // 
            this.rbtUploadForm.AutoSize = true;
            this.rbtUploadForm.Checked = true;
            this.rbtUploadForm.Location = new System.Drawing.Point(27, 63);
            this.rbtUploadForm.Name = "rbtUploadForm";
            this.rbtUploadForm.Size = new System.Drawing.Size(71, 16);
            this.rbtUploadForm.TabIndex = 0;
            this.rbtUploadForm.TabStop = true;
            this.rbtUploadForm.Text = "上报表单";
            this.rbtUploadForm.UseVisualStyleBackColor = true;
            // 
            // rbtUploadEntity
            // 
            this.rbtUploadEntity.AutoSize = true;
            this.rbtUploadEntity.Location = new System.Drawing.Point(27, 30);
            this.rbtUploadEntity.Name = "rbtUploadEntity";
            this.rbtUploadEntity.Size = new System.Drawing.Size(71, 16);
            this.rbtUploadEntity.TabIndex = 0;
            this.rbtUploadEntity.TabStop = true;
            this.rbtUploadEntity.Text = "上报单位";
            this.rbtUploadEntity.UseVisualStyleBackColor = true;
            this.rbtUploadEntity.CheckedChanged += new System.EventHandler(this.rbtUploadEntity_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(28, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(317, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "  您勾选了分表操作的单位，请为这些单位指定操作选项。";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(103, 153);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(196, 153);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SelectUploadType
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 188);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Name = "SelectUploadType";
            this.Text = "上报选项";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// UpdateNum rewrites this label's text, link area and width after each selection change.
        /// </summary>
        private System.Windows.Forms.LinkLabel llblUploadFormsByNum;
        private System.Windows.Forms.LinkLabel llblUploadForms;
        private System.Windows.Forms.RadioButton rbtUploadForm;
        private System.Windows.Forms.RadioButton rbtUploadEntity;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

    }
}
