/*
 * Serves toolbar button configuration for a module at run time by combining two sources. The
 * module DAO supplies plugin buttons and cache reads, and an IToolBarConfigRuntimeController from
 * ToolBarConfigFactory supplies stored configurations and writes. QueryAllButtons and the two
 * config queries keep results in the PluginButtonCach: the full button set is keyed by module
 * name, and configurations by user key, task id, TabRef and ModuleRef. InitButtons and
 * InitAdminButtons create any missing levels of those nested dictionaries, so indexing down to
 * TabRef after them cannot miss. The remaining members pass straight through to the DAO or the
 * controller.
 */
using System.Collections.Generic;

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.Common.ModuleButton
{
    public class ModuleButtonConfigRuntimeManager : IModuleButtonConfigRuntimeController
    {
        private IToolBarConfigRuntimeController m_configController;
        private IModuleButtonConfigDAO m_moduleDao;

        /// <summary>
        /// Both collaborators are created per instance, while the button cache is fetched from
        /// PluginFactory.InitCache on each call.
        /// </summary>
        public ModuleButtonConfigRuntimeManager() {
            //基础功能
            m_configController = CaltaFen.ROL.Definitions.ToolBarConfigFactory.NewInstance();
            m_moduleDao = new ModuleButtonConfigDAO();
        }

        #region IButtonConfigRuntimeController 成员
        public Dictionary<string, ToolBarButton> QueryButtonsInCache(ModuleConfigration module, int taskId, int userKey) {
            return m_moduleDao.QueryButtonsInCache(module, taskId, userKey);
        }

        public void RefreshButtons(ModuleConfigration module, int taskId, int userKey) {
            m_moduleDao.RefreshButtons(module, taskId, userKey);
        }

        public List<ToolItem> QueryButtonItems(ModuleConfigration module, int taskId, string pluginCode, IContext context) {
            return m_moduleDao.QueryButtonItems(module, taskId, pluginCode, context);
        }

        //通过context 传递全局配置权限管理。
        /// <summary>
        /// 获取模块中按钮的总集，用于按钮配置时，显示按钮的中文名称
        /// </summary>
        /// <param name="module"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public Dictionary<string, ToolBarButton> QueryAllButtons(ModuleConfigration module, IContext context, int taskId)
        {
            PluginButtonCach modulePluginCache = PluginFactory.InitCache();
            // The full set is cached once per ModuleName. taskId and context matter only on the
            // first call for that name, and a null DAO result is stored and returned on later
            // calls too.
            if (modulePluginCache.AllButtons == null || !modulePluginCache.AllButtons.ContainsKey(module.ModuleName))
            {
                if (modulePluginCache.AllButtons == null)
                {
                    modulePluginCache.AllButtons = new Dictionary<string, Dictionary<string, ToolBarButton>>();
                }
                modulePluginCache.AllButtons.Add(module.ModuleName, m_moduleDao.QueryAllButtons(module, context, taskId));
            }
            Dictionary<string, ToolBarButton> tempTool = new Dictionary<string, ToolBarButton>();
            modulePluginCache.AllButtons.TryGetValue(module.ModuleName, out tempTool);
            return tempTool;
        }

        public Dictionary<string, ToolBarButton> QueryButtonConfigs(ModuleConfigration module, int taskId, int userKey) {
            PluginButtonCach modulePluginCache = PluginFactory.InitCache();
            // An empty cached map counts as missing; the controller's result is then returned
            // without being stored in the cache.
            Dictionary<string, ToolBarButton> buttons = InitButtons(taskId, module, userKey, modulePluginCache);
            if (buttons.Count == 0) {
                buttons = m_configController.QueryButtonConfigs(module, taskId, userKey);
            }
            return buttons;
        }

        /// <summary>
        /// 用于后台（管理员）显示按钮菜单，根据登录的用户的权限，背景配置的过程中在本缓存中记录按钮情况。
        /// userkey与contextkey应该是一致的。
        /// </summary>
        /// <param name="module"></param>
        /// <param name="taskId"></param>
        /// <param name="userKey"></param>
        /// <returns></returns>
        public Dictionary<string, ToolBarButton> QueryUserConfigs(ModuleConfigration module, int taskId, int userKey) {
            PluginButtonCach modulePluginCache = PluginFactory.InitCache();
            Dictionary<string, ToolBarButton> tempConfig = new Dictionary<string, ToolBarButton>();
            // The user's cached map is used when it is not empty. Otherwise the controller's
            // configuration for this user is first stored at ModuleRef and then read back.
            Dictionary<string, ToolBarButton> buttons = InitButtons(taskId, module, userKey, modulePluginCache);
            if (buttons.Count == 0) {
                modulePluginCache.UserConfigs[userKey][taskId][module.TabRef][module.ModuleRef] = m_configController.QueryButtonConfigs(module, taskId, userKey);
                modulePluginCache.UserConfigs[userKey][taskId][module.TabRef].TryGetValue(module.ModuleRef, out buttons);
            }

            Dictionary<string, ToolBarButton> adminButtons = InitAdminButtons(taskId, module, modulePluginCache);

            // The admin set used below is the controller's configuration for user key 1, whatever
            // the cache holds.
            adminButtons = m_configController.QueryButtonConfigs(module, taskId, 1);

            // With no admin configuration, the user's own map is returned as it is.
            if (adminButtons == null || adminButtons.Count == 0) {
                foreach (string key in buttons.Keys) {
                    tempConfig.Add(key, buttons[key].Clone());
                }
                return buttons;
            }

            ToolBarButton button, addValue, temp;
            // Otherwise the result holds exactly the admin's names. A name the user lacks becomes
            // a clone of the admin button, with Order set to 0 when the user has any buttons. A
            // name the user has becomes a clone of the user's button, first marked Denied in the
            // cache if the admin denies it. Example: admin {A, B Denied} and user {B, C} give {A
            // with Order 0, B Denied}, and C is left out.
            foreach (string tempName in adminButtons.Keys) {
                button = null;
                buttons.TryGetValue(tempName, out button);
                if (button == null) {
                    adminButtons.TryGetValue(tempName, out button);
                    addValue = button.Clone();
                    if (buttons.Count > 0) {
                        addValue.Order = 0;
                    }
                    tempConfig.Add(tempName, addValue);
                } else {
                    if (adminButtons[tempName].Status == ButtonStatus.Denied) {
                        buttons[tempName].Status = ButtonStatus.Denied;
                    }
                    temp = button.Clone();
                    tempConfig.Add(tempName, temp);
                }
            }
            return tempConfig;
        }

        /// <summary>
        ///  为从个人配置中取得字典，如果不存在指定key则创建好key和相关的dicitionary等缓存结构
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="module"></param>
        /// <param name="userKey"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        private Dictionary<string, ToolBarButton> InitButtons(int taskId, ModuleConfigration module, int userKey, PluginButtonCach cache) {
            if (cache.UserConfigs == null) {
                cache.UserConfigs = new Dictionary<int, Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>>();
            }
            if (!cache.UserConfigs.ContainsKey(userKey)) {
                cache.UserConfigs[userKey] = new Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>();
            }
            if (!cache.UserConfigs[userKey].ContainsKey(taskId)) {
                cache.UserConfigs[userKey][taskId] = new Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>();
            }
            if (!cache.UserConfigs[userKey][taskId].ContainsKey(module.TabRef)) {
                cache.UserConfigs[userKey][taskId][module.TabRef] = new Dictionary<string, Dictionary<string, ToolBarButton>>();
            }
            Dictionary<string, ToolBarButton> buttons = null;
            cache.UserConfigs[userKey][taskId][module.TabRef].TryGetValue(module.ModuleRef, out buttons);
            if (buttons == null) {
                buttons = new Dictionary<string, ToolBarButton>();
            }
            return buttons;
        }

        /// <summary>
        /// Works like InitButtons but on AdminConfig, which has no user level.
        /// </summary>
        private Dictionary<string, ToolBarButton> InitAdminButtons(int taskId, ModuleConfigration module, PluginButtonCach cache) {
            if (cache.AdminConfig == null) {
                cache.AdminConfig = new Dictionary<int, Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>>();
            }
            if (!cache.AdminConfig.ContainsKey(taskId)) {
                cache.AdminConfig[taskId] = new Dictionary<string, Dictionary<string, Dictionary<string, ToolBarButton>>>();

            }
            if (!cache.AdminConfig[taskId].ContainsKey(module.TabRef)) {
                cache.AdminConfig[taskId][module.TabRef] = new Dictionary<string, Dictionary<string, ToolBarButton>>();
            }
            Dictionary<string, ToolBarButton> buttons = null;
            cache.AdminConfig[taskId][module.TabRef].TryGetValue(module.ModuleRef, out buttons);
            if (buttons == null) {
                buttons = new Dictionary<string, ToolBarButton>();
            }
            return buttons;
        }

        #endregion


        #region IButtonConfigController 成员
        /// <summary>
        /// Hide, Delete and both Upldate overloads hand their arguments to the controller
        /// unchanged.
        /// </summary>
        public bool Hide(ModuleConfigration module, List<ToolBarButton> buttons, IContext context) {
            return m_configController.Hide(module, buttons, context);
        }

        public bool Delete(ModuleConfigration module, int taskId, int userKey) {
            return m_configController.Delete(module, taskId, userKey);
        }

        public bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, IContext context) {
            return m_configController.Upldate(module, buttons, context);
        }

        public bool Upldate(ModuleConfigration module, List<ToolBarButton> buttons, int taskId, IContext context) {
            return m_configController.Upldate(module, buttons, taskId, context);
        }

        /// <summary>
        /// Only the module name goes to the controller.
        /// </summary>
        public bool Insert(ModuleConfigration module, List<string> buttons) {
            return m_configController.Insert(module.ModuleName, buttons);
        }

        #endregion
    }
}
