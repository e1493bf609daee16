/*
 * Keeps the portal's page tree in memory: a list of root Tab objects, each holding child Tabs and
 * Module entries, alongside small classes shaped for XML serialization (roles, module settings,
 * module parameters). The static Load builds one shared PortalDefinition from PortalDao on first
 * use and caches it until ReSetCache clears it, and static accessors such as RootTabs, AllTab and
 * CurrentTab read through that cache. Lookups walk the tree depth-first, checking a tab before its
 * children. The tab and module mutators first edit the tree of the instance they are called on,
 * then clear the cache and forward the change to PortalDao, so the next Load rebuilds from the
 * data store. Save validates reference uniqueness and writes the instance to the configured XML
 * file.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Portal.API;
using System.Text;
using com.miletra.authority;
using com.miletra.authority.resources;
using System.Collections;
using Portal.API.Authority;
using com.miletra.authority.cache;

namespace Portal
{
    /// <summary>
    /// Summary description for PortalDefinition
    /// </summary>
    [Serializable]
    public class PortalDefinition
    {
        private const string LoadPortalTag = "DB";

        /// <summary>
        /// Root tabs of this definition; each Tab holds its own children and modules, so this list
        /// is the entry point for every tree walk below. It is public so XmlSerializer writes it in
        /// Save.
        /// </summary>
        public ArrayList tabs = new ArrayList();
        /// <summary>
        /// Data access object created per instance; the mutators forward their changes here after
        /// editing the in-memory tree.
        /// </summary>
        private PortalDao _dao;
        /// <summary>
        /// Shared cached definition returned by Load; null means it is rebuilt from PortalDao on
        /// the next Load. ReSetCache and a failed IsValid set it back to null.
        /// </summary>
        private static PortalDefinition _default;
        /// <summary>
        /// Guards the rebuild in Load so concurrent first requests create only one definition.
        /// </summary>
        private static readonly object _loadLock = new object();
        /// <summary>
        /// Code, title and module type of the built-in management page. Tab code and module code
        /// are the same string, which IsValid allows because tab and module references are checked
        /// in separate tables.
        /// </summary>
        internal const string PortalManageTabCode = "portalmanage";
        internal const string PortalManageTabTitle = "门户管理";
        internal const string PortalManageModulesCode = "portalmanage";
        internal const string PortalManageModulesTitle = "门户管理";
        internal const string PortalManageModulesType = "PortalManager";

        #region 内置页面与小页面的Code, Title, Type常量

        /// <summary>
        /// Code and title of the built-in user-profile page; GetUserProfileTab looks this code up,
        /// case-insensitively, through GetTab.
        /// </summary>
        internal const string PortalUserProfileTabCode = "userProfile";
        internal const string PortalUserProfileTabTitle = "个人信息管理";

        /// <summary>
        /// Module code, title and type for the user-profile module; as with the management page,
        /// the module code equals the tab code.
        /// </summary>
        internal const string PortalUserProfileModulesCode = "userProfile";
        internal const string PortalUserProfileModulesTitle = "个人信息管理";
        internal const string PortalUserProfileModulesType = "UserProfile";
        #endregion

        /// <summary>
        /// Every instance gets its own PortalDao; the tab list starts empty until Load or the
        /// serializer fills it.
        /// </summary>
        public PortalDefinition()
        {
            this._dao = new PortalDao();
        }

        /// <summary>
        /// 递归查寻标签列表中的标签。
        /// </summary>
        /// <param name="tabList">当前需要查询的标签列表，目前从根节点开始，向下传递。</param>
        /// <param name="reference">需要查找的标签Ref，大小写不敏感。</param>
        /// <returns>返回查找到的标签，null表示没有找到。</returns>
        private Tab InternalGetTab(ArrayList tabList, string reference)
        {
            // Depth-first, pre-order search: each tab is compared before its subtree is searched,
            // so the first match in that order wins. The comparison ignores case, so "Home" and
            // "HOME" both find a tab whose reference is "home". A null reference would throw here,
            // which is why GetTab filters null and empty first.
            reference = reference.ToLower(System.Globalization.CultureInfo.InvariantCulture);

            // A tab without a child list ends this branch of the recursion.
            if (tabList == null)
                // We didn't find
                return null;

            Tab subPage;

            foreach (Tab thisTab in tabList)
            {
                if (String.Compare(thisTab.reference, reference, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    return thisTab;
                }
                // Not this tab: search its whole subtree before moving on to the next sibling.
                subPage = InternalGetTab(thisTab.tabs, reference);
                if (subPage != null)
                {
                    return subPage;
                }
            }
            // Did not find it in the child tabs
            return null;
        }

        /// <summary>
        /// 查通过标签Ref查找标签。
        /// </summary>
        /// <param name="reference">标签Ref。</param>
        /// <returns>返回查找到的标签，null表示没有找到。</returns>
        public Tab GetTab(String reference)
        {
            Tab page = null;
            // Null or empty references short-circuit to null without walking the tree.
            if (!String.IsNullOrEmpty(reference))
                page = InternalGetTab(this.tabs, reference);
            return page;
        }

        /// <summary>
        /// 获取所有的根标签
        /// </summary>
        /// <returns>返回所有的根标签</returns>
        public static ArrayList RootTabs
        {
            get
            {
                // Returns the cached instance's own list, not a copy, so changes made to it change
                // the shared cache.
                PortalDefinition prtDef = Load();
                // 从数据库返回的根菜单集合
                ArrayList tabs = prtDef.tabs;
                return tabs;
            }
        }

        /// <summary>
        /// 获取所有的标签
        /// </summary>
        public static ArrayList AllTab
        {
            get
            {
                // The result starts with a copy of the root list, then each root's descendants are
                // appended in pre-order. Example: roots A and B, where A has child A1 with child
                // A1a and B has child B1, gives A, B, A1, A1a, B1.
                ArrayList tabs = new ArrayList(Load().tabs);

                // A second copy is what gets iterated, so adding to the result list inside the
                // loop does not disturb the enumeration.
                ArrayList tabs2 = new ArrayList(Load().tabs);
                foreach (Tab tab in tabs2)
                {
                    foreach (Tab t in GetChildTab(tab))
                    {
                        tabs.Add(t);
                    }
                }

                return tabs;
            }
        }

        /// <summary>
        /// 获取某页面的所有下级页面
        /// </summary>
        protected static ArrayList GetChildTab(Tab tab)
        {
            // Flattens all descendants of the tab, excluding the tab itself, in pre-order: each
            // child is followed by its own descendants before the next child.
            ArrayList tabs = new ArrayList();
            // A null or empty child list yields an empty list, which also ends the recursion.
            if (tab.tabs == null || tab.tabs.Count == 0)
            {
                // 已经没有下级页面
                return tabs;
            }

            foreach (Tab t in tab.tabs)
            {
                tabs.Add(t);
                foreach (Tab t1 in GetChildTab(t))
                {
                    tabs.Add(t1);
                }
            }
            return tabs;
        }

        /// <summary>
        /// 获取某页面的所属的小页对象
        /// </summary>
        protected static ArrayList GetModules(Tab tab)
        {
            // Copies the tab's own modules first, then appends those of each descendant in
            // pre-order. The ArrayList constructor throws if tab.modules is null, so every tab
            // reached needs a module list.
            ArrayList mods = new ArrayList(tab.modules);
            if (tab.tabs != null)
            {
                foreach (Tab t in tab.tabs)
                {
                    ArrayList modules1 = GetModules(t);
                    foreach (Module mod1 in modules1)
                    {
                        mods.Add(mod1);
                    }
                }
            }

            return mods;
        }

        /// <summary>
        /// 返回当前的标签
        /// </summary>
        /// <returns>返回当前的标签，没有找到时返回空值</returns>
        public static Tab CurrentTab
        {
            get
            {
                PortalDefinition prtDef = Load();
                // The page reference comes from the TabRef value of the current request; a missing
                // value or unknown reference gives null. This needs a live HttpContext.
                return prtDef.GetTab(HttpContext.Current.Request["TabRef"]);
            }
        }

        public static Tab GetUserProfileTab()
        {
            
            // Resolved against the cached definition, so it returns null when the data store holds
            // no tab with this code.
            return Load().GetTab(PortalDefinition.PortalUserProfileTabCode);
        }



        /// <summary>
        /// 删除标签
        /// </summary>
        /// <param name="reference">需要删除的标签reference</param>
        /// <param name="withSubTab">是否级联删除子标签，true为级联删除，false为不级联删除，如果不级联删除则子标签提升parent一级</param>
        /// <returns>删除成功,返回true</returns>
        public bool DeleteTab(string reference, bool withSubTab)
        {
            // GetTab matches case-insensitively, but the sibling scans below compare with ==, so
            // the reference passed in must match the stored case exactly for the in-memory removal
            // to find it.
            Tab tab = this.GetTab(reference);
            if (tab == null)//若tab不存在，则当作已成功删除处理
                return true;
            int i;

            // Cascade: walks the descendants breadth-first with a queue, appending each tab's
            // children before deleting it through the DAO. The first DAO failure returns false at
            // once; descendants already deleted stay deleted in the store, while the in-memory
            // tree and the cache are left as they were.
            if (withSubTab && tab.tabs.Count > 0)
            {
                ArrayList al = new ArrayList(tab.tabs);
                while (al.Count > 0)
                {
                    al.AddRange(((Tab)al[0]).tabs);
                    if (!_dao.DeleteTab(((Tab)al[0]).reference))
                    {
                        return false;//如果级联删除子标签中任意一个标签失败，则返回失败
                    }
                    al.RemoveAt(0);
                }
            }

            // Root tabs live in this.tabs; any other tab is removed from its parent's child list.
            if (tab.parent == null)
            {
                for (i = 0; i < this.tabs.Count; i++)
                {
                    if (((Tab)this.tabs[i]).reference == reference)
                    {
                        ArrayList chilTab = ((Tab)tabs[i]).tabs;
                        tabs.RemoveAt(i);
                        _dao.DeleteTab(reference);
                        // Without cascade, the children are reinserted at the removed tab's index
                        // in their original order, and the DAO is told to move them to the new
                        // parent, null at root level. Example: siblings X, T, Y with T holding c1
                        // and c2 become X, c1, c2, Y.
                        if (!withSubTab && chilTab != null && chilTab.Count > 0)
                        {
                            int index = i;
                            foreach (Tab subTab in chilTab)
                            {
                                this.tabs.Insert(index++, subTab);
                            }
                            _dao.UpdateSubTabs(null, reference);
                        }
                        break;
                    }
                }
            }
            else
            {
                Tab parentTab = tab.parent;
                for (i = 0; i < parentTab.tabs.Count; i++)
                {
                    if (((Tab)parentTab.tabs[i]).reference == reference)
                    {
                        ArrayList chilTab = ((Tab)parentTab.tabs[i]).tabs;
                        parentTab.tabs.RemoveAt(i);
                        if (!withSubTab && chilTab != null && chilTab.Count > 0)
                        {
                            int index = i;
                            foreach (Tab subTab in chilTab)
                            {
                                parentTab.tabs.Insert(index++, subTab);
                            }
                            // Store-side move of the deleted tab's children up to its parent.
                            _dao.UpdateSubTabs(parentTab.reference, reference);
                        }
                        break;
                    }
                }
            }
            // The cache is cleared after the in-memory edit so the next Load reads the store
            // again.
            ReSetCache();
            _dao.DeleteTab(reference);
            return true;
        }

        /// <summary>
        /// 更新PortalDefinition中各Tab的父级引用
        /// </summary>
        /// <param name="tabs">PortalDefinition.Tab类型集合</param>
        /// <param name="parent">父级标签</param>
        public static void UpdatePortalDefinitionProperties(ArrayList tabs, Tab parent)
        {
            // A null child list ends the recursion. Calling with the root list and a null parent
            // sets the parent link of every tab in the tree to its enclosing tab.
            if (tabs == null)
            {
                return;
            }
            foreach (Tab tab in tabs)
            {
                tab.parent = parent;
                UpdatePortalDefinitionProperties(tab.tabs, tab);
            }
        }

        /// <summary>
        /// 验证PortDefinition是否合法
        /// </summary>
        /// <remarks>
        /// 要求:
        ///		1、必须保证Tabrefence的唯一性
        ///		2、必须保证Modulereference的唯一性
        /// </remarks>
        public void IsValid()
        {
            try
            {
                // One table is shared across the whole tree, so tab references must be unique
                // everywhere, not only among siblings. The comparer ignores case, so "News" and
                // "news" count as duplicates.
                Hashtable tabRefList = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
                //检查界面定义中，入口标签的unique性及合法性
                foreach (Tab tab in this.tabs)
                {
                    tab.IsValid(tabRefList);
                }
            }
            catch
            {
                // A failed check drops the shared cache, so the next Load rebuilds from the store,
                // and then the original exception is rethrown.
                _default = null;
                throw;
            }
        }

        /// <summary>
        /// 更新boolean tabRef tab
        /// </summary>
        /// <param name="tabRef"></param>
        /// <param name="tab"></param>
        /// <returns></returns>
        public bool UpdateTab(string tabRef, Tab tab)
        {
            // Cache and store are touched only when a tab with tabRef was found and updated.
            bool result = updateTab(this.tabs, tabRef, tab);
            if (result)
            {
                ReSetCache();
                _dao.UpdateTab(tabRef, tab);
            }
            return result;
        }

        /// <summary>
        /// 交换同一parent下两个tab的显示位置，parent不传或""时交换根tab显示位置
        /// </summary>
        /// <param name="parentRef">父tab的reference</param>
        /// <param name="ref1">tab1的reference</param>
        /// <param name="ref2">tab2的reference</param>
        /// <returns>成功返回true</returns>
        public bool ExchangeTab(string parentRef, string ref1, string ref2)
        {
            // Placeholder list and tab; both are replaced below when a parent reference is given.
            ArrayList arr = new ArrayList();
            Tab parentTab = new Tab();
            if (String.IsNullOrEmpty(parentRef))
            {
                arr = this.tabs;
            }
            else //交换非根tab
            {
                parentTab = GetTab(parentRef);
                if (parentTab == null)
                    return false;
                arr = parentTab.tabs;
            }
            // Fewer than two siblings leaves nothing to swap; this also covers a parent whose
            // child list is null.
            if (arr == null || arr.Count < 2)
                return false;
            int p1 = -1;
            int p2 = -1;

            // The backward scan overwrites p1 and p2 on every match, so with duplicate references
            // the lowest index wins. Equals is case-sensitive, unlike GetTab.
            for (int i = arr.Count - 1; i >= 0; i--)
            {
                if (((Tab)arr[i]).reference.Equals(ref1))
                {
                    p1 = i;
                }
                if (((Tab)arr[i]).reference.Equals(ref2))
                {
                    p2 = i;
                }
            }
            // If either reference is missing from this sibling list, the method fails without
            // touching cache or store.
            if (p1 < 0 || p2 < 0)
            {
                return false;
            }

            if (String.IsNullOrEmpty(parentRef))
            {
                // Swaps by remove-and-insert at each index, which keeps the list length fixed.
                // Example: [A, B, C] with p1 = 0 and p2 = 2 becomes [C, B, C] after the first pair
                // and [C, B, A] after the second. When ref1 equals ref2 the list ends unchanged,
                // yet the cache reset and store call still run.
                object tmp1 = this.tabs[p1];
                object tmp2 = this.tabs[p2];
                this.tabs.RemoveAt(p1);
                this.tabs.Insert(p1, tmp2);
                this.tabs.RemoveAt(p2);
                this.tabs.Insert(p2, tmp1);
            }
            else
            {
                // Same swap on the parent's child list; parentTab is the tree node found by
                // GetTab, so the live tree changes.
                object tmp1 = parentTab.tabs[p1];
                object tmp2 = parentTab.tabs[p2];
                parentTab.tabs.RemoveAt(p1);
                parentTab.tabs.Insert(p1, tmp2);
                parentTab.tabs.RemoveAt(p2);
                parentTab.tabs.Insert(p2, tmp1);
            }
            ReSetCache();
            _dao.ExchangeTabs(ref1, ref2);
            return true;
        }

        /// <summary>
        /// 插入新的引用
        /// </summary>
        /// <param name="parentRef"></param>
        /// <param name="newtab"></param>
        /// <returns></returns>
        public bool InsertTab(string parentRef, Tab newtab)
        {
            // An empty parent reference appends at root level; otherwise the tab becomes the
            // parent's last child. newtab.parent is not set here, so callers set it first, as
            // CopyTab does.
            if (String.IsNullOrEmpty(parentRef))
            {
                this.tabs.Add(newtab);
            }
            else
            {
                Tab parentTab = this.GetTab(parentRef);
                if (parentTab == null)
                {
                    return false;
                }
                parentTab.tabs.Add(newtab);
            }
            ReSetCache();
            // The in-memory insert and the cache reset stay in effect even when the DAO returns
            // null and this method reports false.
            if (_dao.InsertTab(newtab) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除模块
        /// </summary>
        /// <param name="tab">标签</param>
        /// <param name="modRef">模块reference</param>
        /// <returns>成功则返回true</returns>
        public bool DeleteModule(Tab tab, string modRef)
        {
            if (tab == null)
                return false;
            // Removal from the tab uses exact, case-sensitive matching; a missing module stops
            // here before any toolbar, cache or store change.
            if (!tab.DeleteModule(modRef))
                return false;

            // Toolbar configuration kept for this tab and module pair is removed along with the
            // module.
            CaltaFen.ROL.Definitions.IToolBarConfigRuntimeController toolBarConfigRuntimeController = CaltaFen.ROL.Definitions.ToolBarConfigFactory.NewInstance();
            toolBarConfigRuntimeController.Delete(tab.reference, modRef);
            ReSetCache();
            // The result reflects only the store deletion; the in-memory removal has already
            // happened.
            return _dao.DeleteModule(modRef);
        }

        /// <summary>
        /// 更新模块
        /// </summary>
        /// <param name="tab">标签</param>
        /// <param name="modRef">模块reference</param>
        /// <param name="module">新的模块</param>
        /// <returns>成功则返回true</returns>
        public bool UpdateModule(Tab tab, string modRef, Module module)
        {
            if (tab == null)
                return false;
            // Only title, cell id, container and type are copied onto the existing module; see
            // Tab.UpdateModule.
            if (!tab.UpdateModule(modRef, module))
                return false;
            ReSetCache();
            return _dao.UpdateModule(tab.reference, modRef, module);
        }

        /// <summary>
        /// 插入模块
        /// </summary>
        /// <param name="tabRef"></param>
        /// <param name="module"></param>
        /// <returns></returns>
        public bool InsertModule(string tabRef, Module module)
        {
            // Needs a non-empty tab reference that resolves in this instance's tree; the module is
            // appended after the tab's existing modules.
            if (String.IsNullOrEmpty(tabRef))
                return false;
            Tab tab = GetTab(tabRef);
            if (tab == null)
                return false;
            tab.modules.Add(module);
            ReSetCache();
            // True only when the DAO returns a non-null result; the in-memory append is kept
            // either way.
            if (_dao.InsertModule(tabRef, module) != null)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// 字符串转换成集合
        /// </summary>
        /// <param name="paramlink"></param>
        /// <returns></returns>
        public ArrayList ParamToList(string paramlink)
        {
            // Conversion is delegated to PortalDao; ParamToStr below goes in the other direction.
            return _dao.ParamToList(paramlink);
        }

        /// <summary>
        /// 集合转换成字符串
        /// </summary>
        /// <param name="paramlist"></param>
        /// <returns></returns>
        public string ParamToStr(ArrayList paramlist)
        {
            return _dao.ParamToStr(paramlist);
        }

        /// <summary>
        /// 根据模块reference获取tab
        /// </summary>
        /// <param name="modRef"></param>
        /// <returns></returns>
        public Tab GetTabByModule(string modRef)
        {
            // An empty reference returns null; otherwise the result is the first tab in pre-order
            // that owns a module with exactly this reference.
            if (String.IsNullOrEmpty(modRef))
            {
                return null;
            }
            return GetTabByModule(this.tabs, modRef);
        }

        /// <summary>
        /// 根据模块reference获取module
        /// </summary>
        /// <param name="modRef"></param>
        /// <returns></returns>
        public Module GetModule(string modRef)
        {
            // Same walk as GetTabByModule, but returns the module itself.
            if (String.IsNullOrEmpty(modRef))
            {
                return null;
            }
            return GetModule(this.tabs, modRef);
        }

        /// <summary>
        /// 复制标签
        /// </summary>
        /// <param name="resourceTabRef">被复制页面的reference</param>
        /// <param name="newTabRef">新页面的reference</param>
        /// <param name="newTabTitle">新页面的title</param>
        /// <param name="newParent">新页面的父页面的reference</param>
        /// <returns></returns>
        public bool CopyTab(string resourceTabRef, string newTabRef, string newTabTitle, string newParent)
        {
            // The source tab must exist, since a null here fails when its layout is read. Only
            // layout and IsPublic are taken from it; the title comes from newTabTitle.
            Tab resourceTab = GetTab(resourceTabRef);
            // Tab.Create rejects codes containing characters other than letters, digits and
            // underscore, before anything is inserted.
            Tab t = Tab.Create(newTabRef, newTabTitle, resourceTab.layout, resourceTab.IsPublic);
            // The parent link is set before insertion because InsertTab does not set it.
            t.parent = String.IsNullOrEmpty(newParent) ? null : GetTab(newParent);
            // The return values of InsertTab and InsertModule are not checked, so this method
            // reports true whenever no exception is thrown.
            InsertTab(newParent, t);

            ArrayList modules = resourceTab.modules;
            Module myModule;
            foreach (Module m in modules)
            {
                // Each copy carries title, type, cell id and container only; reference, reskey,
                // roles, paras and settings keep their defaults. InsertModule finds newTabRef
                // because it searches this instance's tree, which already holds the new tab; the
                // cache reset affects only the shared instance.
                myModule = Module.Create(m.title, m.type, m.cellid, m.container);
                InsertModule(newTabRef, myModule);
            }

            return true;
        }


        #region 查找标签方法

        /// <summary>
        /// 通过模块的类型查找页面Tab的引用。
        /// </summary>
        /// <param name="type">模块类型</param>
        /// <returns>返回查找到页面Tab的引用。Null表示没有找到。</returns>
        public String FindTabRefByModuleType(string type)
        {
            // Returns the reference of the first tab in pre-order that has a module of exactly
            // this type, or null.
            return FindTabRefByModuleTypeInTabs(this.tabs, type);
        }

        /// <summary>
        /// 通过模块的类型查找页面Tab的引用。
        /// </summary>
        /// <param name="type">模块类型</param>
        /// <returns>返回查找到页面Tab的引用。Null表示没有找到。</returns>
        private String FindTabRefByModuleTypeInTabs(ArrayList tabList, string type)
        {
            String tabRef;
            foreach (Tab tab in tabList)
            {
                foreach (Module module in tab.modules)
                {
                    if (module.type.Equals(type))
                    {
                        return tab.reference;
                    }
                }

                // A tab's own modules are checked before its subtree; an empty or null result from
                // the subtree moves on to the next sibling.
                tabRef = FindTabRefByModuleTypeInTabs(tab.tabs, type);
                if (!String.IsNullOrEmpty(tabRef))
                {
                    return tabRef;
                }
            }

            return null;
        }

        /// <summary>
        /// 通过模块的类型查找页面Tab的引用。
        /// </summary>
        /// <param name="type">模块类型</param>
        /// <returns>返回查找到页面Tab的集合。</returns>
        public List<Tab> FindAllTabByModuleType(string type)
        {
            // Collects every tab, in pre-order, that has at least one module of the given type; an
            // empty list means none was found.
            List<Tab> foundTabRefList = new List<Tab>(1);
            FindAllTabByModuleTypeInTabs(this.tabs, type, foundTabRefList);
            return foundTabRefList;
        }

        private void FindAllTabByModuleTypeInTabs(ArrayList tabList, string type, List<Tab> foundTabRefList)
        {
            foreach (Tab tab in tabList)
            {
                foreach (Module module in tab.modules)
                {
                    if (module.type.Equals(type))
                    {
                        foundTabRefList.Add(tab);
                        // Stops after the first matching module, so a tab holding several modules
                        // of this type is added once.
                        break;
                    }
                }
                // Descendants are searched even when the tab itself matched.
                FindAllTabByModuleTypeInTabs(tab.tabs, type, foundTabRefList);
            }
        }

        /// <summary>
        /// Pre-order search with case-sensitive Equals; a tab's modules are checked before its
        /// children.
        /// </summary>
        private Module GetModule(ArrayList tabList, string modRef)
        {
            foreach (Tab tab in tabList)
            {
                foreach (Module module in tab.modules)
                {
                    if (module.reference.Equals(modRef))
                    {
                        return module;
                    }
                }
                Module m1;
                m1 = GetModule(tab.tabs, modRef);
                if (m1 != null)
                {
                    return m1;
                }
            }
            return null;
        }

        private Tab GetTabByModule(ArrayList tabList, string modRef)
        {
            Tab t1;
            foreach (Tab tab in tabList)
            {
                foreach (Module module in tab.modules)
                {
                    if (module.reference.Equals(modRef))
                    {
                        return tab;
                    }
                }
                t1 = GetTabByModule(tab.tabs, modRef);
                if (t1 != null)
                {
                    return t1;
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// 递归更新TABLIST
        /// </summary>
        /// <param name="tabList"></param>
        /// <param name="tabRef"></param>
        /// <param name="tab"></param>
        /// <returns></returns>
        private bool updateTab(ArrayList tabList, string tabRef, Tab tab)
        {
            // Searches siblings from last to first, each tab before its subtree, matching tabRef
            // exactly. On a match, title, layout, child list and module list are replaced by the
            // supplied tab's objects, so the tree then shares those lists with the caller's tab;
            // reference, reskey, roles and flags stay as they were.
            for (int i = tabList.Count - 1; i >= 0; i--)
            {
                if (((Tab)tabList[i]).reference.Equals(tabRef))
                {
                    ((Tab)tabList[i]).title = tab.title;
                    ((Tab)tabList[i]).layout = tab.layout;
                    ((Tab)tabList[i]).tabs = tab.tabs;
                    ((Tab)tabList[i]).modules = tab.modules;
                    // Moves the tab if the supplied tab names a different parent. This runs after
                    // the field copies, so if it throws for a cycle those copies remain, while
                    // UpdateTab skips the cache reset and the store update.
                    ChangeTabParent((Tab)tabList[i], tab);
                    return true;
                }
                // Returning as soon as a subtree reports success matters, because ChangeTabParent
                // may have reshaped the list being iterated.
                bool resut = updateTab(((Tab)tabList[i]).tabs, tabRef, tab);
                if (resut)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 判断parent是否发生变化
        /// </summary>
        /// <param name="tab1"></param>
        /// <param name="tab2"></param>
        /// <returns></returns>
        private bool TabParentChanged(Tab tab1, Tab tab2)
        {
            // Parents are compared by reference string, not by object identity. Both null means no
            // change; exactly one null means a move to or from root level.
            if (tab1.parent == null && tab2.parent == null)
            {
                return false;
            }
            if (tab1.parent == null || tab2.parent == null
                || !tab1.parent.reference.Equals(tab2.parent.reference))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断树是否存在闭环
        /// </summary>
        /// <param name="tab"></param>
        /// <returns></returns>
        private bool ExistCircle(Tab tab)
        {
            // Breadth-first walk of the tab and its descendants. It returns true as soon as one
            // carries the reference of the tab's new parent.
            if (tab.parent == null)
            {
                // A root-level target parent cannot create a cycle.
                return false;
            }
            ArrayList tabList = new ArrayList();
            tabList.Add(tab);
            while (tabList.Count > 0)
            {
                // The walk includes the tab itself, so choosing itself as parent also counts.
                // Example: T with child C with child G, new parent G: the walk visits T, C, then G
                // and returns true. It uses newTab's child list, which updateTab has already made
                // the tree tab's list.
                if (((Tab)tabList[0]).reference.Equals(tab.parent.reference))
                {
                    return true;
                }
                foreach (Tab ltab in ((Tab)tabList[0]).tabs)
                {
                    tabList.Add(ltab);
                }
                tabList.RemoveAt(0);
            }
            return false;
        }

        /// <summary>
        /// 如果parent发生变化,则移动该tab
        /// </summary>
        /// <param name="tab"></param>
        /// <param name="newTab"></param>
        private void ChangeTabParent(Tab tab, Tab newTab)
        {
            // Order matters: nothing is detached until the cycle check has passed, so a rejected
            // move leaves the tree shape intact.
            if (!TabParentChanged(tab, newTab))
            {
                return;
            }
            if (ExistCircle(newTab))
            {
                throw new PortalResourceExcepttion("父级页面不能是子页面");
            }
            // Removes every entry with this reference from the old sibling list, scanning backward
            // so indices stay valid after RemoveAt.
            if (tab.parent == null)
            {
                for (int i = tabs.Count - 1; i >= 0; i--)
                {
                    if (((Tab)tabs[i]).reference.Equals(tab.reference))
                    {
                        tabs.RemoveAt(i);
                    }
                }
            }
            else
            {
                for (int i = tab.parent.tabs.Count - 1; i >= 0; i--)
                {
                    if (((Tab)tab.parent.tabs[i]).reference.Equals(tab.reference))
                    {
                        tab.parent.tabs.RemoveAt(i);
                    }
                }
            }
            // The tab is appended as the last child of the new parent, or as the last root.
            // newTab.parent must be the live tree node for the move to show in this tree, since
            // its child list is what receives the tab.
            if (newTab.parent == null)
            {
                tabs.Add(tab);
            }
            else
            {
                newTab.parent.tabs.Add(tab);
            }
            // The parent link is updated last so the removal above still finds the old sibling
            // list.
            tab.parent = newTab.parent;
        }

        /// <summary>
        /// 加载门户配置到内存
        /// </summary>
        /// <returns></returns>
        public static PortalDefinition Load()
        {
            // Double-checked locking: the fast path reads the field once into a local, so a
            // ReSetCache from another thread after the check cannot make this return null. Inside
            // the lock the field is read again so only the first waiting thread builds.
            PortalDefinition def = _default;
            if (def == null)
            {
                lock (_loadLock)
                {
                    def = _default;
                    if (def == null)
                    {
                        def = new PortalDefinition();
                        // The tree comes from a fresh PortalDao; the new instance's own _dao is
                        // not used for loading.
                        def.tabs = new PortalDao().GetPortal();
                        _default = def;
                    }
                }
            }
            return def;
        }

        /// <summary>
        /// 触发重新加载缓存
        /// </summary>
        public static void ReSetCache()
        {
            // Existing instances are not touched: callers holding an earlier definition keep using
            // it, and only later Load calls rebuild.
            _default = null;
        }

        /// <summary>
        /// 综合上面的操作，持久化内存结果到门户配置文件
        /// </summary>
        public void Save()
        {
            // Validation runs before the file is opened, so a duplicate reference throws, and
            // clears the cache, without overwriting the file.
            this.IsValid();
            XmlTextWriter xmlWriter = null;
            try
            {
                // Opening the writer on this path creates or truncates the file; the output is
                // indented UTF-8 XML of the public fields and read/write properties.
                xmlWriter = new XmlTextWriter(Config.PortalDefinitionPhysicalPath, System.Text.Encoding.UTF8);
                xmlWriter.Formatting = System.Xml.Formatting.Indented;
                xmlPortalDef.Serialize(xmlWriter, this);
            }
            finally
            {
                // Closes the file even when serialization throws; the writer is null only if its
                // constructor failed.
                if (xmlWriter != null)
                    xmlWriter.Close();
            }
        }

        /// <summary>
        /// 生成唯一编号
        /// </summary>
        /// <returns></returns>
        private static string GetCode()
        {
            // Concatenates year, month, day, hour, minute, second and millisecond as plain decimal
            // numbers with no padding, so the length varies; for example month 3, day 7 and hour 9
            // contribute "379".
            DateTime tt = DateTime.Now;
            return tt.Year.ToString() + tt.Month + tt.Day + tt.Hour + tt.Minute + tt.Second + tt.Millisecond;
        }

        //序列化定义
        private static XmlSerializer xmlPortalDef = new XmlSerializer(typeof(Portal.PortalDefinition));

        /// <summary>
        /// <p>Title: PortalDefinition.Tab</p>
        /// <p>Description: 标签对应类</p>
        /// </summary>
        [Serializable]
        public class Tab : IResource, IResourceGroup, IResItem
        {
            /// <summary>
            /// Back link to the enclosing tab, null for root tabs; RootTab, Position,
            /// ParentGroupKey and the move logic rely on it being current.
            /// </summary>
            public PortalDefinition.Tab parent;
            /// <summary>
            /// Key used by every lookup; IsValid requires it to be unique across the whole tree,
            /// ignoring case.
            /// </summary>
            public String reference = "";
            /// <summary>
            /// Resource key; Create sets it to the reference followed by "_TAB".
            /// </summary>
            public String reskey = "";
            public String title = "";
            public String imgPathInactive = "";
            public String imgPathActive = "";
            public String layout = "";
            public ArrayList roles = new ArrayList();
            /// <summary>
            /// Child tabs in display order; ExchangeTab, DeleteTab and ChangeTabParent edit this
            /// list directly.
            /// </summary>
            public ArrayList tabs = new ArrayList();
            /// <summary>
            /// Modules shown on this tab; IsValid requires module references to be unique within
            /// one tab.
            /// </summary>
            public ArrayList modules = new ArrayList();
            private bool isPublic;
            private bool newWindowOpen;
            #region IResourceItem 成员

            public bool IsPublic { get => isPublic; set => isPublic = value; }
            public bool NewWindowOpen { get => newWindowOpen; set => newWindowOpen = value; }

            #endregion

            #region 扩展方法

            /// <summary>
            /// 获取顶级标签
            /// </summary>
            public Tab RootTab
            {
                // Follows parent links up to the tab whose parent is null; a tab with no parent
                // returns itself.
                get
                {
                    if (this.parent == null)
                        return this;
                    return this.parent.RootTab;
                }
            }

            /// <summary>
            /// 获取当前标签在其父标签下的位置
            /// </summary>
            public int Position
            {
                get
                {
                    // Root tabs are looked up in the shared Load() tree, not in whatever
                    // definition holds this tab. Scanning backward and breaking at the first hit
                    // returns the highest index among equal references; -1 when not found.
                    ArrayList tabs = this.parent == null ? PortalDefinition.Load().tabs : this.parent.tabs;
                    int index = -1;
                    for (int i = tabs.Count - 1; i >= 0; i--)
                    {
                        if (((Tab)tabs[i]).reference.Equals(this.reference))
                        {
                            index = i;
                            break;
                        }
                    }
                    return index;
                }
            }

            /// <summary>
            /// 返回具有指定引用的模块。
            /// </summary>
            /// <param name="moduleRef">引用。</param>
            /// <returns>模块。为null表示没有找到此模块。</returns>
            /// <exception cref="System.ArgumentException">如果reference为null则触发。</exception>
            public Module GetModule(String moduleRef)
            {
                // Null is rejected with ArgumentException; otherwise the match ignores case and
                // the first module in list order wins.
                if (moduleRef == null)
                {
                    throw new System.ArgumentException(Language.GetText("exception_NullReferenceParameter"), "moduleRef");
                }

                // Convert the reference to lower case
                moduleRef = moduleRef.ToLower(System.Globalization.CultureInfo.InvariantCulture);

                // Search for the module

                foreach (Module module in this.modules)
                {
                    if (String.Compare(module.reference, moduleRef, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    {
                        return module;
                    }
                }

                // Did not find it
                return null;
            }

            /// <summary>
            /// 删除模块
            /// </summary>
            /// <param name="ModuleRef">模块的reference</param>
            /// <returns>模块是否被成功删除</returns>
            public bool DeleteModule(string ModuleRef)
            {
                // Exact, case-sensitive match with ==; only the first matching module is removed.
                for (int i = 0; i < this.modules.Count; i++)
                {
                    if (((Module)this.modules[i]).reference == ModuleRef)
                    {
                        this.modules.RemoveAt(i);
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// 更新模块
            /// </summary>
            /// <param name="ModuleRef"></param>
            /// <param name="module"></param>
            /// <returns></returns>
            public bool UpdateModule(string ModuleRef, Module module)
            {
                // Scans backward, so with duplicate references the last one is updated. Reference,
                // reskey, roles, paras and settings are kept; only the four display fields below
                // change.
                for (int i = this.modules.Count - 1; i >= 0; i--)
                {
                    if (((Module)this.modules[i]).reference.Equals(ModuleRef))
                    {
                        ((Module)this.modules[i]).title = module.title;
                        ((Module)this.modules[i]).cellid = module.cellid;
                        ((Module)this.modules[i]).container = module.container;
                        //inplace editing
                        ((Module)this.modules[i]).type = module.type;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// 检查Tab是否合法
            /// </summary>
            /// <param name="tabRefList">Key为标签的reference的Hashtable</param>
            /// <exception cref="PortalException">如果出现重复的Tab引用、Module引用则触发</exception>
            /// <exception cref="System.ArgumentException">如果任何参数为null则触发</exception>
            public void IsValid(Hashtable tabRefList)
            {
                //判断参数
                if (tabRefList == null)
                {
                    throw new System.ArgumentException(Language.GetText("exception_NullReferenceParameter"), "tabRefList");
                }

                // Tab references share one table across the whole tree. Adding before recursing
                // means a child carrying its parent's reference is caught as a duplicate. Entries
                // added before a failure stay in the table.
                if (tabRefList.ContainsKey(this.reference))
                {
                    throw new PortalException(Language.GetText("exception_DuplicateTabReferenceFound"));
                }

                //加入hashtable列表，是为了检查重复

                tabRefList.Add(this.reference, this.reference);

                foreach (Tab tab in this.tabs)
                {
                    tab.IsValid(tabRefList);
                }

                // A fresh module table per tab, so module references only need to be unique within
                // their own tab.
                Hashtable moduleRefList = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
                foreach (Module mod in this.modules)
                {
                    mod.IsValid(moduleRefList);
                }
            }

            /// <summary>
            /// Empty tab with blank strings, empty lists, no parent and IsPublic false; no code
            /// check runs.
            /// </summary>
            public static Tab Create()
            {
                return new Tab();
            }

            /// <summary>
            /// Validates the code first, so an invalid code throws before any tab exists. Example:
            /// code "news" gives reskey "news_TAB".
            /// </summary>
            public static Tab Create(String code, String title, String layout, bool isPublic)
            {
                CheckCode(code);
                Tab tab = new Tab();
                tab.reference = code;
                tab.title = title;
                tab.reskey = tab.reference + "_TAB";
                tab.layout = layout;
                tab.IsPublic = isPublic;
                return tab;
            }

            /// <summary>
            /// After lowering, accepts only ASCII letters, digits and underscore; for example
            /// "Home_2" passes and "home-page" throws at the hyphen. A null code throws
            /// ArgumentNullException.
            /// </summary>
            private static void CheckCode(string code)
            {
                if (code == null)
                    throw new ArgumentNullException("code");
                code = code.ToLower();
                foreach (var c in code)
                {
                    if (c == '_')
                    {
                        continue;
                    }
                    else if (c >= 'a' && c <= 'z')
                    {
                        continue;
                    }
                    else if (c >= '0' && c <= '9')
                    {
                        continue;
                    }
                    throw new PortalResourceExcepttion("页面代码只能使用字母、数字及下划线！");
                }
            }

            #endregion

            #region IResourceItem 成员

            public object ResKey
            {
                get
                {
                    return this.reskey;
                }
            }

            public string Title
            {
                get
                {
                    return this.title;
                }
            }

            /// <summary>
            /// Group key for resource trees: the parent's reskey, or null for a root tab.
            /// </summary>
            public object ParentGroupKey
            {
                get
                {
                    if (parent != null)
                        return parent.ResKey;
                    else
                        return null;
                }
            }

            /// <summary>
            /// Tabs are never conditional, and the condition and virtual-children members below
            /// return null.
            /// </summary>
            public bool IsConditional
            {
                get
                {
                    return false;
                }
            }

            public string ConditionExpression
            {
                get
                {
                    return null;
                }
            }

            public object VirtualChildrenRootKey
            {
                get
                {
                    return null;
                }
            }
            #endregion
        }

        /// <summary>
        /// <p>Title: Module</p>
        /// <p>Description: 小页对应类</p>
        /// </summary>
        [Serializable]
        public class Module : IResource, IResItem
        {
            /// <summary>
            /// Module key; both Create overloads leave it and reskey empty.
            /// </summary>
            public String reference = "";
            public String reskey = "";
            public String title = "";
            public String type = "";
            public String cellid = "";
            public String container = "";
            private bool needAdmin;
            private bool enable;
            /// <summary>
            /// Null until LoadModuleSettings finds a module whose code matches this type.
            /// </summary>
            public ModuleSettings moduleSettings;
            public ArrayList roles = new ArrayList();
            /// <summary>
            /// Parameter list; the five-argument Create stores the passed list itself rather than a
            /// copy.
            /// </summary>
            public ArrayList paras = new ArrayList();
            /// <summary>
            /// Private, so code outside Module obtains instances through Create.
            /// </summary>
            private Module()
            {
            }

            #region 权限属性
            /// <summary>
            /// 显示管理列。
            /// </summary>
            public bool NeedAdmin { get => needAdmin; set => needAdmin = value; }
            /// <summary>
            /// 启用
            /// </summary>
            public bool Enable { get => enable; set => enable = value; }
            #endregion

            /// <summary>
            /// 加载模块的权限管理方式
            /// </summary>
            public void LoadModuleSettings()
            {
                // Scans every module group for a module whose Code equals this module's type
                // exactly. Each match replaces moduleSettings with a new object, so the last match
                // wins, and no match leaves moduleSettings unchanged. ctrl takes the matched
                // module's DefaultPage.
                List<RolModuleGroup> groupList = PortalDecribption.Load().ModuleGroups;
                foreach (RolModuleGroup group in groupList)
                {
                    foreach (RolModule module in group.Modules)
                    {
                        if (module.Code == this.type)
                        {
                            this.moduleSettings = new ModuleSettings();
                            this.moduleSettings.ctrl = module.DefaultPage;
                            this.moduleSettings.editCtrl = new ModuleSettings.EditControl();
                            this.moduleSettings.HasEditCtrl = false;
                            this.moduleSettings.HasParaCtrl = false;
                            this.moduleSettings.IsInplaceEdit = false;
                            this.moduleSettings.paraCtrl = null;
                        }
                    }
                }
            }

            /// <summary>
            /// 检查小页是否合法
            /// </summary>
            /// <param name="moduleRefList">Key为小页reference的Hashtable</param>
            /// <exception cref="PortalException">如果出现重复的小页引用则触发</exception>
            /// <exception cref="System.ArgumentException">如果任何参数为null则触发</exception>
            public void IsValid(Hashtable moduleRefList)
            {
                //判断参数
                if (moduleRefList == null)
                {
                    throw new System.ArgumentException(Language.GetText("exception_NullReferenceParameter"), "moduleRefList");
                }

                // Same duplicate rule as Tab.IsValid, using the per-tab table that Tab.IsValid
                // creates with a case-ignoring comparer.
                if (moduleRefList.ContainsKey(this.reference))
                {
                    throw new PortalException(Language.GetText("exception_DuplicateModuleReferenceFound"));
                }

                //加入hashtable列表，是为了检查重复
                moduleRefList.Add(this.reference, this.reference);
            }

            public static Module Create()
            {
                return new Module();
            }

            /// <summary>
            /// Builds a module from display fields only; reference and reskey stay empty.
            /// </summary>
            public static Module Create(string title, string type, string cellid, string container)
            {
                Module module = new Module();
                module.title = title;
                module.type = type;
                module.cellid = cellid;
                module.container = container;
                return module;
            }
            public static Module Create(string title, string type, string cellid, string container, ArrayList paras)
            {
                Module module = new Module();
                module.title = title;
                module.type = type;
                module.cellid = cellid;
                module.container = container;
                module.paras = paras;
                return module;
            }
            #region IResourceItem 成员
            /// <summary>
            /// Resource key and title exposed through the resource interfaces.
            /// </summary>
            public object ResKey => this.reskey;
            public string Title => this.title;
            #endregion
        }
    }

    /// <summary>
    /// xml序列化需要此定义
    /// </summary>
    [Serializable]
    public abstract class Role
    {
        /// <summary>
        /// XmlText makes the name the element's text content rather than a child element.
        /// </summary>
        [XmlText]
        public String name = "";
        /// <summary>
        /// Protected constructor: only the subclasses EditRole and ViewRole are instantiated.
        /// </summary>
        protected Role()
        {
        }
    }

    /// <summary>
    /// xml序列化需要此定义
    /// </summary>
    [Serializable]
    public class EditRole : Role
    {
        public EditRole()
        {
        }
    }

    /// <summary>
    /// xml序列化需要此定义
    /// </summary>
    [Serializable]
    public class ViewRole : Role
    {
        public ViewRole()
        {
        }
    }

    /// <summary>
    /// 告之门户框架,应采用的控件
    /// </summary>
    [Serializable]
    public class ModuleSettings
    {
        [Serializable]
        public class EditControl
        {
            /// <summary>
            /// Edit control name; ToString returns it, and the value "none" turns HasEditCtrl off.
            /// </summary>
            public String value = "";
            /// <summary>
            /// Only the exact string "inplace" makes IsInplaceEdit true.
            /// </summary>
            public String editType = "";
            public override string ToString()
            {
                return this.value;
            }
        }

        public string ctrl = "";
        public EditControl editCtrl = new EditControl();
        /// <summary>
        /// Parameter control; "none" or an empty string means there is none.
        /// </summary>
        public string paraCtrl = "";

        /// <summary>
        /// Derived from editCtrl; the setter is empty, so assigned values are discarded. Having a
        /// setter makes XmlSerializer write the property, since it only handles read/write
        /// properties.
        /// </summary>
        public bool IsInplaceEdit
        {
            get
            {
                return editCtrl.editType == "inplace";
            }
            set
            {
            }
        }
        /// <summary>
        /// True unless editCtrl.value is exactly "none"; an empty value still counts as having one.
        /// editCtrl must not be null.
        /// </summary>
        public bool HasEditCtrl
        {
            get
            {
                return editCtrl.value != "none";
            }
            set
            {
            }

        }
        /// <summary>
        /// True unless paraCtrl is "none" or empty; the setter is likewise empty.
        /// </summary>
        public bool HasParaCtrl
        {
            get
            {
                return paraCtrl != "none" && paraCtrl != "";
            }
            set
            {
            }

        }

    }

    /// <summary>
    /// 模块小页间参数定义
    /// </summary>
    [Serializable]
    public class ModulePara
    {
        /// <summary>
        /// One named parameter passed between modules, with its value and a display title.
        /// </summary>
        public string name = "";
        public string value = "";
        public string title = "";

    }
}
