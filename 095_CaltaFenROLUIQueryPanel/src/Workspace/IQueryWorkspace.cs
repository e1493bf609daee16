namespace CaltaFen.ROL.UI.QueryPanel.Workspace
{
    /// <summary>
    /// The model interface of the query workspace (查询面板的Model); QueryWorkspace implements it
    /// beside IQueryWorkspacePlugin.
    /// </summary>
    public interface IQueryWorkspace
    {
    }
}
