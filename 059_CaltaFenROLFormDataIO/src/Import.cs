/*
 * Reads tab-separated text or Excel workbooks into FormDataRow objects. LoadFromFile picks the
 * format from the path ending, and LoadFromStream dispatches to a loader. Each loader takes
 * FieldNames from a header row and builds Rows from the following rows, splitting off the
 * adapter's leading function columns. Text parsing is driven by events: GridTextLoader reports
 * each cell, and ImportDataItemLoaded grows the jagged list _Datas. Excel loading walks the sheets
 * in order and stops each sheet at its first blank data row. Neither Rows nor _Datas is cleared
 * between loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using CaltaFen.ROL.Definitions;
using com.miletra.text;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using CaltaFen.JavaLib;
namespace CaltaFen.ROL.FormDataIO
{
    /// <summary>
    /// 读取Txt格式的数据
    /// </summary>
    public class Import : IImport
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public Import()
            : this(DefaultFormDataAdapter.Instance)
        { }
        /// <summary>
        /// Raw cell text per row as reported by the text loader; index 0 is the header row.
        /// </summary>
        private List<List<String>> _Datas = new List<List<String>>();
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="adapter">Form数据适配器</param>
        public Import(IFormDataAdapter adapter)
        {

            Loaded = false;
            DataAdapter = adapter;
            Rows = new List<IFormDataRow>();
        }
        /// <summary>
        /// Set to true after dispatch whatever the file type, including a type no branch handles.
        /// </summary>
        public bool Loaded { get; set; }

        /// <summary>
        /// 数据行列表
        /// </summary>
        public List<IFormDataRow> Rows
        {
            get;
            set;
        }

        /// <summary>
        /// Form数据适配器
        /// </summary>
        public IFormDataAdapter DataAdapter
        {
            get;
            set;
        }

        /// <summary>
        ///  从数据流中载入数据
        ///  </summary>
        /// <param name="dataStream">数据源</param>
        public void LoadFromStream(Stream dataStream)
        {
            // A stream without a type is parsed as tab-separated text.
            LoadFromStream(dataStream, FileType.Txt);
        }

        /// <summary>
        ///  按文件类型从数据流中载入数据
        /// </summary>
        /// <param name="dataStream">数据源</param>
        /// <param name="fileType">文件类型</param>
        public void LoadFromStream(Stream dataStream, FileType fileType)
        {
            if (fileType == FileType.Txt)
                _LoadFromTxt(dataStream);
            else if (fileType == FileType.Excel)
                _LoadFromExcel(dataStream, FileType.Excel);
            else if (fileType == FileType.Excel2007)
                _LoadFromExcel(dataStream, FileType.Excel2007);
            Loaded = true;
        }

        private void _LoadFromTxt(Stream dataStream)
        {
            GridTextLoader loader = new GridTextLoader(DefaultConst.ColSeperator,
                        DefaultConst.ItemQuoteMark, DefaultConst.RowSeperatorChars);
            loader.OnDataItemLoaded += new DataItemLoadedEvent(ImportDataItemLoaded);
            // Decoded with Encoding.Default, the same encoding Export.Flush writes with.
            loader.loadData(new StreamReader(dataStream, Encoding.Default));
            // An empty input leaves _Datas empty, so reading index 0 throws
            // ArgumentOutOfRangeException.
            FieldNames = _Datas[0].ToArray();
            for (int i = 1; i < _Datas.Count; i++)
            {
                var data = _Datas[i];
                // GetRange throws ArgumentException for a line with fewer cells than
                // FunctionFieldsCount. Datas gets min(FieldNames.Length, cells minus function
                // count) values. With 3 names, 2 function fields and a 4-cell line, Datas holds 2
                // values, so the third field reads out of range. Extra cells beyond the header are
                // dropped.
                Rows.Add(new FormDataRow()
                {
                    FieldNames = FieldNames,
                    DataAdapter = DataAdapter,
                    FunctionDatas = data.GetRange(0, DataAdapter.FunctionFieldsCount).ToArray(),
                    Datas = data.GetRange(DataAdapter.FunctionFieldsCount, FieldNames.Length > data.Count - DataAdapter.FunctionFieldsCount ? data.Count - DataAdapter.FunctionFieldsCount : FieldNames.Length).ToArray()
                });
            }
        }

        /// <summary>
        /// Places one reported cell into _Datas. A new row is appended whenever rownum is at or
        /// past the current count, so rows must arrive in order with no skipped numbers.
        /// </summary>
        void ImportDataItemLoaded(Object sender, Int32 colnum, Int32 rownum, String dataitem)
        {
            List<string> rowdata;
            if (rownum >= _Datas.Count)
            {
                rowdata = new List<string>();
                _Datas.Add(rowdata);
            }
            else
                rowdata = _Datas[rownum];
            if (colnum >= rowdata.Count)
            {
                int tocount = colnum - rowdata.Count;
                // The <= pads up to colnum + 1 entries. A row with 1 cell that receives colnum 3
                // gets 3 nulls, giving 4 entries, and then index 3 is set.
                for (int i = 0; i <= tocount; i++)
                    rowdata.Add(null);
            }

            rowdata[colnum] = dataitem;
        }


        private void _LoadFromExcel(Stream dataStream, FileType excleType)
        {
            IWorkbook iwb = null;
            if (excleType == FileType.Excel2007)
            {
                iwb = new XSSFWorkbook(dataStream);
            }
            else if (excleType == FileType.Excel)
            {
                iwb = new HSSFWorkbook(dataStream);
            }
            for (int iSheet = 0, iSheetCount = iwb.NumberOfSheets; iSheet < iSheetCount; iSheet++)
            {
                var sheet = iwb.GetSheetAt(iSheet);
                var sheetIt = sheet.GetRowEnumerator();

                // An empty sheet sets FieldNames to an empty array if it is unset and returns from
                // the method, so later sheets are not read.
                if (!sheetIt.MoveNext())
                {
                    //没有任何数据
                    FieldNames = (FieldNames ?? new string[] { });
                    return;
                }
                var firstRow = (IRow)sheetIt.Current;
                if (firstRow == null)
                {
                    throw new Exception(iwb.GetSheetName(iSheet) + "没有数据行");
                }
                List<string> dataFields = new List<string>();
                bool hasFields = false;
                // The header scan starts after the function columns, so the names line up with
                // Datas indexes. Blank cells before the first name become empty names. After a
                // name, the first blank or missing cell ends the header.
                for (int i = DataAdapter.FunctionFieldsCount; i < firstRow.LastCellNum; i++)
                {
                    var cell = firstRow.GetCell(i);
                    if (cell != null && !string.IsNullOrEmpty(cell.StringCellValue))
                    {
                        // Keeps the text before the first '|' and trims control whitespace and
                        // then spaces, so "Amount|Sum\n" becomes "Amount".
                        dataFields.Add(cell.StringCellValue.Split('|')[0].Trim(new char[] { '\n', '\t', '\r', '\v', '\f' }).Trim());
                        hasFields = true;
                    }
                    else
                    {
                        if (hasFields)
                        {
                            //本行曾经读取过名字，但现在这个单元格为空，意味着导入已经到达了数据的尽头
                            break;
                        }
                        //本行之前没有读取过任何名字
                        dataFields.Add(string.Empty);
                    }
                }

                bool startFlag = true;

                // A later sheet is read only if its header has at least as many names as
                // FieldNames and begins with them in order. Otherwise its rows are skipped. The
                // first sheet of a fresh import passes because FieldNames is null.
                if (FieldNames != null)
                {
                    if (dataFields.Count < FieldNames.Length)
                    {
                        startFlag = false;
                    }
                    else
                    {
                        for (var i = 0; i < FieldNames.Length; i++)
                        {
                            if (FieldNames[i] != dataFields[i])
                            {
                                startFlag = false;
                                break;
                            }
                        }
                    }
                }

                if (startFlag)
                {
                    // The sheet's own header, which may be longer, replaces FieldNames. Rows from
                    // earlier sheets keep the array they were built with.
                    FieldNames = dataFields.ToArray();
                    while (sheetIt.MoveNext())
                    {
                        IRow row = (IRow)sheetIt.Current;
                        var funcLen = DataAdapter.FunctionFieldsCount;
                        FormDataRow dataRow = new FormDataRow()
                        {
                            FieldNames = FieldNames,
                            DataAdapter = DataAdapter,
                            FunctionDatas = new String[funcLen],
                            Datas = new String[FieldNames.Length]
                        };
                        // A missing function cell leaves null in FunctionDatas.
                        for (int i = 0; i < funcLen; i++)
                        {
                            var cell = row.GetCell(i);
                            if (cell != null)
                            {
                                // Function cells are read as text whatever their cell type.
                                dataRow.FunctionDatas[i] = getCellValue(cell);
                            }
                        }

                        bool isEmptyRow = true;
                        // Loops over absolute sheet columns. Datas uses the sheet column minus
                        // funcLen, so each value lands at its field's index.
                        for (int i = funcLen; i < (FieldNames.Length + DataAdapter.FunctionFieldsCount); i++)
                        {
                            var cell = row.GetCell(i);
                            if (cell != null)
                            {
                                var cellValue = getCellValue(cell);
                                if (!string.IsNullOrEmpty(cellValue.Trim()))
                                {
                                    // Applies the same cleanup as the header names, so "12|note"
                                    // stores "12". Blank cells leave null in Datas.
                                    dataRow.Datas[i - funcLen] = getCellValue(cell).Split('|')[0].Trim(new char[] { '\n', '\t', '\r', '\v', '\f' }).Trim();
                                    isEmptyRow = false;
                                }
                            }
                        }

                        // A row whose data cells are all blank ends this sheet even if filled rows
                        // follow. Function cells do not count toward being filled.
                        if (isEmptyRow)
                        {
                            break;
                        }

                        Rows.Add(dataRow);
                    }
                }
            }
        }

        /// <summary>
        /// Converts a cell to text by its type. Blank and error cells give an empty string. Numbers
        /// use double.ToString with the current culture, so 3.0 gives "3". Booleans give "True" or
        /// "False". Formulas try the numeric value, then the string value, then cell.ToString().
        /// </summary>
        private string getCellValue(NPOI.SS.UserModel.ICell cell)
        {
            //如果单元格空或错误类型返回空
            if (cell.CellType == CellType.Blank
                || cell.CellType == CellType.Error)
                return String.Empty;

            if (cell.CellType == CellType.Numeric)
                return cell.NumericCellValue.ToString();
            else if (cell.CellType == CellType.Boolean)
                return cell.BooleanCellValue.ToString();
            else if (cell.CellType == CellType.String)
                return cell.StringCellValue;
            else if (cell.CellType == CellType.Formula)
            {
                string result;
                try
                {
                    result = cell.NumericCellValue.ToString();
                }
                catch (Exception)
                {
                    try
                    {
                        result = cell.StringCellValue;
                        return result;
                    }
                    catch (Exception)
                    {
                    }
                    return cell.ToString();
                }
                return result;
            }
            return cell.ToString();
        }

        /// <summary>
        /// 从文件载入数据
        /// </summary>
        /// <param name="path">文件名</param>
        public void LoadFromFile(string path)
        {
            FileType fileType = FileType.Txt;
            // The check is case-insensitive and uses no dot, so any path ending in xls or xlsx
            // counts as Excel, for example "dataxls". Every other path, ".csv" included, is read
            // as text.
            if ((path.Length > 3) && (path.Substring(path.Length - 3).ToLower() == "xls"))
                fileType = FileType.Excel;
            if ((path.Length > 4) && (path.Substring(path.Length - 4).ToLower() == "xlsx"))
                fileType = FileType.Excel2007;
            // The stream is closed once loading ends.
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                LoadFromStream(fs, fileType);
            }
        }

        /// <summary>
        /// 画面数据行数
        /// </summary>
        public int RowCount
        {
            get
            {
                return Rows.Count;
            }
        }

        /// <summary>
        /// 字段名列表
        /// </summary>
        public string[] FieldNames
        {
            get;
            set;
        }


    }
}
