/*
 * Backs the quick-link settings form. Its NavigationModel list is kept in session under
 * "NavModules", edited through commands and popup messages, and each change is pushed to the
 * "ModuleTableDs" preview table. On first load the list comes from a JSON string in the
 * "modulesettingparam" user state, or from session when none is passed. Add, edit, delete and move
 * all work on 1-based row numbers, rewrite the session list and call LoadNavModuleList, which
 * hands the list to the table and resets its render flag. CreateModuleSetting turns the final list
 * back into JSON bytes and sends it to be saved.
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
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model.LF;
using CaltaFen.ROL.UI.Controls.Components;
using CaltaFen.ROL.UI.PortalIndexModules;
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
    /// 快速通道框设置内容抽象属性
    /// 加载写入信息
    public class NavigationLinkModuleSetFormProvider : WebFromProvider, INavigationLinkModuleSetFormProvider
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
    }

    /// 页面快速通道模板配置Model
    [Model]
    public class NavgationModuleLinkSetFormModel : WebForm<INavigationLinkModuleSetFormProvider>
    {

        public NavgationModuleLinkSetFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// 窗体加载
        public override void OnLoad(HttpContext context)
        {
            // Handlers are registered on every load, postbacks included, while the list is only
            // initialised on the first request.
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
            if (HttpContext.Current.Session["NavModules"] != null)
            {
                NavModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules"];
            }

            // Flag is a 1-based row number for an edit, so Flag 2 replaces the second entry; a
            // Flag of 0 or less appends a new entry.
            if (msg.Flag > 0)
            {
                NavModuleList[msg.Flag - 1] = msg.NewNavModule; //修改
            }
            else
            {
                NavModuleList.Add(msg.NewNavModule);//新建     
            }

            HttpContext.Current.Session["NavModules"] = NavModuleList;

            LoadNavModuleList(NavModuleList);
        }

        /// 初始化配置
        private void InitModuleSetting()
        {
            var navModuleList = new List<NavigationModel>();
            // A newly passed setting starts a fresh list; otherwise the session copy is kept.
            if (Domain.UserState.ContainsKey("modulesettingparam"))
            {
                HttpContext.Current.Session.Remove("NavModules");
            }
            if (HttpContext.Current.Session["NavModules"] == null)
            {
                if (Domain.UserState.ContainsKey("modulesettingparam"))
                {
                    var strResult = Domain.UserState["modulesettingparam"].ToString();

                    // An empty string leaves session unset, and the table loads an empty list. The
                    // parameter is removed either way, so a later initial load keeps the session
                    // list instead of starting over.
                    if (strResult != "")
                    {
                        var jsonObject = (JsonObject)strResult;
                        navModuleList = GetJsonValueById(jsonObject, "NavigationModel");
                        Provider.ModuleLinks = navModuleList.ToArray();
                        HttpContext.Current.Session["NavModules"] = navModuleList;
                    }
                    Domain.UserState.Remove("modulesettingparam");
                }
            }
            else
            {
                navModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules"];
            }

            LoadNavModuleList(navModuleList);
        }

        /// 根据NavigationModel的Session，对表格表格进行重新加载
        private void LoadNavModuleList(List<NavigationModel> models)
        {
            var managerModuleSetTabsDs = Domain.GetModel<WebPageDataSet>("ModuleTableDs"); //获取 预览的 表格
            List<string> otherParams = new List<string>();
            Dictionary<string, object> newTag = new Dictionary<string, object>();
            otherParams.Add(Provider.stylepath);
            otherParams.Add(Provider.ModelName);

            // These keys and the order of style path then model name are what the table data set's
            // GetScriptObjects reads back.
            newTag.Add("ItemValue", models.ToArray());
            newTag.Add("ModuleParam", otherParams.ToArray());

            managerModuleSetTabsDs.Provider.Tag = newTag;
            // Setting the shared flag to 0 lets the table's next GetScriptObjects call render this
            // list, and the table is then told to reload.
            Domain.UserState["ModuleDsLoadTimes"] = 0;
            //模型更新
            managerModuleSetTabsDs.Provider.EvalScript = (string)new WebDataSet.Reload();
        }


        /// <summary>
        /// Returns an empty list when the key is absent or holds no entries. Each entry must be a
        /// dictionary with NavName, NavUrl, NavDesc and NavPgImg keys, since a missing key makes
        /// the dictionary indexer throw.
        /// </summary>
        private List<NavigationModel> GetJsonValueById(JsonObject jsonObject, string id)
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
                        list.Add(nav);
                    }
                }
            }


            return list;
        }

        /// <summary>
        /// The session list, when present, replaces ModuleLinks. The change message goes out before
        /// the save message. The save carries the list as JSON under the same "NavigationModel" key
        /// that InitModuleSetting parses, encoded with the system default code page.
        /// </summary>
        public void CreateModuleSetting(object sender, InitModuleSettingMsg msg)
        {
            IDictionary<string, object> dic = new Dictionary<string, object>();

            //要保存的字段
            Provider.LayoutSchemeWindowPropertyId = msg.LayoutSchemeWindowPropertyId;
            if (HttpContext.Current.Session["NavModules"] != null)
            {
                Provider.ModuleLinks = ((List<NavigationModel>)HttpContext.Current.Session["NavModules"]).ToArray();
            }
            dic.Add("NavigationModel", Provider.ModuleLinks);

            SendMessage(new ModuleSettingChangeMsg(Provider.ModuleLinks));

            JsonObject jsonObject = new JsonObject(dic);
            byte[] bytes = Encoding.Default.GetBytes((string)jsonObject);

            ModuleSettingMsg save = new ModuleSettingMsg(Provider.LayoutSchemeWindowPropertyId, bytes);
            SendMessage(save);
        }

        /// <summary>
        /// CommandArgs holds the 1-based row id from the table's buttons; moving down swaps row id
        /// with id + 1, and moving up swaps it with id - 1.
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
            var navModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules"];
            // A target outside 1..Count is a no-op, so moving row 1 up (target 0) or the last row
            // down leaves the list unchanged; with 3 rows, moving row 2 down swaps the entries at
            // indexes 1 and 2.
            if (targetid < 1 || targetid > navModuleList.Count)
            {
                return;
            }
            var navModule = navModuleList[sourceid - 1];
            navModuleList[sourceid - 1] = navModuleList[targetid - 1];
            navModuleList[targetid - 1] = navModule;

            HttpContext.Current.Session["NavModules"] = navModuleList;
            LoadNavModuleList(navModuleList);
        }

        /// 删除
        private void DeleteModule(string gid)
        {
            var navModuleList = (List<NavigationModel>)HttpContext.Current.Session["NavModules"];
            int guid = Convert.ToInt32(gid);

            // Removing shifts later entries forward, so row ids are renumbered when the table is
            // reloaded.
            navModuleList.RemoveAt(guid - 1);

            HttpContext.Current.Session["NavModules"] = navModuleList;
            LoadNavModuleList(navModuleList);
        }

        /// 弹出导航块配置窗口
        private void PopModuleConfig(bool isNewModule, string moduleId)
        {
            // The form URL carries the EditId with the row number for an existing link.
            string locationString = isNewModule ? "" : "?EditId=" + moduleId;

            // A new link uses a 300-pixel-high window named NavModuleConfig, and editing switches
            // to a 240-pixel window named NavModuleEdit; both are 400 wide.
            string strName = "NavModuleConfig";
            string strTitle = "新建导航块";
            int strHeight = 300;
            if (!isNewModule)
            {
                locationString = "?EditId=" + moduleId;
                strName = "NavModuleEdit";
                strHeight = 240;
                strTitle = "修改导航块";
            }

            var popSchemeWindow = new WebWindowDefine(strTitle,
                ResolveControlUrl("~/Controls/PortalIndexModules/Module/NavModuleLinkConfigForm.ascx") + locationString, true);
            popSchemeWindow.Width = 400;
            popSchemeWindow.Name = strName;
            popSchemeWindow.Height = strHeight;

            SendMessage(new MSGWindowOpen(popSchemeWindow));
        }
    }

}
