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
        /// All: the value DataAraeRuntimeManager.GenerateNewCode uses.
        /// </summary>
        All = 3,
        /// <summary>
        /// Classical: the value DataAreaDefineLocalDAO.GetMaxCode uses.
        /// </summary>
        Classical = 4,
        /// <summary>
        /// Flexible: the value DataAreaDefineLocalDAO.GetMaxCode uses.
        /// </summary>
        Flexible = 5,
        /// <summary>
        /// Normal: the value DataMergeNDetachService.CheckNCreateDataArea uses.
        /// </summary>
        NORMAL = 6,
        /// <summary>
        /// Split: the value ParamCacheManager.AutoDataAreaCode uses.
        /// </summary>
        split = 7,
        /// <summary>
        /// Temporary: the value DataAraeRuntimeManager.NewDataArea and DataAraeRuntimeManager.GenerateNewCode use.
        /// </summary>
        Temporary = 8,
    }
}
