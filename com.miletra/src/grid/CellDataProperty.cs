/*
 * Holds the plain data settings of one cell as simple properties. GridCell keeps one instance, and
 * the number, text and currency property views wrap that same instance, so a change made through
 * any of them is seen by all. Only Decimal has a non-zero default.
 */
using System;

namespace com.miletra.grid
{
    /// <summary>
    /// 单元格的数据属性：数据类型、数据标记、编辑模式、数据格式与数据特性，以及数值与金额单元格的
    /// 显示设置（小数位数、千分位、百分比、精度、金额单位）。数值、金额与文本单元格属性读写同一个对象。
    /// </summary>
    [Serializable]
    public class CellDataProperty
    {
        public CellDataProperty()
        {
            // Two decimal places by default; every other setting starts at zero or false.
            Decimal = 2;
        }

        public CellDataProperty(int dataType, int dataFlag, int editMode, int dataFormat, int dataProperty)
            : this()
        {
            DataType = dataType;
            DataFlag = dataFlag;
            EditMode = editMode;
            DataFormat = dataFormat;
            DataProperty = dataProperty;
        }

        public int DataType { get; set; }

        public int DataFlag { get; set; }

        public int EditMode { get; set; }

        public int DataFormat { get; set; }

        public int DataProperty { get; set; }

        /// <summary>小数位数。</summary>
        public int Decimal { get; set; }

        /// <summary>是否显示千分位。</summary>
        public bool ThoundsMark { get; set; }

        /// <summary>是否按百分比显示（显示值为数据乘 100 加 %）。</summary>
        public bool IsPercent { get; set; }

        /// <summary>数据精度（总位数）。</summary>
        public int Precision { get; set; }

        /// <summary>金额单位在 <see cref="CurrencyCellProperty.CURRENCY_UNIT_SIGNS"/> 中的序号。</summary>
        public int UnitIndex { get; set; }
    }
}
