namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Called with the name of the toolbar item that was clicked.
    /// </summary>
    public delegate void ToolBarItemClick(string name);
}
