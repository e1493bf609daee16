/*
 * Measures and paints a tree-diagram node that shows wrapped text in a filled, outlined box.
 * Measure and Draw both inset the text by the same Padding, so the size that Measure returns fits
 * the text that Draw paints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.NEcoTree.control
{
    /// <summary>
    /// 显示多行文本的树图节点：带边框、填 BackColor 的方框，文本居中、按宽度折行。
    /// </summary>
    public class TextNEcoTreeNode : NEcoTreeNode
    {
        private const int Padding = 6;

        /// <summary>
        /// 显示的文本，可含换行
        /// </summary>
        public string Text { get; set; }

        public override Size Measure(Graphics g, Font font, int maxWidth)
        {
            // The text is measured in a box narrower by both paddings, so it wraps where Draw will
            // wrap it. For example, maxWidth 200 gives a measuring width of 188, and the padding
            // is added back afterwards.
            Size text = TextRenderer.MeasureText(g, Text ?? string.Empty, font, new Size(maxWidth - 2 * Padding, int.MaxValue),
                                                 TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
            // The width is capped at maxWidth, and the height is never capped: text measuring 150
            // by 40 returns 162 by 52.
            return new Size(System.Math.Min(maxWidth, text.Width + 2 * Padding), text.Height + 2 * Padding);
        }

        public override void Draw(Graphics g, Font font)
        {
            using (Brush brush = new SolidBrush(BackColor))
            {
                g.FillRectangle(brush, Bounds);
            }
            g.DrawRectangle(Pens.DimGray, Bounds);
            // Padding shrinks Bounds on every side, matching what Measure added.
            Rectangle inner = Rectangle.Inflate(Bounds, -Padding, -Padding);
            TextRenderer.DrawText(g, Text ?? string.Empty, font, inner, Color.Black,
                                  TextFormatFlags.WordBreak | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
        }
    }
}
