namespace CaltaFen.ROL.Definitions.View
{
    /// <summary>
    /// 固定区内单元的属性
    /// </summary>
    public class AnalCellProp
    {
        /// <summary>
        /// 行号
        /// </summary>
        public int RowNum { get; set; }

        /// <summary>
        /// 列号
        /// </summary>
        public int ColNum { get; set; }

        /// <summary>
        /// 列过滤
        /// </summary>
        public bool UseColCond { get; set; }

        /// <summary>
        /// 行过滤
        /// </summary>
        public bool UseRowCond { get; set; }
    }
}
