/*
 * Workspace panel provider that adds only a settable TypeCode string to the inherited panel
 * settings.
 */
using System;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.New.Workspace
{
    public class WorkspaceProvider : WebPanelProvider, IWorkspaceProvider
    {
        public string TypeCode { get; set; }
    }
}
