namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// The drawing style of bars and columns, the chart control's DrawingStyle values; Default
    /// leaves the control's own.
    /// </summary>
    public enum DrawingStyle
    {
        Default,
        Cylinder,
        Emboss,
        LightToDark,
        Wedge
    }
}
