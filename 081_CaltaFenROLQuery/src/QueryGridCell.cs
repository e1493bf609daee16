/*
 * QueryGridCell is a serializable snapshot of a GridCell: a name, a column width and a row height,
 * plus a QueryCellProp that holds the cell's data, formatting and edit settings. SetGridCell
 * copies a live GridCell into the snapshot. OutGridCell writes the snapshot onto a given GridCell
 * and returns that cell. The two directions copy different sets of members: SetGridCell also
 * records the Can flags, CellField, CellHeight, ColNum, RowNum, Height and Width, which
 * OutGridCell never writes back. CellPropList converts loaded QueryGridCell records into
 * QueryGridCell2.
 */
using System;
using com.miletra.grid;

namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QueryGridCell
    {
        /// <summary>
        /// Cell is created here so that SetGridCell can fill a new instance straight away.
        /// </summary>
        public QueryGridCell()
        {
            this.Cell = new QueryCellProp();
        }

        public string Name { get; set; }
        /// <summary>
        /// SetGridCell fills this object in place rather than replacing it.
        /// </summary>
        public QueryCellProp Cell { get; set; }
        public int ColWidth { get; set; }
        public int RowHeight { get; set; }
        /// <summary>
        /// Writes every listed member, including empty or zero values, and returns the same object
        /// it was given. The sizes come from Cell.ColWidth and Cell.RowHeight, not from this
        /// object's own ColWidth and RowHeight.
        /// </summary>
        public GridCell OutGridCell(com.miletra.grid.GridCell value)
        {
            value.BackColor = this.Cell.BackColor;
            value.BackStyle = this.Cell.BackStyle;
            value.BEdgeColor = this.Cell.BEdgeColor;
            value.BEdgeStyle = this.Cell.BEdgeStyle;
            value.CellData = this.Cell.CellData;
            value.ColWidth = this.Cell.ColWidth;
            value.CssClass = this.Cell.CssClass;
            value.DataFlag = this.Cell.DataFlag;
            value.DataFormat = this.Cell.DataFormat;
            value.DataProperty = this.Cell.DataProperty;
            value.EditJumpNext = this.Cell.EditJumpNext;
            value.EditMask = this.Cell.EditMask;
            value.EditMode = this.Cell.EditMode;
            value.EmptyCell = this.Cell.EmptyCell;
            value.FitFontSize = this.Cell.FitFontSize;
            value.FontBold = this.Cell.FontBold;
            value.FontColor = this.Cell.FontColor;
            value.FontHeight = this.Cell.FontHeight;
            value.FontItalic = this.Cell.FontItalic;
            value.FontName = this.Cell.FontName;
            value.FontSize = this.Cell.FontSize;
            value.FontStrikeOut = this.Cell.FontStrikeOut;
            value.FontUnderLine = this.Cell.FontUnderLine;
            value.HasConjection = this.Cell.HasConjection;
            value.HorzAlign = this.Cell.HorzAlign;
            value.ImeMode = this.Cell.ImeMode;
            value.Indent = this.Cell.Indent;
            value.MultiLine = this.Cell.MultiLine;
            
            value.OutputKind = this.Cell.OutputKind;
            value.REdgeColor = this.Cell.REdgeColor;
            value.REdgeStyle = this.Cell.REdgeStyle;
            value.RowHeight = this.Cell.RowHeight;
            value.ShowFormat = this.Cell.ShowFormat;
            // ShowText is the only guarded member. A null stored text keeps the target's current
            // text, and when that is also null an empty string is written, so value.ShowText is
            // never left null.
            value.ShowText = this.Cell.ShowText == null ? (value.ShowText == null ? "" : value.ShowText) : this.Cell.ShowText;
            value.SilverHead = this.Cell.SilverHead;
            value.VertAlign = this.Cell.VertAlign;
            value.VertText = this.Cell.VertText;
            value.Visible = this.Cell.Visible;
            value.WrapLine = this.Cell.WrapLine;
            return value;

        }
        /// <summary>
        /// Sets both the outer RowHeight and ColWidth and the copies inside Cell, so both pairs
        /// hold the same sizes after a capture. ShowText is not captured, so a later OutGridCell
        /// keeps the target's own text unless Cell.ShowText was set some other way.
        /// </summary>
        public void SetGridCell(GridCell value)
        {
            this.RowHeight = value.RowHeight;
            this.ColWidth = value.ColWidth;
            this.Cell.BackColor = value.BackColor;
            this.Cell.BackStyle = value.BackStyle;
            this.Cell.BEdgeColor = value.BEdgeColor;
            this.Cell.BEdgeStyle = value.BEdgeStyle;
            this.Cell.CanInput = value.CanInput;
            this.Cell.CanModify = value.CanModify;
            this.Cell.CanRead = value.CanRead;
            this.Cell.CanSelect = value.CanSelect;
            this.Cell.CanWrite = value.CanWrite;
            this.Cell.CellField = value.CellField;
            this.Cell.CellHeight = value.CellHeight;
            this.Cell.ColNum = value.ColNum;
            this.Cell.ColWidth = value.ColWidth;
            this.Cell.CssClass = value.CssClass;
            this.Cell.DataFlag = value.DataFlag;
            this.Cell.DataFormat = value.DataFormat;
            this.Cell.DataProperty = value.DataProperty;
            this.Cell.EditJumpNext = value.EditJumpNext;
            this.Cell.EditMask = value.EditMask;
            this.Cell.EditMode = value.EditMode;
            this.Cell.EmptyCell = value.EmptyCell;
            this.Cell.FitFontSize = value.FitFontSize;
            this.Cell.FontBold = value.FontBold;
            this.Cell.FontColor = value.FontColor;
            this.Cell.FontHeight = value.FontHeight;
            this.Cell.FontItalic = value.FontItalic;
            this.Cell.FontName = value.FontName;
            this.Cell.FontSize = value.FontSize;
            this.Cell.FontStrikeOut = value.FontStrikeOut;
            this.Cell.FontUnderLine = value.FontUnderLine;
            this.Cell.HasConjection = value.HasConjection;
            this.Cell.Height = value.Height;
            this.Cell.HorzAlign = value.HorzAlign;
            this.Cell.ImeMode = value.ImeMode;
            this.Cell.Indent = value.Indent;
            this.Cell.MultiLine = value.MultiLine;
            this.Cell.OutputKind = value.OutputKind;
            this.Cell.REdgeColor = value.REdgeColor;
            this.Cell.REdgeStyle = value.REdgeStyle;
            this.Cell.RowHeight = value.RowHeight;
            this.Cell.RowNum = value.RowNum;
            this.Cell.ShowFormat = value.ShowFormat;
            this.Cell.SilverHead = value.SilverHead;
            this.Cell.VertAlign = value.VertAlign;
            this.Cell.VertText = value.VertText;
            this.Cell.Visible = value.Visible;
            this.Cell.Width = value.Width;
            this.Cell.WrapLine = value.WrapLine;
        }
    }
}
