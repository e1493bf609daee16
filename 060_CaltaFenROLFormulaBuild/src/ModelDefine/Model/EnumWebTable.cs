/*
 * A grid model built on WebTable with a name and scope; its load step is empty, so it adds nothing
 * beyond the base table.
 */
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [Model]
    public class EnumWebTable : WebTable
    {
        public EnumWebTable(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {

        }
    }
}
