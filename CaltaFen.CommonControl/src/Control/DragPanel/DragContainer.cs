/*
 * Hosts child controls as movable blocks. Each added control gets a number, a minimum size and a
 * drag bar that the container paints on its own surface to the left of the block. A press on a bar
 * selects that block and, when moving is allowed, starts a drag that follows the pointer until the
 * button is released. The block table, the selection and the drag state are shared by the mouse
 * handlers, the paint code and the add/remove hooks. Any move or resize of a block repaints the
 * container, so the bars and the frame follow it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.CommonControl.Control.DragPanel
{
    /// <summary>
    /// 可拖动块的容器：每个子控件是一个块，按加入的顺序编号（从 1 开始）。块左侧画一条拖动条
    /// （LeftButtonBackColor），按住它可移动块（AllowMove；AllowOverlap 为 false 时不许与其他块重叠）；
    /// 选中的块以 SelectedBlockBoundColor、PenWith 宽的线框标出。块的宽、高不小于 MinSize。
    /// </summary>
    public class DragContainer : Panel
    {
        /// <summary>
        /// 工具条的显示方式
        /// </summary>
        public enum ToolStyles
        {
            /// <summary>
            /// 不显示工具条
            /// </summary>
            None,

            /// <summary>
            /// 在容器上方显示工具条，显示选中块的名称
            /// </summary>
            Top
        }

        /// <summary>
        /// Width in pixels of the painted drag bar. Blocks are kept at least this far from the left
        /// edge so their bar stays inside the container.
        /// </summary>
        private const int LeftButtonWidth = 8;

        /// <summary>
        /// Numbers come from _nextId and are never reused: if block 2 is removed, the next block
        /// added gets the next unused number, not 2.
        /// </summary>
        private readonly Dictionary<System.Windows.Forms.Control, int> _blockIds = new Dictionary<System.Windows.Forms.Control, int>();
        private readonly ToolStrip _toolStrip;
        private readonly ToolStripLabel _toolLabel;
        private int _nextId = 1;
        private System.Windows.Forms.Control _selected;
        /// <summary>
        /// Set only between a left press on a bar (with AllowMove) and the next mouse-up; null
        /// otherwise.
        /// </summary>
        private System.Windows.Forms.Control _dragging;
        /// <summary>
        /// Each move is computed from the press point and _blockStart, not from the previous move,
        /// so rejected moves don't accumulate.
        /// </summary>
        private Point _dragStart;
        private Point _blockStart;
        private ToolStyles _toolStripStyle;

        public DragContainer()
        {
            // Every block move repaints the container, so drawing off-screen first keeps the bars
            // and frame from flickering during a drag.
            DoubleBuffered = true;
            AllowMove = true;
            AllowOverlap = true;
            MinSize = 100;
            PenWith = 2;
            LeftButtonBackColor = Color.MediumAquamarine;
            SelectedBlockBoundColor = Color.Red;
            _toolLabel = new ToolStripLabel();
            // Starts hidden because _toolStripStyle begins as None; only setting ToolStripStyle to
            // Top shows it.
            _toolStrip = new ToolStrip(_toolLabel) { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Visible = false };
            // This Add goes through OnControlAdded. _toolStrip is already assigned here, which is
            // what lets that override recognise the strip and skip it.
            Controls.Add(_toolStrip);
        }

        public DragContainer(IContainer container)
            : this()
        {
            container.Add(this);
        }

        public bool AllowMove { get; set; }

        public bool AllowOverlap { get; set; }

        /// <summary>
        /// 块的最小宽度、高度
        /// </summary>
        public int MinSize { get; set; }

        /// <summary>
        /// 选中框的线宽
        /// </summary>
        public int PenWith { get; set; }

        public Color LeftButtonBackColor { get; set; }

        public Color SelectedBlockBoundColor { get; set; }

        public Color ToolStripBackColor
        {
            get { return _toolStrip.BackColor; }
            set { _toolStrip.BackColor = value; }
        }

        public ToolStyles ToolStripStyle
        {
            get { return _toolStripStyle; }
            set
            {
                _toolStripStyle = value;
                _toolStrip.Visible = value == ToolStyles.Top;
            }
        }

        /// <summary>
        /// 选中编号为 blockId 的块
        /// </summary>
        public void SelectBlockById(int blockId)
        {
            // Linear search; an unknown id leaves the selection unchanged.
            foreach (KeyValuePair<System.Windows.Forms.Control, int> pair in _blockIds)
            {
                if (pair.Value == blockId)
                {
                    SelectBlock(pair.Key);
                    return;
                }
            }
        }

        private void SelectBlock(System.Windows.Forms.Control block)
        {
            _selected = block;
            // When AllowOverlap is true, the selected block draws over any block it covers.
            block.BringToFront();
            _toolLabel.Text = block.Text.Length > 0 ? block.Text : block.Name;
            Invalidate();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Without this check the tool strip would take a block number, be resized to MinSize
            // and get a drag bar.
            if (e.Control == _toolStrip)
            {
                return;
            }
            _blockIds[e.Control] = _nextId++;
            // MinSize is enforced only here, at add time; later resizes are not clamped.
            e.Control.Width = Math.Max(e.Control.Width, MinSize);
            e.Control.Height = Math.Max(e.Control.Height, MinSize);
            // A block at Left 0 would put its bar at -8, outside the container where it can't be
            // clicked.
            if (e.Control.Left < LeftButtonWidth)
            {
                e.Control.Left = LeftButtonWidth;
            }
            // The container paints the bar and the frame, so any move or resize, whether by drag
            // or by code, must repaint it.
            e.Control.LocationChanged += Block_Changed;
            e.Control.SizeChanged += Block_Changed;
            Invalidate();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            _blockIds.Remove(e.Control);
            e.Control.LocationChanged -= Block_Changed;
            e.Control.SizeChanged -= Block_Changed;
            if (_selected == e.Control)
            {
                _selected = null;
                _toolLabel.Text = string.Empty;
            }
            Invalidate();
        }

        private void Block_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        private static Rectangle LeftButtonOf(System.Windows.Forms.Control block)
        {
            // A block at (20, 10) sized 100×120 gets the bar (12, 10, 8, 120).
            return new Rectangle(block.Left - LeftButtonWidth, block.Top, LeftButtonWidth, block.Height);
        }

        private System.Windows.Forms.Control BlockAtLeftButton(Point p)
        {
            foreach (System.Windows.Forms.Control block in _blockIds.Keys)
            {
                // When bars overlap, the first block found in the table wins, which need not be
                // the one drawn on top.
                if (block.Visible && LeftButtonOf(block).Contains(p))
                {
                    return block;
                }
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            System.Windows.Forms.Control block = BlockAtLeftButton(e.Location);
            if (block == null)
            {
                return;
            }
            // Any mouse button on a bar selects the block; only the left button starts a drag.
            SelectBlock(block);
            if (AllowMove && e.Button == MouseButtons.Left)
            {
                _dragging = block;
                _dragStart = e.Location;
                _blockStart = block.Location;
                // Capture keeps move and up events coming to the container while the pointer
                // crosses a block or leaves the container.
                Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging == null)
            {
                Cursor = BlockAtLeftButton(e.Location) != null && AllowMove ? Cursors.SizeAll : Cursors.Default;
                return;
            }
            // Example: the block started at (50, 40), the press was at (45, 60) and the pointer is
            // now at (20, 10). X = 50 + 20 − 45 = 25 and Y = 40 + 10 − 60 = −10, clamped to 0, so
            // the target is (25, 0).
            Point target = new Point(Math.Max(LeftButtonWidth, _blockStart.X + e.X - _dragStart.X),
                                     Math.Max(0, _blockStart.Y + e.Y - _dragStart.Y));
            // A move that would overlap is dropped entirely, so the block stays at its last
            // accepted position.
            if (!AllowOverlap && Overlaps(_dragging, new Rectangle(target, _dragging.Size)))
            {
                return;
            }
            _dragging.Location = target;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Ends any drag, whichever button was released.
            _dragging = null;
            Capture = false;
        }

        private bool Overlaps(System.Windows.Forms.Control moving, Rectangle bounds)
        {
            foreach (System.Windows.Forms.Control block in _blockIds.Keys)
            {
                // Compares block bounds only; the painted bars are not part of these rectangles.
                if (block != moving && block.Visible && block.Bounds.IntersectsWith(bounds))
                {
                    return true;
                }
            }
            return false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush brush = new SolidBrush(LeftButtonBackColor))
            {
                foreach (System.Windows.Forms.Control block in _blockIds.Keys)
                {
                    if (block.Visible)
                    {
                        e.Graphics.FillRectangle(brush, LeftButtonOf(block));
                    }
                }
            }
            if (_selected != null && _selected.Visible && PenWith > 0)
            {
                using (Pen pen = new Pen(SelectedBlockBoundColor, PenWith))
                {
                    // Example with PenWith 2 and bounds (20, 10, 100, 100): Inflate gives (18, 8,
                    // 104, 104). Shifting left by the bar width gives (10, 8, 112, 104), which
                    // encloses the bar.
                    Rectangle r = _selected.Bounds;
                    r.Inflate(PenWith, PenWith);
                    r.X -= LeftButtonWidth;
                    r.Width += LeftButtonWidth;
                    e.Graphics.DrawRectangle(pen, r);
                }
            }
        }
    }
}
