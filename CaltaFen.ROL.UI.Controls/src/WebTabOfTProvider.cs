using System;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Model of a web tab strip (the client model started by WebTabControl): the provider carries
    /// the tabs and the selected index; a click of the client raises OnClick with the tab
    /// selected.
    /// </summary>
    public class WebTab<TProvider> : Model<TProvider>, IWebTab, IClick
        where TProvider : class, IWebTabProvider
    {
        public WebTab()
        {
        }

        public WebTab(String name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// Raised when the client clicked a tab; the handlers are attached again on each load.
        /// </summary>
        public event EventHandler<WebTabEventArgs> OnClick;

        /// <summary>
        /// Raises OnClick for the selected tab; nothing is raised when no tab is selected.
        /// </summary>
        public virtual void Click()
        {
            WebTabItem[] items = Provider.Items;
            int index = Provider.SelectedIndex;
            if (OnClick == null || items == null || index < 0 || index >= items.Length)
            {
                return;
            }
            OnClick(this, new WebTabEventArgs(items[index]));
        }
    }
}
