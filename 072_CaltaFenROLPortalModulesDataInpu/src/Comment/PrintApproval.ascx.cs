/*
 * Exports an approval document to Word on the first load and sends it to a printer model; the user
 * control reads the task, period, entity and window values from the query string.
 * PrintApprovalProvider carries the values that PrintApprolModel reads through Provider. The
 * control stores the domain name and the model and provider type names as strings. HadPostBack is
 * set only after both print actions have been issued.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    public class PrintApprovalProvider : IPrintApprovalProvider, IWebFormProvider
    {
        public string CommandArgs
        {
            get;
            set;
        }

        public string CommandName
        {
            get;
            set;
        }

        public int TaskId
        {
            get;
            set;
        }

        public string Period
        {
            get;
            set;
        }

        public string EntityKey
        {
            get;
            set;
        }

        /// <summary>
        /// Set to true by PrintApprolModel.OnLoad once loading and printing have been requested.
        /// </summary>
        public bool HadPostBack
        {
            get;
            set;
        }
    }

    [Model]
    public class PrintApprolModel : WebForm<IPrintApprovalProvider>
    {
        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                IDocumentApproval documentApproval = new ApprovalDocument(Domain, Context, Provider.TaskId, Provider.Period, Provider.EntityKey);
                var filename = documentApproval.ExportWord(true);
                // With no exported file there is nothing to print, and HadPostBack stays false.
                if (string.IsNullOrEmpty(filename))
                {
                    return;
                }
                var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // Turns the absolute path under the application base directory into a web path.
                // For example, base C:\app\ and file C:\app\out\a.doc give out/a.doc.
                filename = filename.Replace(baseDirectory, "").Replace('\\', '/');
                // The URL always uses http with the current request's host and port.
                var uri = string.Format("http://{0}/{1}", context.Request.Url.Authority, filename);
                IPrinter printer = Domain.FindModel<IPrinter>();
                // The file is loaded before the print action is sent.
                printer.Action(new PrintAction.LoadOriginalFile(uri, "doc"));
                printer.Action(new PrintAction.PrintDoc(0));
                Provider.HadPostBack = true;
            }
        }

    }

    [UsingModels(typeof(PrintApprolModel),typeof(Printer))]
    public partial class PrintApproval : ModelUserControl
    {
        protected string Domains { get; set; }
        protected string ModelType { get; set; }
        protected string ProviderType { get; set; }
        protected string Period { get; set; }
        protected int TaskId { get; set; }
        protected string EntityKey { get; set; }
        protected string WindowName { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.Domains = "printApproval";
                this.ModelType = typeof(PrintApprolModel).FullName.ToString();
                this.ProviderType = typeof(IPrintApprovalProvider).FullName.ToString();
                // Every key is required: a missing one makes ToString throw, and a non-integer
                // taskid makes int.Parse throw.
                this.TaskId = int.Parse(Request.QueryString["taskid"].ToString());
                this.Period = Request.QueryString["period"].ToString();
                this.EntityKey = Request.QueryString["entityKey"].ToString();
                this.WindowName = Request.QueryString["winname"].ToString();
            }
        }
    }
}
