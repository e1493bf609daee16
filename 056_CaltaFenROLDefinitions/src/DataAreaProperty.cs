namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据区属性
    /// </summary>
    public enum DataAreaProperty
    {
        /// <summary>
        /// 系统数据区
        /// </summary>
        dp_Sys = 0,
        /// <summary>
        /// 临时数据区
        /// </summary>
        dp_Tmp = 1,
        /// <summary>
        /// 用户数据区
        /// </summary>
        dp_User = 2,
    }
}
