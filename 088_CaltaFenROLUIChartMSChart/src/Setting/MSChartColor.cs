using System.Drawing;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 颜色
    /// </summary>
    [System.Serializable]
    public class MSChartColor
    {
        /// <summary>
        /// HTML格式颜色名称如#00ff00，Red
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// 颜色透明度[0-1]
        /// </summary>
        public double Opacity { get; set; }

        /// <summary>
        /// 转换为.NET Framework通用颜色类型
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Color ToColor()
        {
            // Opacity replaces the parsed alpha; Opacity 1 gives 255, and 0 gives a fully
            // transparent colour.
            var temp = System.Drawing.ColorTranslator.FromHtml(Color);
            return System.Drawing.Color.FromArgb((byte)(Opacity * 255), temp.R, temp.G, temp.B);
        }

        #region Custom .ctors

        /// <summary>
        /// 无参构造函数，.NET序列化必须
        /// </summary>
        public MSChartColor() { }

        /// <summary>
        /// Init from .NET Framework common Color type
        /// </summary>
        /// <param name="mColor"></param>
        public MSChartColor(System.Drawing.Color mColor)
        {
            Color = System.Drawing.ColorTranslator.ToHtml(mColor);
            // Alpha is stored as a fraction, so 128 becomes about 0.502.
            Opacity = mColor.A * 1.0 / 255;
        }

        public MSChartColor(string mColor)
            : this(System.Drawing.ColorTranslator.FromHtml(mColor))
        {
        }

        /// <summary>
        /// Construct a solid Color
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public MSChartColor(int r, int g, int b)
            : this(System.Drawing.Color.FromArgb(r, g, b))
        {
        }

        /// <summary>
        /// Construct a translucent Color
        /// </summary>
        /// <param name="a"></param>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public MSChartColor(int a, int r, int g, int b)
            : this(System.Drawing.Color.FromArgb(a, r, g, b))
        {
        }
        #endregion
    }
}
