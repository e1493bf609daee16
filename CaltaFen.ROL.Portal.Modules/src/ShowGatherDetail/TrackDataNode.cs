using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 追溯数据树的一个节点（指标或实体）及其下级节点
    /// </summary>
    [Serializable]
    public class TrackDataNode
    {
        /// <summary>
        /// 节点类别
        /// </summary>
        public TrackDataNodeType NodeType { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 指标节点的值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 下级节点
        /// </summary>
        public List<TrackDataNode> ChildNodes { get; set; }
    }
}
