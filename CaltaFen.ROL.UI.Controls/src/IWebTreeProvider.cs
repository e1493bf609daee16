namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider type a WebTreeControl names by default: the tree provider, served by
    /// TreeProvider.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(TreeProvider))]
    public interface IWebTreeProvider : ITreeProvider
    {
        /// <summary>
        /// The key of the node the page selected, with the key of its parent (empty for a root).
        /// </summary>
        WebTreeKey SelectedKey { get; set; }
    }
}
