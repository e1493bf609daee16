/*
 * Turns a selection in the module list into a ModuleSelectChangedMsg for the other models on the
 * page.
 */
using System.Web;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [Model]
    public class ModuleListModel : WebList, ISelect
    {
        public ModuleListModel(string name, Model.Model.ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {
        }

        public void Select()
        {
            var arr = this.Provider.SelectedItems;

            // If nothing is selected, no message is sent. If several items are selected, only the
            // first is passed on.
            if (arr.Length <= 0) return;

            var m = arr[0];

            ModuleSelectChangedMsg msg = new ModuleSelectChangedMsg(m);

            SendMessage(msg);
        }
    }
}
