namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web tab strip: its tabs (Items) and the index of the selected one.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebTabProvider))]
    public interface IWebTabProvider
    {
        WebTabItem[] Items { get; set; }

        int SelectedIndex { get; set; }

        /// <summary>The tab at SelectedIndex; null when none is selected.</summary>
        WebTabItem SelectedItem { get; }
    }
}
