using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A node of a web tree as the client reports it: its key, its title and the data the tree
    /// keeps with it (Tag).
    /// </summary>
    [Serializable]
    public class HtmlTreeItem : CaltaFen.ROL.UI.Controls.Data.DataItem
    {
        public string Key { get; set; }

        public string Title { get; set; }

        public string Tag { get; set; }
    }
}
