using System.Drawing;

namespace com.miletra.grid
{
    /// <summary>
    /// HTML 颜色（"#RRGGBB"、颜色名、系统颜色名）与表格单元格颜色（0x00BBGGRR，见 GridCell.FontColor、BackColor）之间的转换。
    /// </summary>
    public static class HtmlColor
    {
        /// <summary>
        /// 把 HTML 颜色转为单元格颜色；系统颜色（如 "buttonface"）为负值，输出时按默认颜色。
        /// </summary>
        public static int Parse(string htmlColor)
        {
            return ColorTranslator.ToOle(ColorTranslator.FromHtml(htmlColor));
        }
    }
}
