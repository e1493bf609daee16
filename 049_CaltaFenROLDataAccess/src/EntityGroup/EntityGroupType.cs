namespace CaltaFen.ROL.DataAccess.EntityGroup
{
    /// <summary>
    /// 实体分组的类别
    /// </summary>
    public enum EntityGroupType
    {
        /// <summary>
        /// 列表分组：分组下的实体逐个列出
        /// </summary>
        LIST = 0
    }
}
