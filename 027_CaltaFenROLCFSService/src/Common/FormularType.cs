namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 取数公式类型
    /// </summary>
    public enum FormularType
    {
        /// <summary>
        /// ROL单位汇总公式
        /// </summary>
        Rol,
        /// <summary>
        /// CFS合并公式
        /// </summary>
        Cfs,
        /// <summary>
        /// 均摊公式
        /// </summary>
        Avg

    }
}
