/*
 * Shows the outcome of an Excel import: a centred success or failure title, a description built
 * from the error message, and one log line per entry of the list passed in, which the user can
 * save as a text file. Everything is filled once in the constructor. The button handlers are
 * attached there rather than in InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.ImportFromExcel
{
    public class ImportExcelLogForm : Form
    {
        private IContainer components;
        private Panel pnlTitle;
        private Label lblTitle;
        private Panel panel2;
        private Panel panel3;
        private Button btnClose;
        private Button btnExport;
        private GroupBox groupBox1;
        private TextBox txtLog;
        private GroupBox groupBox2;
        private TextBox txtDescription;
        public ImportExcelLogForm(List<string> infos, bool hasError, string errorMsg)
        {
            this.InitializeComponent();
            this.InitInfos(infos, hasError, errorMsg);
            this.InitEvent();
        }
        private void InitInfos(List<string> infos, bool hasError, string errorMsg)
        {
            string text = hasError ? "Excel导入失败" : "Excel导入成功";
            Size size = TextRenderer.MeasureText(text, this.lblTitle.Font);
            // Centres the label by hand, and its Y stays where the designer put it. For example,
            // with the 680-pixel panel and a title measured at 100 pixels, X = 340 - 50 = 290.
            this.lblTitle.Location = new Point(Convert.ToInt32((double)this.pnlTitle.Width / 2.0 - (double)size.Width / 2.0), this.lblTitle.Location.Y);
            this.lblTitle.Text = text;

            if (!string.IsNullOrEmpty(errorMsg))
            {
                // Turns HTML line breaks into CRLF so the multiline text box shows them as
                // separate lines.
                errorMsg = errorMsg.Replace("<br />", "\r\n");
            }
            // The success text appears only when hasError is false and no message came. With
            // hasError true the error text is shown as it is, even if empty.
            this.txtDescription.Text = !hasError && string.IsNullOrEmpty(errorMsg) ? "导入Excel数据成功！" : errorMsg;

            // infos must not be null. Each entry becomes one line ending in CRLF.
            foreach (string current in infos)
            {
                this.txtLog.AppendText(current + "\r\n");
            }
        }
        private void InitEvent()
        {
            this.btnExport.Click += (this.btnExport_Click);
            this.btnClose.Click += (this.btnClose_Click);
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "Excel导出日志";
            saveFileDialog.Filter = "文本文件(*.txt)|*.txt";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Writes the log box text as shown, replacing the chosen file's contents. The
                // using block disposes the writer even if writing throws.
                using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName))
                {
                    streamWriter.Write(this.txtLog.Text);
                    streamWriter.Flush();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            this.pnlTitle = new Panel();
            this.lblTitle = new Label();
            this.panel2 = new Panel();
            this.btnClose = new Button();
            this.btnExport = new Button();
            this.panel3 = new Panel();
            this.groupBox1 = new GroupBox();
            this.txtLog = new TextBox();
            this.groupBox2 = new GroupBox();
            this.txtDescription = new TextBox();
            this.pnlTitle.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            this.pnlTitle.Controls.Add(this.lblTitle);
            this.pnlTitle.Dock = DockStyle.Top;
            this.pnlTitle.Location = new Point(0, 0);
            this.pnlTitle.Name = "pnlTitle";
            this.pnlTitle.Size = new Size(680, 39);
            this.pnlTitle.TabIndex = 0;
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new Point(340, 13);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(0, 12);
            this.lblTitle.TabIndex = 0;
            this.panel2.Controls.Add(this.btnClose);
            this.panel2.Controls.Add(this.btnExport);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 411);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(680, 51);
            this.panel2.TabIndex = 1;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(349, 13);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnExport.Location = new Point(257, 14);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(75, 23);
            this.btnExport.TabIndex = 0;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.panel3.Controls.Add(this.groupBox1);
            this.panel3.Controls.Add(this.groupBox2);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 39);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new Padding(3);
            this.panel3.Size = new Size(680, 372);
            this.panel3.TabIndex = 2;
            this.groupBox1.Controls.Add(this.txtLog);
            this.groupBox1.Dock = DockStyle.Fill;
            this.groupBox1.Location = new Point(3, 109);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(674, 260);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "详细信息";
            this.txtLog.Dock = DockStyle.Fill;
            this.txtLog.Location = new Point(3, 17);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ScrollBars = ScrollBars.Vertical;
            this.txtLog.Size = new Size(668, 240);
            this.txtLog.TabIndex = 1;
            this.groupBox2.Controls.Add(this.txtDescription);
            this.groupBox2.Dock = DockStyle.Top;
            this.groupBox2.Location = new Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(674, 106);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "描述信息";
            this.txtDescription.Dock = DockStyle.Fill;
            this.txtDescription.Location = new Point(3, 17);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ScrollBars = ScrollBars.Vertical;
            this.txtDescription.Size = new Size(668, 86);
            this.txtDescription.TabIndex = 1;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnClose;
            base.ClientSize = new Size(680, 462);
            base.Controls.Add(this.panel3);
            base.Controls.Add(this.panel2);
            base.Controls.Add(this.pnlTitle);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.Name = "ImportExcelLogForm";
            this.Text = "Excel导入日志";
            this.pnlTitle.ResumeLayout(false);
            this.pnlTitle.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
