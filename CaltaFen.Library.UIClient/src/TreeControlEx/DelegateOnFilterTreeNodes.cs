using System.Collections.Generic;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 按 filter 检索节点
    /// </summary>
    public delegate List<TreeNode> DelegateOnFilterTreeNodes(string filter);
}
