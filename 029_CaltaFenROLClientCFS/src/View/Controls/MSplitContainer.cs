/*
 * SplitContainer that paints an image button centred on the splitter and toggles a collapsed state
 * when that button is left-clicked. Mouse moves track whether the pointer is over the button and
 * repaint only the splitter when that changes. Collapsing saves SplitterDistance and pushes the
 * splitter to the panel's minimum size; expanding restores the saved distance, clamped by
 * SplitterMinvalue. Without SplitterButtonBackGround there is no button area, so nothing can be
 * clicked.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.CFS.View.Controls
{
    /// <summary>
    /// 分隔条中间画一个按钮的 SplitContainer：点按钮把 SplitterFX 一侧的面板收起（分隔条移到边上，仍可再点展开），
    /// 再点展开到收起前的位置（不小于 SplitterMinvalue）。鼠标在按钮上时画 SplitterButtonBackGroundHover。
    /// </summary>
    public class MSplitContainer : SplitContainer
    {
        /// <summary>
        /// True while the pointer is inside ButtonRectangle; OnPaint uses it to pick the hover
        /// image.
        /// </summary>
        private bool _hover;
        private bool _shouQi;
        /// <summary>
        /// Splitter distance saved at the moment of collapsing and read back when expanding.
        /// </summary>
        private int _lastDistance;

        public MSplitContainer()
        {
            // Double buffering avoids flicker, and ResizeRedraw repaints the whole control on
            // resize so the centred button is drawn at its new place.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// 分隔条按钮的图片
        /// </summary>
        public Image SplitterButtonBackGround { get; set; }

        /// <summary>
        /// 鼠标停在按钮上时的图片
        /// </summary>
        public Image SplitterButtonBackGroundHover { get; set; }

        /// <summary>
        /// 收起的方向
        /// </summary>
        public splitterFangXiang SplitterFX { get; set; }

        /// <summary>
        /// 展开时面板的最小宽度
        /// </summary>
        public int SplitterMinvalue { get; set; }

        /// <summary>
        /// 是否收起
        /// </summary>
        public bool SplitterShouQi
        {
            get { return _shouQi; }
            set
            {
                if (_shouQi == value)
                    return;
                _shouQi = value;
                int size = Orientation == Orientation.Vertical ? Width : Height;
                if (value)
                {
                    _lastDistance = SplitterDistance;
                    // Example for a vertical split 500 wide, with SplitterWidth 4 and
                    // Panel2MinSize 25: a right-side collapse moves the splitter to 500 - 4 - 25 =
                    // 471.
                    SetDistance(SplitterFX == splitterFangXiang.Left ? Panel1MinSize : size - SplitterWidth - Panel2MinSize);
                }
                else if (SplitterFX == splitterFangXiang.Left)
                {
                    SetDistance(_lastDistance < SplitterMinvalue ? SplitterMinvalue : _lastDistance);
                }
                else
                {
                    // Expanding the right side keeps SplitterMinvalue free for Panel2: with size
                    // 500, SplitterWidth 4 and SplitterMinvalue 100, a saved 450 becomes 396.
                    int max = size - SplitterWidth - SplitterMinvalue;
                    SetDistance(_lastDistance > max ? max : _lastDistance);
                }
                Invalidate();
            }
        }

        private void SetDistance(int distance)
        {
            // Negative targets, possible when the control is smaller than the widths subtracted,
            // are skipped and the splitter stays put.
            if (distance >= 0)
                SplitterDistance = distance;
        }

        /// <summary>
        /// 分隔条中间放按钮图片的区域
        /// </summary>
        private Rectangle ButtonRectangle
        {
            get
            {
                Rectangle splitter = SplitterRectangle;
                Image image = SplitterButtonBackGround;
                if (image == null)
                    return Rectangle.Empty;
                // Example: a splitter at X 200, width 4 and height 300 with a 4 by 40 image gives
                // a button at (200, 130).
                return new Rectangle(splitter.X + (splitter.Width - image.Width) / 2, splitter.Y + (splitter.Height - image.Height) / 2, image.Width, image.Height);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool hover = ButtonRectangle.Contains(e.Location);
            if (hover != _hover)
            {
                _hover = hover;
                Invalidate(SplitterRectangle);
            }
            // Base handling is skipped while the pointer is over the button, so the splitter does
            // not react there.
            if (!hover)
                base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_hover)
            {
                _hover = false;
                Invalidate(SplitterRectangle);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // 按钮上的按下不开始拖动分隔条
            if (!ButtonRectangle.Contains(e.Location))
                base.OnMouseDown(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && ButtonRectangle.Contains(e.Location))
                SplitterShouQi = !SplitterShouQi;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image image = _hover && SplitterButtonBackGroundHover != null ? SplitterButtonBackGroundHover : SplitterButtonBackGround;
            if (image != null)
                e.Graphics.DrawImage(image, ButtonRectangle);
        }
    }
}
