/*
 * Shows the saved link entries for one layout window. On the first request it loads the window's
 * stored property bytes, decodes them with Encoding.Default, parses them as JSON and reads the
 * "LinkModel" array into ModuleLinks. If the controller returns nothing, it falls back to the
 * session "windowproperty" dictionary keyed by window id. It also registers for
 * LinkSettingChangeMsg so that a save in the settings form replaces the shown list without
 * reloading.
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


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    [Model]
    public class LinkModuleFormModel : WebForm<ILinkModuleFormProvider>
    {
        public LinkModuleFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            // Registered on every load, postbacks included, so change messages are received
            // whenever this model is active.
            Register<LinkSettingChangeMsg>(new MessageListener<LinkSettingChangeMsg>(UpdateModules));
            if (!IsPostBack)
            {
                InitModuleSetting();
            }
        }

        /// <summary>
        /// Replaces the displayed list with the array carried by the message.
        /// </summary>
        void UpdateModules(object sender, LinkSettingChangeMsg msg)
        {
            Provider.ModuleLinks = msg.LinkModules;
        }

        void InitModuleSetting()
        {
            IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            // Looks up the property by LayoutSchemeWindowPropertyId, so that id must be set before
            // this runs.
            LayoutSchemeWindowProperty schemeWindowProperty = controller.GetLayoutSchemeWindowProperty(Provider.LayoutSchemeWindowPropertyId);
            if (schemeWindowProperty != null && schemeWindowProperty.WindowProperty != null)
            {
                JsonObject jsonObject = (JsonObject)Encoding.Default.GetString(schemeWindowProperty.WindowProperty);
                Provider.ModuleLinks = GetJsonValueById(jsonObject, "LinkModel");
            }
            else
            {
                // Used only when the controller has no stored property. If neither source has
                // data, ModuleLinks is left unset.
                if (HttpContext.Current != null && HttpContext.Current.Session["windowproperty"] != null)
                {
                    Dictionary<int, LayoutSchemeWindowProperty> schemeWindowProperties = (Dictionary<int, LayoutSchemeWindowProperty>)HttpContext.Current.Session["windowproperty"];
                    if (schemeWindowProperties.ContainsKey(Provider.LayoutSchemeWindowPropertyId))
                    {
                        JsonObject jsonObject = (JsonObject)Encoding.Default.GetString(schemeWindowProperties[Provider.LayoutSchemeWindowPropertyId].WindowProperty);
                        Provider.ModuleLinks = GetJsonValueById(jsonObject, "LinkModel");
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty array when the key is missing or the list is empty. Each item must be a
        /// dictionary with LinkName, LinkUrl, LinkDesc and LinkImg, because each value is read with
        /// an indexer and ToString.
        /// </summary>
        public LinkModel[] GetJsonValueById(JsonObject jsonObject, string id)
        {
            List<LinkModel> linkModelList = new List<LinkModel>();
            if (jsonObject.ContainsKey(id))
            {
                IList LinkModels = (IList)jsonObject[id];
                if (LinkModels != null && LinkModels.Count > 0)
                {
                    for (int i = 0; i < LinkModels.Count; i++)
                    {
                        LinkModel linkModel = new LinkModel();
                        Dictionary<string, object> item = (Dictionary<string, object>)LinkModels[i];
                        linkModel.LinkName = item["LinkName"].ToString();
                        linkModel.LinkUrl = item["LinkUrl"].ToString();
                        linkModel.LinkDesc = item["LinkDesc"].ToString();
                        linkModel.LinkImg = item["LinkImg"].ToString();
                        try
                        {
                            linkModelList.Add(linkModel);
                        }
                        catch (Exception) { }

                    }
                }

            }
            return linkModelList.ToArray();
        }

        public override void Command()
        {
        }
    }
}
