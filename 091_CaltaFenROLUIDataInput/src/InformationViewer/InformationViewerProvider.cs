/*
 * Data classes for the information viewer. InformationView pairs the check kind names with a list
 * of Information entries, and InformationViewerProvider carries the view to show along with which
 * views to open or close and a command with its arguments.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.DataInput.MSG;

namespace CaltaFen.ROL.UI.DataInput.InformationViewer
{
    public class InformationView
    {
        public CheckKindName FormulaCheckKindName { set; get; }
        public List<Information> Informations { set; get; }
        public InformationView()
        { }

        /// <summary>
        /// Stores both references as given, without copying the list.
        /// </summary>
        public InformationView(CheckKindName checkKindName, List<Information> informations)
        {
            FormulaCheckKindName = checkKindName;
            Informations = informations;
        }
    }

    public class InformationViewerProvider : IInformationViewerProvider
    {
        public InformationView InformationView { set; get; }
        public string OpenView { set; get; }
        /// <summary>
        /// Names of the views to close, while OpenView holds the single view to open.
        /// </summary>
        public List<string> CloseViews { set; get; }
        public string CommandName { set; get; }
        public string CommandArgs { set; get; }
        public string OperationType { set; get; }
        public List<InfoView> InfoViews { set; get; }
    }
}
