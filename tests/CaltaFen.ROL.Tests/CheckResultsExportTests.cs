/*
 * Exports newline-separated check-result text with ExportExcel to a temporary .xls file, then
 * reopens it with NPOI's HSSFWorkbook. The tests check the sheet name, the row count, the cell
 * text and the font colour each row gets from its leading mark. The second test runs both
 * ExportExcel methods over 5000 lines, and each test deletes the file in finally.
 */
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Client data input (part 041, and the query's copy in 036): the check results shown in the
    /// information viewer are exported to an .xls sheet, one line a row, coloured by the line's mark.
    /// </summary>
    public class CheckResultsExportTests
    {
        [Fact]
        public void CheckResultsExportOneLineARowColouredByTheirMark()
        {
            // The "N" Guid format gives a unique name without hyphens, so runs do not share a
            // file.
            string file = Path.Combine(Path.GetTempPath(), "check-results-" + Guid.NewGuid().ToString("N") + ".xls");
            try
            {
                string text = "审核结果\nＸ 表一 合计不等\n？ 表二 待查\n第四行";
                CaltaFen.ROL.CS.DataInput.InformationViewer.ExportToExcel.ExportExcel(text, file);

                using (FileStream stream = File.OpenRead(file))
                {
                    HSSFWorkbook book = new HSSFWorkbook(stream);
                    ISheet sheet = book.GetSheet("审核结果查看");
                    Assert.NotNull(sheet);
                    // LastRowNum is the zero-based index of the last row, so four rows give 3.
                    Assert.Equal(3, sheet.LastRowNum);
                    Assert.Equal("Ｘ 表一 合计不等", sheet.GetRow(1).GetCell(0).StringCellValue);

                    // The colour is read from the font of the cell's style, resolved through the
                    // workbook.
                    Func<int, short> colour = r => sheet.GetRow(r).GetCell(0).CellStyle.GetFont(book).Color;
                    Assert.Equal(HSSFColor.DarkYellow.Index, colour(1));
                    Assert.Equal(HSSFColor.Brown.Index, colour(2));
                    Assert.Equal(HSSFColor.BlueGrey.Index, colour(3));
                }
            }
            finally
            {
                // File.Delete does not throw when the file is absent, so a failed export still
                // reaches the assertion's own error.
                File.Delete(file);
            }
        }

        [Fact]
        public void CheckResultsOfSeveralThousandLinesExportEveryLine()
        {
            string file = Path.Combine(Path.GetTempPath(), "check-results-" + Guid.NewGuid().ToString("N") + ".xls");
            string[] lines = new string[5000];
            for (int i = 0; i < lines.Length; i++)
            {
                // Even indexes get the "Ｘ 表" prefix and odd ones plain "表". For example, i = 4998
                // gives "Ｘ 表4998" and i = 4999 gives "表4999".
                lines[i] = (i % 2 == 0 ? "Ｘ 表" : "表") + i;
            }
            try
            {
                // Both ExportExcel methods take (text, path), so one loop checks each; the second
                // writes over the first's file.
                foreach (Action<string, string> export in new Action<string, string>[] {
                    CaltaFen.ROL.CS.DataInput.InformationViewer.ExportToExcel.ExportExcel,
                    CaltaFen.ROL.Client.Query.InformationViewer.ExportToExcel.ExportExcel })
                {
                    export(string.Join("\n", lines), file);

                    using (FileStream stream = File.OpenRead(file))
                    {
                        HSSFWorkbook book = new HSSFWorkbook(stream);
                        ISheet sheet = book.GetSheet("审核结果查看");
                        // 5000 lines give a last row index of 4999.
                        Assert.Equal(4999, sheet.LastRowNum);
                        Assert.Equal("表4999", sheet.GetRow(4999).GetCell(0).StringCellValue);
                        Assert.Equal(HSSFColor.DarkYellow.Index, sheet.GetRow(4998).GetCell(0).CellStyle.GetFont(book).Color);
                        Assert.Equal(HSSFColor.Blue.Index, sheet.GetRow(4999).GetCell(0).CellStyle.GetFont(book).Color);
                    }
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
