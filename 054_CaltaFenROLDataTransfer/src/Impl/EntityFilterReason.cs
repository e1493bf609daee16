namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 过滤原因
    /// </summary>
    public enum EntityFilterReason : byte
    {
        /// <summary>
        /// 未授权
        /// </summary>
        NoPower,

        /// <summary>
        /// 已经上报过
        /// </summary>
        HadUpLoad
    }
}
