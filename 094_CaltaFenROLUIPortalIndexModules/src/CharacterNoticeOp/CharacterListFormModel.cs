/*
 * Backs the notice management page: it keeps the article list data set in step with the selected
 * category and handles the add, edit, delete and reorder commands. CharacterListFormModelProvider
 * carries the page state, and CharacterListFormModelModel reads it in Command, which dispatches on
 * Provider.CommandName. Add and edit open a modal dialog through SendMessage, while deletes and
 * reorders go to the runtime notice controller. Successful deletes and reorders end in
 * RefreshListDataSet, which writes a three-slot tag onto the CharacterListDataSet model and resets
 * it to page 0. A CharacterListRefresh message re-runs the category search.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.PortalIndexModules.Controller;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.PortalIndexModules.Msg;
using CaltaFen.Nep;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.UI.Model.Model;



namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// CharacterListFormModel 表单的属性容器.
    /// </summary>
    public class CharacterListFormModelProvider : WebFromProvider, ICharacterListFormModelProvider
    {
        /// <summary>
        /// 预警消息
        /// </summary>
        public string jAlertMessage
        {
            // Set by the delete handlers after each attempt: a success text, or a failure text
            // followed by the exception message.
            get;
            set;
        }

        /// <summary>
        /// 通知文章缓存
        /// </summary>
        public CharacterNotice[] NoticeCache
        {
            get;
            set;
        }

        /// <summary>
        /// 查看文章的跳转路径，因为文件柜不同，文章类型不同，跳转路径也不同
        /// </summary>
        public string ImgPath
        {
            // Copied into slot 0 of the list data set's tag on every refresh.
            get;
            set;
        }

        /// <summary>
        /// 内容文件夹的名称
        /// </summary>
        public string ModelName
        {
            // Copied into slot 1 of the list data set's tag on every refresh.
            get;
            set;
        }
    }

    /// <summary>
    /// CharacterListFormModel 的功能实现.
    /// </summary>
    [ModelAttribute]
    public class CharacterListFormModelModel : WebForm<ICharacterListFormModelProvider>
    {
        /// <summary>
        /// 初始化 CharacterListFormModel 类的新实例.
        /// </summary>
        /// <param name="name">字符串类型的模型名称</param>
        /// <param name="scope">模型的作用域</param>
        public CharacterListFormModelModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 处理页面的加载逻辑.
        /// </summary>
        /// <param name="context">Http 请求的上下文</param>
        public override void OnLoad(HttpContext context)
        {
            // Registered on every request, before the postback check, so CharacterListRefresh
            // messages sent during a postback are still handled.
            Register<CharacterListRefresh>(new MessageListener<CharacterListRefresh>(fresh));

            if (IsPostBack)
            {
                return;
            }

            // On the first load the list shows all categories from page 0; postbacks return above
            // without touching the data set.
            RefreshListDataSet(null);
        }

        private void fresh(object sender, CharacterListRefresh msg)
        {
            // Reapplies the category currently selected in CharacterTypeList, so the list reloads
            // without losing its filter.
            SearchByNoticeType();
        }

        /// <summary>
        /// 执行模型的命令.
        /// </summary>
        public override void Command()
        {
            int noticeType = (int)CharacterNoticeType.RichTextNotice;
            // Command names not matched by the switch do nothing; each add command sets noticeType
            // to its own value before passing it to AddCharacter.
            switch (Provider.CommandName)
            {
                case "AddNotice"://增加通知
                    noticeType = (int)CharacterNoticeType.RichTextNotice;
                    AddCharacter((CharacterNoticeType)noticeType);
                    break;
                case "AddWorkNotice"://增加工作通知
                    noticeType = (int)CharacterNoticeType.WorkNotice;
                    AddCharacter((CharacterNoticeType)noticeType);
                    break;
                case "AddImportant"://增加重要通知
                    noticeType = (int)CharacterNoticeType.ImportantNotice;
                    AddCharacter((CharacterNoticeType)noticeType);
                    break;
                case "BtnSearchCharacterList":
                    SearchByNoticeType();
                    break;
                case "UpdateCharacter":
                    UpdateCharacter();
                    break;
                case "DelCharacter":
                    DelCharacter();
                    break;
                case "DelSomeCharacter":
                    DelSomeCharacter();
                    break;
                // Up and Down run the same code: the direction is carried entirely by the ids and
                // orders in CommandArgs, and the list is then reloaded with the current category.
                case "Up":
                case "Down":
                    ChangeNoticeOrder(Provider.CommandArgs);
                    SearchByNoticeType();
                    break;
            }
        }

        private void ChangeNoticeOrder(string commandArgus)
        {
            // CommandArgs is a JSON object with id, Order, ToId and ToOrder; a missing Order or
            // ToOrder becomes an empty string.
            JsonObject obj = (JsonObject)commandArgus;
            IRunTimeCharacterNoticeController runTimeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            int id = Convert.ToInt32(obj["id"]);
            string order = obj["Order"] == null ? "" : obj["Order"].ToString();
            int toId = Convert.ToInt32(obj["ToId"]);
            string toOrder = obj["ToOrder"] == null ? "" : obj["ToOrder"].ToString();
            // The two orders are swapped: for id 7 with Order "3" and ToId 9 with ToOrder "4",
            // notice 7 is saved with "4" and notice 9 with "3".
            runTimeController.UpdateNoticeOrder(id, toOrder);
            runTimeController.UpdateNoticeOrder(toId, order);
        }

        /// <summary>
        /// 删除选中项
        /// </summary>
        private void DelSomeCharacter()
        {
            // CommandArgs is a comma-separated id list such as "3,5"; each piece is converted with
            // Convert.ToInt32 inside the try, so a non-numeric id is reported as a failed delete.
            string[] ids = Provider.CommandArgs.Split(',');
            IRunTimeCharacterNoticeController runTimeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
            IRunTimeCharacterInModuleController inModuleController = new RunTimeCharacterInModuleController();
            string delMsg = string.Empty;                        // 日志内容
            string delmsgTemp = string.Empty;                    // 日志临时内容
            try
            {
                for (int i = 0; i < ids.Length; i++)
                {
                    // The notice is deleted first, then its module links are looked up and removed
                    // only when at least one exists.
                    runTimeController.DeleteCharacterNotice(Convert.ToInt32(ids[i]));
                    List<CharacterInModule> modelList = inModuleController.GetCharacterInModuleByCharacterId(Convert.ToInt32(ids[i]));
                    if (modelList != null && modelList.Count > 0)
                    {
                        inModuleController.DeleteCharacterInModuleByCharacterId(Convert.ToInt32(ids[i]));
                    }

                    // An id is appended only after both steps succeed, so on a failure the ids
                    // already processed stay deleted and appear in the log, while the failing id
                    // and those after it do not.
                    delmsgTemp += ids[i] + ";";
                }

                // Reloads with no category filter from page 0, dropping any category the user had
                // selected.
                RefreshListDataSet(null);
                Provider.jAlertMessage = "删除成功";

                delMsg += "删除成功";
            }
            catch (Exception ex)
            {
                Provider.jAlertMessage = "删除失败，失败原因:" + ex.Message;

                // The finally block logs in both outcomes, with the processed ids followed by the
                // outcome text, for example "3;5;" then the success text.
                delMsg += "删除失败";
            }
            finally
            {
                //记录操作日志
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Delete, "删除选中文章", delmsgTemp + delMsg, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "通知管理"));
            }
        }

        /// <summary>
        /// The window title uses the enum name while the URL passes the numeric value as
        /// noticetype; the dialog opens modal at 650 by 550 through a window-open message.
        /// </summary>
        private void AddCharacter(CharacterNoticeType noticetype)
        {
            WebWindowDefine define = new WebWindowDefine();
            define.Title = "增加" + noticetype.ToString() + "文章";
            define.Name = "增加" + noticetype.ToString() + "文章";
            string s = "~/Controls/portalindexmodules/charactermanage/AddWorkNoticeContent.ascx?op=add&noticetype=" + Convert.ToInt32(noticetype);
            define.Url = ResolveControlUrl(s);
            define.Height = 550;
            define.Width = 650;
            define.Modal = true;
            SendMessage(new MSGWindowOpen(define));
        }

        /// <summary>
        /// Does nothing when CommandArgs is empty; otherwise CommandArgs is taken as the notice id.
        /// </summary>
        private void UpdateCharacter()
        {
            if (!string.IsNullOrEmpty(Provider.CommandArgs))
            {
                WebWindowDefine define = new WebWindowDefine();
                define.Title = "修改文章";
                define.Name = "修改文章";
                // The id is placed both in Domain.UserState["CharacterNoticeId"] and in the
                // CharacterId query parameter of the dialog URL.
                Domain.UserState["CharacterNoticeId"] = Provider.CommandArgs;
                // Appending DateTime.Now.Ticks as DT makes the URL differ on every call, even for
                // the same notice.
                string s = "~/Controls/portalindexmodules/charactermanage/AddWorkNoticeContent.ascx?op=update&CharacterId=" + Provider.CommandArgs + "&" + "DT=" + DateTime.Now.Ticks;
                define.Url = ResolveControlUrl(s);
                define.Height = 550;
                define.Width = 650;
                define.Modal = true;
                SendMessage(new MSGWindowOpen(define));
            }
        }

        private void DelCharacter()
        {
            // Same delete order as DelSomeCharacter for a single id; an empty CommandArgs skips
            // both the delete and the log entry.
            if (!string.IsNullOrEmpty(Provider.CommandArgs))
            {
                IRunTimeCharacterNoticeController runTimeController = CharacterNoticeDefinitionsManagerFactory.NewInstance().GetRuntimeCharacterNoticeController();
                IRunTimeCharacterInModuleController inModuleController = new RunTimeCharacterInModuleController();
                string delMsg = string.Empty;
                try
                {
                    runTimeController.DeleteCharacterNotice(Convert.ToInt32(Provider.CommandArgs));
                    List<CharacterInModule> modelList = inModuleController.GetCharacterInModuleByCharacterId(Convert.ToInt32(Provider.CommandArgs));
                    if (modelList != null && modelList.Count > 0)
                    {
                        inModuleController.DeleteCharacterInModuleByCharacterId(Convert.ToInt32(Provider.CommandArgs));
                    }

                    RefreshListDataSet(null);
                    Provider.jAlertMessage = "删除成功";

                    delMsg = "删除成功";
                }
                catch (Exception ex)
                {
                    Provider.jAlertMessage = "删除失败，失败原因:" + ex.Message;

                    // Here the log text is the raw id directly followed by the outcome text, with
                    // no separator.
                    delMsg = "删除失败";
                }
                finally
                {
                    //记录操作日志
                    Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Delete, "删除文章", Provider.CommandArgs + delMsg, CaltaFen.Nep.Context.GetRolContext(Context).UserID, "通知管理"));
                }
            }
        }
        
        /// <summary>
        /// 以分类名称刷新文章列表
        /// </summary>
        private void RefreshListDataSet(object type)
        {
            // Tag layout handed to the data set: slot 0 is ImgPath, slot 1 is ModelName, slot 2 is
            // the category name or null when no category is chosen.
            string[] tag = new string[3];
            tag[0] = Provider.ImgPath; //查看文章的跳转路径，因为文件柜不同，文章类型不同，跳转路径也不同
            tag[1] = Provider.ModelName; //内容文件夹的名称
            tag[2] = (type == null) ? null : type.ToString(); //分类名称

            WebPageDataSet oearDs = this.Domain.GetModel<WebPageDataSet>("CharacterListDataSet");
            oearDs.Provider.Tag = tag;
            // The page index is reset to 0 so a new filter always starts from the first page.
            oearDs.PageIndex = 0;
        }

        /// <summary>
        /// 根据选中分类名称刷新内容
        /// </summary>
        private void SearchByNoticeType()
        {
            WebListProvider typeList = this.Domain.GetProvider<WebListProvider>("CharacterTypeList");
            // Only the first selected item is used; with none selected the list falls back to all
            // categories.
            if (typeList.SelectedItems != null && typeList.SelectedItems.Length > 0)
            {
                RefreshListDataSet(typeList.SelectedItems[0].Name);
            }
            else
            {
                RefreshListDataSet(null);
            }
        }
    }
}
