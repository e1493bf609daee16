using System.Collections.Generic;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 取主键为 nodeName 的节点的下级节点：最多 generateSize 个（0 为全部），从第 index 个起
    /// </summary>
    public delegate List<TreeNode> DelegateOnGetChildNodes(string nodeName, int generateSize, int index);
}
