using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of a web list (the client model started by WebListControl): the provider carries the
    /// entries and the selected ones.
    /// </summary>
    public class WebList : Model<IWebListProvider>, IWebList
    {
        public WebList()
        {
        }

        public WebList(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
