/*
 * Default colours built from HTML colour names or hex codes. These static readonly instances have
 * settable properties and are shared by every user, so changing one changes it everywhere.
 */
#pragma warning disable 1591

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    public class Consts
    {
        public static readonly MSChartColor DefaultOutstandColor = new MSChartColor("Red");
        public static readonly MSChartColor DefaultMajorColor = new MSChartColor("Black");
        public static readonly MSChartColor DefaultMinorColor = new MSChartColor("#CCCCDD");
        public static readonly MSChartColor TransparentColor = new MSChartColor("Transparent");
    }
}
