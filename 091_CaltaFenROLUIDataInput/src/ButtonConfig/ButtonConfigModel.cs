/*
 * Serves the toolbar-button configuration page for a portal tab, and each action first resolves
 * the tab from the provider's TabRef, returning silently when none is found. GetButtons loads the
 * full button set for the tab's first module, passes those names to Insert, and publishes the
 * module-level set and the current user's set. Save reads the page's shown and hidden lists back
 * and writes them as ordered configurations, and Reset deletes the user's configuration. All data
 * moves through Provider keys, and Save expects AllButtons and ModuleButtons to have been filled
 * by an earlier GetButtons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common;
using Portal.API.Authority;
using static Portal.PortalDefinition;

namespace CaltaFen.ROL.UI.DataInput.ButtonConfig
{
    class ButtonConfigModel : UI.Core.Model
    {
        /// <summary>
        /// These three fields are snapshots of the AllButtons, ModuleButtons and ShowButtons
        /// provider values, filled only by Save.
        /// </summary>
        private Dictionary<string, ToolBarButton> _allButtons;

        private Dictionary<string, ToolBarButton> _moduleButtons;

        private Dictionary<string, ToolBarButton> _showButtons;

        /// <summary>
        /// Cached after the first successful lookup, so later actions on the same instance reuse
        /// it.
        /// </summary>
        private Tab _currentTab;

        public override void Action(string name)
        {
            GetTab();
            if (_currentTab == null)
            {
                return;
            }
            switch (name)
            {
                case "GetButtons":
                    QueryButtons();
                    break;
                case "Save":
                    SaveConfigResult();
                    break;
                case "Reset":
                    ResetConfigButton();
                    break;
                default:

                    break;
            }
        }

        private void GetTab()
        {
            if (_currentTab == null)
            {
                GetCurrentTab();
            }
        }

        private void QueryButtons()
        {
            var buttonConfig = ModuleButtonConfigFactory.NewInstance();

            var taskId = Convert.ToInt32(Provider["TaskId"]);
            // Only the tab's first module is configured; a tab without modules, or whose first
            // entry is not a Module, leaves the provider untouched.
            if (_currentTab.modules.Count == 0)
            {
                return;
            }

            var module = _currentTab.modules[0] as Module;
            if (module == null)
            {
                return;
            }
            var config = new ModuleConfigration(_currentTab.reference, module.reference, module.type);
            Provider["AllButtons"] = buttonConfig.QueryAllButtons(config,Context,taskId);
            if (Provider["AllButtons"] != null && ((Dictionary<string, ToolBarButton>)Provider["AllButtons"]).Keys != null &&
                ((Dictionary<string, ToolBarButton>)Provider["AllButtons"]).Keys.Count > 0)
            {
                // Every button name found is passed to Insert for this module configuration before
                // any configuration is read back.
                buttonConfig.Insert(config, ((Dictionary<string, ToolBarButton>)Provider["AllButtons"]).Keys.ToList());
            }

            // For any user other than ID 1, the module set is the configuration stored under user
            // ID 1. If that is empty, the full set stands in and IsInit is set. For user 1 the
            // full set is used directly.
            if (CaltaFen.Nep.Context.GetRolContext(Context).UserID != 1)
            {
                Provider["ModuleButtons"] = buttonConfig.QueryButtonConfigs(config, taskId, 1);

                if (Provider["ModuleButtons"] == null || ((Dictionary<string, ToolBarButton>)Provider["ModuleButtons"]).Count == 0)
                {
                    Provider["ModuleButtons"] = Provider["AllButtons"];
                    Provider["IsInit"] = true;
                }
            }
            else
            {
                Provider["ModuleButtons"] = Provider["AllButtons"];
            }

            // ShowButtons is the caller's own stored configuration, whichever branch above
            // supplied ModuleButtons.
            Provider["ShowButtons"] = buttonConfig.QueryButtonConfigs(config, taskId, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
        }

        private void SaveConfigResult()
        {
            var module = _currentTab.modules[0] as Module;
            if (module == null)
            {
                return;
            }
            var config = new ModuleConfigration(_currentTab.reference, module.reference, module.type);
            var buttonConfig = ModuleButtonConfigFactory.NewInstance();

            // Target holds the buttons to show and Source those to hide, and every key in both
            // must exist in AllButtons.
            var source = (List<ButtonListItem>)Provider["Source"];
            var target = (List<ButtonListItem>)Provider["Target"];
            _allButtons = (Dictionary<string, ToolBarButton>)Provider["AllButtons"];
            _moduleButtons = (Dictionary<string, ToolBarButton>)Provider["ModuleButtons"];
            _showButtons = (Dictionary<string, ToolBarButton>)Provider["ShowButtons"];

            if (target == null)
                return;

            var i = 0;

            var addButtonConfigs = new List<ToolBarButton>();
            var modifyButtonConfigs = new List<ToolBarButton>();
            var taskId = Convert.ToInt32(Provider["TaskId"]);
            foreach (var btn in target)
            {
                // Shown buttons get their 1-based position as order, except that user ID 1 stores
                // 0 for all of them. For example, for another user, targets [A, B] get orders 1
                // and 2.
                i++;
                var button = _allButtons[btn.Key];
                var setButton = button.Clone();
                //没有报表配置，只能够调整显示顺序
                //没有个人配置，也只能调整显示顺序 
                setButton.Order = CaltaFen.Nep.Context.GetRolContext(Context).UserID == 1?0:i;
                setButton.Status = ButtonStatus.ShowButton;
                setButton.TaskId = taskId;
                // A name already in the module set goes to the modify list and any other to the
                // add list; both lists are then written through the same Upldate call.
                if (_moduleButtons.ContainsKey(setButton.Name))
                {
                    modifyButtonConfigs.Add(setButton);
                }
                else
                {
                    addButtonConfigs.Add(setButton);
                }
            }
            // Hidden buttons restart the counter and take 0-based orders, so the first hidden
            // button gets 0.
            i = 0;
            foreach (var button in source)
            {
                var tempButton = _allButtons[button.Key];
                var setButton = tempButton.Clone();
                setButton.Order = i;
                setButton.Status = ButtonStatus.UnShowButton;
                setButton.TaskId = taskId;
                if (_moduleButtons.ContainsKey(setButton.Name))
                {
                    modifyButtonConfigs.Add(setButton);
                }
                else
                {
                    addButtonConfigs.Add(setButton);
                }
            }

            if (addButtonConfigs.Count > 0)
            {
                buttonConfig.Upldate(config, addButtonConfigs, Context);
            }

            if (modifyButtonConfigs.Count > 0)
            {
                buttonConfig.Upldate(config, modifyButtonConfigs, Context);
            }

            // RefreshButtons runs after both writes, for this task and the current user.
            buttonConfig.RefreshButtons(config, taskId, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
        }

        public void GetCurrentTab()
        {
            if (Provider["UserID"] == null || Provider["TabRef"] == null)
            {
                return;
            }
            // The tab is fetched by reference from the portal resource manager; UserID must also
            // be present in the provider, though its value is not read.
            var tab = PortalResourceManager.GenerateInstance(Context).GetTab(Provider["TabRef"].ToString());
            _currentTab = tab;
        }

        private void GetTab(ArrayList tabs)
        {
            foreach (Tab tab in tabs)
            {
                if (tab.title == "数据录入")
                {
                    _currentTab = tab;
                    break;
                }
                GetTab(tab.tabs);
            }
        }

        private void ResetConfigButton()
        {
            var buttonConfig = ModuleButtonConfigFactory.NewInstance();
            var module = _currentTab.modules[0] as Module;
            if (module == null)
            {
                return;
            }
            var config = new ModuleConfigration(_currentTab.reference, module.reference, module.type);
            var taskId = Convert.ToInt32(Provider["TaskId"]);
            // Buttons are refreshed only when Delete reports success.
            if (buttonConfig.Delete(config, taskId, CaltaFen.Nep.Context.GetRolContext(Context).UserID))
            {
                buttonConfig.RefreshButtons(config, taskId, CaltaFen.Nep.Context.GetRolContext(Context).UserID);
            }
        }
    }
}
