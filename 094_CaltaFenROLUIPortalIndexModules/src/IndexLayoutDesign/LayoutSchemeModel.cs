/*
 * Turns a selection in the scheme list into a LayoutSchemeSelectedMsg carrying the first selected
 * item's name as an int id; IndexModuleFormModel.OnInitLayoutScheme stores that id.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [ModelAttribute]
    public class LayoutSchemeModel : WebList, ISelect
    {
        public LayoutSchemeModel(string name, ScopeCode scope) : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public void Select()
        {
            // With no selection nothing is sent; a non-numeric name makes Convert.ToInt32 throw
            // FormatException.
            if (Provider.SelectedItems.Length > 0)
            {
                WebListItem item = Provider.SelectedItems[0];
                LayoutSchemeSelectedMsg msg = new LayoutSchemeSelectedMsg(Convert.ToInt32(item.Name));
                SendMessage(msg);
            }
        }
    }
}
