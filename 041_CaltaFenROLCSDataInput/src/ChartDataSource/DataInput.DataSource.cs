/*
 * Adapts a data-entry selection into the IChartDataResource shape that a chart reads. Titles and
 * raw cell text arrive as ArrayLists. Init must run after SelectedData is set, because it splits
 * each entry into cells and fills the private table that GetValue reads. RowDirDataIsAxis sets the
 * orientation: it swaps which title list backs rows and which backs columns in RowCount, ColCount
 * and the title getters, and it swaps the index order GetValue uses on the table. Missing or
 * unparseable cells read as 0 instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.Chart.Window;
using System.Collections;
using CaltaFen.ROL.UI.DataInput;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CS.DataInput.ChartDataSource
{
    public class DataSourceClass
    {
        public class DataInputChartData : IChartDataResource
        {
            private int _rowCount;
            private int _colCount;
            private string _ChartTitleName;
            private IList<IList<string>> _selectedData = null;
            private const char ColSplit = '\n';
            private const string RowSplit = "\r\n";
            /// <summary>
            /// Defaults to true, so unless it is set, rows come from SelectedRowTitles and columns
            /// from SelectedColTitles.
            /// </summary>
            private bool _rowDirDataIsAxis = true;
            private Dictionary<int, FieldDefine> _selectedFields = new Dictionary<int, FieldDefine>();

            public bool RowDirDataIsAxis
            {
                get
                {
                    return _rowDirDataIsAxis;
                }
                set
                {
                    _rowDirDataIsAxis = value;
                }
            }

            public int RowCount
            {
                get
                {
                    // Recomputed on each read, so a later change to the flag or to the title lists
                    // shows up. With the flag true this counts SelectedRowTitles; with it false it
                    // counts SelectedColTitles.
                    _rowCount = GetCount(!RowDirDataIsAxis);
                    return _rowCount;
                }
                private set
                {
                    _rowCount = value;
                }
            }

            public int ColCount
            {
                get
                {
                    // Mirrors RowCount: it counts SelectedColTitles when the flag is true and
                    // SelectedRowTitles when it is false, and gives 0 if that list is null.
                    _colCount = GetCount(RowDirDataIsAxis);
                    return _colCount;
                }
                private set
                {
                    _colCount = value;
                }
            }

            public DataInputChartData()
            {

            }

            /// <summary>
            /// Only stores the inputs; Init still has to be called before GetValue returns anything
            /// but 0.
            /// </summary>
            public DataInputChartData(ArrayList selectedRowTitles, ArrayList selectedColTitles, ArrayList selectedData, string chartTitleName)
            {
                this.SelectedRowTitles = selectedRowTitles;
                this.SelectedColTitles = selectedColTitles;
                this.SelectedData = selectedData;

                this.ChartTitleName = chartTitleName;
            }

            public ArrayList SelectedColTitles { get; set; }

            /// <summary>
            /// 注册ID
            /// </summary>
            public string RegID { get; set; }

            public ArrayList SelectedRowTitles { get; set; }

            /// <summary>
            /// 选定的数据
            /// </summary>
            public ArrayList SelectedData { get; set; }

            /// <summary>
            /// 统计图的标题
            /// </summary>
            public string ChartTitleName
            {
                get { return _ChartTitleName; }
                set { _ChartTitleName = value; }
            }

            /// <summary>
            /// Each SelectedData entry becomes one table row. Text containing '\n' is split into
            /// one cell per piece; otherwise the whole text is a single cell. For example, entries
            /// "1\n2" and "7" give rows ["1","2"] and ["7"]. Rows are appended to any existing
            /// table, so a second call adds them again. SelectedData must not be null.
            /// </summary>
            public void Init()
            {
                IList<string> strList = null;
                if (_selectedData == null)
                {
                    _selectedData = new List<IList<string>>();
                }
                foreach (var item in SelectedData)
                {
                    if (item.ToString().Contains(ColSplit))
                    {
                        string[] splits = item.ToString().Split(ColSplit);
                        if (strList == null)
                        {
                            strList = new List<string>();
                        }
                        foreach (string colValue in splits)
                        {
                            strList.Add(colValue);
                        }
                        _selectedData.Add(strList);
                        strList = null;
                    }
                    else
                    {
                        strList = new List<string>();
                        strList.Add(item.ToString());
                        _selectedData.Add(strList);
                    }
                }
            }

            /// <summary>
            /// True selects the column-title count and false the row-title count; a null list gives
            /// 0.
            /// </summary>
            private int GetCount(bool rowDirDataIsAxis)
            {
                if (rowDirDataIsAxis)
                {
                    if (SelectedColTitles != null)
                    {
                        return SelectedColTitles.Count;
                    }
                }
                else
                {
                    if (SelectedRowTitles != null)
                    {
                        return SelectedRowTitles.Count;
                    }
                }
                return 0;
            }

            /// <summary>
            /// levelSplit is not used; the title comes straight from the list that the orientation
            /// flag chooses.
            /// </summary>
            public string GetRowTitle(int rowNum, string levelSplit)
            {
                return GetTitle(rowNum, !RowDirDataIsAxis);
            }

            public string GetColTitle(int colNum, string levelSplit)
            {
                return GetTitle(colNum, RowDirDataIsAxis);
            }

            private string GetTitle(int num, bool rowDirDataIsAxis)
            {
                // Returns null for a negative or too-large index and for a null entry. Once num is
                // non-negative, the chosen title list itself must not be null.
                if (num < 0)
                {
                    return null;
                }
                if (rowDirDataIsAxis)
                {
                    if (num >= SelectedColTitles.Count)
                    {
                        return null;
                    }
                    if (SelectedColTitles[num] == null) return null;
                    return SelectedColTitles[num].ToString();
                }
                else
                {
                    if (num >= SelectedRowTitles.Count)
                    {
                        return null;
                    }
                    if (SelectedRowTitles[num] == null) return null;
                    return SelectedRowTitles[num].ToString();
                }
            }

            /// <summary>
            /// With RowDirDataIsAxis true the table is indexed [rowNum][colNum], otherwise
            /// [colNum][rowNum]. For table [["1","2"],["3","4"]], GetValue(1, 0) reads "2" when the
            /// flag is true and "3" when it is false.
            /// </summary>
            public double GetValue(int colNum, int rowNum)
            {
                if (colNum < 0) return 0;
                if (rowNum < 0) return 0;
                // Before Init the table is null, so every read gives 0.
                if (_selectedData == null)
                {
                    return 0;
                }
                double value = 0;
                string temp;
                if (RowDirDataIsAxis)
                {
                    if (_selectedData[rowNum] == null) return value;
                    // An index past the row count or the cell count throws instead of returning 0.
                    temp = _selectedData[rowNum][colNum];
                    if (string.IsNullOrEmpty(temp))
                    {
                        return value;
                    }
                    // A failed parse leaves value at 0. Trailing whitespace, such as a '\r' left
                    // over from "\r\n" line breaks, still parses.
                    double.TryParse(temp, out value);
                }
                else
                {
                    if (_selectedData[colNum] == null) return value;
                    temp = _selectedData[colNum][rowNum];
                    if (string.IsNullOrEmpty(temp))
                    {
                        return value;
                    }
                    double.TryParse(temp, out value);
                }
                return value;
            }

            /// <summary>
            /// Returns false only when a field definition exists for colNum and its type is not
            /// float, int or numeric id. If the column has no definition, it returns true.
            /// </summary>
            public bool IsNumberCol(int colNum)
            {
                FieldDefine _fd = null;
                _selectedFields.TryGetValue(colNum, out _fd);
                if (_fd != null)
                {
                    if (_fd.Type != FieldType.float_type
                        && _fd.Type != FieldType.int_type
                        && _fd.Type != FieldType.numerici_id_type)
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
                return true;
            }

            public string ChartTitle { get { return _ChartTitleName; } }

            public string RowTitle { get; private set; }

            public string ColTitle { get; private set; }
        }
    }
}
