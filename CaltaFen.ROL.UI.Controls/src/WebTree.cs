using System;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A tree on a web page: its provider carries the key of the node the page selected
    /// (SelectedKey, with the key of its parent).
    /// </summary>
    public class WebTree : Model<IWebTreeProvider>, IWebTree
    {
        public WebTree()
        {
        }

        public WebTree(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
