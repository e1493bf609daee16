namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 表格数据汇总方式
    /// </summary>
    public enum TableGatherType : byte {
        /// <summary>
        /// 无
        /// </summary>
        tg_None = 0,

        /// <summary>
        /// 分类汇总
        /// </summary>
        tg_Classify = 1,

        /// <summary>
        /// 列表汇总
        /// </summary>
        tg_List = 2,

        /// <summary>
        /// 自定义汇总
        /// </summary>
        tg_Custom = 3
    }
}
