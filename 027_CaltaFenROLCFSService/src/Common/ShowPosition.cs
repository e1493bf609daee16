namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 显示位置
    /// </summary>
    public enum ShowPosition
    {
        /// <summary>
        /// 分部内
        /// </summary>
        [Description("分部内")]
        InSegment,

        /// <summary>
        /// 分部间
        /// </summary>
        [Description("分部间")]
        BetweenSegment,

        /// <summary>
        /// 合计数
        /// </summary>
        [Description("合计数")]
        SummedNum
    }
}
