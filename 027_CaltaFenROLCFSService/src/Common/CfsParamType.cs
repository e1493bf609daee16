namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// cfs_Runtime is 0 and therefore the default value.
    /// </summary>
    public enum CfsParamType
    {
        /// <summary>
        /// 运行期间数据参数
        /// </summary>
        cfs_Runtime,
        /// <summary>
        /// 设计期间数据参数
        /// </summary>
        cfs_DesignTime
    }
}
