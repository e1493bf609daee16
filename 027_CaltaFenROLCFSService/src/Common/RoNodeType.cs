namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 节点类型
    /// </summary>
    public enum RoNodeType
    {
        /// <summary>
        /// 根节点
        /// </summary>
        RoRoot,
        /// <summary>
        /// 组节点
        /// </summary>
        RoGroup,
        /// <summary>
        /// 树节点
        /// </summary>
        RoNode,
        /// <summary>
        /// 树叶节点
        /// </summary>
        RoLeaf,
        /// <summary>
        /// 空节点
        /// </summary>
        RoNull
    }
}
