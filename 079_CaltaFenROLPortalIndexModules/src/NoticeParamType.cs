namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 参数类型
    /// </summary>
    public enum NoticeParamType
    {
        /// <summary>
        /// 运行时参数
        /// </summary>
        qpt_Runtime,
        /// <summary>
        /// 设计时参数
        /// </summary>
        qpt_DesignTime
    }
}
