namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web panel; the panels' own providers add their values.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebPanelProvider))]
    public interface IWebPanelProvider
    {
    }
}
