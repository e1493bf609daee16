/*
 * Studio contract that exposes its workspace and toolbar plugins to callers.
 */
using CaltaFen.ROL.UI.Plugin;

namespace CaltaFen.ROL.UI.QueryPanel.Plugin
{
    public interface IPluggableQueryStudio : IStudio
    {
        IQueryWorkspacePlugin Workspace { get; }

        IQueryToolBarPlugin ToolBar { get; }
    }
}
