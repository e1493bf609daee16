using System.Collections.Generic;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 展开到主键为 expandKey 的节点所需的各层节点；expandNodesPath 为从根起的主键路径
    /// </summary>
    public delegate List<TreeNode> DelegateOnGetExpandNodes(string expandKey, out List<string> expandNodesPath);
}
