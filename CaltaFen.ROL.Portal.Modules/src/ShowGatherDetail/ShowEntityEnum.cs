namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 汇总明细中显示哪些单位：同级单位、直接下级或全部下级
    /// </summary>
    public enum ShowEntityEnum
    {
        // value chosen here: the three styles in the order of GatherDetail's radio buttons
        /// <summary>
        /// 显示同级单位
        /// </summary>
        otShowSameLevel = 0,
        /// <summary>
        /// 只显示直接下级
        /// </summary>
        otShowDirectChild = 1,
        /// <summary>
        /// 显示全部下级
        /// </summary>
        otShowAllChild = 2,
    }
}
