/*
 * A serializable key and title pair for list entries. ToString returns the title, so a control
 * that shows items by their string form displays the title.
 */
using System;

namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    [Serializable]
    public class ComboBoxItem
    {
        public ComboBoxItem(string key, string title)
        {
            Key = key;
            Title = title;
        }

        public string Key { get; set; }

        public string Title { get; set; }

        public override string ToString()
        {
            return Title;
        }
    }
}
