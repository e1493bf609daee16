/*
 * Sets up the tab chooser on its first load. ModelName and Domain keep values a host assigned
 * (FieldMapping does this), else come from the query string, else default to "TabModel" and
 * "Client". The model type, client type and script URL are fixed.
 */
using CaltaFen.ROL.UI.Common.Mapping.Tab;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping.Tab
{
    [UsingModelsAttribute(typeof(TabChooseModel))]
    public class TabChoose : global::Portal.API.Module
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (string.IsNullOrEmpty(ModelName))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["ModelName"]))
                    {
                        ModelName = Request.QueryString["ModelName"];
                    }
                    else
                    {
                        ModelName = "TabModel";
                    }
                }
                if (string.IsNullOrEmpty(Domain))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["Domain"]))
                    {
                        Domain = Request.QueryString["Domain"];
                    }
                    else
                    {
                        Domain = "Client";
                    }
                }

                // These three are overwritten on every first load, even if a host set them.
                ModelType = typeof(TabChooseModel).FullName;
                ClientType = "CaltaFen.ROL.UI.Controls.IWebTabModel";
                BaseUrl = ResolveUrl("~/Modules/Common/Mapping/Tab/");
            }
        }
        public string BaseUrl { get; set; }
        public string ModelName { get; set; }
        public string ModelType { get; set; }
        public string Domain {get;set;}
        public string ClientType { get; set; }

    }

}
