/*
 * Extends a grid data container so that, as cells are placed, it collects each distinct ExcelStyle
 * attached to an ExcelGridCell. Both setCell overloads store the cell through the base grid first
 * and then record the style. The one-argument form takes the position from the cell's own ColNum
 * and RowNum. ExcelStyle declares no members, so styles match by reference, and two separately
 * created styles count as distinct.
 */
using System;

namespace CaltaFen.ROL.BLL
{
    public class ExcelGridCell : com.miletra.grid.GridCell
    {
        ExcelStyle _excelStyle;
        public ExcelStyle ExcelStyle
        {
            get
            {
                return _excelStyle;
            }
            set
            {
                _excelStyle = value;
            }
        }
    }
    public class ExcelStyle
    {

    }
    public class ExcelGridData : com.miletra.grid.GridData
    {
        /// <summary>
        /// Used as a set: only the keys matter, and every value written is 0x00. Both constructors
        /// create it, so it is not null after construction.
        /// </summary>
        private System.Collections.Generic.Dictionary<CaltaFen.ROL.BLL.ExcelStyle, System.Byte> _excelCellStyleDic = null;

        public ExcelGridData()
            : base()
        {
            _excelCellStyleDic = new System.Collections.Generic.Dictionary<ExcelStyle, byte>();
        }

        public ExcelGridData(Int32 colCount, Int32 rowCount)
            : base(colCount, rowCount)
        {

            _excelCellStyleDic = new System.Collections.Generic.Dictionary<ExcelStyle, byte>();
        }

        /// <summary>
        /// Declared without override, so only calls made through an ExcelGridData reference reach
        /// it; a call through a GridData reference records no style.
        /// </summary>
        public void setCell(Int32 col, Int32 row, com.miletra.grid.GridCell value)
        {
            base.setCell(col, row, value);
            if (value is ExcelGridCell)
            {
                ExcelGridCell e = value as ExcelGridCell;
                if (e != null && e.ExcelStyle != null)
                {
                    // Dictionary rejects null keys, so a cell whose ExcelStyle was never set has no
                    // style to record. The check keeps a reused style from throwing on Add.
                    if (_excelCellStyleDic.ContainsKey(e.ExcelStyle))
                    {
                        return;
                    }
                    _excelCellStyleDic.Add(e.ExcelStyle, 0x00);
                }

            }
        }

        public void setCell(com.miletra.grid.GridCell value)
        {
            setCell(value.ColNum, value.RowNum, value);
        }

    }
}
