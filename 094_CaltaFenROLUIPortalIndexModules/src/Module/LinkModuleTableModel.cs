/*
 * A [Model]-registered WebTable subclass whose OnLoad does nothing; all table rows come from the
 * "ModulelinkTableDs" data set.
 */
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    [Model]
    public class LinkModuleTableModel : WebTable
    {
        public LinkModuleTableModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
        }
    }
}
