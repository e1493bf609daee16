using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.Common;
using System.Collections.Generic;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Query grid (part 081): hiding the title row of a 2x2 field grid lets row 1 take over the row
    /// titles, keeps the column part of the corner title and moves the rows up.
    /// </summary>
    public class BizQueryTests
    {
        private static QuerySelectItem Item(int row, int col, string title)
        {
            return new QuerySelectItem { RowNum = row, ColNum = col, Title = title };
        }

        [Fact]
        public void HidingTitleRowMovesRowsUpAndKeepsColumnTitle()
        {
            var grid = new GridFieldWrapper(2, 2, new[]
            {
                Item(0, 0, "R;C"), Item(0, 1, "C1"), Item(1, 0, "X"), Item(1, 1, "V")
            });

            grid.HideRows = new List<int> { 0 };

            Assert.Equal(1, grid.RowCount);
            Assert.Equal("X;C", grid.GetField(0, 0).Title);
            Assert.Equal("C1", grid.GetField(0, 1).Title);
            Assert.Null(grid.GetField(1, 0));
        }
    }
}
