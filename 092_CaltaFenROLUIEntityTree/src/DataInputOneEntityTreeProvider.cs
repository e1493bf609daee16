/*
 * Holds the single-entity tree's state as strings; DataInputOneEntityTreeModel writes "0"/"1"
 * flags and the tab index into these properties.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.EntityTree
{
    public class DataInputOneEntityTreeProvider : IDataInputOneEntityTreeProvider
    {
        public string KeyWords { get; set; }

        public string TreeTab { get; set; }

        /// <summary>
        /// 1为回发，0为显示URL中带过来的TAB
        /// </summary>
        public string TreeTabPostBack { get; set; }
        public string HiddenTab { get; set; }
    }
}
