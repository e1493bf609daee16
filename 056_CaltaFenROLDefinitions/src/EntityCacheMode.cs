namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实体数据缓存模式
    /// </summary>
    public enum EntityCacheMode : byte
    {
        /// <summary>
        /// 正常模式
        /// </summary>
        ec_Normal = 0,

        /// <summary>
        /// 刷新时更换版本号
        /// </summary>
        ec_Least = 1,

        /// <summary>
        /// 完整模式
        /// </summary>
        ec_Complete = 2,
        /// <summary>
        /// Report: the value TaskDesignCtrl.CreateDefPeriodTable and TaskDesignCtrl.CreateDefWdTable use.
        /// </summary>
        REPORT = 3,
    }
}
