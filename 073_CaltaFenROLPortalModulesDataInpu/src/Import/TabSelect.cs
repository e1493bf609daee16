/*
 * A dialog that lets the user pick one of several tabs and passes the choice to other plugins.
 * Page_Load binds the form control to TabSelectFormModel and its provider, copies the Domain query
 * value, and stores the tabs query value as the Tabs option. On first load the model splits that
 * text into TabsArray for the page. The Confirm command sends the chosen TabTitle as an
 * MsgTabSelect message and then closes the dialog.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.Portal.Modules.DataInput.Plugin.MSG;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin.Import
{
    [UsingModels(typeof(TabSelectFormModel))]
    public class TabSelect : Module
    {
        protected WebFormControl TabSelect1;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.TabSelect1.ModelType = TypeUtil.GetTypeName(typeof(TabSelectFormModel));
            this.TabSelect1.ProviderType = TypeUtil.GetTypeName(typeof(ITabSelectProvider));
            // A missing Domain or tabs parameter becomes an empty string instead of null.
            this.TabSelect1.Domains = string.IsNullOrEmpty(Request.QueryString["Domain"]) ? "" : Request.QueryString["Domain"];
            string tab=string.IsNullOrEmpty(Request.QueryString["tabs"]) ? "" : Request.QueryString["tabs"];
            TabSelect1.Options.Add("Tabs",tab);
        }
        public class TabSelectProvider : WebFromProvider, ITabSelectProvider
        {
            public string Tabs { get; set; }
            public string[] TabsArray { get; set; }
            public string TabTitle { get; set; }
        }
        [Model]
        public class TabSelectFormModel : WebForm<ITabSelectProvider>
        {
            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    this.Provider.TabsArray = GetTabList(this.Provider.Tabs);
                }
            }
            private string[] GetTabList(string tabs)
            {
                if (string.IsNullOrEmpty(tabs))
                {
                    return new string[0];
                }
                // Tab names are separated by '?', so "A?B?C" gives three entries. Empty input
                // returns an empty array rather than one blank entry.
                string[] tab = tabs.Split('?');

                return tab;
            }
            public override void Command()
            {
                // Only Confirm is handled; any other command name falls through and does nothing.
                switch (Provider.CommandName)
                {
                    
                    case "Confirm":

                        SendMessage(new MsgTabSelect(Provider.TabTitle));
                        // Appended to the script that runs after the response, so the page's Close
                        // element is clicked only once the message has been sent.
                        Domain.AfterScript += "$('#Close').click();";
                        break;
                }
             
            }
        }


        [ModelProvider(typeof(TabSelectProvider))]
        public interface ITabSelectProvider : IWebFormProvider
        {
            string Tabs { get; }
            string[] TabsArray { set; }
            string TabTitle { get; }
        }
    }
}
