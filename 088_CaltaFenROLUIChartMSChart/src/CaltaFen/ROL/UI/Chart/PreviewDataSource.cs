/*
 * Serves a fixed 3×3 table of sample chart data through one shared IChartDataResource instance, so
 * a chart can be drawn without real input. Sums and maxima are found by walking the rows through
 * GetValue.
 */
namespace CaltaFen.ROL.UI.Chart
{
    public class PreviewDataSource : IChartDataResource
    {
        /// <summary>
        /// Creates the single instance before Instance is first read. The private constructor stops
        /// any other instance.
        /// </summary>
        static PreviewDataSource()
        {
            Instance = new PreviewDataSource();
        }
        public static IChartDataResource Instance { get; private set; }
        private PreviewDataSource()
        {
        }
        #region IChartDataResource 成员

        public int RowCount
        {
            get
            {
                return 3;
            }
        }

        public int ColCount
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// The title is the fixed prefix, then levelSplit, then the number. For example, levelSplit
        /// "-" and row 2 give the prefix followed by "-2".
        /// </summary>
        public string GetRowTitle(int rowNum, string levelSplit)
        {
            return "行" + levelSplit + rowNum;
        }

        public string GetColTitle(int colNum, string levelSplit)
        {
            return "列" + levelSplit + colNum;
        }

        /// <summary>
        /// rowNum is ignored, so every row of a column holds the same value. Column 0 gives 100,
        /// column 1 gives 300, and any other index, even out of range, gives 200.
        /// </summary>
        public double GetValue(int colNum, int rowNum)
        {
            if (colNum == 0) return 100;
            if (colNum == 1) return 300;
            return 200;
        }

        /// <summary>
        /// Adds the values over RowCount rows. For column 1 this is 3 × 300 = 900.
        /// </summary>
        public double GetAmount(int colNum)
        {
            double result = 0;
            for (int i = 0; i < RowCount; i++)
            {
                result+=GetValue(colNum, i);
            }
            return result;
        }

        /// <summary>
        /// Starts from row 0 and scans rows 1 and 2. Because the rows are equal, the result matches
        /// GetValue, for example 100 for column 0.
        /// </summary>
        public double GetMaxValue(int colNum)
        {
            double result = GetValue(colNum, 0);
            for (int i = 1; i < RowCount; i++)
            {
                double val = GetValue(colNum, i);
                if(val > result)
                {
                    result = val;
                }
            }
            return result;
        }

        public bool IsNumberCol(int colNum)
        {
            return true;
        }

        public string ChartTitle
        {
            get { return "预览图表"; }
        }

        public string RowTitle
        {
            get { return "X轴标题"; }
        }

        public string ColTitle
        {
            get { return "Y轴标题"; }
        }

        public int RowHeadCount
        {
            get { return 0; }
        }

        public int ColHeadCount
        {
            get { return 0; }
        }

        public bool IsShowLegend
        {
            get { return true; }
        }
        #endregion
    }
}
