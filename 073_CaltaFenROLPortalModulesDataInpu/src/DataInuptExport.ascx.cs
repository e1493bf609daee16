/*
 * Export options dialog for data input. On load, the user control reads the Domains and TaskId
 * query values and writes an "opt" attribute onto the main div. On a "submit" command, the model
 * sends a DataInuptExportMSG with the chosen file type and the back-color and print-label flags
 * held by the provider.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;


namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    public partial class DataInuptExport : ModelUserControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl MainEntryDiv;

        protected CaltaFen.ROL.UI.Controls.View.WebListControl Export;

        public string CurrentPath
        {
            get;
            set;
        }

        public string FilterId
        {
            get;
            set;
        }
        /// <summary>
        /// 用于关闭窗体
        /// </summary>
        public string Domains
        {
            get;
            set;
        }
        /// <summary>
        /// 当前任务ID
        /// </summary>
        public static string TaskId
        {
            // Although static, the value lives in HttpContext.Current.Items, so it lasts only for
            // the current request and is not shared between requests.
            get { return HttpContext.Current.Items["DataInuptExport.TaskId"] as string; }
            set { HttpContext.Current.Items["DataInuptExport.TaskId"] = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The options and task id are set only when the Domains parameter is present; a
            // missing TaskId becomes "0".
            if (Request.QueryString["Domains"] != null)
            {
                Domains = Request.QueryString["Domains"] ?? "";
                TaskId = Request.QueryString["TaskId"] ?? "0";
                // Doubled braces become literal braces; Domains is inserted as given, and an empty
                // value becomes "[]", giving {options:{ Domains:[],ModelName:'DataInuptExport'}}.
                MainEntryDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'DataInuptExport'}}}}", string.IsNullOrEmpty(Domains) ? "[]" : Domains));
            }
            // Resolved against the application root, so the path stays correct whatever virtual
            // directory the site runs under.
            CurrentPath = ResolveUrl("~" + "/Modules/DataInput/UI.DataInput.Plugin/Export");
        }
    }

    public class DataInuptExportProvider : WebFromProvider, IDataInuptExportProvider
    {
        public string FileType
        {
            get;
            set;
        }

        public bool IsExpBackColor
        {
            get;
            set;
        }

        public bool IsExpPrintLabel
        {
            get;
            set;
        }
    }

    [ModelAttribute()]
    public class DataInuptExportModel : WebForm<IDataInuptExportProvider>, IDataInuptExportModel
    {

        public DataInuptExportModel(string name, Model.ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
           
        }

        public override void Command()
        {
            // Any other command name is ignored.
            if (Provider.CommandName == "submit")
            {
                SendMessageDelegate(Provider.FileType, Provider.IsExpBackColor, Provider.IsExpPrintLabel);
            }
        }

        private void SendMessageDelegate(string fileType, bool isExpBackColor,bool isExpPrintLabel)
        {
            SendMessage(new DataInuptExportMSG(fileType, isExpBackColor,isExpPrintLabel));
        }
    }
}
