/*
 * Write-only provider state for the information viewer: the information items to show, one view to
 * open and a list of views to close.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.QueryPanel.MSG;
using CaltaFen.ROL.UI.QueryPanel.Information;

namespace CaltaFen.ROL.UI.QueryPanel.Information
{
    [ModelProvider(typeof(InformationViewerProvider))]
    public interface IInformationViewerProvider
    {
        List<InformationData> Informations { set; }

        string OpenView { set; }

        List<string> CloseViews { set; }
    }
}
