/*
 * Drives the dialog in which a layout-scheme window is given a module, a title and a
 * module-specific setting. On first load it fills ModuleList from the module types that
 * LayoutTypeController returns, and copies the window passed in UserState["LayoutschemeParam"]
 * onto the provider. Choosing a module builds the URLs of its edit page and its display control.
 * Pressing btnOk either asks the module's setting form for its data with an InitModuleSettingMsg
 * or saves an empty setting at once. SaveModuleSetting merges the setting into the current window
 * and keeps it in the session dictionary "windowproperty", keyed by window id, which
 * InformationShowModel reads before the runtime store.
 */
using System;
using System.Text;
using System.Xml;
using System.Web;
using System.Collections.Generic;

using CaltaFen.ROL;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Events;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Common.Events;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

using CaltaFen.ROL.UI.PortalIndexModules;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
	/// <summary>
	/// 模块设置
	/// </summary>
	[Model.Common.Model]
	public class ModuleSettingFormModel : WebForm<IModuleSettingFormProvider>
    {
        /// <summary>
        /// GUID
        /// </summary>
        private string guid = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scope"></param>
        public ModuleSettingFormModel(string name, Model.Model.ScopeCode scope)
			: base(name, scope)
        { }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="context"></param>
        public override void OnLoad(HttpContext context)
        {
            // Both listeners are registered on every request, postbacks included, so module
            // selection and setting messages are handled whenever they arrive.
            this.Register<ModuleSelectChangedMsg>(new MessageListener<ModuleSelectChangedMsg>(ModuleSelectChanged));
            this.Register<ModuleSettingMsg>(new MessageListener<ModuleSettingMsg>(SaveModuleSetting));

            if (!this.IsPostBack)
            {
                LayoutTypeController controller = new LayoutTypeController();
                List<XmlNode> modulelist = controller.GetAllModuleType();

                WebListProvider provider = Domain.GetProvider<WebListProvider>("ModuleList");
                // With no module types, or with no provider named ModuleList, the list is left
                // untouched.
                if (modulelist != null && modulelist.Count > 0 && provider != null)
                {
                    provider.Items = new WebListItem[modulelist.Count];
                    for (int i = 0; i < modulelist.Count; i++)
                    {
                        // Each module XML node must carry text, id and editsrc attributes. Text
                        // becomes the shown HTML, id the Name that ModuleSelectChanged and
                        // SaveModuleSetting read, and editsrc the edit page path kept in Tag.
                        WebListItem item = new WebListItem() { Html = modulelist[i].Attributes["text"].Value, Name = modulelist[i].Attributes["id"].Value, Tag = modulelist[i].Attributes["editsrc"].Value };
                        provider.Items[i] = item;
                    }
                }

                // Same rule as IndexPanel: "/" becomes "", and "/portal" stays "/portal".
                Provider.BasePath = (HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath);

                InitPageInfo();
            }
        }

        /// <summary>
        /// Copies the window passed through UserState onto the provider and does nothing when the
        /// key is absent. A window that already has a module name counts as an edit; otherwise it
        /// counts as a new window.
        /// </summary>
        private void InitPageInfo()
        {
            if (!((Dictionary<string, object>)Domain.UserState).ContainsKey("LayoutschemeParam"))
            {
                return;
            }
            LayoutSchemeWindowProperty property = (LayoutSchemeWindowProperty)((Dictionary<string, object>)Domain.UserState)["LayoutschemeParam"];
            if (!string.IsNullOrEmpty(property.Module))
            {
                Provider.IsEdit = true;
            }
            Provider.LayoutSchemeId = property.LayoutSchemeId;
            Provider.LayoutSchemeWindowPropertyId = property.ID;
            Provider.TxtWindowTitle = property.Title;
            Provider.ChkIsShowTitleBar = property.ShowTitleBar;
            // SetSelect is raised here and lowered again by SetListSelected once the list
            // selection is applied.
            Provider.SetSelect = true;
            Provider.CurrentWindowProperty = property;
        }

        /// <summary>
        /// 设置已选模块
        /// </summary>
        public void SetListSelected()
        {
            if (!((Dictionary<string, object>)Domain.UserState).ContainsKey("LayoutschemeParam"))
            {
                return;
            }
            LayoutSchemeWindowProperty property = (LayoutSchemeWindowProperty)((Dictionary<string, object>)Domain.UserState)["LayoutschemeParam"];
            WebListProvider provider = Domain.GetProvider<WebListProvider>("ModuleList");
            if (provider != null)
            {
                // Selects exactly the window's stored module, replacing any earlier selection.
                provider.SelectedKeys = new string[1];
                provider.SelectedKeys[0] = property.Module;

                // The stored setting bytes are decoded with Encoding.Default, matching how
                // InformationSettingFormModel encodes them. They are handed on under
                // "modulesettingparam" for the module's setting form to read on load.
                if (property.WindowProperty != null)
                {
                    ((Dictionary<string, object>)Domain.UserState)["modulesettingparam"] = System.Text.Encoding.Default.GetString(property.WindowProperty);
                }
            }
            // Lowered even when no list provider exists.
            Provider.SetSelect = false;
        }

        /// <summary>
        /// 模块选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void ModuleSelectChanged(object sender, ModuleSelectChangedMsg msg)
        {
            // A null message is ignored, but a non-null message must have a SelectItem.
            if (msg == null) { return; }
            string path = (HttpContext.Current.Request.ApplicationPath == "/" ? "" : HttpContext.Current.Request.ApplicationPath);
            // Example: path "/portal", Tag "/Module/Edit.aspx" and window id 5 give
            // "/portal/Module/Edit.aspx?layoutSchemeWindowId=5&Domains=IndexModules" before
            // ResolveControlUrl.
            if (!string.IsNullOrEmpty(msg.SelectItem.Tag))
            {
                // When the selected item has no edit page, ModuleSettingUrl is cleared and
                // SettingUrl is copied from it.
                Provider.ModuleSettingUrl = this.ResolveControlUrl(path + msg.SelectItem.Tag + "?layoutSchemeWindowId=" + Provider.LayoutSchemeWindowPropertyId + "&Domains=IndexModules");
            }
            else
            {
                Provider.ModuleSettingUrl = "";
            }
            // Command's btnOk reads SettingUrl to choose between messaging the setting form and
            // saving an empty setting directly.
            Provider.SettingUrl = Provider.ModuleSettingUrl;

            LayoutTypeController controller = new LayoutTypeController();

            // Looked up by the list item's Name, which is the module id from the XML.
            Dictionary<string, string> dic = controller.GetModuleTypeInfo(msg.SelectItem.Name);

            if (dic.ContainsKey("src") && !String.IsNullOrEmpty(dic["src"]))
            {
                string url = dic["src"];
                // Unlike the edit URL, this one is rooted with "~" and joins its query with "&"
                // when src has a "?" after its first character. "/m/a.ascx?x=1" gives
                // "~/m/a.ascx?x=1&layoutSchemeWindowId=5&Domains=IndexModules", while "/m/a.ascx"
                // gives "~/m/a.ascx?layoutSchemeWindowId=5&Domains=IndexModules".
                Provider.UserControlUrl = this.ResolveControlUrl("~" + url + ((url.IndexOf("?") > 0) ? "&" : "?") + "layoutSchemeWindowId=" + Provider.LayoutSchemeWindowPropertyId + "&Domains=IndexModules");

            }
            else
            {
                Provider.UserControlUrl = "";
            }
        }

        /// <summary>
        /// 保存模块配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void SaveModuleSetting(object sender, ModuleSettingMsg msg)
        {
            // Messages for other windows are dropped. CreateModuleSetting in
            // InformationSettingFormModel echoes the id it was sent, so its reply passes this
            // check.
            if (msg == null || msg.LayoutSchemeWindowId != this.Provider.LayoutSchemeWindowPropertyId) { return; }
            // Takes the window that InitPageInfo copied onto the provider and overwrites its
            // setting, id, scheme id, title, title-bar flag and module from the message and the
            // form.
            LayoutSchemeWindowProperty property = Provider.CurrentWindowProperty;
            // 更新ModuleSetting、ModuleName属性
            property.WindowProperty = msg.ModuleSetting;
            property.ID =  msg.LayoutSchemeWindowId;
            property.LayoutSchemeId = Provider.LayoutSchemeId;
            property.Title = Provider.TxtWindowTitle;
            property.ShowTitleBar = Provider.ChkIsShowTitleBar;
            WebListProvider provider = Domain.GetProvider<WebListProvider>("ModuleList");
            // With nothing selected, the module name becomes "".
            property.Module = provider.SelectedItems.Length > 0 ? provider.SelectedItems[0].Name : "";
            // 更新为运行时方案
            IRunTimeCharacterNoticeController runTimeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            // 如果是新增的的，先增加LayoutSchemeWindowLayout 信息
            if (runTimeController.GetLayoutSchemeWindowProperty(property.ID) == null)
            {
                // A window unknown to the runtime store gets a fresh default layout (200px high,
                // 100% wide, title shown) keyed by the message id, replacing any layout it had. A
                // known window keeps its layout unless it has none.
                int tempId = msg.LayoutSchemeWindowId;
                property.LayoutProperty = new LayoutSchemeProperty()
                {
                    ID = tempId,
                    ShowTitle = true,
                    Height = "200px",
                    Width = "100%"
                };
            }
            else if(property.LayoutProperty == null)
            {
                //可能是原方案中没有layout表样式
                property.LayoutProperty = new LayoutSchemeProperty()
                {
                    ID = property.ID,
                    ShowTitle = true,
                    Height = "200px",
                    Width = "100%"
                };
            }

            //如果是临时窗体，把其保存在session中，供后续操作
            if (HttpContext.Current != null && HttpContext.Current.Session["windowproperty"] != null)
            {
                // The dictionary maps window id to window; InformationShowModel looks entries up
                // here before asking the runtime store.
                Dictionary<int, LayoutSchemeWindowProperty> properties = (Dictionary<int, LayoutSchemeWindowProperty>)HttpContext.Current.Session["windowproperty"];
                // Replacing an existing key avoids the exception Dictionary.Add throws on a
                // duplicate id, so saving the same window twice keeps only the latest.
                if (properties.ContainsKey(property.ID))
                {
                    properties[property.ID] = property;
                }
                else
                {
                    properties.Add(property.ID, property);
                }
                HttpContext.Current.Session["windowproperty"] = properties;
            }
            else if (HttpContext.Current != null && HttpContext.Current.Session["windowproperty"] == null)
            {
                // The first save in a session creates the dictionary holding just this window.
                Dictionary<int, LayoutSchemeWindowProperty> properties = new Dictionary<int, LayoutSchemeWindowProperty>();
                properties.Add(property.ID, property);
                HttpContext.Current.Session["windowproperty"] = properties;
            }

            // Kept for ClearSession, which Command calls with this field to drop the matching
            // "NavModules" session entry.
            guid = msg.Guid;

            Provider.WindowProperty = property;
        }

        /// <summary>
        /// 命令
        /// </summary>
        public override void Command()
        {
            // Command names are compared case-sensitively, and any name other than btnOk and
            // btnCancle does nothing.
            switch (this.Provider.CommandName)
            {
                case "btnOk":
                    WebListProvider providerTmp = Domain.GetProvider<WebListProvider>("ModuleList");
                    // With nothing selected, only a confirmation text is set, and the method
                    // returns before any save or ClearSession, so CloseWindow is not set.
                    if (providerTmp.SelectedItems.Length == 0)
                    {
                        Provider.ReturnMsg = "没有设置任何模块，是否继续？";
                        return;
                    }
                    //检验如果是“查询”模块的限制，必须得是全局，（这种校验必须是保存时校验）是否已经有查询模块了
                    if (providerTmp.SelectedItems[0].Name == "query" && !Provider.IsEdit)
                    {
                        // 更新为运行时方案
                        IRunTimeCharacterNoticeController runTimeController1 = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                        // Only new windows are checked. Adding a "query" module to a scheme that
                        // already has a window using "query" stops with an alert; editing an
                        // existing window skips this check.
                        List<LayoutSchemeWindowProperty> tempWindows = runTimeController1.GetLayoutSchemeWindowPropertyByLayoutSchemeId(Provider.LayoutSchemeId);
                        foreach (LayoutSchemeWindowProperty temp in tempWindows)
                        {
                            if (temp.Module == "query")
                            {
                                Provider.AlertMsg = "方案中只允许有一个查询窗口，请修改！";
                                return;
                            }
                        }
                    }

                    // With an edit page, the setting form is asked to produce the data and answers
                    // with a ModuleSettingMsg that reaches SaveModuleSetting. Without one, an
                    // empty byte array is saved directly.
                    if (!String.IsNullOrEmpty(Provider.SettingUrl))
                    {
                        InitModuleSettingMsg initMsg = new InitModuleSettingMsg(Provider.LayoutSchemeWindowPropertyId);
                        this.SendMessage(initMsg);
                    }
                    else
                    {
                        ModuleSettingMsg msg = new ModuleSettingMsg(Provider.LayoutSchemeWindowPropertyId, new byte[0]);
                        this.SaveModuleSetting(null, msg);
                    }
                    // Uses the guid left by the last SaveModuleSetting call on this instance, or
                    // the field's initial "" when none ran.
                    ClearSession(guid);
                    break;
                case "btnCancle":
                    // Cancelling a new window flags its temporary window for removal; cancelling
                    // an edit keeps the window.
                    if (!Provider.IsEdit)
                    {
                        Provider.RemoveTempWindow = "remove";
                    }
                    ClearSession(guid);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 清理session
        /// </summary>
        /// <param name="guid"></param>
        private void ClearSession(string guid)
        {
            //清除session
            if (HttpContext.Current.Session != null && HttpContext.Current.Session["NavModules" + guid] != null)
            {
                // Only the entry for this dialog's guid is cleared; other "NavModules" entries
                // stay in the session.
                HttpContext.Current.Session["NavModules" + guid] = null;
            }
            if (((Dictionary<string, object>)Domain.UserState).ContainsKey("ModuleDsLoadTimes"))
            {
                ((Dictionary<string, object>)Domain.UserState).Remove("ModuleDsLoadTimes");
            }
            // Both btnOk and btnCancle end here, so either button closes the dialog once it
            // reaches ClearSession.
            Provider.CloseWindow = "close";
        }
    }
}
