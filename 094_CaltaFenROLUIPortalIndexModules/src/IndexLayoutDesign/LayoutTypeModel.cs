/*
 * List model for choosing a layout type. Select does work only when at least one item is selected.
 * It then passes a modify flag to the "AddLayoutSchemeForm" provider. The flag is taken from
 * Domain.UserState["TypeIsModify"] and removed there, defaulting to true, so a stored value
 * applies to one selection only.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [ModelAttribute]
    public class LayoutTypeModel : WebList,ISelect
    {
        public LayoutTypeModel(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope) : base(name, scope) { }
        public override void OnLoad(System.Web.HttpContext context)
        {
            
        }

        #region ISelect 成员

        public void Select()
        {
            // With nothing selected, the provider is not touched and any stored TypeIsModify value
            // stays for later.
            if (Provider.SelectedItems.Length > 0)
            {
                bool isModify = true;
                if (Domain.UserState.ContainsKey("TypeIsModify"))
                {
                    // Convert.ToBoolean accepts a bool or the strings "True" and "False" in any
                    // case; other strings throw FormatException.
                    isModify = Convert.ToBoolean(Domain.UserState["TypeIsModify"]);
                    Domain.UserState.Remove("TypeIsModify");
                }
                AddLayoutSchemeFormProvider provider = Domain.GetProvider<AddLayoutSchemeFormProvider>("AddLayoutSchemeForm");
                provider.IsModify = isModify;
            }
        }

        #endregion
    }
}
