namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web tab strips.
    /// </summary>
    public class WebTabProvider : IWebTabProvider
    {
        public WebTabItem[] Items { get; set; }

        public int SelectedIndex { get; set; }
    }
}
