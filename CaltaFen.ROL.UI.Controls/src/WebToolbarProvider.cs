/*
 * Property bag for a web toolbar's items, per-item states and data, the clicked item, a command
 * name and an alert message.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// Base of the providers of web toolbars.
    /// </summary>
    public class WebToolbarProvider : IWebToolbarProvider
    {
        public WebToolbarProvider()
        {
            // The two dictionaries start empty so callers can add entries at once; Items and the
            // strings start null.
            ItemStates = new Dictionary<string, bool[]>();
            ItemDatas = new Dictionary<string, object>();
        }

        public ToolItem[] Items { get; set; }

        public Dictionary<string, bool[]> ItemStates { get; set; }

        public Dictionary<string, object> ItemDatas { get; set; }

        public string ClickedItem { get; set; }

        public string CommandName { get; set; }

        public string AlertMessage { get; set; }
    }
}
