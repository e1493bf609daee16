using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web tree: the node the user selected (SelectedItem); the nodes to select,
    /// each key with the path of keys from the root down to it (SelectedKeys); the paths of the
    /// nodes to show unfolded (UnfoldedKeys); and whether the first node is selected when the
    /// tree loads with no selection (IsDefaultFirstSelected).
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(TreeProvider))]
    public interface ITreeProvider
    {
        TreeItem SelectedItem { get; set; }

        Dictionary<string, string[]> SelectedKeys { get; set; }

        string[][] UnfoldedKeys { get; set; }

        bool IsDefaultFirstSelected { get; set; }

        /// <summary>
        /// Keys of the checked group nodes whose whole subtree is taken (as "G" + group id in the
        /// import's form tree).
        /// </summary>
        IList<string> RichSelectedKeys { get; set; }

        /// <summary>
        /// Keys of the checked plain nodes taken one by one.
        /// </summary>
        IList<string> NormalSelectedKeys { get; set; }
    }
}
