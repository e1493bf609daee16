namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 追溯数据节点的类别：指标（带值）或实体
    /// </summary>
    public enum TrackDataNodeType
    {
        /// <summary>
        /// 指标节点：显示标题与值
        /// </summary>
        Field,

        /// <summary>
        /// 实体节点：只显示标题
        /// </summary>
        Entity,
    }
}
