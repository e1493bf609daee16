namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web panel container; the containers' own providers add their values.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebPanelContainerProvider))]
    public interface IWebPanelContainerProvider
    {
    }
}
