using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// An entry of a web list: its key (Name), the html the client shows (Html) and an extra
    /// value it carries (Tag).
    /// </summary>
    [Serializable]
    public class WebListItem : CaltaFen.ROL.UI.Controls.Data.DataItem
    {
        public WebListItem()
        {
        }

        public WebListItem(string name, string html)
        {
            Name = name;
            Html = html;
        }

        public WebListItem(string name, string html, string tag)
            : this(name, html)
        {
            Tag = tag;
        }

        public string Name { get; set; }

        public string Html { get; set; }

        public string Tag { get; set; }

        public string ToolTip { get; set; }
    }
}
