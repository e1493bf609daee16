/*
 * Web panel provider contract with a settable type code. The ModelProvider attribute names
 * WorkspaceProvider as its provider type.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Web;

namespace CaltaFen.ROL.UI.DataInput.Workspace {
 [ModelProvider(typeof(WorkspaceProvider))]
    public interface IWorkspaceProvider : IWebPanelProvider {

        string TypeCode {
            get;
            set;
        }
 }
}
