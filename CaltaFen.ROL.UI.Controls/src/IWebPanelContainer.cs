namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model interface of a web panel container: the client model is named after it
    /// ("IWebPanelContainer" + "Model"); the panels' own model interfaces extend it with their commands.
    /// </summary>
    public interface IWebPanelContainer
    {
    }
}
