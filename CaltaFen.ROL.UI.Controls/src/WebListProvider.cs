namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web lists.
    /// </summary>
    public class WebListProvider : IWebListProvider
    {
        public WebListItem[] Items { get; set; }

        public WebListItem[] SelectedItems { get; set; }

        public string[] SelectedKeys { get; set; }

        public object Tag { get; set; }

        public string AlertMessage { get; set; }

        public string CurrentText { get; set; }
    }
}
