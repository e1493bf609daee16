/*
 * Converts between Color and a packed uint holding red in the low byte, green in the next and blue
 * in the third. Decoding always gives full alpha, and 0x80000012 decodes to
 * SystemColors.WindowText.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.CFS
{
    public class GridViewHelper
    {
        public static Color UintToColor(uint color)
        {
            if (color == 0x80000012)
            {
                return SystemColors.WindowText;
            }
            int a = 255;
            int r = (int)(color >> 16) & 255;
            int g = (int)(color >> 8) & 255;
            int b = (int)(color & 255);

            // The r variable holds the third byte but is passed as blue, matching ColorToUint; for
            // example 0x0000FF decodes to opaque red.
            return Color.FromArgb(a, b, g, r);
        }

        public static uint ColorToUint(Color c)
        {
            uint r = (uint)(c.R);
            uint g = ((uint)(c.G)) << 8;
            uint b = ((uint)((c.B))) << 16;
            return r + g + b;
        }
    }
}
