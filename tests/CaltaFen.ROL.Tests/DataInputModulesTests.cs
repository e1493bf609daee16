/*
 * Exports one check error to an .xls file in a temporary folder and reads it back with NPOI's
 * HSSFWorkbook. The expected sheet has a summary line, a blank row, a title row and a header row,
 * then one row per error and nothing after.
 */
using System.Collections.Generic;
using System.IO;
using CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin;
using CaltaFen.ROL.UI.DataInput.MSG;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Data input modules (parts 072, 073, 076): the check result written to Excel the way the
    /// data-entry page exports it.
    /// </summary>
    public class DataInputModulesTests
    {
        [Fact]
        public void CheckResultExportWritesSummaryHeaderAndErrors()
        {
            string dir = Path.Combine(Path.GetTempPath(), "checkresult-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var export = new CheckResultExportExcel();
                var errors = new List<CheckErrorData>
                {
                    new CheckErrorData { Expression = "A1>=B1", Description = "本期数小于上期数", ContextData = "A1=5 B1=7" },
                };
                // CreateExcel writes into the given folder and chooses the file name itself, which
                // is read back from FileName to open the file. The second argument is null, and
                // the summary list has one line.
                export.CreateExcel(dir, null, errors, new List<string> { "共审核2条公式，1条出错" });

                Assert.Equal(".xls", export.Suffix);
                Assert.EndsWith(".xls", export.FileName);
                using (var stream = File.OpenRead(Path.Combine(dir, export.FileName)))
                {
                    ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                    Assert.Equal("共审核2条公式，1条出错", sheet.GetRow(0).GetCell(0).StringCellValue);
                    // Row 1 is the blank separator, and it must still hold a cell with an empty
                    // string rather than no cell.
                    Assert.Equal("", sheet.GetRow(1).GetCell(0).StringCellValue);
                    Assert.Equal("审核错误信息", sheet.GetRow(2).GetCell(0).StringCellValue);

                    // The header's column 1 is not checked, but column 0 must carry the squares
                    // fill pattern.
                    IRow header = sheet.GetRow(3);
                    Assert.Equal("审核公式", header.GetCell(0).StringCellValue);
                    Assert.Equal("提示内容", header.GetCell(2).StringCellValue);
                    Assert.Equal("错误说明", header.GetCell(3).StringCellValue);
                    Assert.Equal(FillPattern.Squares, header.GetCell(0).CellStyle.FillPattern);

                    IRow error = sheet.GetRow(4);
                    // The error row puts Expression in column 0, Description in column 2 and
                    // ContextData in column 3, matching the header.
                    Assert.Equal("A1>=B1", error.GetCell(0).StringCellValue);
                    Assert.Equal("本期数小于上期数", error.GetCell(2).StringCellValue);
                    Assert.Equal("A1=5 B1=7", error.GetCell(3).StringCellValue);
                    // One error gives exactly one data row, so GetRow returns null for row 5.
                    Assert.Null(sheet.GetRow(5));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
