/*
 * Toolbar composite of a title label followed by a read-only text box, kept exactly as wide as
 * both. The title and width setters, and any size change of the label, recompute the width through
 * ResizeToContent.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.ToolItemText
{
    /// <summary>
    /// 工具栏上的文本项：标题标签加一个只读文本框，放在 ToolStripControlHost 中使用。
    /// Text reads and writes the text box.
    /// </summary>
    public class ToolItemText : UserControl
    {
        private readonly Label _lblTitle;
        private readonly TextBox _txtValue;

        public ToolItemText()
        {
            _lblTitle = new Label { AutoSize = true, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(0, 4, 2, 0) };
            // Read-only, so the value is set by code through Text.
            _txtValue = new TextBox { ReadOnly = true, Dock = DockStyle.Left, Width = 60 };
            Controls.Add(_txtValue);
            // Added last, the label is docked first and sits at the left edge.
            Controls.Add(_lblTitle);
            // Transparent by default so the toolbar's background shows through; BackColors changes
            // this together with the label.
            BackColor = Color.Transparent;
            Height = 22;
            ResizeToContent();
            _lblTitle.SizeChanged += (s, e) => ResizeToContent();
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _lblTitle.Text; }
            set
            {
                _lblTitle.Text = value;
                ResizeToContent();
            }
        }

        /// <summary>
        /// 文本框宽度
        /// </summary>
        public int TextBoxWidth
        {
            get { return _txtValue.Width; }
            set
            {
                _txtValue.Width = value;
                ResizeToContent();
            }
        }

        /// <summary>
        /// 背景色（控件与标题）
        /// </summary>
        public Color BackColors
        {
            get { return BackColor; }
            set
            {
                BackColor = value;
                _lblTitle.BackColor = value;
            }
        }

        /// <summary>
        /// 文本框中的文本
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get { return _txtValue.Text; }
            set { _txtValue.Text = value; }
        }

        private void ResizeToContent()
        {
            // A title 40 wide plus the default 60-pixel box gives 100; with no title the width is
            // 60.
            Width = (string.IsNullOrEmpty(_lblTitle.Text) ? 0 : _lblTitle.PreferredWidth) + _txtValue.Width;
        }
    }
}
