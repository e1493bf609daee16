/*
 * Toolbar composite of a title label followed by a drop-down box, sized to fit both exactly. The
 * title and width setters, and any size change of the auto-sized label, go through ResizeToContent
 * so the width follows the content. Text and Combox expose the combo box for values, items and
 * events.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.ToolItemText
{
    /// <summary>
    /// 工具栏上的下拉选择项：标题标签加一个下拉框，放在 ToolStripControlHost 中使用。
    /// Text reads and writes the combo box's text; Combox gives the box itself, for its items and
    /// selection events.
    /// </summary>
    public class ToolItemSelect : UserControl
    {
        private readonly Label _lblTitle;
        private readonly ComboBox _combox;

        public ToolItemSelect()
        {
            _lblTitle = new Label { AutoSize = true, Dock = DockStyle.Left, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(0, 4, 2, 0) };
            _combox = new ComboBox { Dock = DockStyle.Left, Width = 80 };
            Controls.Add(_combox);
            // Both children dock left, and the one added last is docked first, so the label sits
            // at the left edge.
            Controls.Add(_lblTitle);
            Height = 22;
            ResizeToContent();
            // The label auto-sizes after text or font changes, so the total width is recomputed
            // whenever its size changes.
            _lblTitle.SizeChanged += (s, e) => ResizeToContent();
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string LblText
        {
            get { return _lblTitle.Text; }
            set
            {
                _lblTitle.Text = value;
                ResizeToContent();
            }
        }

        /// <summary>
        /// 下拉框宽度
        /// </summary>
        public int ComboWidth
        {
            get { return _combox.Width; }
            set
            {
                _combox.Width = value;
                ResizeToContent();
            }
        }

        /// <summary>
        /// 背景色（控件与标题）
        /// </summary>
        public Color BackGroundColor
        {
            get { return BackColor; }
            set
            {
                BackColor = value;
                // Keeps the label's background in step with the control's.
                _lblTitle.BackColor = value;
            }
        }

        /// <summary>
        /// 下拉框是否可用
        /// </summary>
        public bool ComboEnabled
        {
            get { return _combox.Enabled; }
            set { _combox.Enabled = value; }
        }

        /// <summary>
        /// 下拉框
        /// </summary>
        public ComboBox Combox
        {
            get { return _combox; }
        }

        /// <summary>
        /// 下拉框中的文本
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            // Text maps to the combo box, not the control's own caption; Browsable makes it appear
            // in the designer.
            get { return _combox.Text; }
            set { _combox.Text = value; }
        }

        private void ResizeToContent()
        {
            // With a title 40 wide and ComboWidth 80 the control is 120 wide; with no title it is
            // 80.
            Width = (string.IsNullOrEmpty(_lblTitle.Text) ? 0 : _lblTitle.PreferredWidth) + _combox.Width;
        }
    }
}
