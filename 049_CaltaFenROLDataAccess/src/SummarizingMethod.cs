namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 分组汇总方式。None 为不汇总；RollUp、Cube 与数据查询层的同名汇总方式一一对应；All 为全部汇总。
    /// </summary>
    public enum SummarizingMethod : byte
    {
        /// <summary>不汇总</summary>
        None = 0,
        /// <summary>利用层级条件(rollup)</summary>
        RollUp = 1,
        /// <summary>利用交叉条件(cube)</summary>
        Cube = 2,
        /// <summary>全部汇总</summary>
        All = 3,
        /// <summary>
        /// Summarizing sum: the value DataInputCommon.AddGradeFieldsByOrder uses.
        /// </summary>
        SUMMARIZING_SUM = 4,
    }
}
