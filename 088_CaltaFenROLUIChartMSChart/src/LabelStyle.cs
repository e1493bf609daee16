namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// Where the labels of points go, the chart control's LabelStyle values; Default leaves the
    /// control's own.
    /// </summary>
    public enum LabelStyle
    {
        Default,
        Auto,
        Top,
        Bottom,
        Right,
        Left,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
