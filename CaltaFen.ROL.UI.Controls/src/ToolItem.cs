using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// One button of a toolbar: its name (the key the click handler receives), caption, size, css,
    /// the group and sub-group it is shown in, and where it goes in the menu form of the toolbar
    /// (MenuTarget, MenuParentId; MenuGroupOrder and MenuOrder are sort keys such as "005" and
    /// "005_10").
    /// </summary>
    [Serializable]
    public class ToolItem
    {
        public string Name { get; set; }

        public string Code { get; set; }

        public string Title { get; set; }

        public int Width { get; set; }

        public string Target { get; set; }

        public string Style { get; set; }

        public string ImageCssClass { get; set; }

        public string Group { get; set; }

        public string SubGroup { get; set; }

        public string SubGroupTitle { get; set; }

        /// <summary>
        /// When true a click on the item's group runs the item.
        /// </summary>
        public bool IsClickByGroup { get; set; }

        public string Order { get; set; }

        public bool CanClick { get; set; }

        public string MenuTarget { get; set; }

        public string MenuParentId { get; set; }

        public string MenuGroupOrder { get; set; }

        public string MenuOrder { get; set; }

        /// <summary>Whether the button stands at the right end of the toolbar.</summary>
        public bool FloatRight { get; set; }

        /// <summary>Question the user confirms before the click runs; none: no question.</summary>
        public string ConfirmMessage { get; set; }

        /// <summary>Further attributes of the button for the page's toolbar script, e.g.
        /// "beforeclickscript" (script run before the click; false stops it).</summary>
        public Dictionary<string, string> CustomAttrbutes { get; set; }
    }
}
