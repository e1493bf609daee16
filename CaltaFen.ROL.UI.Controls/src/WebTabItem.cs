using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A tab of a web tab strip: Name identifies it, Text is shown on it, and CanClick says whether
    /// clicking it raises the strip's click.
    /// </summary>
    [Serializable]
    public class WebTabItem
    {
        public WebTabItem()
        {
        }

        public WebTabItem(string name, string text, bool canClick = true)
        {
            Name = name;
            Text = text;
            CanClick = canClick;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public bool CanClick { get; set; }
    }
}
