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
        /// <summary>
        /// all (DataAraeRuntimeManager)
        /// </summary>
        All = 3,
        /// <summary>
        /// classical (DataAreaDefineLocalDAO)
        /// </summary>
        Classical = 4,
        /// <summary>
        /// flexible (DataAreaDefineLocalDAO)
        /// </summary>
        Flexible = 5,
        /// <summary>
        /// normal (DataMergeNDetachService)
        /// </summary>
        NORMAL = 6,
        /// <summary>
        /// split (DataAreaSplitOptions)
        /// </summary>
        split = 7,
        /// <summary>
        /// temporary (DataAraeRuntimeManager)
        /// </summary>
        Temporary = 8,
    }
}
