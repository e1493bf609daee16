/*
 * A fixed-layout dialog that shows one notice: a column name, a bold centred title, an author line
 * and a read-only scrolling body, each filled by setting the matching string property before the
 * form is shown.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 显示一条公告的详细内容：所在栏目、标题、作者与时间、正文。
    /// </summary>
    public class ContextShowForm : Form
    {
        private readonly Label _lbText;
        private readonly Label _lbTitle;
        private readonly Label _lbAuther;
        private readonly TextBox _tbContent;

        public ContextShowForm()
        {
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 420);

            _lbText = new Label { Dock = DockStyle.Top, Height = 22, ForeColor = Color.DimGray, Padding = new Padding(8, 4, 8, 0) };
            _lbTitle = new Label { Dock = DockStyle.Top, Height = 32, Font = new Font(Font.FontFamily, 12F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter };
            _lbAuther = new Label { Dock = DockStyle.Top, Height = 22, ForeColor = Color.DimGray, TextAlign = ContentAlignment.MiddleCenter };
            // Read-only but still selectable, so the text can be copied; setting BackColor keeps
            // it from taking the grey look of read-only text boxes.
            _tbContent = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, BackColor = SystemColors.Window };
            Button btnClose = new Button { Text = "关闭", Dock = DockStyle.Bottom, Height = 28, DialogResult = DialogResult.Cancel };

            // Docked controls are laid out from the last added to the first. _lbText therefore
            // takes the top edge, with _lbTitle and _lbAuther below it, the button takes the
            // bottom edge, and _tbContent, added first, fills what is left.
            Controls.Add(_tbContent);
            Controls.Add(btnClose);
            Controls.Add(_lbAuther);
            Controls.Add(_lbTitle);
            Controls.Add(_lbText);
            // With the button's DialogResult set to Cancel, Esc or a click closes the form when it
            // is shown as a dialog.
            CancelButton = btnClose;
        }

        /// <summary>
        /// 所在栏目
        /// </summary>
        public string LbText
        {
            get { return _lbText.Text; }
            set { _lbText.Text = value; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string LbTitle
        {
            get { return _lbTitle.Text; }
            set { _lbTitle.Text = value; }
        }

        /// <summary>
        /// 作者与时间
        /// </summary>
        public string LbAuther
        {
            get { return _lbAuther.Text; }
            set { _lbAuther.Text = value; }
        }

        /// <summary>
        /// 正文
        /// </summary>
        public string LbContent
        {
            get { return _tbContent.Text; }
            set { _tbContent.Text = value; }
        }
    }
}
