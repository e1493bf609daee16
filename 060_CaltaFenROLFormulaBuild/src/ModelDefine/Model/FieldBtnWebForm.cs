/*
 * Web form model bound to IFieldBtnFormProvider; its load and command handlers do nothing, so only
 * the provider's base form members are used.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using System.Web;
using CaltaFen.ROL.UI.Model.Common;


namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [CaltaFen.ROL.UI.Model.Common.Model]
    public class FieldBtnWebForm : WebForm<IFieldBtnFormProvider>
    {
        public FieldBtnWebForm(string name, ScopeCode scope) : base(name, scope) { }

        public override void OnLoad(System.Web.HttpContext context)
        {
        }

        public override void Command()
        {
        }



    }
}
