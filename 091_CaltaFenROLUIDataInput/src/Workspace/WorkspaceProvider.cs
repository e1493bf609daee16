using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Workspace
{
    /// <summary>
    /// Provider of the workspace panel: TypeCode holds the workspace type currently shown (as
    /// New.Workspace.WorkspaceProvider does for the newer workspace).
    /// </summary>
    public class WorkspaceProvider : WebPanelProvider, IWorkspaceProvider
    {
        public string TypeCode { get; set; }
    }
}
