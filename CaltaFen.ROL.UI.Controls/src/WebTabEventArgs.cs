using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The tab that was clicked.
    /// </summary>
    public class WebTabEventArgs : EventArgs
    {
        public WebTabEventArgs(WebTabItem item)
        {
            Item = item;
        }

        public WebTabItem Item { get; private set; }
    }
}
