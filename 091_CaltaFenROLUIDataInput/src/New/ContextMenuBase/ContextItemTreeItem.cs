/*
 * Forms one node of a context-menu tree that wraps a ContextMenuItem and links to a parent and to
 * grouped, ordered children. The Id, Name, Title, ParentId, GroupId, Order, Enable, Visible and
 * ImageCssClass properties read and write the wrapped item, so the node and its item always share
 * one state. Children are kept per group id, then per order key, so both levels stay sorted by
 * string comparison.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.DataInput.New.ContextMenuBase
{
    /// <summary>
    /// 菜单数据树节点
    /// </summary>
    public class ContextItemTreeItem
    {
        /// <summary>
        /// Null for a root node. Neither constructor sets it.
        /// </summary>
        public ContextItemTreeItem Parent;

        /// <summary>
        /// 结构：分组-排序索引-子节点
        /// <para>因为需要按排序索引优先级排序，所以使用SortedList保存数据</para>
        /// </summary>
        public SortedList<string, SortedList<string, ContextItemTreeItem>> ChildrenNodes;

        /// <summary>
        /// 菜单项
        /// </summary>
        public ContextMenuItem MenuItem;

        /// <summary>
        /// The new ContextMenuItem starts with Enable and Visible set to true.
        /// </summary>
        public ContextItemTreeItem()
        {
            MenuItem = new ContextMenuItem();
        }

        /// <summary>
        /// Keeps the reference it is given. A null item makes every forwarding property throw.
        /// </summary>
        public ContextItemTreeItem(ContextMenuItem item)
        {
            MenuItem = item;
        }

        /// <summary>
        /// Order is a string, so sorting is lexical: "10" sorts before "9".
        /// </summary>
        public string Id
        {
            get { return MenuItem.Id; }
            set { MenuItem.Id = value; }
        }

        public string Name
        {
            get { return MenuItem.Name; }
            set { MenuItem.Name = value; }
        }

        public string Title
        {
            get { return MenuItem.Title; }
            set { MenuItem.Title = value; }
        }

        public string ParentId
        {
            get { return MenuItem.ParentId; }
            set { MenuItem.ParentId = value; }
        }

        public string GroupId
        {
            get { return MenuItem.GroupId; }
            set { MenuItem.GroupId = value; }
        }

        public string Order
        {
            get { return MenuItem.Order; }
            set { MenuItem.Order = value; }
        }

        public bool Enable
        {
            get { return MenuItem.Enable; }
            set { MenuItem.Enable = value; }
        }

        public bool Visible
        {
            get { return MenuItem.Visible; }
            set { MenuItem.Visible = value; }
        }

        public string ImageCssClass
        {
            get { return MenuItem.ImageCssClass; }
            set { MenuItem.ImageCssClass = value; }
        }
    }
}
