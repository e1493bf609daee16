/*
 * Describes a rectangular cell range whose four bounds are all inclusive.
 */
using System;

namespace com.miletra.grid
{
    /// <summary>
    /// 单元格区域：左、上、右、下四个边界（含）。
    /// </summary>
    [Serializable]
    public class CellField
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        /// <summary>与 other 相同的区域</summary>
        public CellField(CellField other)
            : this(other.left, other.top, other.right, other.bottom)
        {
        }

        public CellField(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        /// <summary>
        /// All four comparisons are inclusive. For the range 1,1 to 3,2, column 3 row 2 is inside,
        /// and column 4 row 2 is not.
        /// </summary>
        public bool contains(int col, int row)
        {
            return col >= left && col <= right && row >= top && row <= bottom;
        }
    }
}
