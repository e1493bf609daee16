namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    /// <summary>
    /// 数据对象类型标记
    /// </summary>
    public enum DataObjectType
    {
        /// <summary>
        /// 公式
        /// </summary>
        Formula = 0,
        /// <summary>
        /// 公式方案
        /// </summary>
        FormulaScheme = 1,
        /// <summary>
        /// 角色
        /// </summary>
        Role = 2,
        /// <summary>
        /// 用户
        /// </summary>
        User = 3
    }
}
