namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The model interface of a web tree: the client model of a WebTreeControl is named after it
    /// ("IWebTree" + "Model").
    /// </summary>
    public interface IWebTree
    {
    }
}
