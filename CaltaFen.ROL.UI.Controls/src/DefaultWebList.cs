using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The list model that a page uses for a WebListControl that needs no server logic of its
    /// own: the entries and the selection travel in the list's provider.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class DefaultWebList : WebList
    {
        public DefaultWebList()
        {
        }

        public DefaultWebList(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
