namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 投资明细采用的会计核算方法
    /// </summary>
    public enum AccountMethod
    {
        /// <summary>
        /// 权益法
        /// </summary>
        境内投资单位,
        /// <summary>
        /// 成本法
        /// </summary>
        Cost,
        /// <summary>
        /// 采用收益法
        /// </summary>
        Profit
    }
}
