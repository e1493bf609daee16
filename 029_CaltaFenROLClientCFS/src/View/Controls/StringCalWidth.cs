/*
 * Measures text width in pixels with one shared Graphics made from a 100x100 bitmap in the static
 * constructor. The measured float is truncated before 2 is added, so 57.6 becomes 59.
 */
using System.Drawing;

namespace CaltaFen.ROL.Client.CFS.View.Controls
{
    public class StringCalWidth
    {
        private static Bitmap m_Bitmap;
        private static Graphics m_Graphics;

        static StringCalWidth()
        {
            m_Bitmap = new Bitmap(100, 100);
            m_Graphics = Graphics.FromImage(m_Bitmap);
        }

        public static int GetStringWidth(string fontName, int fontSize, FontStyle style, string text)
        {
            Font m_Font = new Font(fontName, fontSize, style);
            return (int)m_Graphics.MeasureString(text, m_Font).Width + 2;//2表示该组件ColumnHeader左右边框
        }
    }
}
