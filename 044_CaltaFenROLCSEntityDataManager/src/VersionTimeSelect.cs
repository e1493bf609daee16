/*
 * Dialog for choosing a version date, either typed or picked from a MonthCalendar shown in a
 * drop-down below the text box. A caller may preset VersionDataTime, which Load writes into the
 * text box. OK parses the text back into VersionDataTime and closes with DialogResult.OK; a bad
 * date keeps the dialog open with a warning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.CS.EntityDataManager
{
    public class VersionTimeSelect : CaltaFen.ROL.UI.Window.UIForm
    {
        public DateTime VersionDataTime = new DateTime();
        private ToolStripDropDown dropDown;
        private MonthCalendar monthCalendar = new MonthCalendar();
        private IContainer components;
        private Label lblVersionTime;
        private TextBox txtVersionTime;
        private Button btnSubmit;
        private Button btnCancle;
        private PictureBox picTimeSelector;

        public VersionTimeSelect()
        {
            InitializeComponent();
        }

        private void picTimeSelector_Click(object sender, EventArgs e)
        {
            Point p;
            Point temp = this.txtVersionTime.Location;
            // Five pixels under the text box, in form coordinates, since the drop-down is shown
            // relative to the form.
            p = new Point(temp.X, txtVersionTime.Location.Y + txtVersionTime.Height + 5);
            this.dropDown.Show(this.FindForm(), p);
        }

        private void monthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            this.dropDown.Hide();
            // Written as yyyy-MM-dd, the same format Load uses.
            this.txtVersionTime.Text = this.monthCalendar.SelectionStart.ToString("yyyy-MM-dd");
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            string strDate = txtVersionTime.Text.Trim();
            try
            {
                // Convert.ToDateTime follows the current culture. Empty or unparsable text throws
                // and lands in the warning branch.
                VersionDataTime = Convert.ToDateTime(strDate);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception)
            {
                CommonMsgDlg.WarnDlg("输入时期格式不正确，请重新输入。");
            }
        }

        private void VersionTimeSelect_Load(object sender, EventArgs e)
        {
            this.AcceptButton = btnSubmit;
            this.CancelButton = btnCancle;
            txtVersionTime.Text = VersionDataTime.ToString("yyyy-MM-dd");
            this.monthCalendar.MaxSelectionCount = 1;
            // MonthCalendar rejects a selection below MinDate, so an unset VersionDataTime leaves
            // the calendar selection alone.
            if (VersionDataTime >= this.monthCalendar.MinDate)
                this.monthCalendar.SelectionStart = VersionDataTime;
            this.monthCalendar.DateSelected += monthCalendar_DateSelected;
            // The drop-down is only created here, so the picture click relies on Load having run.
            this.dropDown = new ToolStripDropDown();
            this.dropDown.Margin = Padding.Empty;
            this.dropDown.Padding = Padding.Empty;
            ToolStripControlHost toolStipHost = new ToolStripControlHost(this.monthCalendar);
            toolStipHost.Margin = Padding.Empty;
            toolStipHost.Padding = Padding.Empty;
            this.dropDown.Items.Add(toolStipHost);
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            this.lblVersionTime = new System.Windows.Forms.Label();
            this.txtVersionTime = new System.Windows.Forms.TextBox();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.btnCancle = new System.Windows.Forms.Button();
            this.picTimeSelector = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picTimeSelector)).BeginInit();
            this.SuspendLayout();
            // 
            // lblVersionTime
            // 
            this.lblVersionTime.AutoSize = true;
            this.lblVersionTime.Location = new System.Drawing.Point(22, 51);
            this.lblVersionTime.Name = "lblVersionTime";
            this.lblVersionTime.Size = new System.Drawing.Size(65, 12);
            this.lblVersionTime.TabIndex = 0;
            this.lblVersionTime.Text = "版本时期：";
            // 
            // txtVersionTime
            // 
            this.txtVersionTime.Location = new System.Drawing.Point(83, 47);
            this.txtVersionTime.Name = "txtVersionTime";
            this.txtVersionTime.Size = new System.Drawing.Size(135, 21);
            this.txtVersionTime.TabIndex = 1;
            // 
            // btnSubmit
            // 
            this.btnSubmit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSubmit.Location = new System.Drawing.Point(51, 102);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(74, 23);
            this.btnSubmit.TabIndex = 3;
            this.btnSubmit.Text = "确定(&O)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancle.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancle.Location = new System.Drawing.Point(138, 102);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(74, 23);
            this.btnCancle.TabIndex = 4;
            this.btnCancle.Text = "取消(&C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // picTimeSelector
            // 
            this.picTimeSelector.Image = global::CaltaFen.ROL.CS.EntityDataManager.Properties.Resources.calendar;
            this.picTimeSelector.Location = new System.Drawing.Point(225, 50);
            this.picTimeSelector.Name = "picTimeSelector";
            this.picTimeSelector.Size = new System.Drawing.Size(16, 15);
            this.picTimeSelector.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picTimeSelector.TabIndex = 6;
            this.picTimeSelector.TabStop = false;
            this.picTimeSelector.Click += new System.EventHandler(this.picTimeSelector_Click);
            // 
            // VersionTimeSelect
            // 
            this.AcceptButton = this.btnSubmit;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancle;
            this.ClientSize = new System.Drawing.Size(267, 140);
            this.Controls.Add(this.picTimeSelector);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.txtVersionTime);
            this.Controls.Add(this.lblVersionTime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "VersionTimeSelect";
            this.Text = "选择版本时期";
            this.Load += new System.EventHandler(this.VersionTimeSelect_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTimeSelector)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
