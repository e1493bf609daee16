/*
 * Holds the data of one tree node in a mutable, serializable object. The constructor fills every
 * property except IsMsdServer, which stays false until it is set on its own. ToString gives the
 * caption, so anything that shows the item as text shows the node's title.
 */
using System;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 树节点所带的数据，放在 TreeNode.Tag 中：节点的样式、主键、上级主键路径、标题、下级节点数、
    /// 层次与状态。NodesCount 大于 0 的节点可以展开。
    /// </summary>
    [Serializable]
    public class TreeNodeDataItem
    {
        public string EntityCss { get; set; }

        public string EntityKeyData { get; set; }

        public string[] ParentsEntityKeyDataPath { get; set; }

        public string RowCaption { get; set; }

        public int NodesCount { get; set; }

        public int Level { get; set; }

        public int State { get; set; }

        /// <summary>
        /// 是否符合服务器提交条件（实体树数据的 IsMsdSever 随 Converter 带过来）
        /// </summary>
        public bool IsMsdServer { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Arrays and the tag object are stored as given, not copied, so later changes to the
        /// passed path array show through ParentsEntityKeyDataPath.
        /// </summary>
        public TreeNodeDataItem(string entityCss, string entityKeyData, string[] parentsEntityKeyDataPath, string rowCaption, int nodesCount, int level, int state, object tag)
        {
            EntityCss = entityCss;
            EntityKeyData = entityKeyData;
            ParentsEntityKeyDataPath = parentsEntityKeyDataPath;
            RowCaption = rowCaption;
            NodesCount = nodesCount;
            Level = level;
            State = state;
            Tag = tag;
        }

        /// <summary>
        /// Returns null when RowCaption is null.
        /// </summary>
        public override string ToString()
        {
            return RowCaption;
        }
    }
}
