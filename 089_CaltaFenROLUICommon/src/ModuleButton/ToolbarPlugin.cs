/*
 * Decides which toolbar buttons a user sees and in what order, caching each decision in the shared
 * PluginButtonCach. InitButton looks up a cached state by user, task, tab, module, plugin code and
 * button name. On a miss it resolves a state through ButtonState, which checks the admin entry
 * loaded from user 1's configuration and then the user's own configuration, and stores the result.
 * A hit still yields to any non-ON state cached for user 1. RefreshButtons drops the cached module
 * for every user and clears the admin entry, so the next lookups reload through
 * ModuleButtonConfigFactory.
 */
using System.Collections;
using CaltaFen.ROL.UI.Controls;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common;
using System;
using CaltaFen.Framework.ROLCommonService;
using CaltaFen.Framework;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    public class ToolbarPlugin
    {
        /// <summary>
        /// 刷新按钮状态
        /// </summary>
        /// <param name="module"></param>
        /// <param name="taskId"></param>
        /// <param name="userKey"></param>
        public void RefreshButtons(ModuleConfigration module, int taskId, int userKey)
        {
            // Every cached user is checked, and only that user's entry for this module is removed.
            // The loop enumerates the outer user keys and changes only inner dictionaries, so the
            // enumeration stays valid.
            if (ButtonCache.Buttons != null)
            foreach (int key in ButtonCache.Buttons.Keys)
            {
                if (CheckContains(key, taskId, module.TabRef, module.ModuleRef, null))
                {
                    ButtonCache.Buttons[key][taskId][module.TabRef].Remove(module.ModuleRef);
                }
            }

            // Setting the admin entry to null, rather than removing it, still forces a reload:
            // ButtonState reloads on null. Missing task or tab levels are created first.
            this.InitAdminConfig(taskId, module);
            ButtonCache.AdminConfig[taskId][module.TabRef][module.ModuleRef] = null;
        }

        /// <summary>
        /// 根据当前用户取出按钮列表
        /// </summary>
        /// <param name="module">当前模块信息</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="userKey">用户ID</param>
        /// <returns></returns>
        public Dictionary<string, ToolBarButton> QueryButtonConfigs(ModuleConfigration module, int taskId, int userKey)
        {
            // Each level is tested before indexing, so a missing user, task or tab returns null
            // instead of throwing KeyNotFoundException.
            if (ButtonCache.Buttons != null && ButtonCache.Buttons.ContainsKey(userKey)
                && ButtonCache.Buttons[userKey].ContainsKey(taskId)
                && ButtonCache.Buttons[userKey][taskId].ContainsKey(module.TabRef))
            {
                Dictionary<string, Dictionary<string, ToolBarButton>> result = new Dictionary<string, Dictionary<string, ToolBarButton>>();
                // TryGetValue sets result to null when the module is not cached, which the next
                // check handles.
                ButtonCache.Buttons[userKey][taskId][module.TabRef].TryGetValue(module.ModuleRef, out result);
                // Flattens the plugin-code level: the buttons of every plugin for this module go
                // into one name-to-button dictionary, holding the same objects as the cache.
                if (result != null && result.Keys.Count > 0)
                {
                    Dictionary<string, ToolBarButton> buttons = new Dictionary<string, ToolBarButton>();
                    foreach (string pluginKey in result.Keys)
                    {
                        Dictionary<string, ToolBarButton> tmpResult = null;
                        result.TryGetValue(pluginKey, out tmpResult);
                        if (tmpResult != null && tmpResult.Keys.Count > 0)
                        {
                            foreach (string tmpKey in tmpResult.Keys)
                            {
                                // If two plugins of one module define the same button name, the
                                // first one is kept, as ModuleButtonConfigDAO does.
                                if (!buttons.ContainsKey(tmpKey))
                                {
                                    buttons.Add(tmpKey, tmpResult[tmpKey]);
                                }
                            }
                        }
                    }

                    // Null, not an empty dictionary, signals that nothing is cached, including
                    // when every plugin dictionary is empty.
                    if (buttons.Count > 0)
                    {
                        return buttons;
                    }
                }
            }
            return null;
        }

        public PluginButtonCach ButtonCache
        {
            get
            {
                // Every access goes through InitCache, so all instances read and write the one
                // cache that PluginFactory holds.
                return PluginFactory.InitCache();
            }
        }



        /// <summary>
        /// 获取按钮数据
        /// 权限的优先级：当前权限>管理员权限>后台配置权限(默认)
        /// 
        /// 后台配置权限的优先级：角色有当前操作权限>角色有模块操作全权限>角色有角色菜单全权限>用户有角色并且拥有指定菜单的当前操作权限>用户有角色并且拥有指定菜单全权限

        /// </summary>
        /// <param name="context"></param>
        /// <param name="module"></param>
        /// <param name="buttonname"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public ToolBarButton ButtonState(IContext context, ModuleConfigration module, string buttonname, int taskId)
        {
            // The task and tab levels must exist before the indexing below; InitAdminConfig also
            // adds an empty module entry when none exists.
            if (ButtonCache.AdminConfig == null || !ButtonCache.AdminConfig.ContainsKey(taskId)
                || !ButtonCache.AdminConfig[taskId].ContainsKey(module.TabRef))
            {
                this.InitAdminConfig(taskId, module);
            }
            ROLContext rolContext = Context.GetRolContext(context);
            // An absent, null or empty module entry triggers a load of user 1's configuration as
            // the admin entry. InitAdminConfig leaves an empty dictionary and RefreshButtons
            // leaves null, so both cases reach this reload.
            if (!ButtonCache.AdminConfig[taskId][module.TabRef].ContainsKey(module.ModuleRef)
                || ButtonCache.AdminConfig[taskId][module.TabRef][module.ModuleRef] == null
                || ButtonCache.AdminConfig[taskId][module.TabRef][module.ModuleRef].Keys.Count <= 0)
            {
                //当前模块当前管理员按钮状态为空
                ButtonCache.AdminConfig[taskId][module.TabRef][module.ModuleRef]
                    = ModuleButtonConfigFactory.NewInstance().QueryButtonConfigs(module, taskId, 1);
            }
            ToolBarButton adminConfig = new ToolBarButton();
            // TryGetValue replaces the new instance with the cached button, or with null when the
            // admin entry has no button of this name.
            ButtonCache.AdminConfig[taskId][module.TabRef][module.ModuleRef].TryGetValue(buttonname, out adminConfig);
            //如果是管理员则开启全部权限
            if (rolContext.UserID == 1 && adminConfig != null)
            {
                // User 1 receives the object held in AdminConfig itself, not a clone, so the
                // caller's later changes to it, such as InitButton setting Title and Order, also
                // land in that cache.
                return adminConfig;
            }

            // An admin OFF wins over any user setting: for user 5, whose own configuration has the
            // button ON, this still returns OFF.
            if (adminConfig != null && adminConfig.Status == ButtonStatus.OFF)
            {
                //管理员后台配置禁用
                return adminConfig.Clone();
            }
            if (rolContext.UserID != 1)
            {
                // Consulted only when the admin entry holds no OFF for this button; a match is
                // cloned, so the caller can change it without touching what the controller
                // returned.
                Dictionary<string, ToolBarButton> userConfig = ModuleButtonConfigFactory.NewInstance().QueryButtonConfigs(module, taskId, rolContext.UserID);
                userConfig.TryGetValue(buttonname, out adminConfig);
                if (adminConfig != null)
                {
                    return adminConfig.Clone();
                }
            }
            // With neither an admin entry nor a user entry for the name, the button defaults to
            // ON, so unconfigured buttons are shown.
            adminConfig = new ToolBarButton();
            adminConfig.TaskId = taskId;
            adminConfig.Name = buttonname;
            adminConfig.Status = ButtonStatus.ON;
            return adminConfig;
        }

        /// <summary>
        /// 初始化配置缓存
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="module">功能模块</param>
        private void InitAdminConfig(int taskId, ModuleConfigration module)
        {
            // Creates only the levels that are missing and leaves existing ones and their buttons
            // untouched; the module level is created empty, which ButtonState treats as not
            // loaded.
            if (ButtonCache.AdminConfig == null)
            {
                ButtonCache.AdminConfig = new Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>();
            }

            if (!ButtonCache.AdminConfig.ContainsKey(taskId))
            {
                ButtonCache.AdminConfig[taskId] = new Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>();
            }

            if (!ButtonCache.AdminConfig[taskId].ContainsKey(module.TabRef))
            {
                ButtonCache.AdminConfig[taskId][module.TabRef] = new Dictionary<string, Dictionary<string, ToolBarButton>>();
            }

            if (!ButtonCache.AdminConfig[taskId][module.TabRef].ContainsKey(module.ModuleRef))
            {
                ButtonCache.AdminConfig[taskId][module.TabRef][module.ModuleRef] = new Dictionary<string, ToolBarButton>();
            }

        }


        /// <summary>
        /// 初始化按钮设置
        /// </summary>
        /// <param name="taskId">权限任务Id</param>
        /// <param name="module">功能模块</param>
        /// <param name="pluginCode">插件唯一标识</param>
        /// <param name="userKey">用户Id</param>
        private void InitButtons(int taskId, ModuleConfigration module, string pluginCode, int userKey)
        {
            // Ensures every level down to this plugin's button dictionary exists for the user, so
            // InitButton can index straight to it afterwards.
            if (ButtonCache.Buttons == null)
            {
                ButtonCache.Buttons = new Dictionary<int, Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>>>();
            }
            if (!ButtonCache.Buttons.ContainsKey(userKey))
            {
                ButtonCache.Buttons[userKey] = new Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>>();
            }
            if (!ButtonCache.Buttons[userKey].ContainsKey(taskId))
            {
                ButtonCache.Buttons[userKey][taskId] = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>();
            }

            if (!ButtonCache.Buttons[userKey][taskId].ContainsKey(module.TabRef))
            {
                ButtonCache.Buttons[userKey][taskId][module.TabRef] = new Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>();
            }

            if (!ButtonCache.Buttons[userKey][taskId][module.TabRef].ContainsKey(module.ModuleRef))
            {
                ButtonCache.Buttons[userKey][taskId][module.TabRef][module.ModuleRef] = new Dictionary<string, Dictionary<string, ToolBarButton>>();
            }

            if (!ButtonCache.Buttons[userKey][taskId][module.TabRef][module.ModuleRef].ContainsKey(pluginCode))
            {
                ButtonCache.Buttons[userKey][taskId][module.TabRef][module.ModuleRef][pluginCode] = new Dictionary<string, ToolBarButton>();
            }
        }

        /// <summary>
        /// 检查某个任务模块是否存在
        /// </summary>
        /// <param name="userKey">用户ID</param>
        /// <param name="taskId">权限任务ID</param>
        /// <param name="moduleRef">模块编号</param>
        /// <param name="plugin">插件唯一标识</param>
        /// <returns></returns>
        private bool CheckContains(int userKey, int taskId, string tabRef, string moduleRef, string plugin)
        {
            // The && chain stops at the first missing level, so no indexer runs on an absent key.
            bool flag = ButtonCache.Buttons != null && ButtonCache.Buttons.ContainsKey(userKey)
                && ButtonCache.Buttons[userKey].ContainsKey(taskId)
                && ButtonCache.Buttons[userKey][taskId].ContainsKey(tabRef)
                && ButtonCache.Buttons[userKey][taskId][tabRef].ContainsKey(moduleRef);

            // A null or empty plugin code checks only down to the module level, as RefreshButtons
            // uses it; otherwise the plugin dictionary must exist as well.
            if (!String.IsNullOrEmpty(plugin))
            {
                return flag && ButtonCache.Buttons[userKey][taskId][tabRef][moduleRef].ContainsKey(plugin);
            }

            return flag;
        }

        /// <summary>
        /// 初始化一个按钮
        /// </summary>
        /// <param name="name">按钮名称</param>
        /// <param name="title">按钮显示模式</param>
        /// <param name="target">按钮事件</param>
        /// <param name="isShowOnly">默认为只显示图标</param>
        /// <param name="context">当前用户上下文</param>
        /// <param name="module">功能模块</param>
        /// <param name="taskid">权限任务Id</param>
        /// <returns></returns>
        public ToolItem InitButton(string name, string title, string target, bool isShowOnly, IContext context, ModuleConfigration module,
            string pluginCode, int taskId)
        {
            // Forwards with a default order of 0.
            return InitButton(name, title, target, isShowOnly, context, module, pluginCode, taskId, 0);
        }

        /// <summary>
        /// 初始化一个按钮
        /// </summary>
        /// <param name="item">按钮</param>
        /// <param name="isShowOnly">默认为只显示图标</param>
        /// <param name="context">当前用户上下文</param>
        /// <param name="module">功能模块</param>
        /// <param name="pluginCode">插件唯一标识</param>
        /// <param name="taskid">权限任务Id</param>
        /// <returns></returns>
        public ToolItem InitButton(ToolItem item, bool isShowOnly, IContext context, ModuleConfigration module,
            string pluginCode, int taskId)
        {
            // Forwards the existing item with a default order of 0.
            return InitButton(item, isShowOnly, context, module, pluginCode, taskId, 0);
        }

        /// <summary>
        /// 初始化一个按钮
        /// </summary>
        /// <param name="name">按钮名称</param>
        /// <param name="title">按钮显示模式</param>
        /// <param name="target">按钮事件</param>
        /// <param name="isShowOnly">默认为只显示图标</param>
        /// <param name="context">当前用户上下文</param>
        /// <param name="module">按钮模块</param>
        /// <param name="taskId">权限任务Id</param>
        /// <param name="defaultOrder">默认顺序</param>
        /// <returns></returns>
        public ToolItem InitButton(string name, string title, string target, bool isShowOnly, IContext context, ModuleConfigration module,
            string pluginCode, int taskId, int defaultOrder)
        {
            // Starts with a cache lookup for this user; a miss anywhere in the key path leaves
            // buttonState null.
            ToolBarButton buttonState = null;
            ROLContext rolContext = Context.GetRolContext(context);
            bool isContains = CheckContains(rolContext.UserID, taskId, module.TabRef, module.ModuleRef, pluginCode);
            if (isContains)
            {
                ButtonCache.Buttons[rolContext.UserID][taskId][module.TabRef][module.ModuleRef][pluginCode].TryGetValue(name, out buttonState);
            }
            // The user's saved configuration is fetched on every call, hit or miss; below, only
            // whether it is empty matters, deciding whether defaultOrder applies.
            Dictionary<string, ToolBarButton> userConfig = ModuleButtonConfigFactory.NewInstance().QueryButtonConfigs(module, taskId, rolContext.UserID);
            if (buttonState == null)
            {
                // Creates the user's path down to the plugin dictionary before the next line reads
                // it.
                this.InitButtons(taskId, module, pluginCode, rolContext.UserID);

                Dictionary<string, ToolBarButton> buttons = ButtonCache.Buttons[rolContext.UserID][taskId][module.TabRef][module.ModuleRef][pluginCode];
                // The resolved state is cached for this user with the caller's title and display
                // flag, so later calls for the same name take the hit branch and skip ButtonState.
                buttonState = ButtonState(context, module, name, taskId);
                if (buttonState != null)
                {
                    buttonState.IsShowOnly = isShowOnly;
                    buttonState.Title = title;
                    // When the user has no saved configuration, the caller's default order is
                    // stored with the state.
                    if (userConfig.Count <= 0)
                    {
                        buttonState.Order = defaultOrder;
                    }
                    buttons.Add(name, buttonState);
                }
            }
            else
            {
                // On a hit, user 1's cached state for the same button overrides this user's state
                // if it is anything other than ON, so an admin-side change reaches users whose
                // state is already cached.
                ToolBarButton cacheButton = null;
                if (CheckContains(1, taskId, module.TabRef, module.ModuleRef, pluginCode))
                {
                    ButtonCache.Buttons[1][taskId][module.TabRef][module.ModuleRef][pluginCode].TryGetValue(name, out cacheButton);
                }
                if (cacheButton != null && cacheButton.Status != ButtonStatus.ON)
                {
                    buttonState = cacheButton;
                }
            }

            // A missing or OFF state hides the button: the caller gets null instead of a ToolItem.
            if (buttonState == null || buttonState.Status == ButtonStatus.OFF)
            {
                return null;
            }

            ToolItem toolItem = new ToolItem();
            toolItem.Name = name;
            toolItem.Title = title;

            // A non-zero stored order is used; otherwise defaultOrder is used, but only when the
            // user has no saved configuration. With defaultOrder 3 and an empty user
            // configuration, a stored 0 gives "3"; with a saved configuration and a stored 0,
            // Order is not set.
            if (buttonState.Order != 0)
            {
                toolItem.Order = buttonState.Order.ToString();
            }
            if (userConfig.Count <= 0 && buttonState.Order == 0)
            {
                toolItem.Order = defaultOrder.ToString();
            }

            // Target is assigned only when given, so a null target leaves the ToolItem's own
            // value.
            if (target != null)
            {
                toolItem.Target = target;
            }

            return toolItem;
        }

        /// <summary>
        /// 初始化一个按钮
        /// </summary>
        /// <param name="item">按钮</param>
        /// <param name="isShowOnly">默认为只显示图标</param>
        /// <param name="context">当前用户上下文</param>
        /// <param name="module">按钮模块</param>
        /// <param name="taskId">权限任务Id</param>
        /// <param name="defaultOrder">默认顺序</param>
        /// <returns></returns>
        public ToolItem InitButton(ToolItem item, bool isShowOnly, IContext context, ModuleConfigration module,
            string pluginCode, int taskId, int defaultOrder)
        {
            // Same flow as the name-based overload, but it reads Name and Title from the item and
            // updates and returns that item instead of building a new one.
            if (item == null)
            {
                return null;
            }

            ToolBarButton buttonState = null;
            ROLContext rolContext = Context.GetRolContext(context);
            bool isContains = CheckContains(rolContext.UserID, taskId, module.TabRef, module.ModuleRef, pluginCode);
            if (isContains)
            {
                ButtonCache.Buttons[rolContext.UserID][taskId][module.TabRef][module.ModuleRef][pluginCode].TryGetValue(item.Name, out buttonState);
            }
            Dictionary<string, ToolBarButton> userConfig = ModuleButtonConfigFactory.NewInstance().QueryButtonConfigs(module, taskId, rolContext.UserID);
            if (buttonState == null)
            {
                this.InitButtons(taskId, module, pluginCode, rolContext.UserID);

                Dictionary<string, ToolBarButton> buttons = ButtonCache.Buttons[rolContext.UserID][taskId][module.TabRef][module.ModuleRef][pluginCode];
                buttonState = ButtonState(context, module, item.Name, taskId);
                if (buttonState != null)
                {
                    buttonState.IsShowOnly = isShowOnly;
                    buttonState.Title = item.Title;
                    if (userConfig.Count <= 0)
                    {
                        buttonState.Order = defaultOrder;
                    }
                    buttons.Add(item.Name, buttonState);
                }
            }
            else
            {
                ToolBarButton cacheButton = null;
                if (CheckContains(1, taskId, module.TabRef, module.ModuleRef, pluginCode))
                {
                    ButtonCache.Buttons[1][taskId][module.TabRef][module.ModuleRef][pluginCode].TryGetValue(item.Name, out cacheButton);
                }
                if (cacheButton != null && cacheButton.Status != ButtonStatus.ON)
                {
                    buttonState = cacheButton;
                }
            }

            if (buttonState == null || buttonState.Status == ButtonStatus.OFF)
            {
                return null;
            }

            if (buttonState.Order != 0)
            {
                item.Order = buttonState.Order.ToString();
            }
            // An empty user configuration sets Order to defaultOrder after the check above,
            // replacing even a non-zero stored order: a stored 5 with defaultOrder 2 gives "2".
            if (userConfig.Count <= 0)
            {
                item.Order = defaultOrder.ToString();
            }

            return item;
        }

        /// <summary>
        /// Returns null here; because it is virtual, a derived class can supply the item list for a
        /// task, tab and module.
        /// </summary>
        public virtual IList<ToolItem> InitPlugin(IContext context, int taskId, string tab, string moduleRef)
        {
            return null;
        }
    }
}
