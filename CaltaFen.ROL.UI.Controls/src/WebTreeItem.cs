using System;
using CaltaFen.ROL.UI.Controls.Data;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A node of a web tree written as html: its id (Gid), the html shown (Html), its title, the
    /// data kept with it (Tag), whether it has children (HasChild) and whether it is shown
    /// expanded (Opened).
    /// </summary>
    [Serializable]
    public class WebTreeItem : DataItem
    {
        public WebTreeItem()
        {
        }

        public WebTreeItem(string gid, string html)
        {
            Gid = gid;
            Html = html;
        }

        public string Gid { get; set; }

        public string Html { get; set; }

        public string Title { get; set; }

        public string Tag { get; set; }

        public bool HasChild { get; set; }

        public bool Opened { get; set; }
    }
}
