/*
 * Carries one workspace update as settable properties: the full panel list, names to delete,
 * panels to add and update, the selected panel, a command and its panel, messages and a read-only
 * flag.
 */
using CaltaFen.ROL.UI.QueryPanel.Common;

namespace CaltaFen.ROL.UI.QueryPanel.Workspace
{
    public class QueryWorkspaceProvider : IQueryWorkspaceProvider
    {
        public string AlertMessage { get; set; }

        public string ShowInfo { get; set; }

        public bool ReadOnly { get; set; }

        public PanelDefine[] AllPanelsDefine { get; set; }

        public string[] DeletePanelsName { get; set; }

        public PanelDefine[] AddPanelDefines { get; set; }

        public PanelDefine[] UpdatePanelDefines { get; set; }

        public string SelectedName { get; set; }

        public string CommandName { get; set; }

        public TitleViewMode TitleViewMode { get; set; }

        public string CommandPanelName { get; set; }
    }
}
