namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Marks the model of a web tab strip; WebTabControl starts it on the client under the name
    /// of this interface followed by "Model".
    /// </summary>
    public interface IWebTab
    {
    }
}
