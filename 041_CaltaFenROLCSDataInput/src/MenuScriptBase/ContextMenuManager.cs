/*
 * Turns per-strip trees of menu item definitions into real ToolStrip items and keeps later state
 * changes in step. AddMenuItem stores each definition in an id cache and in the tree named by its
 * TargetMenuStrip. UpdataMenuStrip then walks each tree depth-first, creating menu items and group
 * separators once and caching them in _hasCreateItems, so repeated builds reuse the same controls.
 * Visibility and enabled changes go both to the built control, if any, and to the stored tree, and
 * visibility changes also re-evaluate neighbouring separators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using CaltaFen.ROL.UI.DataInput.New.ContextMenuBase;
using CaltaFen.ROL.ResourceManager;

namespace CaltaFen.ROL.CS.DataInput.MenuScriptBase
{
    /// <summary>
    /// 菜单管理器
    /// </summary>
    public class ContextMenuManager : CaltaFen.ROL.UI.DataInput.Plugin.IMenuOper, CaltaFen.ROL.UI.DataInput.Plugin.IMenuOperStatus
    {
        private Dictionary<string, ContextMenuStrip> _menuStrips;
        /// <summary>
        /// Holds one definition tree per TargetMenuStrip name, created on the first AddMenuItem for
        /// that name; a name with no matching strip gets a tree that is never built.
        /// </summary>
        private Dictionary<string, ContextItemTree> _menuContextTree;
        private Dictionary<string, ContextMenuItem> _menuItemCach;
        private bool _isInitResourceManager;
        /// <summary>
        /// key 菜单项Id
        /// </summary>
        private Dictionary<string, ToolStripItem> _hasCreateItems = new Dictionary<string, ToolStripItem>();

        public ContextMenuManager(Dictionary<string, ContextMenuStrip> menuStrips)
        {
            // On a null or empty dictionary the constructor returns early and leaves _menuStrips,
            // _menuContextTree and _menuItemCach null, so AddMenuItem, UpdataMenuStrip,
            // SetMenuItemVisible and SetMenuItemEnable then throw NullReferenceException.
            if (menuStrips == null || menuStrips.Count == 0)
            {
                return;
            }
            this._menuStrips = menuStrips;
            _menuContextTree = new Dictionary<string, ContextItemTree>(menuStrips.Count);

            _menuItemCach = new Dictionary<string, ContextMenuItem>();

        }

        /// <summary>
        /// 添加菜单项
        /// </summary>
        /// <param name="item">菜单项</param>
        public void AddMenuItem(ContextMenuItem item)
        {
            if (!_menuContextTree.ContainsKey(item.TargetMenuStrip))
            {
                _menuContextTree.Add(item.TargetMenuStrip, new ContextItemTree());
            }

            //菜单缓存
            _menuItemCach.Add(item.Id, item);

            // The cache Add runs first, so a duplicate Id throws ArgumentException before the
            // definition reaches the tree, although an empty tree for its target may already
            // exist.
            _menuContextTree[item.TargetMenuStrip].AddContextTreeItem(new ContextItemTreeItem(item));
        }

        /// <summary>
        /// 设置上下文菜单项的可见状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isVisible"></param>
        public void SetMenuItemVisible(string id, bool isVisible)
        {
            //如果以创建的菜单项(生成上下文菜单之后),则更新创建的菜单项
            if (_hasCreateItems.ContainsKey(id))
            {
                _hasCreateItems[id].Visible = isVisible;

                // This runs after Visible is set because the separator check reads each sibling's
                // Available state. The id must also be in _menuItemCach, or that dictionary's
                // indexer throws KeyNotFoundException.
                CheckIsShowSpe(id, isVisible);

            }


            //同步更新上下文item树中菜单项的状态
            if (_menuItemCach.ContainsKey(id) &&
                _menuContextTree.ContainsKey(_menuItemCach[id].TargetMenuStrip))
            {
                _menuContextTree[_menuItemCach[id].TargetMenuStrip].SetMenuItemVisible(id, isVisible);
            }


        }

        /// <summary>
        /// 设置菜单项的可用状态
        /// </summary>
        /// <param name="id"></param>
        /// <param name="enable"></param>
        public void SetMenuItemEnable(string id, bool enable)
        {
            if (_hasCreateItems.ContainsKey(id))
            {
                _hasCreateItems[id].Enabled = enable;
            }

            //同步更新上下文item树中菜单项的状态
            if (_menuItemCach.ContainsKey(id) &&
                _menuContextTree.ContainsKey(_menuItemCach[id].TargetMenuStrip))
            {
                _menuContextTree[_menuItemCach[id].TargetMenuStrip].SetMenuItemEnable(id, enable);
            }
        }

        /// <summary>
        /// 设置已创建菜单项的执行事件
        /// </summary>
        /// <param name="id">菜单项Id</param>
        /// <param name="handler">回调</param>
        public void SetMenuItemHandler(string id, EventHandler handler)
        {
            if (_hasCreateItems.ContainsKey(id))
            {
                // Handlers accumulate: subscribing the same delegate twice makes it run twice per
                // click, and built items already carry the definition's MenuClickHandler from
                // their creation.
                _hasCreateItems[id].Click += handler;
            }
        }

        /// <summary>
        /// 检测分割菜单的状态
        /// </summary>
        /// <param name="id">分割菜单ID</param>
        /// <param name="visible">该分割菜单 上下菜单是否可见</param>
        private void CheckIsShowSpe(string id, bool visible)
        {
            //分割菜单在一级菜单显示情况
            if (_menuItemCach[id].ParentId == "0")
            {
                // A ParentId of "0" marks a top-level item, so its siblings are the strip's own
                // Items, and passing true keeps the strip itself from being hidden.
                CheckIsShowSpe(_hasCreateItems[id].Owner.Items, true);
                return;
            }


            //分割菜单在下级菜单显示情况
            CheckIsShowSpe(((ToolStripMenuItem)_hasCreateItems[id].OwnerItem).DropDownItems, false);


        }

        /// <summary>
        /// 检测子项菜单里边 指定分割菜单状态是否相同
        /// </summary>
        /// <param name="childItems"></param>
        private void CheckIsShowSpe(ToolStripItemCollection childItems, bool isMenuStrip)
        {
            if (childItems == null || childItems.Count == 0)
            {
                return;
            }

            // lastVisible tracks whether an available non-separator item has appeared since the
            // previous separator or the start; isVisible tracks whether any child is available at
            // all.
            bool lastVisible = false;
            bool isVisible = false;
            //如果在相同的分割菜单中
            //可能分割菜单间没有子菜单
            foreach (ToolStripItem childItem in childItems)
            {
                // Available is read instead of Visible because the Visible getter also reports
                // false while the parent menu is closed. Example: A shown, S1, B hidden, S2, C
                // shown leaves S1 visible because A precedes it, and hides S2 because only the
                // hidden B lies between S1 and S2.
                isVisible |= childItem.Available;
                if (childItem is ToolStripSeparator)
                {
                    childItem.Visible = lastVisible;
                    lastVisible = false;
                }
                else
                {
                    lastVisible |= childItem.Available;
                }
            }

            // A trailing separator is hidden even when shown items precede it, since nothing
            // follows it to be separated.
            if (childItems[childItems.Count - 1] is ToolStripSeparator)
            {
                childItems[childItems.Count - 1].Visible = false;
            }

            if (isMenuStrip)
            {
                return;
            }
            else
            {
                // For a submenu, the owning item is hidden when no child is available and shown
                // again once any child is.
                childItems[0].OwnerItem.Available = isVisible;
            }
        }

        /// <summary>
        /// 更新已经关联菜单的菜单项
        /// </summary>
        public void UpdataMenuStrip()
        {
            // Resource setup comes first because newly created items load their images through
            // ResourceManage.
            InitResourceManager();
            foreach (var item in _menuStrips)
            {
                UpdataMenuStrip(item.Key);
            }
        }

        /// <summary>
        /// 初始化资源管理器
        /// </summary>
        public void InitResourceManager()
        {
            // Sets the static ResourceManage settings once per manager instance: the config path
            // points to resourceCfg.xml in the application base directory, and the theme is fixed.
            if (!_isInitResourceManager)
            {
                //简易资源管理器 初始化
                CaltaFen.ROL.ResourceManager.ResourceManage.xmlPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resourceCfg.xml");
                CaltaFen.ROL.ResourceManager.ResourceManage.ThemeName = "theme1";
                _isInitResourceManager = true;
            }
        }

        /// <summary>
        /// 更新指定菜单
        /// </summary>
        /// <param name="menuStripName"></param>
        public void UpdataMenuStrip(string menuStripName)
        {
            //是否以创建改菜单
            if (!_menuStrips.ContainsKey(menuStripName) ||
                !_menuContextTree.ContainsKey(menuStripName))
            {
                // A strip that never had an item added has no tree and is skipped here, as is a
                // tree whose name has no strip.
                return;
            }

            ContextItemTree itemTree = _menuContextTree[menuStripName];

            if (!itemTree.IsTree())
            {
                return;
            }

            ContextMenuStrip menuStrip = _menuStrips[menuStripName];


            //本次更新会生成完成的子树  而不会更新原有的子树

            CreateChildMenuItems(itemTree.TreeRoot, menuStrip);



        }

        #region MyRegion 创建子菜单
        /// <summary>
        /// 创建子菜单
        /// </summary>
        /// <param name="treeItem">当前子树item</param>
        /// <param name="parent">当前子菜单父作用域(ContextMenuStrip/ToolStripMenuItem)</param>
        private void CreateChildMenuItems(ContextItemTreeItem treeItem, object parent)
        {
            if (treeItem.ChildrenNodes == null || treeItem.ChildrenNodes.Count == 0)
            {
                return;
            }
            int index = 0;
            ToolStripItem childMenuItem;
            //遍历子树中的 菜单group
            //创建整棵菜单树
            foreach (var childGroup in treeItem.ChildrenNodes)
            {
                //创建指定菜单组下的所有子菜单项
                foreach (var childNode in childGroup.Value)
                {
                    // Depth-first: each item is created, then its own children are built under the
                    // returned control. A reused item that already has an owner stays where it is.
                    childMenuItem = CreateToolItemToParent(childNode.Value, parent);
                    CreateChildMenuItems(childNode.Value, childMenuItem);
                }



                //菜单组下都以便利 添加分割菜单
                //从第一组开始
                //最后一组结束处 不添加菜单组分割线
                if (index != treeItem.ChildrenNodes.Count - 1)
                {
                    // Separators go between groups only: with three groups, one follows group 0
                    // and one follows group 1, and none follows group 2.
                    CreateSpeItem(childGroup.Key, parent);
                }
                index++;
            }

        }

        /// <summary>
        /// 创建菜单分割
        /// </summary>
        /// <param name="groupKey">分割条标识key</param>
        /// <param name="parent">分割配置父作用域</param>
        private void CreateSpeItem(string groupKey, object parent)
        {
            ToolStripItem currItem;
            //分割菜单 根据菜单类型创建
            if (parent is ContextMenuStrip)
            {
                ContextMenuStrip strip = parent as ContextMenuStrip;
                // The cache key joins the group key and the parent's Name, for example
                // "g1_MenuFormEditor", so the same group key under another parent gets its own
                // separator.
                string key = groupKey + "_" + strip.Name;

                //缓存是否创建过
                if (this._hasCreateItems.ContainsKey(key))
                {
                    currItem = _hasCreateItems[key];
                }
                else
                {
                    currItem = new ToolStripSeparator();
                    this._hasCreateItems.Add(key, currItem);
                }

                //节点是否添加 以及 是否使用时新创建的 添加菜单分割组
                if (currItem.Owner == null)
                {
                    strip.Items.Add(currItem);
                }
            }
            else if (parent is ToolStripMenuItem)
            {
                ToolStripMenuItem item = parent as ToolStripMenuItem;
                string key = groupKey + "_" + item.Name;

                //缓存是否创建过
                if (this._hasCreateItems.ContainsKey(key))
                {
                    currItem = _hasCreateItems[key];
                }
                else
                {
                    currItem = new ToolStripSeparator();
                    this._hasCreateItems.Add(key, currItem);
                }

                //节点是否添加 以及 是否使用时新创建的 添加菜单分割组
                if (currItem.OwnerItem == null)
                {
                    item.DropDownItems.Add(currItem);
                }
            }
        }

        /// <summary>
        /// 创建菜单项
        /// </summary>
        /// <param name="item">菜单项内容</param>
        /// <param name="parent">菜单父作用域</param>
        /// <returns>生成的菜单项</returns>
        private ToolStripItem CreateToolItemToParent(ContextItemTreeItem item, object parent)
        {
            ToolStripItem currItem;
            //如果菜单出项现过
            //利用此处的改造 缓存了菜单项 可以实现菜单项的切换
            if (_hasCreateItems.ContainsKey(item.Id))
            {
                // A cached control is returned as it was first built; later changes to the
                // definition's title, name or image are not applied to it.
                currItem = _hasCreateItems[item.Id];
            }
            else
            {
                currItem = new ToolStripMenuItem(item.Title, null, item.MenuItem.MenuClickHandler);
                currItem.Name = item.Name;
                currItem.ToolTipText = item.Title;
                currItem.Image = string.IsNullOrEmpty(item.ImageCssClass) ? null
                                    : ResourceManage.GetImage(item.ImageCssClass);
                _hasCreateItems.Add(item.Id, currItem);
            }

            // For a parent other than a ContextMenuStrip or ToolStripMenuItem the item is still
            // created and cached but is not attached anywhere.
            if (parent is ContextMenuStrip)
            {
                if (currItem.Owner == null)
                {
                    ((ContextMenuStrip)parent).Items.Add(currItem);
                }
            }
            else if (parent is ToolStripMenuItem)
            {
                if (currItem.OwnerItem == null)
                {
                    ((ToolStripMenuItem)parent).DropDownItems.Add(currItem);
                }
            }


            return currItem;
        }
        #endregion
    }
}
