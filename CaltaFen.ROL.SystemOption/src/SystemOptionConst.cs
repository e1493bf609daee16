using CaltaFen.JavaLib.src.grid.convertor;

namespace CaltaFen.ROL.SystemOption
{
    /// <summary>
    /// Fixed cell colours of data input and export, as HTML colours ("#RRGGBB"), and the
    /// conversion of such a colour to the grid's integer colour.
    /// </summary>
    public static class SystemOptionConst
    {
        /// <summary>
        /// 自动计算单元格颜色
        /// </summary>
        public const string Color_AutoCalc = "#99FF55";

        /// <summary>
        /// 序号列颜色
        /// </summary>
        public const string Color_RowNumber = "#DBDBDB";

        /// <summary>
        /// 错误单元格颜色
        /// </summary>
        public const string Color_Error = "#FF0000";

        /// <summary>
        /// 增量数据：新增行颜色
        /// </summary>
        public const string ColorDataIncrementInsert = "#CCFFCC";

        /// <summary>
        /// 增量数据：删除行颜色
        /// </summary>
        public const string ColorDataIncrementDelete = "#FFCCCC";

        /// <summary>
        /// 增量数据：修改行颜色
        /// </summary>
        public const string ColorDataIncrementModfiy = "#FFFF99";

        /// <summary>
        /// An HTML colour ("#RRGGBB" or a colour name) as the grid's colour integer, 0x00BBGGRR
        /// (red in the low byte); an empty colour gives 0.
        /// </summary>
        public static int TColorToInt(string color)
        {
            return (int)GridColorConverter.HtmlColorToUint(color);
        }
    }
}
