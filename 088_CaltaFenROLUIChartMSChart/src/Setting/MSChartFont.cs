using System;
using System.Drawing;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 字体: name, size in points, bold and italic, and the colour as an html colour (#000000,
    /// Red).
    /// </summary>
    [Serializable]
    public class MSChartFont
    {
        public MSChartFont()
        {
            FontName = "宋体";
            FontSize = 9;
            FontColor = "#000000";
        }

        public string FontName { get; set; }

        public float FontSize { get; set; }

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public string FontColor { get; set; }

        /// <summary>
        /// 转换为.NET Framework字体
        /// </summary>
        public Font ToFont()
        {
            FontStyle style = FontStyle.Regular;
            if (Bold) style |= FontStyle.Bold;
            if (Italic) style |= FontStyle.Italic;
            return new Font(FontName, FontSize, style);
        }
    }
}
