using CaltaFen.ROL.Survey.Topic;
using com.miletra.grid;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    public class MiletraGridTests
    {
        // A survey matrix with one two-valued dimension ("性别") turned from rows into columns:
        // the label column goes, the values become a header row under "人数", the data one row.
        [Fact]
        public void MatrixTruncMovesRowDimensionIntoColumns()
        {
            GridData grid = new GridData(3, 4);
            grid.setCellData(1, 1, "性别");
            grid.setCellData(2, 1, "人数");
            grid.setCellData(1, 2, "男");
            grid.setCellData(2, 2, "10");
            grid.setCellData(1, 3, "女");
            grid.setCellData(2, 3, "20");

            new MatrixTrunc(new[] { 2 }).TruncGridFromCol(grid, 1, 1, 2, 2, new[] { 0 });

            Assert.Equal(3, grid.ColCount);
            Assert.Equal(4, grid.RowCount);
            Assert.Equal("人数", grid.getCellData(1, 1));
            Assert.Equal(2, grid.expandCell(2, 1).right);
            Assert.Equal(new[] { "男", "女", "10", "20" },
                new[] { grid.getCellData(1, 2), grid.getCellData(2, 2), grid.getCellData(1, 3), grid.getCellData(2, 3) });
        }
    }
}
