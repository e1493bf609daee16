namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Marks the client model that opens and keeps the windows of a page.
    /// </summary>
    public interface IWebWindowManager
    {
    }
}
