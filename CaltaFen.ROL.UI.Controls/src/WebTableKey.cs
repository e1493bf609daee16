using System;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The key of a row of a web table the user selected: the row's id (Gid) and the extra value
    /// the row carries (Tag).
    /// </summary>
    [Serializable]
    public class WebTableKey
    {
        public string Gid { get; set; }

        public string Tag { get; set; }
    }
}
