using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Query grid (part 081): hiding the title row of a 2x2 field grid lets row 1 take over the row
    /// titles, keeps the column part of the corner title and moves the rows up. Its cell properties
    /// read back as saved, and a cell of a type that SaveToStream does not write is skipped.
    /// </summary>
    public class BizQueryTests
    {
        private static QuerySelectItem Item(int row, int col, string title)
        {
            return new QuerySelectItem { RowNum = row, ColNum = col, Title = title };
        }

        /// <summary>A cell type from outside the query library.</summary>
        [Serializable]
        public class OtherCell : QueryGridCell2 { }

        [Fact]
        public void CellPropsReadBackAsSavedAndSkipCellsOfOtherTypes()
        {
            var other = new CellPropList();
            other.Add("B1", new OtherCell { Name = "B1" });
            var props = new CellPropList();
            props.Headinfo.HeadRowCount = 2;
            props.Add("A1", new QueryGridCell2 { Name = "A1", CellData = "Sales", FontBold = true });

            var read = new CellPropList();
            read.SavePropDatas(other.GetPropDatas().Concat(props.GetPropDatas()).ToArray());

            Assert.Equal(2, read.Headinfo.HeadRowCount);
            Assert.Equal("Sales", read.Find("A1").CellData);
            Assert.True(read.Find("A1").FontBold);
            Assert.Null(read.Find("B1"));
        }

        [Fact]
        public void FontStylesAndIndentOfACellKeepEachOther()
        {
            var cell = new QueryCellProp();
            cell.Indent = 3;
            cell.setFontStyle(0, true);
            cell.setFontStyle(2, true);
            cell.Indent = 5;

            Assert.Equal(5, cell.Indent);
            Assert.True(cell.FontBold && cell.FontUnderLine);
            Assert.True(cell.getFontStyle(0) && cell.getFontStyle(2));
            Assert.False(cell.getFontStyle(1) || cell.getFontStyle(3));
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
