namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    /// <summary>
    /// The upload model of the data-entry screen (FileUploadBase, a web file upload control);
    /// plugins find it in the domain by this interface.
    /// </summary>
    public interface IFileUpload
    {
    }
}
