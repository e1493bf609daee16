/*
 * A list control model with no members of its own that passes its name and scope straight to the
 * WebList constructor.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.JavaLib.Json;
using System.Web;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.EntityTree
{
    [Model]
    public class EntityTree_EntitysFilter_WebListControlModel : WebList
    {

        public EntityTree_EntitysFilter_WebListControlModel(string name, ScopeCode scope) : base(name, scope) { }

    }
}
