/*
 * A SplitContainer that tracks whether the mouse is over the splitter bar and, while it is, fills
 * the bar with MouseHoverColor after the normal painting. Mouse moves and leaving set the hover
 * flag, and only a real change of the flag repaints the bar's rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.XPSplitContainer
{
    /// <summary>
    /// 分隔条在鼠标停留时以 MouseHoverColor 着色的 SplitContainer
    /// </summary>
    public class XPSplitContainer : SplitContainer
    {
        private bool _hover;

        public XPSplitContainer()
        {
            MouseHoverColor = SystemColors.ControlDark;
            // Double buffering keeps the bar from flickering when it repaints on hover;
            // ResizeRedraw repaints the whole control on resize.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// 鼠标停留在分隔条上时的颜色
        /// </summary>
        public Color MouseHoverColor { get; set; }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Each move hit-tests the pointer against the splitter's rectangle in client
            // coordinates.
            SetHover(SplitterRectangle.Contains(e.Location));
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            SetHover(false);
        }

        private void SetHover(bool hover)
        {
            // Equal states are skipped, so moving within the bar doesn't repaint it on every mouse
            // move.
            if (_hover != hover)
            {
                _hover = hover;
                Invalidate(SplitterRectangle);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_hover)
            {
                using (Brush brush = new SolidBrush(MouseHoverColor))
                {
                    e.Graphics.FillRectangle(brush, SplitterRectangle);
                }
            }
        }
    }
}
