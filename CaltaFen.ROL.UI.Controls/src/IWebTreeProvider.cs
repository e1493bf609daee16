namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider type a WebTreeControl names by default: the tree provider, served by
    /// TreeProvider.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(TreeProvider))]
    public interface IWebTreeProvider : ITreeProvider
    {
    }
}
