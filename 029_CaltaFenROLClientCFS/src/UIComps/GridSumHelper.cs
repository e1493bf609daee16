using System.Globalization;
using JQGridViewControl;

namespace CaltaFen.ROL.Client.CFS.UIComps
{
    /// <summary>
    /// 表格合计：在表格末尾加一行脚注合计后导出到Excel
    /// </summary>
    public class GridSumHelper
    {
        /// <summary>
        /// 在表格末尾加一行合计（从sumStartCol列起，各列自dataStartRow行起全部为数字时求和），再把表格导出到fileName
        /// </summary>
        public void ExportFootSumToExcel(string fileName, JQGridView grid, int sumStartCol, int dataStartRow)
        {
            int footRow = grid.RowCount;
            grid.RowCount = footRow + 1;
            bool labelSet = false;
            for (int col = sumStartCol; col < grid.ColCount; col++)
            {
                decimal sum = 0;
                bool numeric = false;
                for (int row = dataStartRow; row < footRow; row++)
                {
                    string text = grid.GridData.get_CellData(col, row);
                    if (string.IsNullOrEmpty(text))
                    {
                        continue;
                    }
                    decimal value;
                    if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                    {
                        numeric = false;
                        break;
                    }
                    sum += value;
                    numeric = true;
                }
                if (numeric)
                {
                    grid.GridData.set_CellData(col, footRow, sum.ToString(CultureInfo.InvariantCulture));
                }
                else if (!labelSet && col > 0)
                {
                    grid.GridData.set_CellData(col, footRow, "合计");
                    labelSet = true;
                }
            }
            grid.CallExportToExcel(fileName);
        }
    }
}
