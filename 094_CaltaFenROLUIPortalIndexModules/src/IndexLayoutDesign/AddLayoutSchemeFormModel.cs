/*
 * Runs the add/edit dialog for a home-page layout scheme. On the first load it fills the
 * "LayoutType" and "LayoutStyle" lists from XML nodes. If user state holds a positive
 * "LayoutSchemeId", it switches to the edit heading, loads that scheme's title and selections, and
 * seeds false modify flags. On "btnOk" it saves only when IsModify is true;
 * LayoutStyleModel.Select sets that flag. Saving checks both list selections and rejects a title
 * owned by another scheme. It then inserts when the id is 0 or updates otherwise, and sends
 * ReloadLayoutSchemeListMsg so the scheme list rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.PortalIndexModules.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// Holds the dialog state shared by the page and the model: the title box text, the heading,
    /// the scheme id, the IsModify gate and the OpResult that the save path fills.
    /// </summary>
    public class AddLayoutSchemeFormProvider : WebFromProvider, IAddLayoutSchemeFormProvider
    {
        public string txtLayoutSchemeTitle { get; set; }

        public string FormTitle { get; set; }

        public bool CloseWindow { get; set; }
        public CommandResult OpResult { get; set; }

        public int LayoutSchemeId { get; set; }

        /// <summary>
        /// Defaults to false, so btnOk only asks for confirmation until LayoutStyleModel.Select
        /// sets this flag to true.
        /// </summary>
        public bool IsModify { get; set; }
    }

    [ModelAttribute]
    public class AddLayoutSchemeFormModel : WebForm<IAddLayoutSchemeFormProvider>
    {
        public AddLayoutSchemeFormModel(string name, ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                string formTitle = "&nbsp;新增首页布局方案&nbsp;";
                LayoutTypeController controller = new LayoutTypeController();
                List<System.Xml.XmlNode> layoutType = controller.GetAllLayoutType();
                // Both lists are filled before any scheme is loaded, so the selected keys set in
                // InitLayoutSchemeInfo point at items that are already present.
                WebListProvider layout = Domain.GetProvider<WebListProvider>("LayoutStyle");
                WebListProvider schemeLayout = Domain.GetProvider<WebListProvider>("LayoutType");
                // Each node must carry "id" and "value" attributes; the attribute indexer returns
                // null for a missing name, and reading .Value then throws NullReferenceException.
                schemeLayout.Items = new WebListItem[layoutType.Count];//加载布局类型数据
                for (int i = 0; i < layoutType.Count; i++)
                {
                    schemeLayout.Items[i] = new WebListItem(layoutType[i].Attributes["id"].Value, layoutType[i].Attributes["value"].Value);
                }

                List<System.Xml.XmlNode> layoutStyle = controller.GetAllLayoutStyle();
                layout.Items = new WebListItem[layoutStyle.Count];
                for (int i = 0; i < layoutStyle.Count; i++)
                {
                    layout.Items[i] = new WebListItem(layoutStyle[i].Attributes["id"].Value, layoutStyle[i].Attributes["value"].Value);
                }

                // A positive id means edit mode, while the 0 written by the AddScheme command
                // means a new scheme; Convert.ToInt32 throws if the stored value is not numeric.
                if (Domain.UserState.ContainsKey("LayoutSchemeId") && Convert.ToInt32(Domain.UserState["LayoutSchemeId"]) > 0)//修改方案时读取方案id为修改方案做准备，和加载原方案信息
                {
                    formTitle = "&nbsp;修改首页布局方案&nbsp;";
                    Provider.LayoutSchemeId = Convert.ToInt32(Domain.UserState["LayoutSchemeId"]);
                    // InitLayoutSchemeInfo reads Provider.LayoutSchemeId, so that value must be
                    // assigned first.
                    InitLayoutSchemeInfo();
                }
                Provider.FormTitle = formTitle;
            }
        }

        public override void Command()
        {
            string cName = Provider.CommandName;
            switch (cName)
            {
                case "btnOk":
                    // When IsModify is false nothing is saved, and the non-success result only
                    // asks the user whether to continue.
                    if (Provider.IsModify)
                    {
                        SaveLayoutScheme();
                    }
                    else
                    {
                        Provider.OpResult = new CommandResult(false, "没有做任何修改，是否继续？");
                    }
                    break;
            }
        }

        ///<summary>
        ///加载方案信息
        ///</summary>
        private void InitLayoutSchemeInfo()
        {
            int schemeId = Provider.LayoutSchemeId;
            IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            // If no scheme matches the id, the form keeps the edit heading but shows an empty
            // title and no selections.
            LayoutScheme scheme = controller.GetOneLayoutScheme(schemeId);
            if (scheme != null)
            {
                Provider.txtLayoutSchemeTitle = scheme.Title;
                WebListProvider layout = Domain.GetProvider<WebListProvider>("LayoutStyle");
                WebListProvider schemeLayout = Domain.GetProvider<WebListProvider>("LayoutType");
                layout.SelectedKeys = new string[1];
                layout.SelectedKeys[0] = scheme.SchemeStyle;//修改前选中的布局样式
                // These false flags are read once and removed by the next style selection, so the
                // preselected values alone do not count as a change.
                Domain.UserState.Add("StyleIsModify", false);

                schemeLayout.SelectedKeys = new string[1];
                schemeLayout.SelectedKeys[0] = scheme.SchemePageSelectLayout;//修改前选中的方案布局类型
                Domain.UserState.Add("TypeIsModify", false);
            }
        }

        ///<summary>
        ///保存修改后的方案信息
        ///</summary>
        private void SaveLayoutScheme()
        {
            WebListProvider layout = Domain.GetProvider<WebListProvider>("LayoutStyle");
            WebListProvider layoutType = Domain.GetProvider<WebListProvider>("LayoutType");
            int schemeID = 0;
            // Without the key nothing is saved and OpResult stays as it was.
            if (Domain.UserState.ContainsKey("LayoutSchemeId"))
            {
                schemeID = Convert.ToInt32(Domain.UserState["LayoutSchemeId"]);
                LayoutScheme scheme = new LayoutScheme();//创建一个方案对象用于保存
                scheme.Title = Provider.txtLayoutSchemeTitle;
                // Only the first selected item of each list is used; the type list is checked
                // before the style list, so its message wins when both are empty.
                if (layoutType.SelectedItems.Length > 0)
                {
                    scheme.SchemePageSelectLayout = layoutType.SelectedItems[0].Name;
                }
                else
                {
                    Provider.OpResult = new CommandResult(false, "操作失败，失败原因：请选择首页方案样式！");
                    return;
                }
                if (layout.SelectedItems.Length > 0)
                {
                    scheme.SchemeStyle = layout.SelectedItems[0].Name;
                }
                else
                {
                    Provider.OpResult = new CommandResult(false, "操作失败，失败原因：请选择首页方案布局样式！");
                    return;
                }

                IRunTimeCharacterNoticeController controller = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                // The title check is exact: a match blocks the save only when it belongs to a
                // different scheme with a positive id. For example, editing scheme 5 under its own
                // title passes, but a title held by scheme 7 fails; for a new scheme (id 0) any
                // positive-id match fails.
                LayoutScheme schemeByTitle = controller.GetOneLayoutSchemeByTitle(Provider.txtLayoutSchemeTitle);

                if (schemeByTitle != null && schemeID != schemeByTitle.ID && schemeByTitle.ID > 0)
                {
                    Provider.OpResult = new CommandResult(false, "操作失败，失败原因：已经存在该标题的首页方案");
                    return;
                }

                if (schemeID == 0)//新增方案保存
                {
                    // A positive returned id means the insert succeeded; any other value gives the
                    // failure result.
                    int newSchemeId = controller.InsertLayoutScheme(scheme);
                    if (newSchemeId > 0)
                    {
                        Provider.OpResult = new CommandResult(true, "操作成功");
                        // The list view handles this message by reloading all schemes.
                        SendMessage(new ReloadLayoutSchemeListMsg(newSchemeId));
                    }
                    else
                    {
                        Provider.OpResult = new CommandResult(false, "操作失败，失败原因：操作失败，请检查数据");
                    }

                }
                else//修改方案保存
                {
                    scheme.ID = schemeID;
                    // The new object would otherwise carry the default Order, so the stored order
                    // is copied to keep the scheme's position after the update.
                    scheme.Order = controller.GetOneLayoutScheme(schemeID).Order;
                    // Exceptions from the update become a failure result and are not rethrown.
                    try
                    {
                        controller.UpdateLayoutScheme(scheme);
                        Provider.OpResult = new CommandResult(true, "修改方案信息成功");
                        SendMessage(new ReloadLayoutSchemeListMsg(schemeID));
                    }
                    catch (Exception)
                    {
                        Provider.OpResult = new CommandResult(false, "操作失败，失败原因：修改方案信息失败，请重试");
                    }
                }
            }
        }
    }
}
