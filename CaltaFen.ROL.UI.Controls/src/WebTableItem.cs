using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// A row of a web table; the derived rows add the columns as properties. Gid identifies the
    /// row and comes back in the table's SelectedKeys, with the Tag kept with it (as WebTableKey).
    /// </summary>
    [Serializable]
    public class WebTableItem : CaltaFen.ROL.UI.Controls.Data.DataItem
    {
        public string Gid { get; set; }

        public string Tag { get; set; }
    }
}
