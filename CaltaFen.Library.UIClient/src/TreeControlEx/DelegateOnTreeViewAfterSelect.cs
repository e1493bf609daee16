/*
 * Handler type for after-select notifications, taking a sender and TreeViewEventArgs.
 */
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    public delegate void DelegateOnTreeViewAfterSelect(object sender, TreeViewEventArgs e);
}
