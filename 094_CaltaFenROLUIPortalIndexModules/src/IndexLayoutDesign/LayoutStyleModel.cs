/*
 * On a style selection, decides whether the add/edit dialog counts as changed and stores the
 * answer in AddLayoutSchemeFormProvider.IsModify, which gates saving in
 * AddLayoutSchemeFormModel.Command.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [ModelAttribute]
    public class LayoutStyleModel : WebList, ISelect
    {
        public LayoutStyleModel(string name, ScopeCode scope) : base(name, scope)
        {
        }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public void Select()
        {
            if (Provider.SelectedItems.Length > 0)
            {                
                // The StyleIsModify flag, seeded false when an existing scheme loads, is read once
                // and removed. The first selection in edit mode therefore leaves IsModify false
                // and later ones set it true; in add mode no flag exists and any selection gives
                // true.
                bool isModify = true;
                if (Domain.UserState.ContainsKey("StyleIsModify"))
                {
                    isModify = Convert.ToBoolean(Domain.UserState["StyleIsModify"]);
                    Domain.UserState.Remove("StyleIsModify");
                }
                // Expects the dialog's provider to be registered under "AddLayoutSchemeForm".
                AddLayoutSchemeFormProvider provider =
                    Domain.GetProvider<AddLayoutSchemeFormProvider>("AddLayoutSchemeForm");
                provider.IsModify = isModify;
            }
        }
    }
}
