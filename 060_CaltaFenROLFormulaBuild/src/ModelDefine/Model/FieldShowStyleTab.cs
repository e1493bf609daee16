/*
 * Shows two tabs for tree display and table display, and broadcasts the name of the selected tab
 * as a MsgFormGroupTabChange message.
 */
using System.Web;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [Model]
    public class FieldShowStyleTab : WebTab
    {
        public FieldShowStyleTab(string name, ScopeCode scope) :
            base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                WebTabItem[] tabItems;
                // 初始化Tab页
                tabItems = new WebTabItem[2];

                tabItems[0] = new WebTabItem("ShowTree",
                    "树型显示", true);

                tabItems[1] = new WebTabItem("ShowTable",
                    "表格显示", true);

                Provider.Items = tabItems;
            }
            // The click handler is attached on every load, including postbacks, outside the
            // IsPostBack check that builds the items.
            OnClick += FieldShowStyleTab_OnClick;
        }

        void FieldShowStyleTab_OnClick(object sender, WebTabEventArgs e)
        {
            SendMessage(new MsgFormGroupTabChange(Provider.SelectedItem.Name));
        }
    }
}
