/*
 * Message carrying one selected tree item. The constructor fixes the item, and SelectKey exposes
 * it read-only.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    /// <summary>
    /// 树状选中key值
    /// </summary>
    public class MsgFormTreeSelect
    {
        private HtmlTreeItem _SelectKey;
        public HtmlTreeItem SelectKey { get { return _SelectKey; } }
        public MsgFormTreeSelect(HtmlTreeItem selectKey)
        {
            this._SelectKey = selectKey;
        }
    }
}
