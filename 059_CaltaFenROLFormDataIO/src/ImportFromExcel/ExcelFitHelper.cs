/*
 * Reads cell text from one NPOI sheet and finds where a jagged template of expected strings lines
 * up with it. The constructor trims trailing empty rows and columns to set RowCount and ColCount,
 * using GetValues and IsAllEmpty. FitRowNum and FitColNum reset the mismatch state, then try
 * candidate anchors through the public IsFit. That IsFit compares each non-empty template cell
 * through the private IsFit and IsSame, on text from GetValue. When no anchor matches, the UnFit
 * properties describe the mismatch that got furthest into the template across all anchors tried.
 */
using CaltaFen.ROL.Definitions;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    public class ExcelFitHelper
    {
        ISheet _sheet;

        /// <summary>
        /// Template-relative row and column offsets of the furthest mismatch recorded since the
        /// last FitRowNum or FitColNum reset; IsFit checks each new mismatch against them in
        /// row-then-column order.
        /// </summary>
        int _unFitRowCount;

        int _unFitColCount;

        public ExcelFitHelper(ISheet sheet)
        {
            _sheet = sheet;
            IRow firstRow = _sheet.GetRow(0);
            // ColCount starts from the first row only; LastCellNum is already one past the last
            // cell, so with cells in columns 0..4 this gives 6 before trimming. Gives 0 if row 0
            // does not exist.
            ColCount = firstRow == null ? 0 : firstRow.LastCellNum+1;
            // LastRowNum is the highest used row index, so RowCount starts one past it even on
            // sparse sheets.
            RowCount = _sheet.LastRowNum + 1;
            // Drops trailing rows whose cells across the current ColCount are all empty. If row 0
            // was missing, ColCount is 0, so each probed row is a zero-length array that counts as
            // empty, and RowCount falls to 0.
            while (RowCount > 0)
            {
                if (IsAllEmpty(GetValues(0, RowCount - 1, ColCount - 1, RowCount - 1)))
                    RowCount--;
                else
                    break; ;
            }
            // Then drops trailing columns that are empty over the trimmed rows. When RowCount
            // reached 0 the probe has no rows, so ColCount also falls to 0.
            while (ColCount > 0)
            {
           
                if (IsAllEmpty(GetValues(ColCount - 1, 0, ColCount - 1, RowCount - 1)))
                    ColCount--;
                else
                    break; ;
            }
            

        }

        public int RowCount { get; set; }

        public int ColCount { get; set; }

        /// <summary>
        /// Hands the sheet text back through the out parameter so the public IsFit can record it
        /// when the comparison fails.
        /// </summary>
        bool IsFit(int rowNum, int colNum, string value, out string cellValue)
        {
            cellValue = GetValue(rowNum, colNum);
             return IsSame(cellValue, value);
        }    

        /// <summary>
        /// Sheet coordinates, template text and sheet text of the recorded mismatch. They stay 0
        /// and null when nothing was recorded, including when every failure is at template cell
        /// (0,0), because recording needs an offset strictly past the stored one.
        /// </summary>
        public int UnFitRowNum { get; set; }

        public int UnFitColNum { get; set; }

        public string UnFitValue { get; set; }

        public string UnFitExcelValue { get; set; }

        /// <summary>
        /// Tests the template with its top-left cell at (rowNum, colNum). Null or empty template
        /// cells match anything, and all-empty template rows are skipped even when the sheet row is
        /// missing; a non-empty template row over a missing sheet row fails without recording
        /// anything.
        /// </summary>
        public bool IsFit(int rowNum, int colNum, string[][] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                string[] cellValue = values[i];
                if (IsAllEmpty(cellValue))
                    continue;
                var row = _sheet.GetRow(rowNum + i);
                if (row == null)
                    return false;
           
                for (int j = 0; j < cellValue.Length; j++)
                {
                    string value = cellValue[j];
                    if(!string.IsNullOrEmpty(value))
                    {
                        string excelValue = null;
                        bool isPass = IsFit(rowNum + i, colNum + j, value, out excelValue);
                        if (!isPass)
                        {
                            // Example: an anchor at row 5 failing at offset (1,2) sets UnFitRowNum
                            // to 6 and UnFitColNum to colNum+2. A later anchor failing at (0,1)
                            // leaves these unchanged, because (0,1) comes before (1,2).
                            if (i > this._unFitRowCount ||
                                (i == this._unFitRowCount && j > this._unFitColCount))
                            {
                                this._unFitRowCount = i;
                                this._unFitColCount = j;
                                this.UnFitRowNum = rowNum + i;
                                this.UnFitColNum = colNum + j;
                                this.UnFitValue = value;
                                this.UnFitExcelValue = excelValue;
                            }
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public int FitRowNum(string[][] values)
        {
            return FitRowNum(0, 0, values);
        }

        public int FitRowNum(int startRowNum, int startColNum, string[][] values)
        {
            // Clears the mismatch record so that it describes only this search.
            this._unFitRowCount = 0;
            this._unFitColCount = 0;
            this.UnFitRowNum = 0;
            this.UnFitColNum = 0;
            this.UnFitValue = null;
            this.UnFitExcelValue = null;

            // Only rows that exist in the sheet from startRowNum on are tried as anchors, and
            // RowCount does not bound the search; the first matching row the enumerator yields is
            // returned, otherwise -1.
            var rows = _sheet.GetRowEnumerator();
            while (rows.MoveNext())
            {
                IRow row = (IRow)rows.Current;
                if (row.RowNum < startRowNum)
                    continue;

                if (IsFit(row.RowNum, startColNum, values))
                    return row.RowNum;
            }
            return -1;
        }

        public int FitColNum(int startRowNum, int startColNum, string[][] values)
        {
            this._unFitRowCount = 0;
            this._unFitColCount = 0;
            this.UnFitRowNum = 0;
            this.UnFitColNum = 0;
            this.UnFitValue = null;
            this.UnFitExcelValue = null;

            var row = _sheet.GetRow(startRowNum);
            if (row == null)
                return -1; 
            // Candidate columns are only the cells present in startRowNum, so an anchor column
            // with no cell object in that row is never tried.
            foreach (var cell in row.Cells)
            {
                if (cell.ColumnIndex < startColNum)
                    continue;

                if (IsFit(startRowNum, cell.ColumnIndex, values))
                    return cell.ColumnIndex;

            }
            return -1;
        }

        /// <summary>
        /// Null, empty and the literal "……" all count as empty.
        /// </summary>
        public bool IsAllEmpty(string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i];
                if (!string.IsNullOrEmpty(value) && value != "……")
                    return false;
            }
            return true;
        }

        public bool IsAllEmpty(string[][] values)
        {
            foreach (var value in values)
            {
                if (!IsAllEmpty(value))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the row or cell does not exist, but an empty string for blank or error
        /// cells; GetValues stores only non-null results.
        /// </summary>
        public string GetValue(int rowNum,int colNum)
        {
            var row = _sheet.GetRow(rowNum);
            if (row == null)
                return null; 
            var cell = row.GetCell(colNum);
            if (cell == null)
                return null;
            if (cell.CellType == CellType.Blank ||
                cell.CellType == CellType.Error)
                return string.Empty;
 
            if (cell.CellType == CellType.Numeric)
            {
                //DateTime中无法区分是时间格式还是时间戳，只有通过转换成字符串去试图转换成DateTime来确定
                try
                {
                    // NPOI's rendering of a numeric cell can be date text. If DateTime.Parse
                    // accepts it under the current culture, that text is kept; otherwise the raw
                    // double is formatted.
                    string dateTimeString = cell.ToString();
                    var dateTime = DateTime.Parse(dateTimeString);
                    return dateTimeString;
                }
                catch (Exception)
                {

                    double value = cell.NumericCellValue;
                    return value.ToString();
                }

            }
            else if (cell.CellType == CellType.Boolean)
            {
                return cell.BooleanCellValue.ToString();
            }
            else if (cell.CellType == CellType.String)
            {
                return cell.StringCellValue;
            }
            else if (cell.CellType == CellType.Formula)
            {
                try
                {
                    // Numeric, string and boolean formula results are read; any other result
                    // falls through to the empty string.
                    if (cell.CachedFormulaResultType == CellType.String)
                        return cell.StringCellValue;
                    if (cell.CachedFormulaResultType == CellType.Boolean)
                        return cell.BooleanCellValue.ToString();
                    return cell.NumericCellValue.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }

            }
            else
            {
               
                // Any other cell type falls back to NPOI's text rendering.
                return cell.ToString();
            }


        }

        /// <summary>
        /// For Date and DateTime fields, returns the date in DateTime's default current-culture
        /// format, so different date layouts in the sheet come out alike. DateTime.MaxValue and
        /// unreadable cells give an empty string; other fields and a null fieldDefine use the plain
        /// GetValue.
        /// </summary>
        public string GetValue(int rowNum, int colNum, FieldDefine fieldDefine)
        {
            if (fieldDefine != null &&
                 (fieldDefine.Type == FieldType.Date ||
                 fieldDefine.Type == FieldType.DateTime))
            {
                var row = _sheet.GetRow(rowNum);
                if (row == null)
                    return null;
                var cell = row.GetCell(colNum);
                if (cell == null)
                    return null;

                try
                {
                    var dateTime = cell.DateCellValue;
                    if (dateTime != DateTime.MaxValue)
                        return dateTime.ToString();
                    else
                        return string.Empty;
                }
                catch (Exception ex)
                {
                    // When the date accessor throws, the cell's text is parsed as a date instead.
                    try
                    {
                        string dateTimeString = cell.ToString();
                        var dateTime = DateTime.Parse(dateTimeString);
                        if (dateTime != DateTime.MaxValue)
                            return dateTime.ToString();
                        else
                            return string.Empty;
                    }
                    catch (Exception exInner)
                    {
                        return string.Empty;
                    }
                }

            }
            return GetValue(rowNum, colNum);

        }

        /// <summary>
        /// Covers rows top..bottom and columns left..right inclusive, leaving null wherever
        /// GetValue returns null. With right below left, as with ColCount 0, each row is a
        /// zero-length array; with bottom below top the result has no rows.
        /// </summary>
        public string[][] GetValues(int left,int top,int right,int bottom)
        {
            string[][] result = new string[bottom - top+ 1][];
            List<string> values = new List<string>();
            int cellIndex = 0;
            for (int rowIndex = top; rowIndex <=bottom; rowIndex++)
            {
                string[] rowValues = new string[right - left + 1];
                result[rowIndex-top] = rowValues;
                for (int colIndex = left; colIndex <= right; colIndex++)
                {
                    var value = GetValue(rowIndex, colIndex);
                    if (value != null)
                    {
                        cellIndex = colIndex - left;
                        rowValues[cellIndex] = value.ToString();
                        values.Add(value.ToString());
                    }
                }
                // The values list and cellIndex carry over between rows, so this runs only while
                // the block read so far holds exactly one non-null cell. If that text is an em
                // dash, space, text, space, em dash, the current row's slot at cellIndex is set to
                // null.
                if (values.Count == 1)
                {
                    Regex regex = new Regex(@"^— .+ —$");
                    if (regex.IsMatch(values[0]))
                        rowValues[cellIndex] = null;
                }
                 
            }
            return result;
        }

        /// <summary>
        /// When both strings parse as DateTime, the parsed values decide the result with no text
        /// fallback. Otherwise all whitespace is removed, and null, empty and whitespace-only count
        /// as equal: "A B" matches "AB", and null matches " ".
        /// </summary>
        public bool IsSame(string value0,string value1)
        {
            try
            {
                return DateTime.Parse(value0) == DateTime.Parse(value1);
            }
            catch (Exception ex)
            {
            }

            Regex regex = new Regex(@"\s");
            if(!string.IsNullOrEmpty(value0))
                value0 = regex.Replace(value0, "");
            if (!string.IsNullOrEmpty(value1))
                value1 = regex.Replace(value1, "");
            if (string.IsNullOrEmpty(value0) && string.IsNullOrEmpty(value1))
                return true;
            return value0 == value1;
        }
    }
}
