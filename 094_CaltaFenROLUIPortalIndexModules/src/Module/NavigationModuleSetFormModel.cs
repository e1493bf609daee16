/*
 * Backs the column quick-link settings form with the same edit cycle as the quick-link form, but
 * keyed by Provider.ModuleId so several forms keep separate lists in one session. The list lives
 * under "NavModules" plus the id and feeds the "ModuleTableDs" plus id table, with an empty id
 * replaced by "0"; id "5" gives "NavModules5" and "ModuleTableDs5". Initial data comes from
 * session first, and from the "modulesettingparam" JSON only when session has no list; the
 * parameter is left in place. Saves carry ModelGuid, and entries gain an image extension that
 * defaults to "gif".
 */
using CaltaFen.Framework.Utility;
using CaltaFen.Nep;
using CaltaFen.Nep.Provider;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Db;
using CaltaFen.ROL.UI.Controls.Window;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.LF;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Controls.Components;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.ROL.UI.TxUi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml.Serialization;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    public class NavigationModuleSetFormProvider : WebFromProvider, INavigationModuleSetFormProvider
    {
        public int LayoutSchemeWindowPropertyId
        {
            get;
            set;
        }

        public NavigationModel[] ModuleLinks { get; set; }

        public string ModuleId { get; set; }
        public string stylepath { get; set; }
        public string ModelName { get; set; }
        /// <summary>
        /// Copied onto the save message in CreateModuleSetting.
        /// </summary>
        public string ModelGuid { get; set; }
    }

    ///栏目快速通道配置
    [Model]
    public class NavigationModuleSetFormModel : WebForm<INavigationModuleSetFormProvider>
    {
        public NavigationModuleSetFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// 窗体加载
        public override void OnLoad(HttpContext context)
        {            
            // Handlers are registered on every request, while InitModuleSetting runs only on the
            // first, non-postback request.
            Register<InitModuleSettingMsg>(CreateModuleSetting);
            Register<NavModuleConfigMsg>(NewModuleConfig);

            if (!IsPostBack)
            {
                InitModuleSetting();
            }
        }

        /// 新建新闻导航块
        private void NewModuleConfig(object sender, NavModuleConfigMsg msg)
        {
            List<NavigationModel> NavModuleList = new List<NavigationModel>();
            // The key uses ModuleId as it stands, and only InitModuleSetting and LoadNavModuleList
            // replace an empty id with "0"; with an empty id this handler reads and writes plain
            // "NavModules".
            if (HttpContext.Current.Session["NavModules" + Provider.ModuleId] != null)
            {
                NavModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules" + Provider.ModuleId];
            }
            // A Flag above 0 is the 1-based row being edited; otherwise the entry is appended.
            if (msg.Flag > 0)
            {
                NavModuleList[msg.Flag - 1] = msg.NewNavModule; //修改
            }
            else
            {
                NavModuleList.Add(msg.NewNavModule);//新建     
            }

            HttpContext.Current.Session["NavModules" + Provider.ModuleId] = NavModuleList;
            LoadNavModuleList(NavModuleList);
        }

        /// 初始化配置
        private void InitModuleSetting()
        {
            var navModuleList = new List<NavigationModel>();
            if (string.IsNullOrEmpty(Provider.ModuleId))
            {
                Provider.ModuleId = "0";
            }
            // A session list wins over the user-state parameter, which is not removed here, so a
            // list already edited in this session survives a fresh initial load.
            if (HttpContext.Current.Session["NavModules" + Provider.ModuleId] == null)
            {
                if (Domain.UserState.ContainsKey("modulesettingparam"))
                {
                    var strResult = Domain.UserState["modulesettingparam"].ToString();

                    if (strResult != "")
                    {
                        var jsonObject = (JsonObject)strResult;
                        navModuleList = GetJsonValueById(jsonObject, "NavigationModel");
                        Provider.ModuleLinks = navModuleList.ToArray();
                        HttpContext.Current.Session["NavModules" + Provider.ModuleId] = navModuleList;
                    }
                }
            }
            else
            {
                navModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules" + Provider.ModuleId];
            }

            LoadNavModuleList(navModuleList);

        }

        /// 根据NavigationModel的Session，对表格表格进行重新加载
        private void LoadNavModuleList(List<NavigationModel> models)
        {
            if (string.IsNullOrEmpty(Provider.ModuleId))
            {
                Provider.ModuleId = "0";
            }
            // Each ModuleId has its own table model, but the "ModuleDsLoadTimes" flag set below is
            // one user-state key shared by all of them.
            var managerModuleSetTabsDs = Domain.GetModel<WebPageDataSet>("ModuleTableDs" + Provider.ModuleId); //获取 预览的 表格
            List<string> otherParams = new List<string>();
            Dictionary<string, object> newTag = new Dictionary<string, object>();
            otherParams.Add(Provider.stylepath);
            otherParams.Add(Provider.ModelName);

            newTag.Add("ItemValue", models.ToArray());
            newTag.Add("ModuleParam", otherParams.ToArray());

            managerModuleSetTabsDs.Provider.Tag = newTag;
            Domain.UserState["ModuleDsLoadTimes"] = 0;
            //模型更新
            managerModuleSetTabsDs.Provider.EvalScript = (string)new WebDataSet.Reload();
        }


        public List<NavigationModel> GetJsonValueById(JsonObject jsonObject, string id)
        {
            var list = new List<NavigationModel>();
            if (jsonObject.ContainsKey(id))
            {
                var value = (IList)jsonObject[id];

                if (value != null && value.Count > 0)
                {
                    list = new List<NavigationModel>();
                    for (var i = 0; i < value.Count; i++)
                    {
                        var nav = new NavigationModel();
                        var item = (Dictionary<string, object>)value[i];
                        nav.NavName = item["NavName"].ToString();
                        nav.NavUrl = item["NavUrl"].ToString();
                        nav.NavDesc = item["NavDesc"].ToString();
                        nav.NavPgImg = item["NavPgImg"].ToString();
                        // Entries without NavImgExt get "gif", so JSON lacking that key still
                        // loads; the other four keys must be present or the indexer throws.
                        nav.NavImgExt = item.ContainsKey("NavImgExt") ? item["NavImgExt"].ToString() : "gif";
                        list.Add(nav);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// The list is serialized under "NavigationModel", the key GetJsonValueById reads back, and
        /// encoded with the system default code page; the change message is sent before the save.
        /// </summary>
        public void CreateModuleSetting(object sender, InitModuleSettingMsg msg)
        {
            IDictionary<string, object> dic = new Dictionary<string, object>();
            //要保存的字段
            Provider.LayoutSchemeWindowPropertyId = msg.LayoutSchemeWindowPropertyId;
            if (HttpContext.Current.Session["NavModules" + Provider.ModuleId] != null)
            {
                Provider.ModuleLinks = ((List<NavigationModel>)HttpContext.Current.Session["NavModules" + Provider.ModuleId]).ToArray();
            }
            dic.Add("NavigationModel", Provider.ModuleLinks);

            SendMessage(new ModuleSettingChangeMsg(Provider.ModuleLinks));

            JsonObject jsonObject = new JsonObject(dic);
            byte[] bytes = Encoding.Default.GetBytes((string)jsonObject);

            ModuleSettingMsg save = new ModuleSettingMsg(Provider.LayoutSchemeWindowPropertyId, bytes);
            // Unlike the quick-link form, the save message here also carries ModelGuid.
            save.Guid = Provider.ModelGuid;
            SendMessage(save);
        }

        /// <summary>
        /// Row ids in CommandArgs are 1-based positions from the table, and moves swap with the
        /// neighbour at id + 1 or id - 1.
        /// </summary>
        public override void Command()
        {
            switch (Provider.CommandName)
            {
                case "AddModule":
                    PopModuleConfig(true, "0");
                    break;
                case "EditModuleConfig":
                    PopModuleConfig(false, Provider.CommandArgs);
                    break;
                case "DeleteModule":
                    DeleteModule(Provider.CommandArgs);
                    break;
                case "MoveModuleDown":
                    int id = Convert.ToInt32(Provider.CommandArgs);
                    ChangeModulePos(id, id + 1);
                    break;
                case "MoveModuleUp":
                    int id2 = Convert.ToInt32(Provider.CommandArgs);
                    ChangeModulePos(id2, id2 - 1);
                    break;
                default:
                    break;
            }
        }

        /// 修改导航块位置
        private void ChangeModulePos(int sourceid, int targetid)
        {
            var navModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules" + Provider.ModuleId];
            // Targets outside 1..Count return without change; moving the first row up, for
            // example, asks for row 0.
            if (targetid < 1 || targetid > navModuleList.Count)
            {
                return;
            }
            var navModule = navModuleList[sourceid - 1];
            navModuleList[sourceid - 1] = navModuleList[targetid - 1];
            navModuleList[targetid - 1] = navModule;

            HttpContext.Current.Session["NavModules" + Provider.ModuleId] = navModuleList;
            LoadNavModuleList(navModuleList);
        }

        /// 删除
        private void DeleteModule(string gid)
        {
            var navModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules" + Provider.ModuleId];
            int guid = Convert.ToInt32(gid);

            // Deleting row 3 of 5 removes index 2, and rows 4 and 5 become rows 3 and 4 on the
            // reload.
            navModuleList.RemoveAt(guid - 1);

            HttpContext.Current.Session["NavModules" + Provider.ModuleId] = navModuleList;
            LoadNavModuleList(navModuleList);
        }

        /// 弹出导航块配置窗口
        private void PopModuleConfig(bool isNewModule, string moduleId)
        {
            // The control URL already starts its query with Domains, so EditId is appended with
            // "&", as is LayoutWindowId, which passes ModuleId to the popup.
            string locationString = isNewModule ? "" : "&EditId=" + moduleId;
            string strName = "NavModuleConfig";
            string strTitle = "新建导航块";
            int strHeight = 300;
            if (!isNewModule)
            {
                locationString = "&EditId=" + moduleId;
                strName = "NavModuleEdit";
                // The new and edit windows are both 300 high and 400 wide; only the name and title
                // differ.
                strHeight = 300;
                strTitle = "修改导航块";
            }

            var popSchemeWindow = new WebWindowDefine(strTitle,
                ResolveControlUrl("~/Controls/PortalIndexModules/Module/NavModuleConfigForm.ascx?Domains=" + Domain.Id + locationString + "&LayoutWindowId=" + Provider.ModuleId), true);
            popSchemeWindow.Width = 400;
            popSchemeWindow.Name = strName;
            popSchemeWindow.Height = strHeight;

            SendMessage(new MSGWindowOpen(popSchemeWindow));
        }

    }
}
