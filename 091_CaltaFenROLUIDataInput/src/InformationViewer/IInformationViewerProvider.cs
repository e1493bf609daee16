/*
 * Provider for the information viewer: write-only setters for the view to show, the view to open
 * and the views to close, read-only command name, arguments and operation type, and a view list.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.UI.DataInput.InformationViewer {
    [ModelProvider(typeof(InformationViewerProvider))]
    public interface IInformationViewerProvider {
        InformationView InformationView { set; }
        string OpenView { set; }
        List<string> CloseViews { set; }
        string CommandName { get;}
        string CommandArgs { get;  }
        string OperationType { get;  }
        List<InfoView> InfoViews { get; set; }
    }

}
