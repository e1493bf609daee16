/*
 * Web panel provider that adds a settable TypeCode string.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.New.Workspace
{
	

    public interface IWorkspaceProvider : IWebPanelProvider
    {
        string TypeCode { get; set; }

    }
}
