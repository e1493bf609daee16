namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web table: the command its client sends, the page shown (Index), the
    /// keys of the rows the user selected, the html of the table head and the rows (Items).
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebTableProvider))]
    public interface IWebTableProvider : IWebFormProvider
    {
        int Index { get; set; }

        WebTableKey[] SelectedKeys { get; set; }

        string HeadHtml { get; set; }

        WebTableItem[] Items { get; set; }
    }
}
