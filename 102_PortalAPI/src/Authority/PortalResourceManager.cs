/*
 * Exposes the portal's tab and module tree, held by PortalDefinition, and its catalogue of
 * layouts, containers and module groups, held by PortalDecribption, behind permission checks made
 * with AuthorityJudger. Reads filter out tabs and modules the caller cannot view. Writes require
 * view rights plus edit or delete rights on the tab, its parent or the module, and throw
 * AuthorizationException when any right is missing. Code and title uniqueness is checked against
 * every tab in PortalDefinition.AllTab, regardless of rights, and a clash throws
 * PortalResourceExcepttion. Many methods resolve tabs through GetTab and so inherit its view check
 * before applying their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using CaltaFen.Nep;
using com.miletra.authority;
using CaltaFen.ROL.Authority;

namespace Portal.API.Authority
{
    /// <summary>
    /// 页面资源管理
    /// </summary>
    public class PortalResourceManager : IPortalResourceManager
    {
        #region IPortalResourceManager 成员

        /// <summary>
        /// Created once per instance from the context passed to GenerateInstance; every rights
        /// check in the class goes through it.
        /// </summary>
        private AuthorityJudger _judger;

        /// <summary>
        /// The constructor is private, so this factory is the only way to obtain an instance.
        /// </summary>
        public static IPortalResourceManager GenerateInstance(IContext rolContext)
        {
            return new PortalResourceManager(rolContext);
        }

        private PortalResourceManager(IContext rolContext)
        {
            _judger = new AuthorityJudger(rolContext);            
        }

        /// <summary>
        /// Each tab in AllTab is counted on its own key, so a viewable child under a hidden parent
        /// still counts. For example, 5 tabs of which 3 are viewable give 3.
        /// </summary>
        public int TabCount
        {
            get
            {
                ArrayList tabs = PortalDefinition.AllTab;
                int tempCount = 0;
                for (int i = 0; i < tabs.Count; i++)
                {
                    if (_judger.HasViewRight(((PortalDefinition.Tab)tabs[i]).ResKey))
                    {
                        tempCount++;
                    }
                }
                return tempCount;
            }
        }

        /// <summary>
        /// Returned as PortalDefinition reports it, with no rights check.
        /// </summary>
        public PortalDefinition.Tab CurrentTab
        {
            get
            {
                return PortalDefinition.CurrentTab;
            }
        }

        /// <summary>
        /// Returns null when no tab has this reference, but throws AuthorizationException when the
        /// tab exists and is not viewable, so callers must handle both outcomes.
        /// </summary>
        public PortalDefinition.Tab GetTab(string reference)
        {
            PortalDefinition.Tab desTab = PortalDefinition.Load().GetTab(reference);
            // 该标签权限验证
            if (desTab != null && !_judger.HasViewRight(desTab.ResKey))
            {
                throw new AuthorizationException();
            }
            return desTab;
        }

        /// <summary>
        /// Builds a new list of the viewable root tabs in their original order; the source list is
        /// not modified.
        /// </summary>
        public ArrayList GetRootTabs()
        {
            ArrayList rootTabs = PortalDefinition.RootTabs;
            ArrayList tempTabs = new ArrayList();
            for (int i = 0; i < rootTabs.Count; i++)
            {
                if (_judger.HasViewRight(((PortalDefinition.Tab)rootTabs[i]).ResKey))
                {
                    tempTabs.Add(rootTabs[i]);
                } 
            }
            return tempTabs;
        }

        /// <summary>
        /// Returns only the viewable direct children, in order, not deeper descendants. GetTab
        /// already throws AuthorizationException for a parent the caller cannot view.
        /// </summary>
        public ArrayList GetChildTabs(string reference)
        {
            ArrayList childTabs = new ArrayList();
            PortalDefinition.Tab parentTab = this.GetTab(reference);
            if (!_judger.HasViewRight(parentTab.ResKey))
            {
                return childTabs;
            }
            foreach (PortalDefinition.Tab t in parentTab.tabs)
            {
                if (_judger.HasViewRight(t.ResKey))
                {
                    childTabs.Add(t);
                }
            }
            return childTabs;
        }

        /// <summary>
        /// Both the tab that holds the module and the module itself must be viewable. The two
        /// lookups are made separately, each by the module reference.
        /// </summary>
        public PortalDefinition.Module GetModule(string modRef)
        {
            PortalDefinition.Tab parentTab = PortalDefinition.Load().GetTabByModule(modRef);
            if (!_judger.HasViewRight(parentTab.ResKey))
            {
                throw new AuthorizationException();
            }
            PortalDefinition.Module desModule = PortalDefinition.Load().GetModule(modRef);
            if (!_judger.HasViewRight(desModule.ResKey))
            {
                throw new AuthorizationException();
            }
            return desModule;
        }

        /// <summary>
        /// Only the owning tab's view right is checked here; the module's own key is not.
        /// </summary>
        public PortalDefinition.Tab GetTabByModule(string modRef)
        {
            PortalDefinition.Tab desTab = PortalDefinition.Load().GetTabByModule(modRef);
            if (!_judger.HasViewRight(desTab.ResKey))
            {
                throw new AuthorizationException();
            }
            return desTab;
        }
        #endregion

        #region IPortalResourceManager 成员
        /// <summary>
        /// Deleting needs the view right, checked through GetTab, and the delete right on the tab.
        /// withSubtab is passed to PortalDefinition.DeleteTab unchanged.
        /// </summary>
        public bool DeleteTab(string reference, bool withSubtab)
        {
            PortalDefinition.Tab tab = this.GetTab(reference);
            // 标签删除的权限验证
            if (!_judger.HasDeleteRight(tab.ResKey))
            {
                throw new AuthorizationException();
            }
            return PortalDefinition.Load().DeleteTab(reference, withSubtab);
        }

        /// <summary>
        /// Returns false for an unknown reference. When the new tab data carries a different
        /// reference, that code must not already belong to any tab. So renaming A to an existing B
        /// throws, while keeping A's own code passes.
        /// </summary>
        public bool UpdateTab(string reference, PortalDefinition.Tab tab)
        {
            PortalDefinition.Tab desTab = this.GetTab(reference);
            if (desTab == null)
            {
                return false;
            }
            // 更新权限验证
            if (!_judger.HasEditRight(desTab.ResKey))
            {
                throw new AuthorizationException();
            }
            if (!desTab.reference.Equals(tab.reference))
            {
                if (this.ReNamedTab(tab.reference))
                    throw new PortalResourceExcepttion("该页面代码已经被使用");
            }
            return PortalDefinition.Load().UpdateTab(reference, tab);
        }

        /// <summary>
        /// An empty or null parentRef inserts at the top level with no parent check, and an unknown
        /// parent reference also skips the edit check. The new code must not be used by any
        /// existing tab.
        /// </summary>
        public bool InsertTab(string parentRef, PortalDefinition.Tab tab)
        {
            if (!string.IsNullOrEmpty(parentRef))
            {
                PortalDefinition.Tab parentTab = this.GetTab(parentRef);
                if (parentTab != null && !_judger.HasEditRight(parentTab.ResKey))
                {
                    throw new AuthorizationException();
                }
            }
            if (this.ReNamedTab(tab.reference))
                throw new PortalResourceExcepttion("该页面代码已经被使用");
            return PortalDefinition.Load().InsertTab(parentRef, tab);
        }

        /// <summary>
        /// Position is the tab's index among its siblings, or among the root tabs when it has no
        /// parent. Index 0 cannot move up and returns false. Example: a tab at position 2 swaps
        /// with the sibling at index 1. Rights are checked in exchangeTabs.
        /// </summary>
        public bool MoveTabUp(string tabRef)
        {
            PortalDefinition.Tab parenct = PortalDefinition.Load().GetTab(tabRef).parent;
            int tabPosition = PortalDefinition.Load().GetTab(tabRef).Position;
            if (tabPosition < 1)
            {
                return false;
            }

            if (parenct != null)
            {
                return this.exchangeTabs(parenct.reference, tabRef, ((PortalDefinition.Tab)parenct.tabs[tabPosition - 1]).reference);
            }
            else
            {
                return this.exchangeTabs(string.Empty, tabRef, ((PortalDefinition.Tab)PortalDefinition.Load().tabs[tabPosition - 1]).reference);
            }
        }

        public bool MoveTabDown(string tabRef)
        {
            PortalDefinition.Tab parenct = PortalDefinition.Load().GetTab(tabRef).parent;
            int tabPosition = PortalDefinition.Load().GetTab(tabRef).Position;
            // Returns false when the position is negative or the tab is already last among its
            // siblings, for example position 3 of four siblings.
            if (tabPosition < 0
                || (parenct != null && tabPosition == parenct.tabs.Count - 1)
                || (parenct == null && tabPosition == PortalDefinition.Load().tabs.Count - 1))
            {
                return false;
            }

            if (parenct != null)
            {
                return this.exchangeTabs(parenct.reference, tabRef, ((PortalDefinition.Tab)parenct.tabs[tabPosition + 1]).reference);
            }
            else
            {
                return this.exchangeTabs(string.Empty, tabRef, ((PortalDefinition.Tab)PortalDefinition.Load().tabs[tabPosition + 1]).reference);
            }
        }

        /// <summary>
        /// All three tabs are fetched through GetTab before any edit check, so view rights on each
        /// are needed as well. Edit rights are then required on both swapped tabs, and on the
        /// parent unless parentRef is empty, which marks root-level tabs.
        /// </summary>
        private bool exchangeTabs(string parentRef, string ref1, string ref2)
        {
            PortalDefinition.Tab parenct = this.GetTab(parentRef);
            PortalDefinition.Tab tab1 = this.GetTab(ref1);
            PortalDefinition.Tab tab2 = this.GetTab(ref2);
            if (!string.IsNullOrEmpty(parentRef) && !_judger.HasEditRight(parenct.ResKey))
            {
                throw new AuthorizationException();
            }
            if (!_judger.HasEditRight(tab1.ResKey))
            {
                throw new AuthorizationException();
            }
            if (!_judger.HasEditRight(tab2.ResKey))
            {
                throw new AuthorizationException();
            }
            return PortalDefinition.Load().ExchangeTab(parentRef, ref1, ref2);
        }

        /// <summary>
        /// Modules of a tab the caller cannot view are skipped even when the module itself is
        /// viewable. The result is a flat list in AllTab order.
        /// </summary>
        public ArrayList GetAllModules()
        {
            ArrayList moduleList = new ArrayList();
            ArrayList tabsList= PortalDefinition.AllTab;
            foreach (PortalDefinition.Tab t in tabsList)
            {
                if (_judger.HasViewRight(t.ResKey))
                {
                    foreach (PortalDefinition.Module m in t.modules)
                    {
                        if (_judger.HasViewRight(m.ResKey))
                        {
                            moduleList.Add(m);
                        }
                    }
                }
            }
            return moduleList;
        }

        /// <summary>
        /// Searches depth-first: the tab's own modules are tried first, then each viewable child
        /// tab in order through a recursive call. The first viewable module with a matching
        /// reference is returned. Null means no viewable match, including for an unknown tabRef.
        /// </summary>
        public PortalDefinition.Module GetModule(string tabRef, string modRef)
        {
            PortalDefinition.Tab tab = GetTab(tabRef);
            if (tab == null) { return null; }

            foreach (PortalDefinition.Module module in tab.modules)
            {
                if (module.reference.Equals(modRef) && _judger.HasViewRight(module.ResKey))
                {
                    return module;
                }
            }

            foreach (PortalDefinition.Tab childTab in tab.tabs)
            {
                if (!_judger.HasViewRight(childTab.ResKey))
                {
                    continue;
                }
                PortalDefinition.Module module = GetModule(childTab.reference, modRef);
                if (module != null)
                {
                    return module;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false instead of throwing when the module or its tab cannot be found. Otherwise
        /// both the edit right on the tab and the delete right on the module are required.
        /// </summary>
        public bool DeleteModule(string modRef)
        {
            PortalDefinition.Tab parrentTab = PortalDefinition.Load().GetTabByModule(modRef);
            if (parrentTab == null) { return false; }
            PortalDefinition.Module module = PortalDefinition.Load().GetModule(modRef);
            if (module == null) { return false; }
            if (!_judger.HasEditRight(parrentTab.ResKey))
            {
                throw new AuthorizationException();
            }
            if (!_judger.HasDeleteRight(module.reskey))
            {
                throw new AuthorizationException();
            }
            return PortalDefinition.Load().DeleteModule(parrentTab, modRef);
        }

        /// <summary>
        /// The current tab is found from modRef, and tabRef names the destination. Staying in the
        /// same tab updates in place and checks only that a changed title is unused by any module.
        /// Moving to another tab also needs the edit right on the destination, checks only that a
        /// changed code is unused, and deletes from the old tab before inserting into the new one.
        /// </summary>
        public bool UpdateModule(string tabRef, string modRef, PortalDefinition.Module module)
        {
            PortalDefinition.Tab parentTab = PortalDefinition.Load().GetTabByModule(modRef);
            if (parentTab == null) { return false; }

            PortalDefinition.Module oldModule = GetModule(parentTab.reference, modRef);
            if (oldModule == null) { return false; }

            if (!_judger.HasEditRight(parentTab.ResKey))
            {
                throw new AuthorizationException();
            }
            if (!_judger.HasEditRight(oldModule.reskey))
            {
                throw new AuthorizationException();
            }
            if (tabRef.Equals(parentTab.reference))
            {
                if (!oldModule.title.Equals(module.title))
                {
                    if (this.ReNamedModuleTitle(module.title))
                        throw new PortalResourceExcepttion("该模块标题已经被使用");
                }
                return PortalDefinition.Load().UpdateModule(parentTab, modRef, module);
            }
            else
            {
                PortalDefinition.Tab newTab = GetTab(tabRef);
                if (!_judger.HasEditRight(newTab.ResKey))
                {
                    throw new AuthorizationException();
                }
                if (!oldModule.reference.Equals(module.reference))
                {
                    if (this.ReNamedModule(module.reference))
                        throw new PortalResourceExcepttion("该模块代码已经被使用");
                }
                // && stops after a failed delete, so the insert runs only when the delete returned
                // true, and the result is true only when both succeed.
                return PortalDefinition.Load().DeleteModule(parentTab, modRef) && PortalDefinition.Load().InsertModule(tabRef, module);
            }
        }

        /// <summary>
        /// GetTab supplies the view check on the target tab, and the module code must not be used
        /// by any module in any tab.
        /// </summary>
        public bool InsertModule(string tabRef, PortalDefinition.Module module)
        {
            PortalDefinition.Tab parentTab = GetTab(tabRef);
            if (!_judger.HasEditRight(parentTab.ResKey))
            {
                throw new AuthorizationException();
            }
            if (this.ReNamedModule(module.reference))
                throw new PortalResourceExcepttion("该模块代码已经被使用");
            return PortalDefinition.Load().InsertModule(tabRef, module);
        }
        #endregion

        #region IPortalResourceManager 成员
        /// <summary>
        /// Appends to the caller's list without clearing it, so calling twice with the same list
        /// duplicates every layout. No rights are checked.
        /// </summary>
        public void LoadLayouts(List<RolLayout> layouts)
        {
            List<RolLayout> layoutSource = PortalDecribption.Load().Layouts;
            foreach (RolLayout layout in layoutSource)
            {
                layouts.Add(layout);
            }
            return;
        }

        /// <summary>
        /// Works like LoadLayouts, for containers: appended rather than replaced, and unfiltered.
        /// </summary>
        public void LoadContainor(List<RolContainer> containers)
        {
            List<RolContainer> containerSource = PortalDecribption.Load().Containers;
            foreach (RolContainer container in containerSource)
            {
                containers.Add(container);
            }
            return;
        }

        /// <summary>
        /// 获取用户的访问模块（管理员可见所有模块）
        /// </summary>
        /// <param name="operatorKey"></param>
        /// <param name="moduleGroups"></param>
        public void LoadModules(int operatorKey, List<RolModuleGroup> moduleGroups)
        {            
            // Builds a fresh group with the same Code for each source group. It holds that group's
            // public modules, or all its modules when the operator is an administrator, and groups
            // left empty are omitted. Example: a group of three modules with one public gives a
            // non-admin a one-module group. The source groups are not modified.
            com.miletra.authority.actors.ActorManager actorManager = com.miletra.authority.Integration.Default.ActorManager;
            bool isAdmin = actorManager.IsAdministrator(operatorKey);
            List<RolModuleGroup> allGroups = PortalDecribption.Load().ModuleGroups;
            RolModuleGroup groupTemp;
            foreach (RolModuleGroup group in allGroups)
            {
                groupTemp = new RolModuleGroup(group.Code);
                foreach (RolModule mode in group.Modules)
                {
                    if (mode.IsPublic || isAdmin)
                    {
                        groupTemp.Modules.Add(mode);
                    }
                }
                if (groupTemp.Modules.Count > 0)
                    moduleGroups.Add(groupTemp);
            }
        }

        /// <summary>
        /// 获取所有的模块
        /// </summary>
        /// <param name="moduleGroups"></param>
        public void LoadModules(List<RolModuleGroup> moduleGroups)
        {
            // Adds the source group objects themselves, with all their modules and no rights
            // check, unlike the overload that takes an operator key.
            List<RolModuleGroup> allGroups = PortalDecribption.Load().ModuleGroups;
            foreach (RolModuleGroup group in allGroups)
            {
                moduleGroups.Add(group);
            }
            return;
        }

        /// <summary>
        /// 复制页面
        /// </summary>
        /// <param name="resourceTabRef">源页面</param>
        /// <param name="newTabRef">新页面代码</param>
        /// <param name="newTabTitle">新页面简称</param>
        /// <param name="newParent">新页面的父页面.为null则没有父页面</param>
        /// <returns>成功返回true反之返回false</returns>
        public bool CopyTab(string resourceTabRef, string newTabRef, string newTabTitle, string newParent)
        {
            // Any empty argument returns false before the source tab is looked up; only newParent
            // may be empty, for a top-level copy.
            if (string.IsNullOrEmpty(resourceTabRef))
            {
                return false;
            }
            if (string.IsNullOrEmpty(newTabRef))
            {
                return false;
            }
            if (string.IsNullOrEmpty(newTabTitle))
            {
                return false;
            }

            // 权限验证
            PortalDefinition.Tab copyedTab = this.GetTab(resourceTabRef);
            // Copying needs the view right on the source and, when a new parent is given and
            // exists, the edit right on that parent. As in InsertTab, an unknown parent skips the
            // edit check.
            if (!_judger.HasViewRight(copyedTab.reskey))
            {
                throw new AuthorizationException();
            }
            if (!string.IsNullOrEmpty(newParent))
            {
                PortalDefinition.Tab parentTab = this.GetTab(newParent);
                if (parentTab != null && !_judger.HasEditRight(parentTab.ResKey))
                {
                    throw new AuthorizationException();
                }
            }

            // 执行copy操作
            return PortalDefinition.Load().CopyTab(resourceTabRef, newTabRef, newTabTitle, newParent);
        }
        #endregion

        #region IPortalResourceManager 成员

        /// <summary>
        /// True when any tab in AllTab has exactly this title, compared case-sensitively by
        /// string.Equals, whatever the caller's rights.
        /// </summary>
        public bool ReNamedTabTitle(string title)
        {
            ArrayList tablist = PortalDefinition.AllTab;
            foreach (PortalDefinition.Tab t in tablist)
            {
                if (t.title.Equals(title))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same scan as ReNamedTabTitle, but on tab codes; InsertTab and UpdateTab use it to reject
        /// a code that is already taken.
        /// </summary>
        private bool ReNamedTab(string code)
        {
            ArrayList tablist = PortalDefinition.AllTab;
            foreach (PortalDefinition.Tab t in tablist)
            {
                if (t.reference.Equals(code))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Scans every module of every tab in AllTab for an exact title match; UpdateModule uses it
        /// when a title changes.
        /// </summary>
        public bool ReNamedModuleTitle(string title)
        {
            ArrayList tablist = PortalDefinition.AllTab;
            foreach (PortalDefinition.Tab t in tablist)
            {
                foreach (PortalDefinition.Module m in t.modules)
                {
                    if (m.title.Equals(title))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans every module in every tab for an exact code match; InsertModule and UpdateModule
        /// use it to reject a code that is already taken.
        /// </summary>
        private bool ReNamedModule(string code)
        {
            ArrayList tablist = PortalDefinition.AllTab;
            foreach (PortalDefinition.Tab t in tablist)
            {
                foreach (PortalDefinition.Module m in t.modules)
                {
                    if (m.reference.Equals(code))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports whether any module in the given tab already uses this cell id, after GetTab's
        /// view check.
        /// </summary>
        private bool ReUseredCell(string tabRef, string cellId)
        {
            PortalDefinition.Tab p = GetTab(tabRef);
            foreach (PortalDefinition.Module m in p.modules)
            {
                if (m.cellid.Equals(cellId))
                    return true;
            }
            return false;
        }
        #endregion

        #region IPortalResourceManager 成员

        /// <summary>
        /// Scans every group without stopping at the first hit, so when several modules share a
        /// code the last one found wins. Returns null when none matches. A null code throws
        /// NullReferenceException as soon as any module is visited.
        /// </summary>
        public RolModule GetModuleByCode(string code)
        {
            List<RolModuleGroup> moduleGroups = PortalDecribption.Load().ModuleGroups;
            RolModule result = null;
            foreach (RolModuleGroup moduleGroup in moduleGroups)
            {
                foreach (RolModule module in moduleGroup.Modules)
                {
                    if (code.Equals(module.Code))
                    {
                        result = module;
                    }
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 将参数转转成参数链表
        /// </summary>
        /// <param name="paramlink"></param>
        /// <returns>成功返回组合好的链表，失败返回空链表</returns>
        public ArrayList ParamToList(string paramlink)
        {
            // Passes straight through to PortalDefinition, with no rights check.
            return PortalDefinition.Load().ParamToList(paramlink);
        }


        /// <summary>
        /// 将参数链表组合成参数
        /// </summary>
        /// <param name="paramlist"></param>
        /// <returns>成功返回分割好的链表，失败返回空链表</returns>
        public string ParamToStr(ArrayList paramlist)
        {
            // The same pass-through as ParamToList, in the other direction.
            return PortalDefinition.Load().ParamToStr(paramlist);
        }
    }
}
