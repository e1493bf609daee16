namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 通用树形控件节点接口
    /// </summary>
    public interface IRoTreeNode
    {

        /// <summary>
        /// 获取树节点编号
        /// </summary>
        int RoNodeId { get; }


        /// <summary>
        /// 获取父节点编号
        /// </summary>
        int RoNodeParentId { get; }
        
        /// <summary>
        /// 获取节点代码
        /// </summary>
        string RoNodeCode { get; }
        /// <summary>
        /// 获取节点标题
        /// </summary>
        string RoNodeTitle { get; }

        /// <summary>
        /// 获取父节点代码
        /// </summary>
        string RoNodeParentCode { get; }

        /// <summary>
        /// 节点是否能够被选中
        /// </summary>
        bool RoNodeCanSelected { get; }
        /// <summary>
        /// 获取节点类型
        /// <para>见RoNodeType取值</para>
        /// </summary>
        RoNodeType RoNodeType { get; }

        /// <summary>
        /// 节点是否包含子节点
        /// </summary>
        bool RoNodeHasChild { get; }

        /// <summary>
        /// 获取节点乐行实体 
        /// <para>参见Subject</para>
        /// </summary>
        object RoNodeTag { get; }

        /// <summary>
        /// 是否使用Id或Code来构建树结构（0X、0C特有属性，其它数据结构使用Id构建树）
        /// </summary>
        bool UseIdOrCodeToBuildTree { get; }

    }
}
