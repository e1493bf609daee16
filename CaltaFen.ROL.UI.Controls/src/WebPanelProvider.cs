namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web panels.
    /// </summary>
    public class WebPanelProvider : IWebPanelProvider
    {
    }
}
