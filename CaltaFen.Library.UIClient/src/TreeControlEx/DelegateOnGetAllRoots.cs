using System.Collections.Generic;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 取根节点：最多 generateSize 个（0 为全部），从第 index 个起
    /// </summary>
    public delegate List<TreeNode> DelegateOnGetAllRoots(int generateSize, int index);
}
