/*
 * Builds a small GridData in memory, adds print labels to it, and runs
 * DataExportManager.InsertPrintLabel over a one-grid list, then checks the grid in place. In both
 * tests one row is inserted above the data, which moves every cell one row down. The first test
 * shows the upper-left label left-aligned in the new first row. The second shows that page-number
 * labels add nothing, while the remaining label still lands there.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BLL.ExportManager;
using CaltaFen.ROL.BLL.ExportManager.DataType;
using com.miletra.grid;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// One-key export with print labels (part 021): a grid that carries its own print labels gets
    /// them written above its data, the upper-left label in the first inserted row.
    /// </summary>
    public class PrintLabelExportTests
    {
        [Fact]
        public void ExportWritesTheGridsUpperLeftPrintLabelAboveTheData()
        {
            // setCellData and getCellData take the column first and the row second. For example,
            // "收入" at column 1, row 2 is found at column 1, row 3 after the insert.
            GridData grid = new GridData(3, 3);
            grid.setCellData(1, 1, "项目");
            grid.setCellData(2, 1, "金额");
            grid.setCellData(1, 2, "收入");
            // Position 0 is the upper-left label place, which the export writes into the first
            // cell.
            grid.Labels.add(new LabelItem { Expression = "单位：元", Position = 0 });

            new DataExportManager(new ExportParameter()).InsertPrintLabel(new List<GridData> { grid });

            Assert.Equal(4, grid.RowCount);
            Assert.Equal("单位：元", grid.getCellData(1, 1));
            Assert.Equal((int)ALIGN.A_LEFT, grid.getCell(1, 1).HorzAlign);
            Assert.Equal("项目", grid.getCellData(1, 2));
            Assert.Equal("收入", grid.getCellData(1, 3));
        }

        [Fact]
        public void ExportDropsEveryPageNumberLabelAndKeepsTheOthers()
        {
            GridData grid = new GridData(3, 3);
            grid.setCellData(1, 1, "项目");
            grid.Labels.add(new LabelItem { Expression = "第{#PageNumber}页", Position = 2 });
            grid.Labels.add(new LabelItem { Expression = "共{#PageNumber}页", Position = 9 });
            grid.Labels.add(new LabelItem { Expression = "单位：元", Position = 0 });

            new DataExportManager(new ExportParameter()).InsertPrintLabel(new List<GridData> { grid });

            // Three labels, yet one new row: both page-number labels, at positions 2 and 9, are
            // dropped.
            Assert.Equal(4, grid.RowCount);
            Assert.Equal("单位：元", grid.getCellData(1, 1));
            Assert.Equal("项目", grid.getCellData(1, 2));
        }
    }
}
