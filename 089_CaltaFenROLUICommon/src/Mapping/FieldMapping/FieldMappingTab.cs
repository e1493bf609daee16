/*
 * Shows a two-item tab strip that switches the mapping view between the portal-title side and the
 * platform side. A click broadcasts the new selection as MsgTabChange so that listening models
 * reload, and other models read the current choice through the static GetSelectTabKey without
 * holding a reference to the tab.
 */
using System;

namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Common.Mapping.Msg;
    using CaltaFen.ROL.UI.Common.Mapping;
    using CaltaFen.ROL.Authority;
    using System.Web;

    [CaltaFen.ROL.UI.Model.Common.ModelAttribute()]
    public class FieldMappingTab : WebTab 
    {
        public FieldMappingTab(string name, ScopeCode scope)
            : base(name, scope) 
        {
        }

        public override void OnLoad(HttpContext context)
        {
            if(!IsPostBack)
            {
                // Items and the initial selection are set only on first load; on a postback the
                // selection stays as the user left it.
                this.Provider.Items = new WebTabItem[] 
                { 
                    new WebTabItem("JQRN", LoginOptions.PortalTitle),
                    new WebTabItem("NB", "平台系统")
                };
                this.Provider.SelectedIndex = 0;
            }
            this.OnClick += new EventHandler<WebTabEventArgs>(FieldMappingTab_OnClick);
        }

        void FieldMappingTab_OnClick(object sender, WebTabEventArgs e)
        {
            //触发页签后重新加载表格
            SendMessage(new MsgTabChange(this.Provider.SelectedIndex, Provider.SelectedItem.Name));
        }

        public static string GetSelectTabKey(ModelDomain domain)
        {
            if (domain == null) 
            {
                throw new ArgumentNullException("domain");
            }

            string modelName = FieldMappingConst.GetFieldTabModelName();
            if (domain[modelName] == null)
            {
                throw new NullReferenceException("页签模型在域中不存在");
            }

            // Finds the tab by the model name FieldMappingConst supplies and returns the selected
            // item's Name, "JQRN" or "NB".
            return ((FieldMappingTab)domain[modelName]).Provider.SelectedItem.Name;
        }
    }

}
