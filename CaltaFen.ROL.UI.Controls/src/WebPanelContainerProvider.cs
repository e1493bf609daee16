namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web panel containers.
    /// </summary>
    public class WebPanelContainerProvider : IWebPanelContainerProvider
    {
    }
}
