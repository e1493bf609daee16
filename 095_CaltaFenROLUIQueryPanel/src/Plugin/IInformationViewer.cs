/*
 * Plugin contract for the information viewer: it sends one information item and opens or closes a
 * view by type.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.QueryPanel.MSG;

namespace CaltaFen.ROL.UI.QueryPanel.Plugin
{
    public interface IInformationViewer:IPluginModel
    {
        void SendInformation(InformationData information);
        void CloseView(string viewType);
        void OpenView(string viewType);
    }
}
