/*
 * Loads and filters the navigation entries shown in a layout window. The first request prefers a
 * per-window session list keyed "NavModules" plus the window id. If that is absent, it reads the
 * stored window property JSON, either from the controller or from the session "windowproperty"
 * dictionary. Entries parsed from JSON are kept only when the current user may act on the portal
 * tab that NavUrl names. A ModuleSettingChangeMsg replaces the list whenever another model
 * publishes changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.PortalIndexModules;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.Nep;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    #region Model
    /// <summary>
    /// One navigation entry. NavImgExt holds the image extension and defaults to "gif" when the
    /// stored JSON omits it.
    /// </summary>
    [Serializable]
    public class NavigationModel
    {
        public String NavName { get; set; }
        public String NavUrl { get; set; }
        public String NavDesc { get; set; }
        public String NavPgImg { get; set; }
        public String NavImgExt { get; set; }
    }
    #endregion

    #region Provider
    /// <summary>
    /// Holds the layout window id and the navigation entries to render.
    /// </summary>
    public class NavigationModuleFormProvider : WebFromProvider, INavigationModuleFormProvider
    {
        public int LayoutSchemeWindowPropertyId { get; set; }

        public NavigationModel[] ModuleLinks { get; set; }
    }
    #endregion

    #region Model
    [Model]
    public class NavigationModuleFormModel : WebForm<INavigationModuleFormProvider>
    {
        public NavigationModuleFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            // Registered on every load so that later setting changes still reach this form on
            // postbacks.
            Register<ModuleSettingChangeMsg>(new MessageListener<ModuleSettingChangeMsg>(UpdateModules));
            if (!IsPostBack)
            {
                InitModuleSetting();
            }
        }

        void UpdateModules(object sender, ModuleSettingChangeMsg msg)
        {
            Provider.ModuleLinks = msg.NavigationModules;
        }


        void InitModuleSetting()
        {
            // The session key is per window; for example, id 12 reads "NavModules12". A list found
            // there is converted to an array as stored.
            if (HttpContext.Current.Session["NavModules" + Provider.LayoutSchemeWindowPropertyId] == null)
            {
                IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                LayoutSchemeWindowProperty schemeWindowProperty = controller.GetLayoutSchemeWindowProperty(Provider.LayoutSchemeWindowPropertyId);
                if (schemeWindowProperty != null && schemeWindowProperty.WindowProperty != null)
                {
                    JsonObject jsonObject = (JsonObject)Encoding.Default.GetString(schemeWindowProperty.WindowProperty);
                    // Used only when the session has no list for this window. The session
                    // "windowproperty" dictionary is the fallback when the controller returns
                    // nothing.
                    Provider.ModuleLinks = GetJsonValueById(jsonObject, "NavigationModel");
                }
                else
                {
                    if (HttpContext.Current != null && HttpContext.Current.Session["windowproperty"] != null)
                    {
                        Dictionary<int, LayoutSchemeWindowProperty> schemeWindowProperties = (Dictionary<int, LayoutSchemeWindowProperty>)HttpContext.Current.Session["windowproperty"];
                        if (schemeWindowProperties.ContainsKey(Provider.LayoutSchemeWindowPropertyId))
                        {
                            JsonObject jsonObject = (JsonObject)Encoding.Default.GetString(schemeWindowProperties[Provider.LayoutSchemeWindowPropertyId].WindowProperty);
                            Provider.ModuleLinks = GetJsonValueById(jsonObject, "NavigationModel");
                        }
                    }
                }
            }
            else
            {
                Provider.ModuleLinks = ((List<NavigationModel>)HttpContext.Current.Session["NavModules" + Provider.LayoutSchemeWindowPropertyId]).ToArray();
            }
        }

        /// <summary>
        /// Returns an empty array when the key is missing or its list is empty. NavName, NavUrl,
        /// NavDesc and NavPgImg are required keys.
        /// </summary>
        public NavigationModel[] GetJsonValueById(JsonObject jsonObject, string id)
        {
            List<NavigationModel> NavModelList = new List<NavigationModel>();
            if (jsonObject.ContainsKey(id))
            {
                IList NavModels = (IList)jsonObject[id];
                if (NavModels != null && NavModels.Count > 0)
                {
                    for (int i = 0; i < NavModels.Count; i++)
                    {
                        NavigationModel navModel = new NavigationModel();
                        Dictionary<string, object> item = (Dictionary<string, object>)NavModels[i];
                        navModel.NavName = item["NavName"].ToString();
                        navModel.NavUrl = item["NavUrl"].ToString();
                        navModel.NavDesc = item["NavDesc"].ToString();
                        navModel.NavPgImg = item["NavPgImg"].ToString();
                        navModel.NavImgExt = item.ContainsKey("NavImgExt") ? item["NavImgExt"].ToString() : "gif";
                        try
                        {
                            #region 根据菜单权限加载菜单链接
                            // The tab is resolved from NavUrl, and the entry is added only if
                            // CanAct allows the tab's reskey. Any exception, such as no tab being
                            // found, silently drops that entry, so the result can be shorter than
                            // the stored list.
                            global::Portal.PortalDefinition.Tab t = global::Portal.API.Authority.PortalResourceManager.GenerateInstance(AppUtils.CurrentContext).GetTab(navModel.NavUrl);
                            if (Context.GetRolContext(AppUtils.CurrentContext).CanAct(global::Portal.API.PortalResourceCategory.Code, t.reskey))
                            {
                                NavModelList.Add(navModel);
                            }
                            #endregion
                        }
                        catch (Exception) { }

                    }
                }

            }
            return NavModelList.ToArray();
        }
        public override void Command()
        {
        }
    }
    #endregion


}
