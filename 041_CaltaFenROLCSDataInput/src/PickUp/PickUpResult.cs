/*
 * Read-only log viewer. LogInfo reads and writes the text box directly, so assigning it at any
 * time updates the display, and the Close button dismisses the host window.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataInput.PickUp
{
    /// <summary>
    /// 提取上期数的日志信息：显示 PickUpGuide 带回的 LogInfo。
    /// </summary>
    public class PickUpResult : UIControl
    {
        private readonly TextBox _txtLog = new TextBox();
        private readonly Button _btnClose = new Button();

        public PickUpResult()
        {
            _txtLog.Multiline = true;
            _txtLog.ReadOnly = true;
            _txtLog.ScrollBars = ScrollBars.Both;
            // With word wrap off and both scrollbars shown, each log line stays on one row and
            // long lines scroll sideways.
            _txtLog.WordWrap = false;
            _txtLog.Dock = DockStyle.Fill;
            Panel bottom = new Panel();
            bottom.Dock = DockStyle.Bottom;
            bottom.Height = 36;
            _btnClose.Text = "关闭";
            // Anchoring to the top right keeps the button at the panel's right edge as the window
            // resizes.
            _btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnClose.Location = new System.Drawing.Point(bottom.Width - _btnClose.Width - 8, 6);
            _btnClose.Click += BtnClose_Click;
            bottom.Controls.Add(_btnClose);
            Controls.Add(_txtLog);
            Controls.Add(bottom);
            Size = new System.Drawing.Size(480, 320);
        }

        /// <summary>
        /// 提取日志
        /// </summary>
        public string LogInfo
        {
            get { return _txtLog.Text; }
            set { _txtLog.Text = value; }
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            this.FormClose();
        }
    }
}
