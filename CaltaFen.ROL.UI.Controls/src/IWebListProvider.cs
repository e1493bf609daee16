namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web list: its entries (Items), those the user selected, and the keys
    /// (item names) of the entries to show selected.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebListProvider))]
    public interface IWebListProvider
    {
        WebListItem[] Items { get; set; }

        WebListItem[] SelectedItems { get; set; }

        string[] SelectedKeys { get; set; }

        /// <summary>A value the list's model keeps with it between requests.</summary>
        object Tag { get; set; }

        /// <summary>A message for the user.</summary>
        string AlertMessage { get; set; }

        /// <summary>The text now in the list's box: the chosen entry's text, or what the user typed.</summary>
        string CurrentText { get; set; }
    }
}
