using System.Drawing;

namespace com.miletra.grid
{
    /// <summary>
    /// HTML 颜色与单元格颜色（FontColor、BackColor 等的 OLE 取值：红在低字节，蓝在高字节）之间的转换。
    /// </summary>
    public static class HtmlColor
    {
        /// <summary>
        /// 把 HTML 颜色（"#RRGGBB" 或颜色名，如 "buttonface"）变为单元格颜色，例如 "#0000FF" 为 0xFF0000。
        /// </summary>
        public static int Parse(string htmlColor)
        {
            Color color = ColorTranslator.FromHtml(htmlColor);
            return color.R | (color.G << 8) | (color.B << 16);
        }
    }
}
