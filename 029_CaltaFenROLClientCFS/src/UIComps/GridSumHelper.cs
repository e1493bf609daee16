/*
 * Reopens an exported .xls file with NPOI, appends one total row below the last row of its final
 * sheet, and writes the file back in place. Totals come from the grid's own cell text, not from
 * the sheet's cells.
 */
using System.Globalization;
using System.IO;
using JQGridViewControl;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CaltaFen.ROL.Client.CFS.UIComps
{
    /// <summary>
    /// 表格脚注合计：表格导出到Excel（CallExportToExcelEx）之后，在刚导出的工作表末尾加一行合计
    /// </summary>
    public class GridSumHelper
    {
        /// <summary>
        /// 在fileName最后一个工作表的末尾写一行合计：表格从firstCol列起（对应工作表第0列），
        /// 各列自firstRow行起的数据全部为数字时写其和，第一个非数字列写“合计”
        /// </summary>
        public void ExportFootSumToExcel(string fileName, JQGridView grid, int firstCol, int firstRow)
        {
            IWorkbook workbook;
            using (FileStream input = File.OpenRead(fileName))
            {
                // The read stream is closed here, before File.Create later truncates the same
                // path.
                workbook = new HSSFWorkbook(input);
            }
            ISheet sheet = workbook.GetSheetAt(workbook.NumberOfSheets - 1);
            IRow footRow = sheet.CreateRow(sheet.LastRowNum + 1);
            bool labelSet = false;
            for (int col = firstCol; col < grid.ColCount; col++)
            {
                decimal sum = 0;
                bool numeric = false;
                for (int row = firstRow; row < grid.RowCount; row++)
                {
                    string text = grid.GridData.get_CellData(col, row);
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }
                    decimal value;
                    // Invariant culture with NumberStyles.Number accepts signs, decimals and
                    // thousands separators, so "1,234.5" parses as 1234.5. The first other text
                    // marks the column non-numeric.
                    if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                    {
                        numeric = false;
                        break;
                    }
                    sum += value;
                    numeric = true;
                }
                // A column with only blank cells stays non-numeric, so it can take the label.
                if (numeric)
                {
                    // Grid column col lands in sheet column col - firstCol; for example, firstCol
                    // 2 and col 5 write cell 3.
                    footRow.CreateCell(col - firstCol).SetCellValue((double)sum);
                }
                else if (!labelSet)
                {
                    footRow.CreateCell(col - firstCol).SetCellValue("合计"); // value chosen here: the foot row's label
                    labelSet = true;
                }
            }
            using (FileStream output = File.Create(fileName))
            {
                workbook.Write(output);
            }
        }
    }
}
