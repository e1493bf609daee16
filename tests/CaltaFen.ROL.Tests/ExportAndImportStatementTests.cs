/*
 * Checks how a GridData leaves the program and how imported rows are written. A grid saved as a
 * dat file must read back through GridData.bytesToGrid with the same cells. Utility.GenInSertSql
 * must build the exact insert statement for a field list. The private static
 * ExportManager.FillGrid is reached by reflection to place a header label. GridData2Excel must
 * write merged blocks and multi-line text onto the sheet. Each test that writes a file uses a temp
 * name built from a new GUID and deletes it in a finally block, so a failed assertion leaves no
 * file behind.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using com.miletra.grid;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Export (part 057) and data transfer (part 054): a grid saved as the dat file the Excel
    /// converter reads, and the insert statement the middle-base import writes rows with.
    /// </summary>
    public class ExportAndImportStatementTests
    {
        [Fact]
        public void ExportSavesTheGridAsADatFileThatReadsBackCellForCell()
        {
            GridData grid = new GridData(2, 2);
            grid.setCellData(1, 1, "营业收入");
            string path = Path.Combine(Path.GetTempPath(), "export-" + System.Guid.NewGuid().ToString("N") + ".dat");
            try
            {
                // SaveAsDatFile hands back the path it wrote to, so the same value must come back
                // before the file is read.
                Assert.Equal(path, new CaltaFen.ROL.Export.Export().SaveAsDatFile(grid, path));
                // Reading the raw bytes straight back, rather than through the exporter, shows the
                // dat file alone carries the cells.
                GridData back = GridData.bytesToGrid(File.ReadAllBytes(path));
                Assert.Equal("营业收入", back.getCellData(1, 1));
                Assert.Equal(2, back.RowCount);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ImportInsertStatementBindsEachColumnAndReadsDatesThroughToDate()
        {
            var fields = new List<FieldItem>
            {
                new FieldItem { ColumnDbName = "DWDM", DbDataType = DataType.String },
                new FieldItem { ColumnDbName = "TBRQ", DbDataType = DataType.Date }
            };
            // Only the Date field is wrapped in TO_DATE with the format string; the String field
            // binds as a plain :DWDM parameter. The comparison is exact, so the spaces before each
            // closing bracket and at the end must match too.
            Assert.Equal("INSERT INTO T_DW(DWDM,TBRQ )  VALUES(:DWDM,TO_DATE (:TBRQ,'yyyy-mm-dd HH24:mi:ss') ) ",
                Utility.GenInSertSql(fields, "T_DW").ToString());
            // An empty field list gives null, not an empty statement, so callers must check for
            // null before using the result.
            Assert.Null(Utility.GenInSertSql(new List<FieldItem>(), "T_DW"));
        }

        // A header label row with only a left label lands on the inserted row 1, the row marked "up".
        [Fact]
        public void ExportLabelGridPutsALoneLeftHeaderLabelOnItsLabelRow()
        {
            GridData labelGrid = new GridData(13, 1);
            var labels = new Dictionary<int, List<LabelItem>> { { 3, new List<LabelItem> { new LabelItem { Expression = "单位：元", Position = 3 } } } };
            // FillGrid is private and static, so it is invoked by reflection with a null target.
            // The labels are keyed by 3, and that label's Position is also 3.
            typeof(CaltaFen.ROL.Export.ExportManager).GetMethod("FillGrid", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { labelGrid, labels, 1, false });
            Assert.Equal("up", labelGrid.getCellData(0, 1));
            Assert.Equal("单位：元", labelGrid.getCellData(1, 1));
        }

        // Excel export skips hidden rows, so a merged block below a hidden row is merged on the sheet's rows.
        [Fact]
        public void ExcelExportMergesABlockBelowAHiddenRowOnTheSheetRows()
        {
            GridData grid = new GridData(3, 4);
            grid.setCellData(1, 2, "合计");
            grid.mergeCells(1, 2, 2, 3);
            grid.setRowVisible(1, false);
            string path = Path.Combine(Path.GetTempPath(), "export-" + System.Guid.NewGuid().ToString("N") + ".xls");
            try
            {
                // FileMode.CreateNew throws if the file already exists; the GUID in the name keeps
                // each run's path new.
                using (var fs = new FileStream(path, FileMode.CreateNew))
                using (var excel = new CaltaFen.ROL.Export.GridData2Excel(fs, true))
                {
                    // WriteGridData returns the written sheet, so the merged region can be read
                    // without reopening the file.
                    var region = excel.WriteGridData(grid, "S1").GetMergedRegion(0);
                    // The merged block starts on a row below the hidden row, and the expected
                    // region starts at sheet row 0 and column 0. The hidden row is not counted
                    // and, as the next test shows, the grid's first row and column are not
                    // written.
                    Assert.Equal("0 1 0 1", region.FirstRow + " " + region.LastRow + " " + region.FirstColumn + " " + region.LastColumn);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A multi-line text column (data type 8) keeps its text on the sheet.
        [Fact]
        public void ExcelExportWritesTheTextOfAMultiLineTextCell()
        {
            GridData grid = new GridData(2, 2);
            grid.setCellData(1, 1, "第一行\n第二行");
            grid.getCell(1, 1).DataType = 8;
            string path = Path.Combine(Path.GetTempPath(), "export-" + System.Guid.NewGuid().ToString("N") + ".xls");
            try
            {
                using (var fs = new FileStream(path, FileMode.CreateNew))
                using (var excel = new CaltaFen.ROL.Export.GridData2Excel(fs, true))
                {
                    // Grid cell (1,1) is read from sheet row 0, cell 0, so the grid's row 0 and
                    // column 0 do not reach the sheet. The line break must survive in the string
                    // value.
                    Assert.Equal("第一行\n第二行", excel.WriteGridData(grid, "S1").GetRow(0).GetCell(0).StringCellValue);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
