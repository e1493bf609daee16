/*
 * Holds forecasting options for a series and turns them into a comma-separated parameter string.
 * By default forecasting is off, with Polynomial regression, Order 3 and Forecasing 2.
 */
namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    [System.Serializable]
    public class MSChartForecasing
    {
        public bool Enable { get; set; }
        public RegressionType RegressionType { get; set; }
        public int Order { get; set; }
        public int Forecasing { get; set; }
        public bool Error { get; set; }
        public bool ForecasingError { get; set; }

        /// <summary>
        /// 序列化使用的参数序列
        /// </summary>
        /// <returns></returns>
        public string ToForecasingParameterString()
        {
            // For Polynomial, the order number takes the place of the type name, so the defaults
            // give 3,2,False,False. Any other type puts its enum name first.
            var reg = RegressionType != RegressionType.Polynomial ? RegressionType.ToString() : Order.ToString();
            return reg + ',' + Forecasing + ',' + Error + ',' + ForecasingError;
        }

        public MSChartForecasing()
        {
            this.Enable = false;
            this.RegressionType = RegressionType.Polynomial;
            this.Order = 3;
            this.Forecasing = 2;
            this.Error = false;
            this.ForecasingError = false;
        }
    }
}
