namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model interface of a web panel: the client model is named after it
    /// ("IWebPanel" + "Model"); the panels' own model interfaces extend it with their commands.
    /// </summary>
    public interface IWebPanel
    {
    }
}
