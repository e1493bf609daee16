/*
 * Web form model over IFormSelectProvider that also implements ICommand; Command reads the command
 * name the provider reports and compares it with ActionList.BtnApplyAll.
 */
using System.Web;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    [ModelAttribute()]
    public class FormSelectModel : WebForm<IFormSelectProvider>, ICommand
    {
        #region implemented methods and construction
        public FormSelectModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            
        }

        public override void Command()
        {
            // The comparison is ordinary string equality, so the posted name must match the
            // constant exactly, including case.
            string action = this.Provider.CommandName;

            if (action == ActionList.BtnApplyAll)
            {

            }
        }
        #endregion
    }
}
