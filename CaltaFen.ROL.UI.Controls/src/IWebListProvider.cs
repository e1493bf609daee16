namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web list: its entries (Items) and those the user selected.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebListProvider))]
    public interface IWebListProvider
    {
        WebListItem[] Items { get; set; }

        WebListItem[] SelectedItems { get; set; }
    }
}
