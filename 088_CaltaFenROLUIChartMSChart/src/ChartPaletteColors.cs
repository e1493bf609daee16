using System.Collections.Generic;
using System.Drawing;
using System.Web.UI.DataVisualization.Charting;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// The colours of a palette of the chart control, in the order the control gives them to
    /// series.
    /// </summary>
    public static class ChartPaletteColors
    {
        private const int MaxPaletteSize = 64;

        /// <summary>
        /// Asks the control for the colours: it deals the palette out to series in turn, so the
        /// colours up to the first one dealt again are the palette.
        /// </summary>
        public static Color[] GetPaletteColors(ChartColorPalette palette)
        {
            using (var chart = new System.Web.UI.DataVisualization.Charting.Chart())
            {
                chart.Palette = palette;
                for (int i = 0; i < MaxPaletteSize; i++)
                {
                    chart.Series.Add("s" + i);
                }
                chart.ApplyPaletteColors();
                var colors = new List<Color>();
                foreach (Series series in chart.Series)
                {
                    if (colors.Count > 0 && series.Color == colors[0])
                    {
                        break;
                    }
                    colors.Add(series.Color);
                }
                return colors.ToArray();
            }
        }
    }
}
