using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// An item of a web menu: Name identifies it, Text is shown, Url is opened on a click (in the
    /// window that Target names, the menu's own window when empty), Childs is its submenu.
    /// </summary>
    [Serializable]
    public class WebMenuItem
    {
        public WebMenuItem(string name, string text, string url, string image)
        {
            Name = name;
            Text = text;
            Url = url;
            Image = image;
        }

        public string Name { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }

        public string Image { get; set; }

        public string Target { get; set; }

        public WebMenuItem[] Childs { get; set; }
    }
}
