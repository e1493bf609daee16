/*
 * Reads and clears toolbar buttons for one module, tab and task. It uses plugins found through
 * ModuleButtonManagerService and the shared nested cache returned by PluginFactory.InitCache.
 * QueryButtonItems and QueryAllButtons look up the module's plugin set by ModuleName and call
 * InitPlugin on each ToolbarPlugin: the first collects the returned items, the second reads the
 * Buttons cache afterwards. QueryButtonsInCache reads the per-user Buttons cache by user key, task
 * id, TabRef, ModuleRef, then group name. RefreshButtons removes entries at the ModuleRef level,
 * so the next read of that module misses.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Framework;

namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    public class ModuleButtonConfigDAO : IModuleButtonConfigDAO
    {
        private IToolBarConfigDAO m_configDAO;
        private readonly ParamType _paramType;

        /// <summary>
        /// Returns an empty list, not null, when the module has no plugin set. A null or empty
        /// pluginCode takes items from every plugin; otherwise only the plugin whose key string
        /// equals it is used. Items keep the order of the plugin keys and of each plugin's list.
        /// </summary>
        public List<ToolItem> QueryButtonItems(ModuleConfigration module, int taskId, string pluginCode, IContext context) {
            ModulePlugin modulePlugin = ModuleButtonManagerService.GetModulePlugin(module.ModuleName);
            List<ToolItem> result = new List<ToolItem>();
            if (modulePlugin == null)
            {
                return result;
            }
            foreach (object code in modulePlugin.Plugins.Keys)
            {
                if (string.IsNullOrEmpty(pluginCode) || pluginCode == code.ToString())
                {
                    // A plugin that is not a ToolbarPlugin gives null here and adds no items.
                    ToolbarPlugin plugin = modulePlugin.Plugins[code] as ToolbarPlugin;
                    IList<ToolItem> items = plugin != null ? plugin.InitPlugin(context, taskId, module.TabRef, module.ModuleRef) : null;
                    // InitPlugin may return null, which adds nothing.
                    if (items != null)
                    {
                        foreach (ToolItem item in items)
                        {
                            result.Add(item);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Flattens the cached groups under user key, task id, TabRef and ModuleRef into one
        /// name-to-button map. It returns null, not an empty map, when any level is missing or
        /// every group is empty, so callers must treat null as a cache miss. Example: groups g1 {A,
        /// B} and g2 {B, C} give {A, B, C}, with B taken from g1.
        /// </summary>
        public Dictionary<string, ToolBarButton> QueryButtonsInCache(ModuleConfigration module, int taskId, int userKey) {
            PluginButtonCach modulePluginCache = PluginFactory.InitCache();
            if (modulePluginCache.Buttons != null && modulePluginCache.Buttons.ContainsKey(userKey) && modulePluginCache.Buttons[userKey].ContainsKey(taskId) && modulePluginCache.Buttons[userKey][taskId].ContainsKey(module.TabRef)) {
                Dictionary<string, Dictionary<string, ToolBarButton>> cacheTemp = new Dictionary<string, Dictionary<string, ToolBarButton>>();
                // TryGetValue replaces the new dictionary with the stored value, or with null when
                // ModuleRef is absent.
                modulePluginCache.Buttons[userKey][taskId][module.TabRef].TryGetValue(module.ModuleRef, out cacheTemp);
                if (cacheTemp != null && cacheTemp.Keys.Count > 0) {
                    Dictionary<string, ToolBarButton> tempresult = new Dictionary<string, ToolBarButton>();
                    foreach (string key in cacheTemp.Keys) {
                        if (cacheTemp[key].Keys.Count > 0) {
                            foreach (string tempbutton in cacheTemp[key].Keys) {
                                // If two groups hold the same button name, the first one is kept.
                                if (!tempresult.ContainsKey(tempbutton)) {
                                    tempresult.Add(tempbutton, cacheTemp[key][tempbutton]);
                                }
                            }
                        }
                    }
                    if (tempresult.Keys.Count > 0) {
                        return tempresult;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// User key 1 is handled apart: its AdminConfig entry is set to null (the key stays) and
        /// this module's button entry is removed under every user key. Any other key removes only
        /// that user's Buttons and UserConfigs entries for the module.
        /// </summary>
        public void RefreshButtons(ModuleConfigration module, int taskId, int userKey) {
            PluginButtonCach modulePluginCache = PluginFactory.InitCache();
            if (userKey == 1) {
                if (modulePluginCache.AdminConfig != null && modulePluginCache.AdminConfig.ContainsKey(taskId) && modulePluginCache.AdminConfig[taskId].ContainsKey(module.TabRef) && modulePluginCache.AdminConfig[taskId][module.TabRef].ContainsKey(module.ModuleRef)) {
                    modulePluginCache.AdminConfig[taskId][module.TabRef][module.ModuleRef] = null;
                }
                // A null Buttons cache holds no user buttons, so there is nothing more to clear.
                if (modulePluginCache.Buttons == null) {
                    return;
                }
                // Only inner dictionaries change inside the loop, so enumerating the outer Buttons
                // keys stays valid.
                foreach (int key in modulePluginCache.Buttons.Keys) {
                    if (modulePluginCache.Buttons != null && modulePluginCache.Buttons.ContainsKey(key) && modulePluginCache.Buttons[key].ContainsKey(taskId) && modulePluginCache.Buttons[key][taskId].ContainsKey(module.TabRef) && modulePluginCache.Buttons[key][taskId][module.TabRef].ContainsKey(module.ModuleRef)) {
                        modulePluginCache.Buttons[key][taskId][module.TabRef].Remove(module.ModuleRef);
                    }
                }
            } else {
                if (modulePluginCache.Buttons != null && modulePluginCache.Buttons.ContainsKey(userKey) && modulePluginCache.Buttons[userKey].ContainsKey(taskId) && modulePluginCache.Buttons[userKey][taskId].ContainsKey(module.TabRef) && modulePluginCache.Buttons[userKey][taskId][module.TabRef].ContainsKey(module.ModuleRef)) {
                    modulePluginCache.Buttons[userKey][taskId][module.TabRef].Remove(module.ModuleRef);
                }

                if (modulePluginCache.UserConfigs != null && modulePluginCache.UserConfigs.ContainsKey(userKey) && modulePluginCache.UserConfigs[userKey].ContainsKey(taskId) && modulePluginCache.UserConfigs[userKey][taskId].ContainsKey(module.TabRef) && modulePluginCache.UserConfigs[userKey][taskId][module.TabRef].ContainsKey(module.ModuleRef)) {
                    modulePluginCache.UserConfigs[userKey][taskId][module.TabRef].Remove(module.ModuleRef);
                }
            }
        }

        /// <summary>
        /// Ignores the value InitPlugin returns for each ToolbarPlugin and reads the buttons from
        /// the Buttons cache under the context user's id, task id, TabRef and ModuleRef, marking
        /// each one Accepted. Returns null only when the module has no plugin set; otherwise it
        /// returns a map, which may be empty.
        /// </summary>
        public Dictionary<string, ToolBarButton> QueryAllButtons(ModuleConfigration module, IContext context, int taskId)
        {
            ModulePlugin modulePlugin = ModuleButtonManagerService.GetModulePlugin(module.ModuleName);
            if (modulePlugin == null)
            {
                return null;
            }
            Dictionary<string, ToolBarButton> db_buttons = new Dictionary<string, ToolBarButton>();
            ROLContext roleContext = Context.GetRolContext(context);
            foreach (object code in modulePlugin.Plugins.Keys)
            {
                ToolbarPlugin plugin = modulePlugin.Plugins[code] as ToolbarPlugin;
                if (plugin != null)
                {
                    plugin.InitPlugin(context, taskId, module.TabRef, module.ModuleRef);
                    PluginButtonCach modulePluginCache = PluginFactory.InitCache();
                    if(modulePluginCache.Buttons!=null && modulePluginCache.Buttons.ContainsKey(roleContext.UserID) && modulePluginCache.Buttons[roleContext.UserID].ContainsKey(taskId) && 
                        modulePluginCache.Buttons[roleContext.UserID][taskId].ContainsKey(module.TabRef)){
                        foreach (string tempkey in modulePluginCache.Buttons[roleContext.UserID][taskId][module.TabRef][module.ModuleRef].Keys) {
                            foreach (ToolBarButton buttonTemp in modulePluginCache.Buttons[roleContext.UserID][taskId][module.TabRef][module.ModuleRef][tempkey].Values) {
                                buttonTemp.Status = ButtonStatus.Accepted;
                                // A name already seen keeps its first button object and only takes
                                // the new status, which is Accepted in both.
                                if (!db_buttons.ContainsKey(buttonTemp.Name)) {
                                    db_buttons.Add(buttonTemp.Name, buttonTemp);
                                } else {
                                    db_buttons[buttonTemp.Name].Status = buttonTemp.Status;
                                }
                            }
                        }
                        // The user's whole entry is removed after each plugin. The next plugin's
                        // pass therefore reads only entries created after this point, and the
                        // user's Buttons cache is left without that entry for later reads.
                        modulePluginCache.Buttons.Remove(roleContext.UserID);
                    }
                }
            }
            return db_buttons;
        }
    }
}
