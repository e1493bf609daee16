/*
 * A ToolItem subclass that adds a BackColor and an AutoSize flag. Its copying constructor takes
 * the listed fields from an existing item and always sets AutoSize to true, leaving BackColor at
 * its default.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.CS.DataInput
{
    /// <summary>
    /// 继承普通工具条类，增加界面属性
    /// </summary>
    public class CsToolItem : ToolItem
    {

        public CsToolItem(ToolItem item)
        {
            CanClick = item.CanClick;
            Code = item.Code;
            Name = item.Name;
            Group = item.Group;
            IsClickByGroup = item.IsClickByGroup;
            SubGroup = item.SubGroup;
            SubGroupTitle = item.SubGroupTitle;
            ImageCssClass = item.ImageCssClass;
            MenuTarget = item.MenuTarget;
            Order = item.Order;
            Style = item.Style;
            Target = item.Target;
            Title = item.Title;
            Width = item.Width;
            AutoSize = true;
            MenuGroupOrder = item.MenuGroupOrder;
            MenuOrder = item.MenuOrder;
            MenuParentId = item.MenuParentId;
        }

        public System.Drawing.Color BackColor;
        public bool AutoSize;

        /// <summary>
        /// Removes every "&amp;nbsp;" occurrence from the title and leaves the rest unchanged.
        /// </summary>
        private string ParseInvalidStr(string title)
        {
            return title.Replace("&nbsp;", string.Empty);
        }

        public CsToolItem(){ }
    }
}
