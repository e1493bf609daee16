/*
 * Builds permission-filtered portal menus from a tree of PortalDefinition.Tab objects, each tab
 * holding child tabs and modules. BuildMenuItems walks the tabs recursively, asking the portal
 * resource category whether the user may act on each tab, and turns visible tabs into nested
 * WebMenuItem objects. The client-side path loads the whole portal from PortalDao and prunes it in
 * three passes. GetCanReadPortal drops unreadable tabs and modules, CsEnable keeps only module
 * types listed in the module description, and RemoveEmptyTabs then strips tabs left with neither
 * children nor modules.
 */
using System;
using System.Collections;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.ROL.UI.Controls;
using System.Collections.Generic;
using Portal.API.Authority;

namespace Portal.API
{
    public class PortalMenuMaker
    {
        /// <summary>
        /// Returns one menu item per permitted tab at this level, in input order. A tab that fails
        /// the check is skipped together with its whole subtree, because the recursion into
        /// tab.tabs only happens for permitted tabs.
        /// </summary>
        public static WebMenuItem[] BuildMenuItems(int userId, ArrayList tabs)
        {
            List<WebMenuItem> list = new List<WebMenuItem>();
            DisplayTabItem item;
            WebMenuItem child;
            foreach (PortalDefinition.Tab tab in tabs) 
            {
                item = BuildDisplayTabItem(tab, userId);
                if (item != null) 
                {
                    // Tabs without a module get the inert "javascript:;" link, so the menu entry
                    // only opens its submenu.
                    child = new WebMenuItem(item.Reference, item.Text, item.HasModule ? item.URL : "javascript:;", null);
                    if (tab.NewWindowOpen)
                    {
                        child.Target = "_blank";
                    }
                    list.Add(child);
                    // The item is added to the list before its children are set; this is safe
                    // because the list holds the same object.
                    child.Childs = BuildMenuItems(userId, tab.tabs);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Looks up the category on every call and returns null both when the category is missing
        /// and when canAct denies the tab, so either case hides the tab in BuildMenuItems.
        /// </summary>
        private static DisplayTabItem BuildDisplayTabItem(PortalDefinition.Tab t, int userId)
        {
            ResourceCategory category = Integration.Default.getResourceCategory(PortalResourceCategory.Code);
            DisplayTabItem item;
            if (category != null && category.ResourceJudger.canAct(userId, t.ResKey, 0))
            {
                item = new DisplayTabItem(t, false);
                return item;
            }
            return null;
        }

        #region 客户端菜单

        /// <summary>
        /// 得到客户端菜单信息
        /// </summary>
        /// <returns></returns>
        public static IList GetCsMenuItems(int userId)
        {
            PortalDao dao = new PortalDao();
            ArrayList portal = dao.GetPortal();
            ArrayList items = GetCanReadPortal(userId, portal);
            // Runs backwards because RemoveEmptyTabs may remove the current entry from items, and
            // reverse order keeps the remaining indices valid.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                RemoveEmptyTabs(items, (PortalDefinition.Tab)items[i]);
            }
            return items;
        }

        /// <summary>
        /// Walks the tabs from last to first, so the returned list is in reverse order: input [A,
        /// B, C] with all readable yields [C, B, A]. Modules are removed from the passed-in tab
        /// objects themselves, and tab.tabs is replaced by the filtered child list. A null judger
        /// returns an empty list, which hides the whole portal. A userId of 1 sets isAdmin, which
        /// CsEnable uses to also require AllowAdminAccess.
        /// </summary>
        private static ArrayList GetCanReadPortal(int userId, ArrayList tabs)
        {
            bool isAdmin = userId == 1;
            ArrayList items = new ArrayList();
            com.miletra.authority.AuthorityJudger judger = Integration.Default.GetJudger(PortalResourceCategory.Code);
            if (judger == null)
            {
                return items;
            }
            PortalDefinition.Tab tab;
            for (int i = tabs.Count - 1; i >= 0; i--)
            {
                if (judger.canAct(userId, ((PortalDefinition.Tab)tabs[i]).ResKey, 0))
                {
                    tab = (PortalDefinition.Tab)tabs[i];
                    // Reverse iteration lets RemoveAt(j) run without shifting modules that are
                    // still to be checked.
                    for (int j = tab.modules.Count - 1; j >= 0; j--)
                    {
                        if (!judger.canAct(userId, ((PortalDefinition.Module)tab.modules[j]).ResKey, 0)
                            || !CsEnable(((PortalDefinition.Module)tab.modules[j]).type, isAdmin))
                        {
                            tab.modules.RemoveAt(j);
                        }
                    }
                    if (tab.tabs != null && tab.tabs.Count > 0)
                    {
                        tab.tabs = GetCanReadPortal(userId, tab.tabs);
                    }
                    items.Add(tab);
                }
            }
            return items;
        }

        /// <summary>
        /// Works bottom-up: children are pruned first, so a tab whose subtabs were all removed and
        /// which has no modules of its own is itself removed from its parent list.
        /// </summary>
        private static void RemoveEmptyTabs(ArrayList tabs, PortalDefinition.Tab tab)
        {
            if (tab.tabs != null && tab.tabs.Count > 0)
            {
                for (int i = tab.tabs.Count - 1; i >= 0; i--)
                {
                    RemoveEmptyTabs(tab.tabs, (PortalDefinition.Tab)tab.tabs[i]);
                }
            }
            if (tab.tabs == null || tab.tabs.Count < 1)
            {
                if (tab.modules == null || tab.modules.Count < 1)
                {
                    tabs.Remove(tab);
                }
            }
        }

        /// <summary>
        /// Reloads the module description on every call and scans every group for a module whose
        /// Code equals the type. For example, an admin and a matching module with AllowAdminAccess
        /// false gives no match, so the module is removed from the client menu.
        /// </summary>
        private static bool CsEnable(string type, bool isAdmin)
        {
            PortalDecribption pd = PortalDecribption.Load();
            IList<RolModuleGroup> modeuleGroups = pd.ModuleGroups;
            foreach (RolModuleGroup group in modeuleGroups)
            {
                foreach (RolModule module in group.Modules)
                {
                    if (module.Code == type)
                    {
                        if (!isAdmin || module.AllowAdminAccess)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion
    }
}
