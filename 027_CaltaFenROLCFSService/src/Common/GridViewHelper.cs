using System;
using System.Drawing;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// Converts between packed 0x00BBGGRR integers and Color. Red sits in the low byte and blue in
    /// bits 16 to 23.
    /// </summary>
    public class GridViewHelper
    {
        /// <summary>
        /// Only bits 0 to 23 are read. The top byte is ignored, except for the one special value
        /// below.
        /// </summary>
        public static Color UintToColor(System.UInt32 color)
        {
            // This single exact value maps to the system text colour instead of being unpacked.
            // Any other value with the same low bytes is unpacked as usual.
            if (color == 2147483666u)
            {
                return SystemColors.WindowText;
            }
            else
            {
                // Alpha is always 255, so every unpacked colour is fully opaque. ColorToUint
                // drops alpha anyway, so a round trip keeps only R, G and B.
                System.Int32 alpha = 255;
                // Worked example: 0x00FF8040 gives blue 0xFF, green 0x80 and red 0x40.
                System.Int32 blue = (byte)(color >> 16);
                System.Int32 green = (byte)(color >> 8);
                System.Int32 red = (byte)(color);
                return Color.FromArgb(alpha, red, green, blue);
            }
        }

        /// <summary>
        /// Packs R, G and B into 0x00BBGGRR. The alpha byte is dropped, and the top byte of the
        /// result is always 0. The special system-colour value is therefore never produced, so
        /// SystemColors.WindowText comes back as its RGB value.
        /// </summary>
        public static System.UInt32 ColorToUint(Color c)
        {
            uint red = (uint)c.R;
            uint green = (uint)(c.G << 8);
            uint blue = (uint)(c.B << 16);
            // The three fields occupy separate bytes, so adding them gives the same result as
            // OR-ing them. For R=0x40, G=0x80 and B=0xFF the result is 0x00FF8040.
            return red + blue + green;
        }
    }
}
