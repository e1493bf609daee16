/*
 * User control bound to the EnumWebTable model through UsingModels. It exposes a settable
 * DomainId, and its Page_Load does nothing.
 */
using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(typeof(EnumWebTable))]
    public partial class EnumDataWebTable : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        public string DomainId { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
