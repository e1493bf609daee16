/*
 * Turns a flat, tab- and newline-delimited selection of grid cells into the IChartDataResource
 * shape a chart reads. Init splits SelectedData into row lists. RowCount, ColCount, the title
 * getters and GetValue then read that data either directly or transposed, as RowDirDataIsAxis
 * decides. Init must run after SelectedData is set and before any value is read; until then
 * GetValue returns 0. Cells that are missing, empty or not numeric all read as 0, so sums and
 * maxima stay defined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Chart;

namespace CaltaFen.ROL.UI.DataInput.New
{
    [Serializable]
    public class DataInputChartData:IChartDataResource
    {
        /// <summary>
        /// True keeps grid rows as chart rows. False transposes, so column titles become row titles
        /// and the reverse.
        /// </summary>
        private bool _rowDirDataIsAxis = true;
        private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// IsNumberCol looks up field definitions by column index here.
        /// </summary>
        private Dictionary<int, FieldDefine> _selectedFields = new Dictionary<int, FieldDefine>();

        private const char ColSplit = '\t';
        private const string RowSplit = "\r\n";

        private int _rowCount;

        private int _colCount;

        private string _ChartTitleName;

        private IList<IList<string>> _selectedData;

        public DataInputChartData()
        {
        }

        public DataInputChartData(ArrayList selectedRowTitles, ArrayList selectedColTitles, ArrayList selectedData, string chartTitleName)
        {
            SelectedRowTitles = selectedRowTitles;
            SelectedColTitles = selectedColTitles;
            SelectedData = selectedData;
            ChartTitleName = chartTitleName;
        }

        public bool RowDirDataIsAxis
        {
            get { return _rowDirDataIsAxis; }
            set { _rowDirDataIsAxis = value; }
        }

        /// <summary>
        /// Builds _selectedData from the flat list. A row is added only when a RowSplit marker
        /// arrives, and tab markers are skipped. Example: A, tab, 1, CRLF, B, tab, 2, CRLF gives
        /// [[A,1],[B,2]]. Two CRLF markers in a row add a null row, which GetValue reads as 0.
        /// </summary>
        public void Init()
        {
            IList<string> tempList = null;
            foreach (object d in SelectedData)
            {
                if (d.ToString() == RowSplit)
                {
                    if (_selectedData == null)
                    {
                        _selectedData = new List<IList<string>>();
                    }
                    _selectedData.Add(tempList);
                    tempList = null;
                }
                else if (d.ToString() == ColSplit.ToString())
                {
                    continue;
                }
                else
                {
                    if (tempList == null)
                    {
                        tempList = new List<string>();
                    }
                    tempList.Add(d.ToString());
                }
            }
        }

        /// <summary>
        /// When the axis flag is true this is the row-title count; when it is false it is the
        /// column-title count.
        /// </summary>
        public int RowCount
        {
            get
            {
                _rowCount = GetCount(!RowDirDataIsAxis);
                return _rowCount;
            }
            private set { _rowCount = value; }
        }

        public int ColCount
        {
            get
            {
                _colCount = GetCount(RowDirDataIsAxis);
                return _colCount;
            }
            private set { _colCount = value; }
        }

        public ArrayList SelectedColTitles { get; set; }

        public string RegID { get; set; }

        public ArrayList SelectedRowTitles { get; set; }

        public ArrayList SelectedData { get; set; }

        public string ChartTitleName
        {
            get { return _ChartTitleName; }
            set { _ChartTitleName = value; }
        }

        /// <summary>
        /// Returns 0 when the chosen title list is null.
        /// </summary>
        private int GetCount(bool rowDirDataIsAxis)
        {
            if (rowDirDataIsAxis)
            {
                if (SelectedColTitles != null) return SelectedColTitles.Count;
            }
            else
            {
                if (SelectedRowTitles != null) return SelectedRowTitles.Count;
            }
            return 0;
        }

        #region 表头标题

        public string GetRowTitle(int rowNum, string levelSplit)
        {
            return GetTitle(rowNum, !RowDirDataIsAxis);
        }

        public string GetColTitle(int colNum, string levelSplit)
        {
            return GetTitle(colNum, RowDirDataIsAxis);
        }

        /// <summary>
        /// Checks the index against the logical count first, then against the actual list, and
        /// returns null for a null entry.
        /// </summary>
        private string GetTitle(int num, bool rowDirDataIsAxis)
        {
            if (rowDirDataIsAxis)
            {
                if (num < 0 || num >= ColCount) return null;
            }
            else
            {
                if (num < 0 || num >= RowCount) return null;
            }

            if (rowDirDataIsAxis)
            {
                if (num >= SelectedColTitles.Count) return null;    //防止索引越界
                if (SelectedColTitles[num] == null) return null;
                return SelectedColTitles[num].ToString();
            }
            else
            {
                if (num >= SelectedRowTitles.Count) return null;    //防止索引越界
                if (SelectedRowTitles[num] == null) return null;
                return SelectedRowTitles[num].ToString();
            }
        }

        #endregion

        /// <summary>
        /// For a transposed layout the stored row index is colNum. Example: with the flag false,
        /// GetValue(1,0) reads _selectedData[1][0]. Any value that fails double.TryParse reads as
        /// 0.
        /// </summary>
        public double GetValue(int colNum, int rowNum)
        {
            if (colNum < 0 || colNum >= ColCount) return 0;
            if (rowNum < 0 || rowNum >= RowCount) return 0;
            if (_selectedData == null) return 0;

            if (RowDirDataIsAxis)
            {
                if (_selectedData[rowNum] == null) return 0;
                var dataItem = _selectedData[rowNum][colNum];
                if (string.IsNullOrEmpty(dataItem)) return 0;
                double value;
                return double.TryParse(dataItem, out value) ? value : 0;
            }
            else
            {
                if (_selectedData[colNum] == null) return 0;
                var dataItem = _selectedData[colNum][rowNum];
                if (string.IsNullOrEmpty(dataItem)) return 0;
                double value;
                return double.TryParse(dataItem, out value) ? value : 0;
            }
        }

        /// <summary>
        /// Sums every logical row of one column. An empty chart gives 0.
        /// </summary>
        public double GetAmount(int colNum)
        {
            double sum = 0;
            for (int i = 0; i < RowCount; i++)
            {
                sum += GetValue(colNum, i);
            }
            return sum;
        }

        /// <summary>
        /// Starts from row 0, so when RowCount is 0 the result is 0.
        /// </summary>
        public double GetMaxValue(int colNum)
        {
            double maxValue = GetValue(colNum, 0);

            for (int i = 1; i < RowCount; i++)
            {
                var value = GetValue(colNum, i);
                if (value > maxValue) maxValue = value;
            }

            return maxValue;
        }

        /// <summary>
        /// Returns false only when a definition exists for the column and its type is not Float,
        /// Integer or SmallNumber. A column with no definition counts as numeric.
        /// </summary>
        public bool IsNumberCol(int colNum)
        {
            FieldDefine fd = null;
            _selectedFields.TryGetValue(colNum, out fd);
            if (fd is FieldDefine &&
                fd.Type != FieldType.Float &&
                fd.Type != FieldType.Integer &&
                fd.Type != FieldType.SmallNumber)
            {
                return false;
            }
            return true;
        }

        public string ChartTitle
        {
            get { return _ChartTitleName; }
        }

        public string RowTitle { get; private set; }

        public string ColTitle { get; private set; }

        public int RowHeadCount { get { return 0; } }

        public int ColHeadCount { get { return 0; } }

        public bool IsShowLegend { get { return true; } }
    }
}
