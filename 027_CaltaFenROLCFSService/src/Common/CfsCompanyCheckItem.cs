namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并参数检查项目
    /// </summary>
    public enum CfsCompanyCheckItem
    {
        /// <summary>
        /// 合并单位树
        /// </summary>
        合并单位树,
        /// <summary>
        /// 法人单位
        /// </summary>
        法人单位
    }
}
