namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web table: the command its client sent, the page shown, the keys of the
    /// selected rows (none at first), the html of the head and the rows.
    /// </summary>
    public class WebTableProvider : WebFromProvider, IWebTableProvider
    {
        public WebTableProvider()
        {
            SelectedKeys = new WebTableKey[0];
        }

        public int Index { get; set; }

        public WebTableKey[] SelectedKeys { get; set; }

        public string HeadHtml { get; set; }

        public WebTableItem[] Items { get; set; }
    }
}
