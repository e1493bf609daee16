/*
 * Builds and edits the entries of a WinForms MenuStrip. AddMenuItem(string) adds a top-level item
 * and remembers it in lastitem. The overloads that take only text then add drop-down children
 * under that item, so a top-level add must come first. Handlers of type
 * EventHandler<ParamsEventArgs> are stored per item in _dicItemHandle, and each such item's Click
 * is wired to ItemClick, which finds the handler and calls it. The Update methods find items by
 * Name among top-level items only, and do nothing when no item matches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.Portal.Modules;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.Client.WinMain
{
    class AddMenuClass : IMenuItemMgr
    {

        /// <summary>
        /// The strip every method works on. The constructor turns on CanOverflow so that items
        /// marked Overflow AsNeeded can move to the overflow button when the strip is too narrow.
        /// </summary>
        private MenuStrip mainmenu = null;
        public AddMenuClass(MenuStrip menu)
        {
            mainmenu = menu;
            mainmenu.CanOverflow = true;
        }

        /// <summary>
        /// Set only by AddMenuItem(string), including when the other overloads call it, and used as
        /// the parent by the text-only child overloads.
        /// </summary>
        private ToolStripItem lastitem;


        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="MenuText">菜单文本</param>
        /// <returns></returns>
        public ToolStripItem AddMenuItem(string MenuText)
        {
            // On a MenuStrip, Items.Add(string) creates a ToolStripMenuItem, which is what lets
            // the other overloads cast lastitem to ToolStripMenuItem.
            lastitem = mainmenu.Items.Add(MenuText);       
            // 保证是唯一的名字
            lastitem.Name = MenuText;
            lastitem.Overflow = ToolStripItemOverflow.AsNeeded;
            return lastitem;
        }
        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="MenuText">菜单文本</param>
        /// <param name="onclick">单击事件处理程序</param>
        public ToolStripItem AddMenuItem(string MenuText, EventHandler<ParamsEventArgs> onclick)
        {
            // With no top-level item yet, the text becomes a top-level item, and in that branch
            // onclick is neither stored nor wired to Click.
            if (lastitem == null)
            {
                return AddMenuItem(MenuText);
            }
            else
            {
                // The handler passed in is stored in _dicItemHandle, so ItemClick routes the
                // click to it.
                var item = (ToolStripItem)((ToolStripMenuItem)lastitem).DropDownItems.Add(MenuText);
                // 保证是唯一的名字
                item.Name = MenuText;
                item.Click += new EventHandler(ItemClick);
                _dicItemHandle.Add(item, onclick);
                item.Overflow = ToolStripItemOverflow.AsNeeded;
                return item;
            }
        }


        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="MenuText">名称</param>
        /// <param name="onclick">处理函数</param>
        public ToolStripItem AddMenuItem(string MenuText, EventHandler onclick, string ImageKey)
        {
            // Needs an earlier AddMenuItem(string) to have set lastitem. onclick is attached
            // directly, so it receives the plain EventArgs and does not go through ItemClick.
            var item = (ToolStripItem)((ToolStripMenuItem)lastitem).DropDownItems.Add(MenuText);
            // 保证是唯一的名字
            item.Name = MenuText;
            item.Click += onclick;
            item.Overflow = ToolStripItemOverflow.AsNeeded;
            return item;
        }


        /// <summary>
        /// One handler per item instance. Dictionary.Add throws ArgumentException if the same item
        /// is registered twice.
        /// </summary>
        private Dictionary<ToolStripItem, EventHandler<ParamsEventArgs>> _dicItemHandle = new Dictionary<ToolStripItem, EventHandler<ParamsEventArgs>>();
        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="ParentItem">父菜单项</param>
        /// <param name="MenuText">菜单文本</param>
        /// <param name="onclick">单击事件处理程序</param>
        public ToolStripItem AddMenuItem(ToolStripItem ParentItem, string MenuText, EventHandler<ParamsEventArgs> onclick)
        {
            ToolStripItem item;
            // With a null parent the item goes on the top level and becomes lastitem, so later
            // text-only adds nest under it.
            if (ParentItem == null)
            {
                item = AddMenuItem(MenuText);
                item.Click += new EventHandler(ItemClick);
            }
            else
            {
                item = (ToolStripItem)((ToolStripMenuItem)ParentItem).DropDownItems.Add(MenuText);
                // 保证是唯一的名字
                item.Name = MenuText;
                item.Click += new EventHandler(ItemClick);
                item.Overflow = ToolStripItemOverflow.AsNeeded;
                
            }

            // Reached from both branches, so ItemClick can find the handler whichever way the item
            // was created.
            _dicItemHandle.Add(item, onclick);
            return item;
        }

        /// <summary>
        /// The one Click handler for every dictionary-registered item. The handler gets the
        /// original sender and a ParamsEventArgs whose Params is null. If the sender is not a
        /// ToolStripItem or has no entry, nothing runs.
        /// </summary>
        private void ItemClick(object sender, EventArgs e)
        {
            var args = new ParamsEventArgs();
            args.Params = null;
            EventHandler<ParamsEventArgs> action = null;
            var menu = sender as ToolStripItem;
            if (menu != null)
            {
                _dicItemHandle.TryGetValue(menu, out action);
            }

            if (action != null)
            {
                action(sender, args);
            }
        }

        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="ParentName">父菜单项的Name</param>
        /// <param name="MenuText">菜单名称</param>
        /// <param name="MenuIndex">插入的位置</param>
        public ToolStripItem AddMenuItem(string ParentName, string MenuText, int MenuIndex)
        {
            ToolStripItem parent = null;
            // IndexOfKey matches Name, which the add methods set from the text, so a parent added
            // as "File" is found with "File". Only top-level items are searched.
            int i = mainmenu.Items.IndexOfKey(ParentName);
            if (i >= 0)
            {
                parent = (mainmenu.Items[i]);
            }

            var item = (ToolStripItem)((ToolStripMenuItem)parent).DropDownItems.Add(MenuText);
            // 保证是唯一的名字
            item.Name = MenuText;
            item.Overflow = ToolStripItemOverflow.AsNeeded;
            ((ToolStripMenuItem)parent).DropDownItems.Insert(MenuIndex, item);

            return item;
        }


        /// <summary>
        /// 更新菜单的状态
        /// </summary>
        /// <param name="name">菜单的名字</param>
        /// <param name="enabled">菜单的启用状态</param>
        /// <param name="visible">菜单的可见状态</param>
        public void UpdateMenuItemState(string name, bool enabled, bool visible)
        {
            // Drop-down children are not reached here, because only the top-level collection is
            // searched.
            int i = mainmenu.Items.IndexOfKey(name);
            if (i < 0)
            {
                return;
            }

            var menu = mainmenu.Items[i];
            if (menu == null)
            {
                return;
            }

            menu.Enabled = enabled;
            menu.Visible = visible;
        }



        /// <summary>
        /// 更新菜单的文本
        /// </summary>
        /// <param name="name">菜单的名字</param>
        /// <param name="newText">菜单的新文本</param>
        public void UpdateMenuItemText(string name, string newText)
        {
            int i = mainmenu.Items.IndexOfKey(name);
            if (i < 0)
            {
                return;
            }

            var menu = mainmenu.Items[i];
            if (menu == null)
            {
                return;
            }

            menu.Text = newText;
        }



        /// <summary>
        /// 更新菜单的Tag
        /// </summary>
        /// <param name="name"></param>
        /// <param name="tag"></param>
        public void UpdateMenuItemTag(string name, object tag)
        {
            int i = mainmenu.Items.IndexOfKey(name);
            if (i < 0)
            {
                return;
            }

            var menu = mainmenu.Items[i];
            if (menu == null)
            {
                return;
            }

            menu.Tag = tag;
        }

        #region IMenuItemMgr Members

        /// <summary>
        /// 清除所有菜单
        /// </summary>
        public void Reset()
        {
            // Clears only the strip. lastitem and _dicItemHandle keep their current values.
            mainmenu.Items.Clear();
            mainmenu.Invalidate();
        }

        #endregion
    }
}
