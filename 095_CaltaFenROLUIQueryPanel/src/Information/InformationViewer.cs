/*
 * Collects information entries and view open and close requests for a query panel and exposes them
 * through the model's provider. Entries arrive as InformationData messages, once OnLoad has
 * registered OnInformation as the listener, or through SendInformation. Both paths append to one
 * list that the provider then references. CloseView keeps a list of view types without duplicates,
 * while OpenView holds only the latest request.
 */
namespace CaltaFen.ROL.UI.QueryPanel.Information
{
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.QueryPanel.MSG;
    using CaltaFen.ROL.UI.QueryPanel.Plugin;
    using System.Collections.Generic;
    using System.Web;

    public class InformationViewerProvider : IInformationViewerProvider
    {
        public List<InformationData> Informations { get; set; }

        public string OpenView { get; set; }

        public List<string> CloseViews { get; set; }
    }

    public class InformationViewer : CaltaFen.ROL.UI.Model.Model<IInformationViewerProvider>, IInformationViewer
    {
        public const bool Sys_Debug = true;
        /// <summary>
        /// The list grows across calls and is never reset here; Provider.Informations is assigned
        /// this same list object each time.
        /// </summary>
        private readonly List<InformationData> _informations = new List<InformationData>();
        private readonly List<string> _closeViews = new List<string>();

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            base.Register<InformationData>(new MessageListener<InformationData>(this.OnInformation));
        }

        private void OnInformation(object sender, InformationData information)
        {
            _informations.Add(information);
            Provider.Informations = this._informations;
        }

        public void SendInformation(InformationData information)
        {
            this.OnInformation(this, information);
        }

        public void CloseView(string viewType)
        {
            if (!_closeViews.Contains(viewType))
            {
                _closeViews.Add(viewType);
                Provider.CloseViews = _closeViews;
            }
        }

        public void OpenView(string viewType)
        {
            Provider.OpenView = viewType;
        }
    }
}
