/*
 * Shows a form description passed in through IPFSServices user data. On the first request, the
 * model copies the text from the DataInupt_FormDescription entry into its provider, and the
 * control exposes a resolved base path as CurPath.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// FormDescription 的摘要说明
    /// </summary>
    [UsingModels(typeof(FormDescriptionModel))]
    public class FormDescription : ModelUserControl
    {
        protected  string CurPath
        {
            get;
            set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // ResolveUrl turns the application-relative path into one the client can use.
            CurPath = this.ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/FormDescription");
        }
    }
    /// <summary>
    /// 表单说明
    /// </summary>
    public class FormDescriptionProvider : WebFromProvider, IFormDescriptionProvider
    {
        public string FormDesc { get; set; }
    }

    [Model]
    public class FormDescriptionModel :
    WebForm<IFormDescriptionProvider>
    {
        public FormDescriptionModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                var ipfsServices = Domain.FindModel<IPFSServices>();
                object obj =null;
                // The entry is read once: after it is copied to FormDesc it is set to null, so
                // later first loads find nothing until it is set again.
                ipfsServices.UserData.TryGetValue("DataInupt_FormDescription", out obj);
                if (obj!=null)
                {
                    Provider.FormDesc = obj.ToString();
                    ipfsServices.UserData["DataInupt_FormDescription"] = null;
                }
            }
        }

        public override void Command()
        {
            // Both ok and cancel are accepted without any action, and other command names are
            // ignored as well.
            switch (Provider.CommandName)
            {
                case "ok":
                    break;
                case "cancel":
                    break;
            }
        }
    }
}
