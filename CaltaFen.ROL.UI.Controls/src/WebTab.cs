using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A web tab strip whose provider has no members of its own.
    /// </summary>
    public class WebTab : WebTab<IWebTabProvider>
    {
        public WebTab()
        {
        }

        public WebTab(String name, ScopeCode scope)
            : base(name, scope)
        {
        }
    }
}
