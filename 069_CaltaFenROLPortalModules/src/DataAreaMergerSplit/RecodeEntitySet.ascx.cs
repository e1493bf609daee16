/*
 * A dialog for handling units with duplicate codes: it pages through the split entities held in
 * the shared DataAreaParamCache, and it opens the report-form or document load settings. Page_Load
 * builds the theme and script URLs and reads TaskId from the query string. On the first load,
 * RecodeEntityModel publishes the entity count. Form and Document fill the cache's FormConfig or
 * DocumentConfig through GetFormList only when it is missing or empty. They then set IsFormConfig
 * and open FormMergerSet.ascx in a modal window, which reads that flag. The paging commands store
 * a zero-based start index in the cache and send ReloadEntityGrid, while the client reports the
 * page count back through TotalPages.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild;
using CaltaFen.ROL.Portal.Modules.Common;
using CaltaFen.ROL.Portal.Modules.Common.Entity;
using CaltaFen.ROL.Portal.Modules.EntityTree;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Portal.Modules.Common.AreaSelector;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.Portal.Service;
namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// 重码单位集设置
    /// </summary>
    [UsingModels(typeof(RecodeGridModel), typeof(RecodeEntityModel))]
    public class RecodeEntitySet : ModelUserControl
    {
        protected string BaseUrl = "";
        protected string BaseJsUrl = "";
        protected string taskId = "0";
        protected void Page_Load(object sender, EventArgs e)
        {
            BaseJsUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/Modules/Common/DataAreaMergerSplit/Js";
            // Gives the folder of the current theme with a trailing slash, for example
            // "/portal/App_Themes/Blue/" for an application at "/portal".
            BaseUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/App_Themes/" + ThemeSetting.CurrentTheme.Name + "/";
            // On postbacks taskId keeps its initializer value "0", because the query string is
            // read only on the first load.
            if (IsPostBack)
            {
                return;
            }
            // A missing TaskId parameter gives "0"; the value is kept as text and is not parsed
            // here.
            taskId = System.Web.HttpContext.Current.Request.QueryString["TaskId"] ?? "0";
        }
        /// <summary>
        ///窗口提供程序 
        /// </summary>
        public class RecodeEntityProvider : WebFromProvider, IRecodeEntityProvider
        {
            /// <summary>
            /// 的MissionID
            /// </summary>
            public int TaskId { get; set; }
            /// <summary>
            /// 关闭窗口
            /// </summary>
            public string CloseWindow { get; set; }

            public bool GroupStyle { get; set; }
            /// <summary>
            /// 重码单位
            /// </summary>
            public string TotalRecodeEntity { get; set; }
            /// <summary>
            /// Holds the page number typed on the client, which BtnGo converts to an integer.
            /// </summary>
            public string TxtPage { get; set; }

            /// <summary>
            /// 按钮状态
            /// </summary>
            public string PageButtonStatus { get; set; }

            public int TotalRecordes { get; set; }

            public int TotalPages { get; set; }
            /// <summary>
            /// 重码单位页数设置
            /// </summary>
            public int TotalPageSet { get; set; }
            /// <summary>
            /// 消息
            /// </summary>
            public string ShowMsg { get; set; }

        }

        [Model]
        public class RecodeEntityModel : WebForm<IRecodeEntityProvider>, IWebForm
        {
            public RecodeEntityModel(string name, ScopeCode scope)
                : base(name, scope)
            {

            }
            public DataAreaParamCache ParamCacheController
            {
                get
                {
                    return ParamCacheManager.GetCacheController();
                }
            }

            public override void OnLoad(HttpContext context)
            {
                // Registering before the postback check puts the FinishConfig handler in place on
                // every request, not only the first.
                Register<FinishConfig>(OnFinishConfig);
                if (IsPostBack)
                {
                    return;
                }

                // The total text, TotalRecordes and TotalPageSet all come from the same
                // SplitEntitys count; the page count used later is read back from the client's
                // GetPages through TotalPages.
                Provider.TotalRecodeEntity = ParamCacheController.SplitEntitys.Count.ToString();
                Provider.TotalRecordes = ParamCacheController.SplitEntitys.Count;
                // PageButtonStatus is a one-based current page number, as in the paging commands
                // below, so "1" marks the first page.
                Provider.PageButtonStatus = "1";
                Provider.TotalPageSet = ParamCacheController.SplitEntitys.Count;
            }


            /// <summary>
            /// 取得父组件
            /// </summary>
            /// <returns></returns>
            DataAreaMergerSplit.IDataAreaMegrAndSplitProvider GetFormProvider()
            {
                // Finds the form registered as "DataAreaMegrAndSplit" in Domain and casts it; the
                // cast throws if that entry holds another type.
                return (((WebForm<DataAreaMergerSplit.IDataAreaMegrAndSplitProvider>)Domain["DataAreaMegrAndSplit"]).Provider as DataAreaMergerSplit.IDataAreaMegrAndSplitProvider);
            }

            public override void Command()
            {

                switch (Provider.CommandName)
                {
                    case "Form":
                        //报表设置，如果之前没有设置，需要把数据加载到内存
                        if (ParamCacheController.FormConfig == null || ParamCacheController.FormConfig.Count == 0)
                        {
                            ParamCacheController.SetFormConfig(GetFormList(false));
                        }

                        // Still null here means GetFormList found no matching forms, because it
                        // returns null rather than an empty list.
                        if (ParamCacheController.FormConfig == null)
                        {
                            Provider.ShowMsg = "分离选项中没有任何表单！";
                            return;
                        }

                        //为了确认当前是点击哪个地方来设置，在store中存下当前状态
                        ParamCacheController.IsFormConfig = true;
                        PopFormConfig("报表装入设置");

                        break;
                    case "Document":
                        // Same flow as Form, but GetFormList(true) asks the service for
                        // document-type definitions only.
                        if (ParamCacheController.DocumentConfig == null || ParamCacheController.DocumentConfig.Count == 0)
                        {
                            ParamCacheController.SetDocumentConfig(GetFormList(true));
                        }

                        if (ParamCacheController.DocumentConfig == null)
                        {
                            Provider.ShowMsg = "分离选项中没有文档类表单！";
                            return;
                        }
                        //为了确认当前是点击哪个地方来设置，在store中存下当前状态
                        ParamCacheController.IsFormConfig = false;
                        PopFormConfig("文档装入设置");

                        break;
                    case "AllNot":
                        SendMessage(new ReloadEntityGrid(0));
                        break;
                    case "AllIn":
                        SendMessage(new ReloadEntityGrid(1));
                        break;
                    case "ProcessContinue":
                        break;
                    case "ProcessCancel":
                        // Re-announces the current target data area with both flags false, then
                        // CloseWindow makes the client run onCloseWindow.
                        SendMessage(new TargetDataAreaSelected(ParamCacheController.TargetDataArea.Code, ParamCacheController.TargetDataArea.Title, false, false));
                        Provider.CloseWindow = "close";
                        break;
                    case "BtnFirst":
                        ChangePageData(0);
                        Provider.PageButtonStatus = "1";
                        break;
                    case "BtnUp":
                        // RecodeEntityStart is a zero-based page index and is clamped at 0, so
                        // BtnUp on the first page reloads page 0 and shows "1".
                        int start = ParamCacheController.RecodeEntityStart - 1 < 0 ? 0 : ParamCacheController.RecodeEntityStart - 1;
                        ChangePageData(start);
                        Provider.PageButtonStatus = Convert.ToString(start + 1);
                        break;
                    case "BtnNext":
                        // With the third page shown (start 2) and 4 pages, next is 3 and 3 + 1 <=
                        // 4, so it loads; from start 3, next + 1 is 5, which exceeds 4, so the
                        // last-page message appears instead.
                        int next = ParamCacheController.RecodeEntityStart + 1;
                        int total = Provider.TotalPages;
                        if (next + 1 <= total)
                        {
                            ChangePageData(next);
                            Provider.PageButtonStatus = Convert.ToString(next + 1);
                        }
                        else
                        {
                            Provider.ShowMsg = "已是最后一页！";
                        }
                        break;
                    case "BtnEnd":
                        ChangePageData(Provider.TotalPages - 1);
                        Provider.PageButtonStatus = Provider.TotalPages.ToString();
                        break;
                    case "BtnGo":
                        // Convert.ToInt32 returns 0 for a null string, which is raised to 1, and
                        // throws FormatException for non-numeric text; "9" with 5 pages is lowered
                        // to 5 and loads start 4.
                        int pos = Convert.ToInt32(Provider.TxtPage);
                        if (pos < 1)
                        {
                            pos = 1;
                        }
                        if (pos > Provider.TotalPages)
                        {
                            pos = Provider.TotalPages;
                        }

                        ChangePageData(pos - 1);

                        Provider.PageButtonStatus = Convert.ToString(pos);

                        break;

                }
            }
            /// <summary>
            /// 翻页
            /// </summary>
            /// <param name="start"></param>
            public void ChangePageData(int start)
            {
                // Saves the start index in the shared cache, where BtnUp and BtnNext read it back
                // on their next click.
                ParamCacheController.RecodeEntityStart = start;
                var cmd = new ReloadEntityGrid(1);
                // Unlike the plain ReloadEntityGrid(1) sent by AllIn, a page change sets NoChange
                // on the message.
                cmd.NoChange = true;
                SendMessage(cmd);
            }



            private void OnFinishConfig(object sender, FinishConfig msg)
            {
            }

            /// <summary>
            /// 获取表单
            /// </summary>
            /// <returns></returns>
            IList<DuplicateDataDefine> GetFormList(bool isDocument)
            {
                List<DuplicateDataDefine> formList = new List<DuplicateDataDefine>();

                IDataMergeNDetachService service = DataMergeNDetachFactory.GetDataMergeNDetachService(Context);
                // Fetches every form definition of the requested kind for the task ID held by the
                // provider.
                List<DuplicateDataDefine> list = service.GetAllFormDefineByType(Provider.TaskId, isDocument);
                // In merge mode every definition is kept; in split mode only definitions matching
                // a checked split option are kept.
                if (ParamCacheController.IsMerger)
                {
                    formList = list;
                }
                else
                {
                    // With no split options the result is null, the same result as finding no
                    // match.
                    if (ParamCacheController.SplitOptions == null || ParamCacheController.SplitOptions.Count == 0)
                    {
                        return null;
                    }
                    foreach (DataAreaSplitOptinos checked1 in ParamCacheController.SplitOptions)
                    {
                        // Any non-empty Checked value counts as selected, and the inner loop stops
                        // at the first definition whose Code equals the option's Gid. Each checked
                        // option adds at most one definition, in SplitOptions order.
                        if (!String.IsNullOrEmpty(checked1.Checked))
                        {
                            foreach (DuplicateDataDefine def in list)
                            {
                                if (def.Code == checked1.Gid)
                                {
                                    formList.Add(def);
                                    break;
                                }
                            }

                        }

                    }
                }

                // An empty result becomes null, which the null checks in Command rely on to show
                // their message.
                if (formList.Count == 0)
                {
                    return null;
                }
                return formList;
            }

            private void PopFormConfig(string title)
            {

                string userControlPath = ResolveControlUrl("~/Modules/Common/DataAreaMergerSplit/FormMergerSet.ascx");
                // Opens FormMergerSet.ascx as a 500 by 500 modal window named "FormMergerSet";
                // IsFormConfig must already be set, because that control reads the flag on load.
                WebWindowDefine win = new WebWindowDefine { Url = userControlPath, Width = 500, Height = 500, Title = title, Name = "FormMergerSet", Modal = true };
                SendMessage(new MSGWindowOpen(win));
            }




        }

        [ModelProvider(typeof(RecodeEntityProvider))]
        public interface IRecodeEntityProvider : IWebFormProvider
        {
            /// <summary>
            /// The task ID comes from the client-side options['TaskId'], not from the taskId field
            /// set in Page_Load.
            /// </summary>
            [ModelScriptGetter("return this.options['TaskId'];")]
            int TaskId { get; }

            [ModelScriptSetter("if(value){this.onCloseWindow(value);}")]
            string CloseWindow { set; }

            bool GroupStyle { get; set; }

            /// <summary>
            /// A non-empty count is written into the element with class recodetotal as a total
            /// line.
            /// </summary>
            [ModelScriptSetter("if(value){$('.recodetotal',this.entry).html('重码单位总计'+value+'个');}")]
            string TotalRecodeEntity { set; }

            string TxtPage { get; set; }

            [ModelScriptSetter("if(value){this.SetTableButton(value);}")]
            string PageButtonStatus { set; }

            int TotalRecordes { get; set; }

            /// <summary>
            /// The page count is computed by the client's GetPages, which is why BtnNext, BtnEnd
            /// and BtnGo read it from the provider.
            /// </summary>
            [ModelScriptGetter("return this.GetPages();")]
            int TotalPages { get; }

            [ModelScriptSetter("if(value){ this.SetPages(value);}")]
            int TotalPageSet { set; }

            /// <summary>
            /// Messages appear in a jAlert dialog; an empty value shows nothing.
            /// </summary>
            [ModelScriptSetter("if(value){ jAlert(value,'提示',null);}")]
            string ShowMsg { set; }
        }

    }
}
