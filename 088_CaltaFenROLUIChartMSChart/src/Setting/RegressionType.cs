namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// The regression of a forecast. Its name is the regression parameter of the chart's forecasting
    /// formula; Polynomial is sent as the polynomial's order instead.
    /// </summary>
    public enum RegressionType
    {
        Polynomial,
        Linear,
        Exponential,
        Logarithmic,
        Power
    }
}
