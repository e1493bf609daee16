using System.Drawing;

namespace CaltaFen.JavaLib.src.grid.convertor
{
    /// <summary>
    /// Colours of the grid control, which holds them as OLE colours: 0x00BBGGRR, red in the low
    /// byte (the reverse of the HTML and Excel order).
    /// </summary>
    public static class GridColorConverter
    {
        /// <summary>An HTML colour ("#RRGGBB" or a colour name) as an OLE colour.</summary>
        public static uint HtmlColorToUint(string htmlColor)
        {
            return ColorToUint(ColorTranslator.FromHtml(htmlColor));
        }

        public static uint ColorToUint(Color color)
        {
            return (uint)(color.R | (color.G << 8) | (color.B << 16));
        }

        /// <summary>An OLE colour as { red, green, blue }.</summary>
        public static int[] UintToRGB(uint oleColor)
        {
            return new[] { (int)(oleColor & 0xFF), (int)((oleColor >> 8) & 0xFF), (int)((oleColor >> 16) & 0xFF) };
        }

        /// <summary>
        /// The configured HTML colour when it is set and readable, else the default one.
        /// </summary>
        public static string GetFixedColor(string configuredColor, string defaultColor)
        {
            if (string.IsNullOrEmpty(configuredColor))
            {
                return defaultColor;
            }
            try
            {
                ColorTranslator.FromHtml(configuredColor);
                return configuredColor;
            }
            catch (System.Exception)
            {
                return defaultColor;
            }
        }
    }
}
