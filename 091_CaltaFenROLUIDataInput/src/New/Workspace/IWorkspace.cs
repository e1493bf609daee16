namespace CaltaFen.ROL.UI.DataInput.New.Workspace
{
    /// <summary>
    /// Workspace model of the data-entry screen (WorkspaceBase); it switches the workspace type
    /// when a WorkspaceLoad message arrives.
    /// </summary>
    public interface IWorkspace
    {
    }
}
