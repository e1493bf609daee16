namespace CaltaFen.ROL.Query.Common
{
    /// <summary>
    /// 节点的类型
    /// </summary>
    public enum NodeType
    {
        //分组
        isGroup = 0,
        //字段值
        isField = 1,
        //合计
        isSum = 2,
        //列序号
        isColNo = 3,
        //行序号
        isRowNo = 4,
        //排序号
        isSortNo = 5,
        //表头
        isHead = 6
    }
}
