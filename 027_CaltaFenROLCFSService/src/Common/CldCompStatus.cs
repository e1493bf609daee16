namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 本体系已合并的单位情况
    /// </summary>
    public enum CldCompStatus
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 1,
        /// <summary>
        /// 部分
        /// </summary>
        Some = 2,
        /// <summary>
        /// 无
        /// </summary>
        No = 3
    }
}
