namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web file upload models.
    /// </summary>
    public class WebFileUploadProvider : IWebFileUploadProvider
    {
    }
}
