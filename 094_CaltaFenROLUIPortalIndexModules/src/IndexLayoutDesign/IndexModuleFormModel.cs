/*
 * Drives the layout scheme list panel. It fills "LayoutSchemeList" with every scheme, showing the
 * title and keying each item by id, and selects the first. Provider.LayoutSchemeId follows
 * LayoutSchemeSelectedMsg, which LayoutSchemeModel.Select sends. The add and update commands write
 * UserState["LayoutSchemeId"] before opening the dialog whose model reads that key. Delete, move
 * up or down, share and save-as act on the tracked id. ReloadLayoutSchemeListMsg from a dialog
 * save rebuilds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    [ModelAttribute]
    public class IndexModuleFormModel : WebForm<IIndexModuleFormProvider>
    {
        private string _path;
        public IndexModuleFormModel(string name, ScopeCode scope) 
            : base(name, scope)
        { }

        public override void OnLoad(System.Web.HttpContext context)
        {
            // Holds the application root prefix, or an empty string at the site root; for example
            // "/portal" stays "/portal" and "/" becomes "".
            _path = System.Web.HttpContext.Current.Request.ApplicationPath != "/" ? System.Web.HttpContext.Current.Request.ApplicationPath : "";
            // Both handlers are registered before the IsPostBack check, so they are in place on
            // postbacks as well as on the first load.
            Register<LayoutSchemeSelectedMsg>(OnInitLayoutScheme);
            Register<ReloadLayoutSchemeListMsg>(ReloadLayoutSchemeList);
            if (!IsPostBack)
            {
                WebListProvider schemeListPro = Domain.GetProvider<WebListProvider>("LayoutSchemeList");

                // If no provider is found under this name, the list is left untouched.
                if (schemeListPro != null)
                {
                    IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                    List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> schemeList = controller.GetAllLayoutScheme();

                    schemeListPro.Items = new WebListItem[schemeList.Count];
                    for (int i = 0; i < schemeList.Count; i++)
                    {
                        WebListItem item = new WebListItem();
                        item.Html = schemeList[i].Title;
                        item.Name = schemeList[i].ID.ToString();
                        schemeListPro.Items[i] = item;
                    }
                    // Only the list selection is set here; Provider.LayoutSchemeId changes only
                    // when a LayoutSchemeSelectedMsg arrives.
                    if (schemeList.Count > 0)
                    {
                        schemeListPro.SelectedKeys = new string[1];
                        schemeListPro.SelectedKeys[0] = schemeList[0].ID.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// The id in the message is ignored; the whole list is rebuilt instead.
        /// </summary>
        public void ReloadLayoutSchemeList(object sender, ReloadLayoutSchemeListMsg msg)
        {
             ReloadDataSet();
        }
        /// <summary>
        /// Rebuilds every item from a fresh read and resets the selection to the first scheme,
        /// whichever scheme was just saved, moved or deleted; Provider.LayoutSchemeId is not
        /// changed here.
        /// </summary>
        public void ReloadDataSet()
        {
            //重新读取方案列表
            WebListProvider schemeListPro = Domain.GetProvider<WebListProvider>("LayoutSchemeList");
            if (schemeListPro != null)
            {
                IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> schemeList = controller.GetAllLayoutScheme();

                schemeListPro.Items = new WebListItem[schemeList.Count];
                for (int i = 0; i < schemeList.Count; i++)
                {
                    WebListItem item = new WebListItem();
                    item.Html = schemeList[i].Title;
                    item.Name = schemeList[i].ID.ToString();
                    schemeListPro.Items[i] = item;
                }
                //显示第一个方案
                if (schemeList.Count > 0)
                {
                    schemeListPro.SelectedKeys = new string[1];
                    schemeListPro.SelectedKeys[0] = schemeList[0].ID.ToString();
                }
            }
        }
        //初始化方案设计面板的方案信息
        public void OnInitLayoutScheme(object sender, LayoutSchemeSelectedMsg msg)
        {
            // This id is the target of every later Update, Delete, move, share and save-as
            // command.
            Provider.LayoutSchemeId = msg.LayoutSchemeId;
        }

        public override void Command()
        {
            string cName = Provider.CommandName;
            switch (cName)
            {
                case "AddScheme":
                    // Writing 0 puts AddLayoutSchemeFormModel into add mode, even if an earlier
                    // edit left a positive id here.
                    Domain.UserState["LayoutSchemeId"] = 0;
                    OpenSchemeWindow();
                    break;
                case "UpdateScheme":
                    // Without a positive selected id nothing happens and no result message is set.
                    if (Provider.LayoutSchemeId > 0)
                    {
                        Domain.UserState["LayoutSchemeId"] = Provider.LayoutSchemeId;
                        OpenSchemeWindow();
                    }
                    break;
                case "DeleteScheme":
                    DeleteScheme();
                    break;
                case "UpScheme":
                    ExchangeLayoutScheme("up");
                    break;
                case "DownScheme":
                    ExchangeLayoutScheme("down");
                    break;
                case "ShareLayoutScheme":
                    ShareLayoutScheme();
                    break;
                case "SchemeSaveAs":
                    // Passes the current id to the save-as control as the SchemeId query
                    // parameter, in a window 300 wide and 150 high.
                    WebWindowDefine win = new WebWindowDefine("方案另存为", ResolveControlUrl("~/Controls/PortalIndexModules/IndexLayoutManage/LayouSchemeSaveAs.ascx?SchemeId=" + Provider.LayoutSchemeId), true);
                    win.Height = 150;
                    win.Width = 300;
                    SendMessage(new MSGWindowOpen(win));
                    break;
            }
        }

        public void ShareLayoutScheme()
        {
            if (Provider.LayoutSchemeId > 0)
            {
                IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                // These two user state keys feed the authority window; the resource key is the
                // bitwise complement of the id, so scheme 5 is stored as ~5 = -6.
                Domain.UserState["P_SetAuthorityByResource_ResourceCategoryKey"] = "sys_LayoutSchemes";
                Domain.UserState["P_SetAuthorityByResource_ResourceKey"] = ~Provider.LayoutSchemeId;
                WebWindowDefine win = new WebWindowDefine("资源权限细览", ResolveControlUrl("~/Modules/Authority/RoleManage/UserControl/PopUpWindow/SetAuthorityByResource.ascx"), true);
                win.Height = 400;
                win.Width = 800;
                SendMessage(new MSGWindowOpen(win));
            }
        }
        /// <summary>
        /// 打开新建或修改方案窗口
        /// </summary>
        public void OpenSchemeWindow()
        {
            WebWindowDefine win = new WebWindowDefine();
            win.Width = 550;
            win.Height = 240;
            win.Draggable = true;
            string winTitle = "增加布局方案";
            // Uses the same rule as AddLayoutSchemeFormModel.OnLoad: a positive id gives the edit
            // title and anything else gives the add title.
            if (Domain.UserState.ContainsKey("LayoutSchemeId") && Convert.ToInt32(Domain.UserState["LayoutSchemeId"]) > 0)
            {
                winTitle = "修改布局方案";
            }
            win.Title = winTitle;
            win.Name = winTitle;
            // The model behind this control reads UserState["LayoutSchemeId"], so callers must
            // write it before calling this method.
            string url = ResolveControlUrl("~/Controls/PortalIndexModules/IndexLayoutManage/AddLayoutScheme.ascx");
            win.Url = url;
            win.Modal = true;
            SendMessage(new MSGWindowOpen(win));
        }
        //删除方案
        public void DeleteScheme()
        {
            if (Provider.LayoutSchemeId > 0)
            {
                IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                try
                {
                    // The list is read before the delete so the deleted scheme's neighbours can be
                    // found in the old order.
                    List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> schemeList = controller.GetAllLayoutScheme();
                    controller.DeleteLayoutScheme(Provider.LayoutSchemeId);
                    Provider.OpResult = new CommandResult(true, "删除成功");
                    if (schemeList != null && schemeList.Count > 0)
                    {
                        List<int> ids = schemeList.Select(t => t.ID).ToList();
                        // Picks the next scheme, or the previous one when the last was deleted,
                        // else 0. With ids [3,5,8]: deleting 5 (index 1) selects 8, and deleting 8
                        // (index 2) selects 5. Deleting the only scheme, or an id not in the list
                        // (index -1), gives 0.
                        int index = ids.IndexOf(Provider.LayoutSchemeId);

                        if ((index < schemeList.Count - 1) && index >= 0)
                        {
                            Provider.LayoutSchemeId = schemeList[index + 1].ID;
                        }
                        else if (index - 1 >= 0)
                        {
                            Provider.LayoutSchemeId = schemeList[index - 1].ID;
                        }
                        else
                        {
                            Provider.LayoutSchemeId = 0;
                        }
                    }
                    else
                    {
                        Provider.LayoutSchemeId = 0;
                    }

                    // The reload selects the first list item, which may differ from the id chosen
                    // above.
                    ReloadDataSet();
                }
                catch (Exception ex)
                {
                    // Any failure, including one from the delete itself, is reported with the
                    // exception's own message.
                    Provider.OpResult = new CommandResult(false, ex.Message);
                }
            }
        }
        /// <summary>
        /// 上下移动方案
        /// </summary>
        public void ExchangeLayoutScheme(string direct)
        {
            if (Provider.LayoutSchemeId > 0)
            {
                IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                WebListProvider providerListPro = Domain.GetProvider<WebListProvider>("LayoutSchemeList");
                List<CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme> schemeList = controller.GetAllLayoutScheme();
                int upSchemeId = 0, downSchemeId = 0;
                //获取移动的方案的ID
                int id = Convert.ToInt32(providerListPro.SelectedItems[0].Name);
                for (int i = 0; i < schemeList.Count; i++)
                {
                    if (schemeList[i].ID == id)
                    {
                        // At either end the result is a failure and both ids stay 0, so no
                        // exchange runs.
                        if (direct == "up" && i == 0)
                        {
                            Provider.OpResult = new CommandResult(false, "已经排在最前面了");
                            break;
                        }
                        else if (direct == "down" && i == schemeList.Count - 1)
                        {
                            Provider.OpResult = new CommandResult(false, "已经排在最后面了");
                            break;
                        }
                        else if (direct == "up")
                        {
                            // The pair is always (the scheme moving up, the scheme moving down).
                            // With [3,5,8] and 5 selected, "up" gives (5,3) and "down" gives
                            // (8,5).
                            upSchemeId = Provider.LayoutSchemeId;
                            downSchemeId = Convert.ToInt32(schemeList[i - 1].ID);
                        }
                        else
                        {
                            downSchemeId = Provider.LayoutSchemeId;
                            upSchemeId = Convert.ToInt32(schemeList[i + 1].ID);
                        }
                        break;
                    }
                }
                // Both ids are positive only when a neighbour was found; if the selected id is not
                // in the list, nothing happens and no result is set.
                if ((upSchemeId > 0) && (downSchemeId > 0))
                {
                    try
                    {
                        controller.ExchangeLayoutScheme(upSchemeId, downSchemeId);

                        //重新初始化首页方案设置
                       LayoutSchemeFactory.InitInstance();

                        // The factory is reinitialised after the exchange and before the list
                        // reload.
                        Provider.OpResult = new CommandResult(true, "方案移动成功");
                        ReloadDataSet();
                    }
                    catch (Exception ex)
                    {
                        Provider.OpResult = new CommandResult(false, ex.Message);
                    }
                }
            }
        }
    }
}
