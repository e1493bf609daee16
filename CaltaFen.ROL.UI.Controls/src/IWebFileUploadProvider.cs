namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a web file upload model; the upload models' own providers add their
    /// values.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(WebFileUploadProvider))]
    public interface IWebFileUploadProvider
    {
    }
}
