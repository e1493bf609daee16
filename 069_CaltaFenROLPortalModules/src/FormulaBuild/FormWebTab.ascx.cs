/*
 * Declares the form group, table group and table item models used by this tab control; its page
 * load does nothing.
 */
using  CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model.FieldChoose;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(
       typeof(SelectFormGroup),
        typeof(TableGroupWebTab),
        typeof(TableItemWebTab)
    )]
    public partial class FormWebTab : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        public string  DomainId { get; set; }
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
