/*
 * Declares a table model with no load behaviour of its own, so everything comes from the WebTable
 * base, driven by the name and scope passed in.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System.Web;
namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    [Model]
    public class ModuleLinkTableModel : WebTable
    {
        public ModuleLinkTableModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {

        }
    }
}
