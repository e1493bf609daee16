namespace CaltaFen.ROL.UI.QueryPanel.Base
{
    /// <summary>
    /// How the page of a query template is shown; a tree node sends it by name.
    /// </summary>
    public enum ViewType
    {
        HTML,
    }
}
