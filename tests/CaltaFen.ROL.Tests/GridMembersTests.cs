/*
 * Drives GridViewConFun, the grid helper, and CellPorpDialog against a live AxJQGridView. Each
 * test builds a fresh grid of the given columns and rows, calls one helper method or opens the
 * dialog, and then reads the grid's cells, heights or column count back. Cells are addressed as
 * column, then row: cell (0,2) is the header cell of row 2.
 */
using System;
using System.Windows.Forms;
using AxJQGridViewControl;
using CaltaFen.GridViewComm;
using JQGridViewControl;
using Xunit;

namespace CaltaFen.ROL.Tests
{
    /// <summary>
    /// Part 012's grid helper GridViewConFun and cell property dialog over 008's AxJQGridView,
    /// whose control is the grid stand-in.
    /// </summary>
    public class GridMembersTests
    {
        /// <summary>
        /// The control is created before its GridData is reset, so every test starts from a grid of
        /// exactly cols by rows.
        /// </summary>
        private static AxJQGridView Grid(int cols, int rows)
        {
            var ax = new AxJQGridView();
            ax.CreateControl();
            ax.GridData.Reset(cols, rows);
            return ax;
        }

        [Fact]
        public void ResetRowTakesTheHeaderLookAndClearsTheLinesCells()
        {
            AxJQGridView ax = Grid(4, 4);
            JQGridCell corner = ax.GridData.GetCell(0, 0);
            // The corner's look is made distinct so the test can see the reset copy it onto the
            // row's header cell.
            corner.BackColor = 0x00C0C0;
            corner.FontBold = true;
            // a line copied from another: data, class, object, colours, right alignment
            JQGridCell body = ax.GridData.GetCell(2, 2);
            body.CellData = "12.5";
            body.CellClass = "money";
            body.Obj = new object();
            body.TEdgeColor = 0xFF;
            body.HorzAlign = TxCellTextAlign.ctaBack;
            body.FontSize = 14;
            // Row 3, columns 1 to 3, are coloured so the test can show the reset reaches only row
            // 2.
            ax.GridData.GetCells(1, 3, 3, 3).BackColor = 0x00FF00;

            // Row 2 is reset; the true argument picks a row rather than a column.
            new GridViewConFun { AXJQGridView = ax }.ResetRowColToDefaultStatus(2, true);

            JQGridCell head = ax.GridData.GetCell(0, 2);
            Assert.Equal(0x00C0C0u, head.BackColor);
            Assert.True(head.FontBold);
            body = ax.GridData.GetCell(2, 2);
            Assert.True(string.IsNullOrEmpty(body.CellData));
            Assert.Null(body.CellClass);
            Assert.Null(body.Obj);
            // The top edge colour is set to a new fixed value and does not keep 0xFF, and the edge
            // style goes to none.
            Assert.Equal(4278190095u, body.TEdgeColor);
            Assert.Equal(TxCellEdgeStyle.tlNone, body.TEdgeStyle);
            Assert.Equal(TxCellTextAlign.tlDefault, body.HorzAlign);
            // The font size falls back to 9 from 14.
            Assert.Equal(9, body.FontSize);
            // the next line keeps its own colour
            Assert.Equal(0x00FF00u, ax.GridData.GetCells(1, 3, 3, 3).BackColor);
        }

        [Fact]
        public void TableDefaultRowHeightGivesEveryRowThatHeight()
        {
            AxJQGridView ax = Grid(3, 5);
            // Row 2 gets its own height first, so the test shows the table height overrides a
            // row's individual height as well as the default.
            ax.GridData.set_RowHeights(2, 40);

            new GridViewConFun { AXJQGridView = ax }.setTableRowHeight(26);

            Assert.Equal(26, ax.GridData.DftRowHeight);
            for (int row = 0; row < 5; row++)
                Assert.Equal(26, ax.GridData.get_RowHeights(row));
        }

        [Fact]
        public void InsertColumnIsTakenInAGridWiderThanItIsHigh()
        {
            AxJQGridView ax = Grid(6, 3);
            ax.SetCurrent(4, 1);

            // With the current cell in column 4, insertCol reports success and the column count
            // grows from 6 to 7.
            Assert.True(new GridViewConFun { AXJQGridView = ax }.insertCol());

            Assert.Equal(7, ax.ColCount);
        }

        [Fact]
        public void CellDataIsGivenBackForANonEmptyCell()
        {
            AxJQGridView ax = Grid(3, 3);
            ax.GridData.GetCell(1, 1).CellData = "12.5";
            var fun = new GridViewConFun { AXJQGridView = ax };
            string value = null;

            // A non-empty cell returns true and fills value through the ref parameter.
            Assert.True(fun.getCellData(1, 1, ref value));
            Assert.Equal("12.5", value);
            // Cell (2,2) was never set, so the call returns false.
            Assert.False(fun.getCellData(2, 2, ref value));
        }

        [Fact]
        public void CellPropertiesDialogShowsTheCurrentCellsEditorMode()
        {
            AxJQGridView ax = Grid(3, 3);
            ax.SetCurrent(1, 1);
            foreach (var mode in new[] { Tuple.Create(TxCellEditMode.txemList, "下拉列表"), Tuple.Create(TxCellEditMode.txemDialog, "对话框") })
            {
                // The edit mode is set before the dialog is built, because init reads the current
                // cell (1,1).
                ax.GridData.GetCell(1, 1).EditMode = mode.Item1;
                using (var dialog = new CellPorpDialog(ax))
                {
                    dialog.init();
                    // The combo box is found by name, searching nested controls. Its selected item
                    // is the label matching the mode.
                    Assert.Equal(mode.Item2, ((ComboBox)dialog.Controls.Find("editModelComboBox", true)[0]).SelectedItem);
                }
            }
        }
    }
}
