/*
 * Shows an exception in a small modal dialog. The constructor puts the exception's message in a
 * borderless read-only box and its full text in a hidden box below it. The details button toggles
 * that box and resizes the window to fit.
 */
namespace CaltaFen.ROL.CFS.Service.Common
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class MessageForm : Form
    {
        private IContainer components;
        private Button buttonOk;
        private Button buttonInfo;
        private TextBox textBoxMessage;
        private TextBox textBoxInfo;

        /// <summary>
        /// ex must not be null, since its Message and ToString() are read directly.
        /// </summary>
        public MessageForm(string text, Exception ex)
        {
            this.InitializeComponent();
            this.Text = text;
            this.textBoxMessage.Text = ex.Message;
            this.textBoxInfo.Text = ex.ToString();
        }

        private void buttonInfo_Click(object sender, EventArgs e)
        {
            this.textBoxInfo.Visible = !this.textBoxInfo.Visible;
            // 370 leaves room for the 227-pixel-high details box; 130 shrinks back to about the
            // starting size.
            this.Height = this.textBoxInfo.Visible ? 370 : 130;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Blocks until the dialog closes.
        /// </summary>
        public static void Show(Exception ex, IWin32Window owner)
        {
            MessageForm form = new MessageForm("提示", ex);
            form.ShowDialog(owner);
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Both text boxes share this handler, so Ctrl+A selects all text in whichever box
            // raised the event.
            if ((e.KeyCode == Keys.A) && e.Control)
            {
                ((TextBox)sender).SelectAll();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonOk = new Button();
            this.buttonInfo = new Button();
            this.textBoxMessage = new TextBox();
            this.textBoxInfo = new TextBox();
            this.SuspendLayout();
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new Point(256, 63);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "确定";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            this.buttonInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonInfo.Location = new Point(175, 63);
            this.buttonInfo.Name = "buttonInfo";
            this.buttonInfo.Size = new Size(75, 23);
            this.buttonInfo.TabIndex = 1;
            this.buttonInfo.Text = "详细";
            this.buttonInfo.UseVisualStyleBackColor = true;
            this.buttonInfo.Click += new EventHandler(this.buttonInfo_Click);
            this.textBoxMessage.BackColor = SystemColors.Control;
            this.textBoxMessage.BorderStyle = BorderStyle.None;
            this.textBoxMessage.Location = new Point(13, 13);
            this.textBoxMessage.Multiline = true;
            this.textBoxMessage.Name = "textBoxMessage";
            this.textBoxMessage.ReadOnly = true;
            this.textBoxMessage.Size = new Size(318, 49);
            this.textBoxMessage.TabIndex = 2;
            this.textBoxMessage.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
            this.textBoxInfo.BackColor = SystemColors.Control;
            this.textBoxInfo.Location = new Point(13, 68);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.ScrollBars = ScrollBars.Vertical;
            this.textBoxInfo.Size = new Size(318, 227);
            this.textBoxInfo.TabIndex = 3;
            this.textBoxInfo.Visible = false;
            this.textBoxInfo.KeyDown += new KeyEventHandler(this.textBox_KeyDown);
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(343, 98);
            this.Controls.Add(this.buttonInfo);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.textBoxMessage);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "MessageForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
