/*
 * Turns a flat list of cell strings into a grid for a chart: Init splits SelectedData into rows at
 * each "\r\n" item and skips "\t" items, and GetValue reads that grid as numbers.
 * RowDirDataIsAxis, true by default, sets the orientation: when true, stored rows are chart rows
 * counted by SelectedRowTitles, and columns are counted by SelectedColTitles. When false, the
 * counts and title lookups swap and GetValue reads the grid transposed. Init must run after
 * SelectedData is set, or every value reads as 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Chart;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// ie:
    /// TestChartData t1 = new TestChartData();
    /// class TestChartData : IChartDataResource
    /// class TestChartProvider:IChartProvider
    /// </summary>
    public class DataInputChartData : IChartDataResource
    {
        public bool RowDirDataIsAxis
        {
            get
            {
                return _rowDirDataIsAxis;
            }
            set
            {
                this._rowDirDataIsAxis = value;
            }
        }

        /// <summary>
        /// Separator items: an item whose ToString equals "\t" is dropped, and one equal to "\r\n"
        /// closes the current row.
        /// </summary>
        private const char ColSplit = '\t';
        private const string RowSplit = "\r\n";
        private int _rowCount;
        private int _colCount;
        /// <summary>
        /// Both controllers are fetched from their factories each time an instance is built.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl =
            DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        #region 属性

        /// <summary>
        /// 行 数
        /// </summary>
        public int RowCount
        {
            get
            {
                // Recomputed on every read. Example: 3 row titles and 2 column titles give
                // RowCount 3 and ColCount 2 by default, and 2 and 3 after RowDirDataIsAxis is set
                // to false.
                _rowCount = GetCount(!RowDirDataIsAxis);
                return _rowCount;
            }
            private set
            {
                _rowCount = value;
            }
        }

        /// <summary>
        /// 列 数
        /// </summary>
        public int ColCount
        {
            get
            {
                _colCount = GetCount(RowDirDataIsAxis);
                return _colCount;
            }
            private set
            {
                _colCount = value;
            }
        }

        /// <summary>
        /// 获取或设置选择列名称的集合
        /// </summary>
        public IList SelectedColTitles { get; set; }

        /// <summary>
        /// 获取或设置选择报表的名称
        /// </summary>
        public string RegID { get; set; }

        /// <summary>
        /// 获取或设置选择列的集合
        /// </summary>
        public IList SelectedRowTitles { get; set; }

        /// <summary>
        /// 获取或设置选择数据的集合
        /// </summary>
        public IList SelectedData { get; set; }

        private string _ChartTitleName;

        /// <summary>
        /// 获取或设置查询数据的图表标题
        /// </summary>
        public string ChartTitleName
        {
            get { return _ChartTitleName; }
            set { _ChartTitleName = value; }
        }

        #endregion

        #region 构造函数

        public DataInputChartData()
        { }

        /// <summary>
        /// Init is not called here, so call it before reading values.
        /// </summary>
        public DataInputChartData(ArrayList selectedRowTitles, ArrayList selectedColTitles, ArrayList selectedData, string chartTitleName)
        {
            SelectedRowTitles = selectedRowTitles;
            SelectedColTitles = selectedColTitles;
            SelectedData = selectedData;
            ChartTitleName = chartTitleName;
        }

        #endregion

        public void Init()
        {
            IList<string> rowData = null;
            // Example: items "1", "\t", "2", "\r\n", "3", "\r\n" yield rows ["1","2"] and ["3"]. A
            // "\r\n" with no cells before it stores a null row, which GetValue reads as 0, and
            // cells after the last "\r\n" are not stored. SelectedData must be non-null, and a
            // second Init appends to the rows already stored.
            foreach (object o in SelectedData)
            {
                if (o.ToString() == RowSplit)
                {
                    if (_selectedData == null)
                    {
                        _selectedData = new List<IList<string>>();
                    }
                    _selectedData.Add(rowData);
                    rowData = null;
                }
                else if (o.ToString() != ColSplit.ToString())
                {
                    if (rowData == null)
                        rowData = new List<string>();
                    rowData.Add(o.ToString());
                }
            }
        }

        #region private method

        /// <summary>
        /// 获取 行 数或 列 数
        /// </summary>
        /// <param name="rowDirDataIsAxis">行 是否为坐标值</param>
        /// <returns></returns>
        private int GetCount(bool rowDirDataIsAxis)
        {
            // True selects the column titles and false the row titles; a null list counts as 0.
            if (rowDirDataIsAxis)
            {
                if (SelectedColTitles != null)
                    return SelectedColTitles.Count;
            }
            else
            {
                if (SelectedRowTitles != null)
                    return SelectedRowTitles.Count;
            }
            return 0;
        }

        public string GetRowTitle(int rowNum, string levelSplit)
        {
            // Passes the inverted flag, so with the default orientation row titles come from
            // SelectedRowTitles.
            return GetTitle(rowNum, !RowDirDataIsAxis);
        }

        public string GetColTitle(int colNum, string levelSplit)
        {
            return GetTitle(colNum, RowDirDataIsAxis);
        }

        private string GetTitle(int num, bool rowDirDataIsAxis)
        {
            // Because RowCount and ColCount swap their lists when RowDirDataIsAxis is false, this
            // range check may test a different list from the one read below. The later Count check
            // guards the list actually indexed, and null entries give an empty string.
            if (rowDirDataIsAxis)
            {
                if (num < 0 || num >= ColCount)
                    return string.Empty;
            }
            else
            {
                if (num < 0 || num >= RowCount)
                    return string.Empty;
            }
            if (rowDirDataIsAxis)
            {
                if (num >= SelectedColTitles.Count)
                    return string.Empty;
                if (SelectedColTitles[num] == null)
                    return string.Empty;
                return SelectedColTitles[num].ToString();
            }
            if (num >= SelectedRowTitles.Count)
                return string.Empty;
            if (SelectedRowTitles[num] == null)
                return string.Empty;
            return SelectedRowTitles[num].ToString();
        }

        public double GetValue(int colNum, int rowNum)
        {
            // These all yield 0: a column or row outside the counts, no Init result, a null row,
            // an empty cell, or text that double.TryParse rejects under the current culture.
            // Example: stored row ["1.5","x"] gives GetValue(0,0)=1.5 and GetValue(1,0)=0.
            if (colNum < 0 || colNum >= ColCount)
            {
                return 0;
            }
            if (rowNum < 0 || rowNum >= RowCount)
            {
                return 0;
            }
            if (_selectedData == null)
                return 0;
            // The default orientation indexes the stored row first and then the column; the other
            // orientation swaps the indices, so stored rows act as columns.
            if (RowDirDataIsAxis)
            {
                if (_selectedData[rowNum] == null)
                    return 0;
                string text = _selectedData[rowNum][colNum];
                if (string.IsNullOrEmpty(text))
                    return 0;
                double textValue;
                return double.TryParse(text, out textValue) ? textValue : 0;
            }
            if (_selectedData[colNum] == null)
                return 0;
            string str = _selectedData[colNum][rowNum];
            if (string.IsNullOrEmpty(str))
                return 0;
            double strValue;
            return double.TryParse(str, out strValue) ? strValue : 0;
           
        }

        public double GetAmount(int colNum)
        {
            double num = 0;
            // Sums the column over RowCount rows; an out-of-range colNum adds 0 each time, giving
            // 0.
            for (int rowNum = 0; rowNum < RowCount; rowNum++)
            {
                num += GetValue(colNum, rowNum);
            }
            return num;
        }

        public double GetMaxValue(int colNum)
        {
            // Starting from row 0 keeps the true maximum for all-negative columns: values -2 and
            // -5 give -2. With no rows, the bound check in GetValue makes the result 0.
            double num = GetValue(colNum, 0);
            for (int rowNum = 1; rowNum < RowCount; rowNum++)
            {
                double thisValue = GetValue(colNum, rowNum);
                if (thisValue > num)
                    num = thisValue;
            }
            return num;
        }

        private IList<IList<string>> _selectedData;
        private Dictionary<int, FieldDefine> _selectedFields = new Dictionary<int, FieldDefine>();
        private bool _rowDirDataIsAxis = true;
        public bool IsNumberCol(int colNum)
        {
            FieldDefine fieldDefine = null;
            // A column with no FieldDefine entry counts as numeric; one with a definition is
            // numeric only for FT_Number, FT_MaxValue or FT_Percentage.
            _selectedFields.TryGetValue(colNum, out fieldDefine);
            if (fieldDefine != null &&
                fieldDefine.Type != FieldType.FT_Number && fieldDefine.Type != FieldType.FT_MaxValue
                && fieldDefine.Type != FieldType.FT_Percentage)
                return false;
            return true;
        }
        #endregion

        #region IChartDataResource 成员

        /// <summary>
        /// Returns the same backing field as ChartTitleName.
        /// </summary>
        public string ChartTitle
        {
            get { return _ChartTitleName; }
        }

        public string RowTitle
        {
            private set;
            get;
        }

        public string ColTitle
        {
            private set;
            get;
        }

        /// <summary>
        /// No header rows or columns are reported, and the legend is always shown.
        /// </summary>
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
            get
            {
                return true;
            }
        }

        #endregion
    }
}
