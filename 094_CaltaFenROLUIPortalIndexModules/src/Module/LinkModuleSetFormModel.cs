/*
 * Manages the editable list of home-page links for a layout window, held in the session as
 * "LinkModules". Every command addresses entries by 1-based position. Each change writes the list
 * back to the session and calls LoadLinkModuleList, which passes the list to the
 * "ModulelinkTableDs" data set and triggers a reload. Config popups report through
 * LinkModuleConfigMsg. When InitModuleSettingMsg arrives, the list is serialized to JSON and
 * published both as a LinkSettingChangeMsg for the display form and as ModuleSettingMsg bytes for
 * storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;


namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{

    /// <summary>
    /// Carries an entry from the config popup. Flag 0 means append; a positive Flag is the 1-based
    /// position to replace.
    /// </summary>
    public class LinkModuleConfigMsg
    {
        public LinkModel NewLinkModule { get; set; }
        public int Flag { get; set; }
        public LinkModuleConfigMsg(LinkModel newLinkModule, int flag)
        {
            NewLinkModule = newLinkModule;
            Flag = flag;
        }
    }

    [Model]
    public class LinkModuleSetFormModel : WebForm<ILinkModuleSetFormProvider>
    {
        public LinkModuleSetFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            Register<InitModuleSettingMsg>(new MessageListener<InitModuleSettingMsg>(CreateModuleSetting));
            Register<LinkModuleConfigMsg>(new MessageListener<LinkModuleConfigMsg>(NewModuleConfig));
            if (!IsPostBack)
            {
                InitModuleSetting();
            }
        }

        /// <summary>
        /// Starts from an empty list when the session has none. A positive Flag must lie within
        /// 1..Count of that list, or the indexer throws.
        /// </summary>
        void NewModuleConfig(object sender, LinkModuleConfigMsg msg)
        {
            List<LinkModel> LinkModules = new List<LinkModel>();
            if (HttpContext.Current.Session["LinkModules"] != null)
            {
                LinkModules = (List<LinkModel>)HttpContext.Current.Session["LinkModules"];
            }
            if (msg.Flag > 0)
            {
                LinkModules[msg.Flag - 1] = msg.NewLinkModule;
            }
            else
            {
                LinkModules.Add(msg.NewLinkModule);
            }

            HttpContext.Current.Session["LinkModules"] = LinkModules;
            LoadLinkModuleList(LinkModules);

        }
        /// <summary>
        /// Seeds the session list only once. When the session has no list, it parses
        /// Domain.UserState["modulesettingparam"] and stores the result, then removes that key so
        /// it is consumed a single time. An empty parameter string is removed without storing
        /// anything, leaving an empty list.
        /// </summary>
        void InitModuleSetting()
        {
            List<LinkModel> LinkModules = new List<LinkModel>();
            if (HttpContext.Current.Session["LinkModules"] == null)
            {
                if (Domain.UserState.ContainsKey("modulesettingparam"))
                {
                    string windowProperty = Domain.UserState["modulesettingparam"].ToString();
                    if (windowProperty != "")
                    {
                        JsonObject jsonObject = (JsonObject)windowProperty;
                        LinkModules = GetJsonValueById(jsonObject, "LinkModel");
                        Provider.ModuleLinks = LinkModules.ToArray();
                        HttpContext.Current.Session["LinkModules"] = LinkModules;
                    }
                    Domain.UserState.Remove("modulesettingparam");
                }
            }
            else
            {
                LinkModules = (List<LinkModel>)HttpContext.Current.Session["LinkModules"];
            }
            LoadLinkModuleList(LinkModules);
        }

        /// <summary>
        /// Passes the items and the [stylepath, ModelName] parameters through the data set's Tag.
        /// It resets "linkModuleDsLoadTimes" to 0 so the data set emits rows on its next load, then
        /// sets EvalScript to a reload.
        /// </summary>
        void LoadLinkModuleList(List<LinkModel> models)
        {
            WebPageDataSet ds = this.Domain.GetModel<WebPageDataSet>("ModulelinkTableDs");

            List<string> param = new List<string>();
            param.Add(Provider.stylepath);
            param.Add(Provider.ModelName);
            Dictionary<string, object> otherParams = new Dictionary<string, object>();
            otherParams.Add("ItemValue", models.ToArray());
            otherParams.Add("ModuleParam", param.ToArray());
            ds.Provider.Tag = otherParams;
            Domain.UserState["linkModuleDsLoadTimes"] = 0;
            ds.Provider.EvalScript = (string)new WebDataSet.Reload();

        }

        /// <summary>
        /// Returns an empty list when the value under id is null or has no items. Each item must
        /// contain all four Link keys.
        /// </summary>
        public List<LinkModel> GetJsonValueById(JsonObject jsonObject, string id)
        {
            List<LinkModel> linkModelList = new List<LinkModel>();
            IList LinkModels = (IList)jsonObject[id];
            if (LinkModels != null && LinkModels.Count > 0)
            {
                linkModelList = new List<LinkModel>();

                for (int i = 0; i < LinkModels.Count; i++)
                {
                    LinkModel linkModel = new LinkModel();
                    Dictionary<string, object> item = (Dictionary<string, object>)LinkModels[i];
                    linkModel.LinkName = item["LinkName"].ToString();
                    linkModel.LinkUrl = item["LinkUrl"].ToString();
                    linkModel.LinkDesc = item["LinkDesc"].ToString();
                    linkModel.LinkImg = item["LinkImg"].ToString();
                    linkModelList.Add(linkModel);
                }

            }
            return linkModelList;
        }

        /// <summary>
        /// Session data takes priority over the provider's ModuleLinks. The change message is sent
        /// before the bytes are published. Encoding.Default is used so the bytes decode the same
        /// way in LinkModuleFormModel.
        /// </summary>
        public void CreateModuleSetting(object sender, InitModuleSettingMsg msg)
        {
            IDictionary<string, object> jsonParams = new Dictionary<string, object>();

            Provider.LayoutSchemeWindowPropertyId = msg.LayoutSchemeWindowPropertyId;
            if (HttpContext.Current.Session["LinkModules"] != null)
            {
                Provider.ModuleLinks = ((List<LinkModel>)HttpContext.Current.Session["LinkModules"]).ToArray();
            }
            jsonParams.Add("LinkModel", Provider.ModuleLinks);
            SendMessage(new LinkSettingChangeMsg(Provider.ModuleLinks));

            JsonObject jsonObject = new JsonObject(jsonParams);
            byte[] byteArr = Encoding.Default.GetBytes((string)jsonObject);
            ModuleSettingMsg publishMsg = new ModuleSettingMsg(Provider.LayoutSchemeWindowPropertyId, byteArr);
            SendMessage(publishMsg);
        }

        public override void Command()
        {
            switch (Provider.CommandName)
            {
                case "AddModule":
                    // "0" is passed as the id for a new entry, but the add branch of
                    // PopModuleConfig does not use it.
                    PopModuleConfig(true, "0");
                    break;
                case "EditModuleConfig":
                    PopModuleConfig(false, Provider.CommandArgs);
                    break;
                case "DeleteModule":
                    DeleteModule(Provider.CommandArgs);
                    break;
                case "MoveModuleDown":
                    // Example: CommandArgs "3" swaps entries 3 and 4. Moving the last entry down
                    // or the first entry up targets a position outside 1..Count and is ignored.
                    int dIndex = Convert.ToInt32(Provider.CommandArgs);
                    ChangeModulePos(dIndex, dIndex + 1);
                    break;
                case "MoveModuleUp":
                    int uIndex = Convert.ToInt32(Provider.CommandArgs);
                    ChangeModulePos(uIndex, uIndex - 1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the target position is range-checked; sourceid must already be a valid 1-based
        /// position.
        /// </summary>
        void ChangeModulePos(int sourceid, int targetid)
        {
            List<LinkModel> LinkModules = (List<LinkModel>)HttpContext.Current.Session["LinkModules"];
            if (targetid < 1 || targetid > LinkModules.Count)
            {
                return;
            }

            LinkModel model = LinkModules[sourceid - 1];
            LinkModules[sourceid - 1] = LinkModules[targetid - 1];
            LinkModules[targetid - 1] = model;
            HttpContext.Current.Session["LinkModules"] = LinkModules;
            LoadLinkModuleList(LinkModules);
        }

        /// <summary>
        /// gid is the 1-based Gid emitted by the data set, so "1" removes the first entry.
        /// </summary>
        void DeleteModule(string gid)
        {
            List<LinkModel> LinkModules = (List<LinkModel>)HttpContext.Current.Session["LinkModules"];
            LinkModules.RemoveAt(Convert.ToInt32(gid) - 1);
            HttpContext.Current.Session["LinkModules"] = LinkModules;
            LoadLinkModuleList(LinkModules);
        }

        /// <summary>
        /// Add mode opens "LinkModuleConfig" at height 300 with no EditId. Edit mode opens
        /// "LinkModuleEdit" at height 240 and appends EditId set to the position. The URL always
        /// carries Domain.Id in Domains.
        /// </summary>
        void PopModuleConfig(bool isNewModule, string moduleId)
        {
            string configPage = isNewModule ? "" : "&EditId=" + moduleId;
            string windowName = "LinkModuleConfig";
            string winTitle = "新建首页链接";
            int Height = 300;
            if (!isNewModule)
            {
                configPage = "&EditId=" + moduleId;
                windowName = "LinkModuleEdit";
                Height = 240;
                winTitle = "修改首页链接";
            }

            WebWindowDefine webWin = new WebWindowDefine(winTitle,
               ResolveControlUrl(string.Format("~/Controls/PortalIndexModules/Module/LinkSetConfigForm.ascx?Domains=" + Domain.Id + configPage)), true);
            webWin.Width = 400;
            webWin.Name = windowName;
            webWin.Height = Height;
            SendMessage(new MSGWindowOpen(webWin));
        }
    }

}
