namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Marks the model of a web form; the form control starts it on the client under the name
    /// of this interface followed by "Model".
    /// </summary>
    public interface IWebForm
    {
    }
}
