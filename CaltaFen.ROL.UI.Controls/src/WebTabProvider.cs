namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web tab strips.
    /// </summary>
    public class WebTabProvider : IWebTabProvider
    {
        public WebTabItem[] Items { get; set; }

        public int SelectedIndex { get; set; }

        public WebTabItem SelectedItem
        {
            get { return Items != null && SelectedIndex >= 0 && SelectedIndex < Items.Length ? Items[SelectedIndex] : null; }
        }
    }
}
