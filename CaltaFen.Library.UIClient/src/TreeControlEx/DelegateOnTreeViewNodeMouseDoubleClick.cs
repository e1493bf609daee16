/*
 * Handler type for node double-clicks; it receives only the clicked TreeNode.
 */
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    public delegate void DelegateOnTreeViewNodeMouseDoubleClick(TreeNode e);
}
