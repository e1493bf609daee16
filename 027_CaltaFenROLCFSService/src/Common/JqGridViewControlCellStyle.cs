/*
 * Serializable set of cell display settings: a grid Font, a font size, bold, italic, underline and
 * italic-line flags, fore and back colours, and an integer horizontal alignment.
 */
using System;
using System.Drawing;

namespace CaltaFen.ROL.CFS.Service.Common
{
    [System.Serializable]
    public class JqGridViewControlCellStyle
    {
        public com.miletra.grid.Font Font { get; set; }

        public int FontSize { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public Color ForeColor { get; set; }
        public bool ItalicLine { get; set; }
        public bool UnderLine { get; set; }
        public Color BackColor { get; set; }
        public int HorzAlign { get; set; }
    }
}
