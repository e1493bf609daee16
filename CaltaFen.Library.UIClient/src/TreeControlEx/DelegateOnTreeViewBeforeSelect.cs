/*
 * Handler type for before-select notifications; setting Cancel can stop the selection.
 */
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    public delegate void DelegateOnTreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e);
}
