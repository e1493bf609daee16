using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls.View;
using System.Collections;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.BLL;
using System.Web.UI;
using System.IO;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.EntityTree;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// The control hosts these models. Code below looks them up in Domain by the names Task, Period
    /// and CommonTableDs, and the generated table header calls the form model from script as
    /// DataAreaMegrAndSplit.
    /// </summary>
    [UsingModels(typeof(TaskModel),
        typeof(PeriodModel),
        typeof(DataAreaTabModel),
        typeof(CommonTableDsModel),
        typeof(CommonDataTableModel),
        typeof(MergerSplitTaskModel),
        typeof(MergerSplitPeriodModel),
        typeof(MergerSplitDataAreaModel),
        typeof(DataAreaMegrAndSplitModel))]
    public class DataAreaMergerSplit : ModelUserControl
    {
        /// <summary>
        /// Set in Page_Load to the application path plus the current theme folder. For example,
        /// application path "/portal" with theme "Blue" gives "/portal/App_Themes/Blue/", and a
        /// root application gives "/App_Themes/Blue/".
        /// </summary>
        protected string BaseUrl = "";
        protected WebDataSetControl CommonTableDs;
        protected WebListControl Task;
        protected WebListControl Period;
        protected WebTabControl DataAreaTab;
        protected WebTableControl CommonDataTable;

        protected void Page_Load(object sender, EventArgs e)
        {
            // A root application reports "/", which is dropped so the appended "/App_Themes/" does
            // not start with a double slash.
            BaseUrl = Request.ApplicationPath != "/" ? Request.ApplicationPath : "";
            BaseUrl += "/App_Themes/" + ThemeSetting.CurrentTheme.Name + "/";
        }

        /// <summary>
        /// The ModelProvider attribute binds this interface to DataAreaMegrAndSplitProvider. A
        /// ModelScriptSetter runs its script on the client when the server sets the property, and a
        /// ModelScriptGetter returns the value of its script when the server reads it. Properties
        /// with neither attribute only carry values.
        /// </summary>
        [ModelProvider(typeof(DataAreaMegrAndSplitProvider))]
        public interface IDataAreaMegrAndSplitProvider : IWebFormProvider
        {
            /// <summary>
            /// Each setter script starts with if(value), so a null or empty string reaches no
            /// client function. For the int setters, the same test means a value of 0 is never
            /// passed on.
            /// </summary>
            [ModelScriptSetter("if(value){this.setTabDiv(value);}")]
            string SelectedTab { set; }
            [ModelScriptSetter("if(value){this.setTableBottom(value);}")]
            string[] DataTableBottom { set; }
            /// <summary>
            /// Collected from the client at read time through onGetCheckedItems. The server code
            /// shown tracks check marks itself, through the CheckAll, ClearCheck and CheckOne
            /// commands.
            /// </summary>
            [ModelScriptGetter("return this.onGetCheckedItems();")]
            string[] CheckedItems { get; }
            [ModelScriptSetter("if(value){jAlert(value,'提示',null);}")]
            string AlertMsg { set; }
            [ModelScriptSetter("if(value){$('.dataareaoption',this.entry).html(value);}")]
            string DataAreaOptions { set; }

            /// <summary>
            /// Read from the client's GetSplitDataArea on each access. Every split step uses this
            /// as the source area code, with "default" standing for the area whose code is empty.
            /// </summary>
            [ModelScriptGetter("return this.GetSplitDataArea();")]
            string SplitSourceCode { get; }
            [ModelScriptSetter("if(value){this.onRedirectUrl(value);}")]
            string RedirectUrl { set; }
            [ModelScriptSetter("if(value){this.IsShowLoading(value);}")]
            string HideStatus { set; }
            string SplitTxtPage { set; get; }
            /// <summary>
            /// Holds the task ID that the cached split options were built for. The SplitOption
            /// command compares it with CurrentTask to decide whether to rebuild them.
            /// </summary>
            string CurrentUseTask { set; get; }

            /// <summary>
            /// Holds the text of the jump-to-page box. BtnMgrGo parses it with Convert.ToInt32.
            /// </summary>
            string TxtMgrPage { set; get; }
            [ModelScriptSetter("if(value){this.SetTableButton(value);}")]
            string PageButtonStatus { set; }
            /// <summary>
            /// SetTableBottom writes the number of items in the active candidate list here.
            /// </summary>
            int TotalRecordes { set; get; }//总个数
            /// <summary>
            /// Read from the client's GetPages. It bounds the BtnMgrNext, BtnMgrEnd and BtnMgrGo
            /// commands.
            /// </summary>
            [ModelScriptGetter("return this.GetPages();")]
            int TotalPages { get; }//总页数
            /// <summary>
            /// SetTableBottom passes the item count here, not a page count. A count of 0 fails the
            /// if(value) test, so SetPages is not called for an empty list.
            /// </summary>
            [ModelScriptSetter("if(value){ this.SetPages(value);}")]
            int TotalPageSet { set; }
            /// <summary>
            /// One-based page number. ReloadDs passes it to the data set minus one.
            /// </summary>
            int CurrentPageIndex { get; set; }
            [ModelScriptSetter("if(value){this.SetSelectedAll(value);}")]
            string SetSelectAllStatue { set; }

        }

        /// <summary>
        /// Server-side holder with a plain auto-property for each interface member. TotalPages also
        /// gets a setter here, although the interface exposes only a getter.
        /// </summary>
        public class DataAreaMegrAndSplitProvider : WebFromProvider, DataAreaMergerSplit.IDataAreaMegrAndSplitProvider
        {
            public string SelectedTab
            {
                get;
                set;
            }

            public string[] DataTableBottom
            {
                get;
                set;
            }

            public string[] CheckedItems
            {
                get;
                set;
            }

            public string AlertMsg
            {
                get;
                set;
            }

            public string DataAreaOptions
            {
                get;
                set;
            }

            public string SplitSourceCode
            {
                get;
                set;
            }

            public string RedirectUrl
            {
                get;
                set;
            }

            public string HideStatus
            {
                get;
                set;
            }

            public string SplitTxtPage
            {
                get;
                set;
            }

            public string CurrentUseTask
            {
                get;
                set;
            }

            public string TxtMgrPage
            {
                get;
                set;
            }

            public string PageButtonStatus
            {
                get;
                set;
            }

            public int TotalRecordes
            {
                get;
                set;
            }

            public int TotalPages
            {
                get;set;
            }

            public int TotalPageSet
            {
                get;
                set;
            }

            public int CurrentPageIndex
            {
                get;
                set;
            }

            public string SetSelectAllStatue
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Form model that drives the page. OnLoad subscribes it to the page messages, and Command
        /// runs the toolbar and paging commands the client sends.
        /// </summary>
        [Model]
        public class DataAreaMegrAndSplitModel : WebForm<IDataAreaMegrAndSplitProvider>, IWebForm, ICommand
        {
            public DataAreaMegrAndSplitModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// The Task list's item names are task IDs as strings (MergerSplitTaskModel builds them
            /// from task.ID), so callers pass this through Convert.ToInt32 or int.Parse. At least
            /// one item must be selected, or indexing [0] throws.
            /// </summary>
            public string CurrentTask
            {
                get
                {
                    return Domain.GetProvider<IWebListProvider>("Task").SelectedItems[0].Name;
                }
            }

            /// <summary>
            /// Key of the first selected period item, which MergerSplitPeriodModel fills with
            /// period entity keys. It needs a selection just as CurrentTask does.
            /// </summary>
            public string CurrentPeriod
            {
                get
                {
                    return Domain.GetProvider<IWebListProvider>("Period").SelectedItems[0].Name;
                }
            }

            public string SplitSourceDataArea
            {
                get
                {
                    return Domain.GetProvider<IWebListProvider>("Period").SelectedItems[0].Name;
                }
            }

            /// <summary>
            /// Fetched from ParamCacheManager on every access, not held in a field.
            /// CommonTableDsModel uses the same accessor to read the lists this model fills.
            /// </summary>
            public DataAreaParamCache ParamCacheController
            {
                get { return ParamCacheManager.GetCacheController(); }
            }

            /// <summary>
            /// Handlers are registered on every load, postbacks included. The cache reset and first
            /// data load happen only on the initial request.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                Register<TabSelectedChangeMsg>(OnTabChange);
                Register<MSGSelectEntitys>(OnEntityChoose);
                Register<TargetDataAreaSelected>(OnExcute);
                Register<ProcessContinueMsg>(OnProcessContinue);
                Register<MSGTaskDDChanged>(OnTaskChanged);
                if (!IsPostBack)
                {
                    //默认为选中合并
                    ParamCacheManager.ControllerReset(true);
                    // After the reset the page opens on the merge tab. Paging starts at 1, and
                    // ReloadDs(true) builds the data area list and the option HTML.
                    ParamCacheController.IsMerger = true;
                    Provider.CurrentPageIndex = 1;
                    ReloadDs(true);
                }
            }

            /// <summary>
            /// Selected entities and split options belong to the previous task, so they are cleared and paging
            /// restarts at page 1 before reloading.
            /// </summary>
            protected void OnTaskChanged(object sender, MSGTaskDDChanged msg)
            {
                if (ParamCacheController.SelectedEntitys != null)
                {
                    ParamCacheController.SelectedEntitys.Clear();
                }
                // The split options are built again for the new task when the option dialog opens.
                ParamCacheController.SplitOptions = null;
                Provider.CurrentPageIndex = 1;
                // Reloads in whichever mode is active, so a task change keeps the user on the
                // current tab.
                ReloadDs(ParamCacheController.IsMerger);
            }

            /// <summary>
            /// Continues a run after OnExcute, which sends ProcessContinueMsg when an area produced
            /// no duplicate definitions. Merge mode then re-sends TargetDataAreaSelected to
            /// OnExcute so the next checked area is merged. Split mode ends at once.
            /// </summary>
            private void OnProcessContinue(object sender, ProcessContinueMsg msg)
            {
                // Gets a fresh service instance for each message.
                IDataMergeNDetachService dtmdService = DataMergeNDetachFactory.GetDataMergeNDetachService(Context);
                string entity = "";
                if (ParamCacheController.IsMerger)
                {
                    CommonWebTableItem target = null;
                    // isChange is false, so this reads the area that OnExcute last moved past
                    // (ProcessIndex - 1) without advancing. Duplicates are therefore handled for
                    // the area just merged.
                    target = GetCurrentExcuteArea(msg.IsNext, false);
                    entity = target == null ? string.Empty : target.Code;
                }
                else
                {
                    entity = Provider.SplitSourceCode;
                }
                // An empty code means no checked area remains (or no split source is set), so the
                // run completes. The completion alert and reset happen in FinishDeal.
                if (string.IsNullOrEmpty(entity))
                {
                    FinishDeal();
                    return;
                }
                IList<IList<DuplicateDataDefine>> entityConfig = ParamCacheController.RecordDatas;
                // CheckEntityConfig returns false only when RecordDatas holds at least one
                // non-null list. The duplicate merge therefore runs only when duplicate handling
                // left configuration behind.
                if (!CheckEntityConfig(entityConfig))
                {

                    if (ParamCacheController.IsMerger)
                    {
                        // The area lists show the area with an empty code as "default". Every
                        // service call maps "default" back to an empty string, for both source and
                        // target.
                        dtmdService.DuplicateDataMerge(Convert.ToInt32(CurrentTask), entityConfig, entity == "default" ? string.Empty : entity, ParamCacheController.TargetDataArea.Code == "default" ? string.Empty : ParamCacheController.TargetDataArea.Code, CurrentPeriod, msg.IsKeepTree);
                    }
                    else
                    {
                        // The split overload also receives the checked forms and region filters
                        // built by GetSplitForms.
                        dtmdService.DuplicateDataMerge(Convert.ToInt32(CurrentTask), entityConfig, GetSplitForms(), entity == "default" ? string.Empty : entity, ParamCacheController.TargetDataArea.Code == "default" ? string.Empty : ParamCacheController.TargetDataArea.Code, CurrentPeriod, msg.IsKeepTree);
                    }
                }
                if (ParamCacheController.IsMerger)
                {
                    // Re-raises the stored target code and title so that OnExcute runs again.
                    // OnExcute then advances ProcessIndex to the next checked area, or finds none
                    // and ends the run through another ProcessContinueMsg.
                    SendMessage(new TargetDataAreaSelected(ParamCacheController.TargetDataArea.Code, ParamCacheController.TargetDataArea.Title, false, true));
                }
                else
                {
                    FinishDeal();
                }
            }

            /// <summary>
            /// Returns true when the list is null or every element is null, and false as soon as
            /// one element is non-null. Example: [null, null] gives true, and [null, list] gives
            /// false.
            /// </summary>
            private bool CheckEntityConfig(IList<IList<DuplicateDataDefine>> entityConfig)
            {
                bool result = true;
                if (entityConfig == null)
                {
                    result = true;
                }
                else
                {
                    for (int i = 0; i < entityConfig.Count; i++)
                    {
                        if (entityConfig[i] != null)
                        {
                            result = false;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Ends a run: shows the completion alert, sends HideStatus "0" to the client, resets
            /// the cache in the same mode, and reloads page 1.
            /// </summary>
            private void FinishDeal()
            {
                Provider.AlertMsg = "数据分区" + (ParamCacheController.IsMerger ? "合并" : "分离") + "完成！";
                // Captured before the reset so the reset and the reload both use the mode the run
                // was in.
                bool isMerger = ParamCacheController.IsMerger;
                Provider.HideStatus = "0";
                ParamCacheManager.ControllerReset(isMerger);
                Provider.CurrentPageIndex = 1;
                ReloadDs(isMerger);
            }

            /// <summary>
            /// Opens the modal window named ReCodeEntitys for the current task. It is shown when a
            /// merge or detach step returns duplicate definitions, which OnExcute has already
            /// stored in the cache.
            /// </summary>
            private void PopImportStyle()
            {
                Provider.HideStatus = "0";
                string url = ResolveControlUrl("~/Modules/Common/DataAreaMergerSplit/RecodeEntitySet.ascx?TaskId=" + CurrentTask);
                WebWindowDefine w = new WebWindowDefine()
                {
                    Url = url,
                    Width = 900,
                    Height = 500,
                    Title = "重码单位",
                    Name = "ReCodeEntitys",
                    Modal = true
                };
                SendMessage(new MSGWindowOpen(w));
            }

            /// <summary>
            /// Runs one step of a run for the target area carried by the message. Merge merges the
            /// next checked source area. Split detaches the chosen entities, but only when
            /// IsContinue is set. An empty result sends ProcessContinueMsg, and a non-empty one
            /// opens the duplicate-record window.
            /// </summary>
            private void OnExcute(object sender, TargetDataAreaSelected msg)
            {
                //1.拿到要合并的数据分区 2.拿到合并目标 3.点击确定执行合并操作
                ParamCacheController.TargetDataArea = msg;
                // For a newly created target, GetDataAreas rebuilds the option HTML, which appends
                // the new target as a selected option.
                if (ParamCacheController.TargetDataArea != null && ParamCacheController.TargetDataArea.IsNew)
                {
                    GetDataAreas();
                }
                IDataMergeNDetachService dtmdService = DataMergeNDetachFactory.GetDataMergeNDetachService(Context);
                try
                {
                    List<DuplicateDataDefine> dataDefines = new List<DuplicateDataDefine>();
                    if (ParamCacheController.IsMerger)
                    {
                        // Both flags are true, so ProcessIndex moves past the area returned. When
                        // no checked area is left the result is null, dataDefines stays empty, and
                        // the ProcessContinueMsg below leads OnProcessContinue to FinishDeal.
                        CommonWebTableItem target = GetCurrentExcuteArea(true, true);
                        if (target != null)
                        {
                            dataDefines = dtmdService.DataAreaMerge(Convert.ToInt32(CurrentTask),
                            CurrentPeriod, target.Code == "default" ? "" : target.Code,
                            ParamCacheController.TargetDataArea.Code == "default" ? "" : ParamCacheController.TargetDataArea.Code,
                            ParamCacheController.TargetDataArea.Title, ParamCacheController.TargetDataArea.IsNew);
                        }
                    }
                    else if (msg.IsContinue)//如果不点击重码 处理剩下的分区 
                    {
                        IList<string> choosedEntitys = GetEntityList();
                        IList<DetachedFormDefine> detachedDataRegions = GetSplitForms();
                        dataDefines =
                        dtmdService.DataAreaDetach(Convert.ToInt32(CurrentTask),
                        CurrentPeriod, choosedEntitys, Provider.SplitSourceCode == "default" ? "" : Provider.SplitSourceCode,
                        ParamCacheController.TargetDataArea.Code == "default" ? "" : ParamCacheController.TargetDataArea.Code,
                        ParamCacheController.TargetDataArea.Title, detachedDataRegions, ParamCacheController.TargetDataArea.IsNew);
                    }
                    else
                    {
                        FinishDeal();
                    }
                    // No duplicates means the run can go on straight away. Otherwise the
                    // duplicates are stored and the progress through them is reset to 0 before the
                    // window opens.
                    if (dataDefines.Count <= 0)
                    {
                        SendMessage(new ProcessContinueMsg(true, false));
                    }
                    else
                    {
                        ParamCacheController.SetSplitEntitys(dataDefines);
                        ParamCacheController.RecodeEntityStart = 0;
                        PopImportStyle();
                    }
                }
                catch (NotAuthorizedException a)
                {
                    bool isMerger = ParamCacheController.IsMerger;
                    ParamCacheManager.ControllerReset(isMerger);
                    Provider.AlertMsg = a.Message;
                }
                catch (Exception e)
                {
                    bool isMerger = ParamCacheController.IsMerger;
                    ParamCacheManager.ControllerReset(isMerger);
                    throw new Exception(e.Message);
                }
            }
            /// <summary>
            /// Returns the codes of cached entities whose Check is non-empty, in cache order.
            /// Returns null when no entities are cached, and an empty list when none are checked.
            /// </summary>
            private IList<string> GetEntityList()
            {
                IList<string> result = null;
                if (ParamCacheController.SelectedEntitys == null)
                {
                    return result;
                }
                result = new List<string>();
                foreach (CommonWebTableItem item in ParamCacheController.SelectedEntitys)
                {
                    if (!string.IsNullOrEmpty(item.Check))
                    {
                        result.Add(item.Code);
                    }
                }
                return result;
            }

            /// <summary>
            /// 获取当前任务的浮动表结构
            /// </summary>
            /// <returns></returns>
            private IList<DetachedFormDefine> GetSplitForms()
            {
                // Loads every form with its regions on each call. Each checked option points into
                // this list through its Index, which GetFormFloagList assigned in the same order.
                IDataMergeNDetachService s = DataMergeNDetachFactory.GetDataMergeNDetachService(Context);
                IList<DetachedFormDefine> allForms = s.GetAllFormsWithRegions(int.Parse(CurrentTask));
                IList<DetachedFormDefine> resultForms = null;
                if (ParamCacheController.SplitOptions == null)
                {
                    return resultForms;
                }
                resultForms = new List<DetachedFormDefine>();
                foreach (DataAreaSplitOptinos item in ParamCacheController.SplitOptions)
                {
                    // Form rows and region rows can both be checked. A region row sets the filter
                    // expression on its region, and a form row only selects the form.
                    if (!string.IsNullOrEmpty(item.Checked))
                    {
                        DetachedFormDefine df = allForms[item.Index];
                        foreach (DetachedFormDefine.RegionData region in allForms[item.Index].RegionDatas)
                        {
                            // Region option Gids have the form "Float_<table code>_<region id>".
                            // "Float_T1_42" splits into three parts, and the region with ID 42
                            // gets the option's Expression. A form row's Gid is the bare table
                            // code, so "T1" gives one part and the region loop stops. The last
                            // part is parsed with int.Parse.
                            string[] regionidstr = item.Gid.Split(new char[] { '_' });
                            if (regionidstr.Count() <= 1)
                            {
                                break;
                            }
                            if (region.DataRegion.ID == int.Parse(regionidstr[regionidstr.Length - 1]))
                            {
                                region.FilterFormular = item.Expression;
                            }
                        }
                        // Removing and re-adding leaves each form in the result once, even when
                        // its form row and several region rows are checked. The form ends up at
                        // the position of its last checked option.
                        if (resultForms.Contains(allForms[item.Index]))
                        {
                            resultForms.Remove(allForms[item.Index]);
                        }
                        resultForms.Add(allForms[item.Index]);
                    }
                }
                return resultForms;
            }
            /// <summary>
            /// 获取要处理的数据分区
            /// </summary>
            /// <param name="isNext">是否是获取下一个</param>
            /// <param name="isChange">是否需要移动下标</param>
            /// <returns></returns>
            private CommonWebTableItem GetCurrentExcuteArea(bool isNext, bool isChange)
            {
                // ProcessIndex counts areas already handed out. With isChange false, the lookup
                // starts one position back so that it re-reads the area last returned.
                int iProcessIndex = isChange ? ParamCacheController.ProcessIndex : ParamCacheController.ProcessIndex - 1;
                IList<CommonWebTableItem> areas = ParamCacheController.SelectedAreas;
                //处理下一个合并单位，处理剩下的合并单位
                while (true)
                {
                    // When a starting position is set, the scan looks forward for the next
                    // "Checked" area. Example with ProcessIndex 2 over [A, B✓, C✓]: the scan
                    // starts at 2 and returns C, and with isChange true ProcessIndex becomes 3.
                    if (isNext && iProcessIndex != 0)
                    {
                        for (int i = iProcessIndex; i < areas.Count; i++)
                        {
                            if (areas[i].Check == "Checked")
                            {
                                if (isChange)
                                {
                                    ParamCacheController.ProcessIndex = i + 1;
                                }
                                return areas[i];
                            }
                        }
                        // When nothing checked remains, ProcessIndex is set past the end (Count +
                        // 1), so later calls find nothing as well. This happens even when isChange
                        // is false.
                        ParamCacheController.ProcessIndex = areas.Count + 1;
                        return null;
                    }
                    else if (areas[iProcessIndex].Check == "Checked")
                    {
                        break;
                    }
                    // When the area at the current position is unchecked, both the local position
                    // and ProcessIndex step forward, and the loop repeats. Example with
                    // ProcessIndex 0 over [A, B✓]: both become 1, and the forward scan then
                    // returns B with ProcessIndex 2.
                    iProcessIndex = iProcessIndex + 1;
                    ParamCacheController.ProcessIndex = ParamCacheController.ProcessIndex + 1;
                }
                if (isChange)
                {
                    ParamCacheController.ProcessIndex = ParamCacheController.ProcessIndex + 1;
                }
                return areas[iProcessIndex];
            }

            /// <summary>
            /// 数据分区合并或者并分离，选择单位返回操作
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="msg"></param>
            protected virtual void OnEntityChoose(object sender, MSGSelectEntitys msg)
            {
                // Only answers the picker that PopEntitySelect opened with OperateName
                // "DaSelectEntitys". Other pickers on the page send the same message type.
                if (msg.OperateName != "DaSelectEntitys")
                {
                    return;
                }
                List<CommonWebTableItem> chooseItems = new List<CommonWebTableItem>();
                EntityViewDefine viewDefine = EntityUtil.GetEntityViewDefine(msg.EntityViewId);
                // Entity rows are read as of the end date of the selected task period.
                DateTime queryDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                    .GetTaskPeriodDurDefine(Convert.ToInt32(CurrentTask), CurrentPeriod).EndDate; 
                IEntityQuery query = EntityQueryManager.NewEntityQuery(Context, viewDefine, queryDate);
                using (IEntityTable table = query.ExecuteReader(Context))
                {
                    foreach (string item in msg.SelectedEntityKeyDatas)
                    {
                        // Keys that no longer resolve in the entity table are skipped. Each picked
                        // entity is added already checked, with its key as Gid and Code.
                        IDataRow row = table.FindByEntityKey(item);
                        if (row == null)
                        {
                            continue;
                        }
                        string value = row.EntityKeyData;
                        CommonWebTableItem choosedItem = new CommonWebTableItem()
                        {
                            Gid = row.EntityKeyData,
                            Title = row.RowCaption,
                            Code = row.EntityKeyData,
                            Desc = row.RowCaption,
                            Check = "Checked"
                        };
                        chooseItems.Add(choosedItem);
                    }
                }
                // An empty pick leaves the cached entity list as it was. A non-empty pick replaces
                // it.
                if (chooseItems.Count > 0)
                {
                    ParamCacheController.SetSelectedEntitys(chooseItems);
                }
                Provider.CurrentPageIndex = 1;
                ReloadDs(ParamCacheController.IsMerger);
            }

            /// <summary>
            /// tab切换
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="msg"></param>
            private void OnTabChange(object sender, TabSelectedChangeMsg msg)
            {
                // The mode is stored before ReloadDs because SetTableBottom, which ReloadDs calls,
                // reads the mode from the cache and not from the argument.
                ParamCacheController.IsMerger = msg.IsMerger;
                Provider.CurrentPageIndex = 1;
                ReloadDs(msg.IsMerger);
                // Tells the client which tab panel to show. CommonDataTableModel handles the same
                // message to swap the table header.
                Provider.SelectedTab = msg.IsMerger == true ? "merger" : "split";
            }

            /// <summary>
            /// 选项卡状态变更时，都重新加载数据
            /// </summary>
            /// <param name="isMerger"></param>
            private void ReloadDs(bool isMerger)
            {
                // The Tag list is [mode, zero-based page], which
                // CommonTableDsModel.GetScriptObjects reads. Example: CurrentPageIndex 3 gives
                // page 2, which is rows 24 to 35.
                WebDataSet ds = (WebDataSet)Domain["CommonTableDs"];
                List<Object> loadType = new List<Object>();
                loadType.Add(isMerger);
                loadType.Add(Provider.CurrentPageIndex - 1);
                if (isMerger)
                {
                    //1.加载可选数据分区
                    ParamCacheController.SetSelectedDataAreas(GetDataAreas());
                    var areas = ParamCacheController.SelectedAreas;
                }
                else
                {
                    //2.加载可选择的单位
                    IList<CommonWebTableItem> entitys = new List<CommonWebTableItem>();
                    // Split candidates are queried only when the cache holds none. Clearing
                    // SelectedEntitys, as the task change and SplitOptionChange do, forces a fresh
                    // query from the current source area.
                    if (ParamCacheController.SelectedEntitys == null || ParamCacheController.SelectedEntitys.Count <= 0)
                    {
                        // No automatic query runs when the split source is "default". The user
                        // then has to pick entities through the entity picker.
                        if (Provider.SplitSourceCode != "default")
                        {
                            IDataMergeNDetachService dtmdService = DataMergeNDetachFactory.GetDataMergeNDetachService(Context);
                            IList<CodeNameSet> existsEntitys = dtmdService.QueryFMDMDetailByDataAreaCode(Context, Convert.ToInt32(CurrentTask), Provider.SplitSourceCode == "default" ? "" : Provider.SplitSourceCode, CurrentPeriod);
                            CommonWebTableItem item;
                            // Every entity found in the source area starts out checked.
                            foreach (CodeNameSet entity in existsEntitys)
                            {
                                item = new CommonWebTableItem()
                                {
                                    Gid = entity.Code,
                                    Title = entity.OriginalName,
                                    Code = entity.Code,
                                    Desc = entity.OriginalName,
                                    Check = "Checked"
                                };
                                entitys.Add(item);
                            }
                            ParamCacheController.SetSelectedEntitys(entitys);
                        }
                    }
                }

                SetTableBottom(Provider.CurrentPageIndex.ToString());
                WebDataSet wd = ((WebDataSet)ds);
                ((IResultScriptModelProvider)((Model<IWebDataSetProvider>)wd).Provider).Tag = loadType;
                ((IResultScriptModelProvider)((Model<IWebDataSetProvider>)wd).Provider).EvalScript = new WebDataSet.Reload();
            }

            /// <summary>
            /// 设置未选中的值，当从一个页面跳转回来时，设置选中status
            /// </summary>
            private void SetItemCheckStatus(bool isMerger, string[] items, string checkstr)
            {
                // Callers pass the negated mode, so true selects SelectedEntitys (the split tab)
                // and false selects SelectedAreas (the merge tab).
                IList<CommonWebTableItem> selectedItems = ParamCacheController.SelectedAreas;
                if (isMerger)
                {
                    selectedItems = ParamCacheController.SelectedEntitys;
                }
                if (items == null)
                {
                    return;
                }
                if (selectedItems == null)
                {
                    return;
                }
                // Items are matched by Code against the given IDs, and their Check is set to
                // checkstr ("Checked" or ""). Codes that are not in the list are ignored.
                foreach (CommonWebTableItem item in selectedItems.ToList())
                {
                    if (items.Contains(item.Code))
                    {
                        item.Check = checkstr;
                    }
                }
                // The edited list is written back through the cache setter, and the footer counts
                // are refreshed.
                if (isMerger)
                {
                    ParamCacheController.SetSelectedEntitys(selectedItems);
                }
                else
                {
                    ParamCacheController.SetSelectedDataAreas(selectedItems);
                }
                SetTableBottom(Provider.CurrentPageIndex.ToString());
            }

            /// <summary>
            /// Counts checked items (any non-empty Check) in the list for the current mode.
            /// Example: 30 areas with 5 checked gives a footer of 5 selected and 30 in total,
            /// TotalRecordes 30 and TotalPageSet 30.
            /// </summary>
            private void SetTableBottom(string page)
            {
                IList<CommonWebTableItem> items = ParamCacheController.SelectedAreas;
                if (!ParamCacheController.IsMerger)
                {
                    items = ParamCacheController.SelectedEntitys;
                }
                int checkedCount = 0;
                int totalCount = 0;
                if (items != null)
                {
                    totalCount = items.Count;
                    foreach (CommonWebTableItem item in items)
                    {
                        if (!string.IsNullOrEmpty(item.Check))
                        {
                            checkedCount++;
                        }
                    }
                }
                Provider.DataTableBottom = new string[] { "已选" + checkedCount + "个", "共" + totalCount + "个" + (ParamCacheController.IsMerger ? "数据分区" : "单位") };
                Provider.TotalRecordes = totalCount;
                Provider.PageButtonStatus = page;
                Provider.TotalPageSet = totalCount;
            }


            public override void Command()
            {
                // Provider.CommandName is the command the client sent. Merger and Split set the
                // mode first because the checks that follow read it.
                switch (Provider.CommandName)
                {
                    case "Merger":
                        ParamCacheController.IsMerger = true;
                        if (!CheckTaskPeriodSelected(true))
                        {
                            break;
                        }
                        PopTargetDataArea();
                        break;
                    case "Split":
                        ParamCacheController.IsMerger = false;
                        if (!CheckTaskPeriodSelected(true))
                        {
                            break;
                        }
                        // Split needs split options to have been built through the SplitOption
                        // command. The test is only on their count, so whether any option is
                        // checked is not checked here.
                        if (ParamCacheController.SplitOptions == null || ParamCacheController.SplitOptions.Count == 0)
                        {
                            Provider.AlertMsg = "请选择要分离的表单！";
                            Provider.HideStatus = "0";
                            break;
                        }
                        PopTargetDataArea();
                        break;
                    case "EntitySelect":
                        PopEntitySelect();
                        break;
                    case "SplitOption":
                        // The options are rebuilt when none exist or when the task has changed
                        // since they were built. A rebuild discards earlier checks and
                        // expressions.
                        if (ParamCacheController.SplitOptions == null || Provider.CurrentUseTask != CurrentTask)
                        {
                            ParamCacheController.SetSplitOptions(GetFormFloagList());
                            Provider.CurrentUseTask = CurrentTask;
                        }
                        PopSplitOption();
                        break;
                    case "CheckAll":
                        // CommandArgs is a comma-separated list of item codes for the current
                        // page.
                        string[] ids = Provider.CommandArgs.Split(new char[] { ',' });
                        SetItemCheckStatus(!ParamCacheController.IsMerger, ids, "Checked");
                        break;
                    case "ClearCheck":
                        string[] entityids = Provider.CommandArgs.Split(new char[] { ',' });
                        SetItemCheckStatus(!ParamCacheController.IsMerger, entityids, "");
                        break;
                    case "CheckOne":
                        // The arguments are "code,flag". For example, "A01,1" checks item A01 and
                        // "A01,0" clears it. A flag that is not numeric makes Convert.ToInt32
                        // throw.
                        string[] args = Provider.CommandArgs.Split(new char[] { ',' });
                        bool isMerger = !ParamCacheController.IsMerger;
                        string[] itemids = new string[] { args[0] };
                        string itemIsCheck = Convert.ToInt32(args[1]) == 0 ? "" : "Checked";
                        SetItemCheckStatus(isMerger, itemids, itemIsCheck);
                        break;
                    case "Close":
                        // Disposes the shared cache before the client is told to redirect.
                        ParamCacheManager.ControllerDispose();
                        Provider.RedirectUrl = "redirect";
                        break;
                    case "SplitOptionChange":
                        // Changed split options can change the candidate entities. Clearing the
                        // list makes ReloadDs query the source area again.
                        if (ParamCacheController.SelectedEntitys != null)
                        {
                            ParamCacheController.SelectedEntitys.Clear();
                        }
                        Provider.CurrentPageIndex = 1;
                        ReloadDs(ParamCacheController.IsMerger);
                        break;
                    case "BtnMgrFirst":
                        Provider.CurrentPageIndex = 1;
                        Provider.PageButtonStatus = "1";
                        ReloadDs(ParamCacheController.IsMerger);
                        Provider.SetSelectAllStatue = "flase";
                        break;
                    case "BtnMgrUp":
                        // Clamps at page 1, so Up from page 1 stays on page 1.
                        int index = Provider.CurrentPageIndex - 1 < 1 ? 1 : Provider.CurrentPageIndex - 1;
                        Provider.PageButtonStatus = Convert.ToString(index);
                        Provider.CurrentPageIndex = index;
                        ReloadDs(ParamCacheController.IsMerger);
                        Provider.SetSelectAllStatue = "flase";
                        break;
                    case "BtnMgrNext":
                        // TotalPages comes from the client. Example: on page 4 of 4, current
                        // becomes 5, which is more than 4, so the last-page alert is shown and
                        // nothing reloads.
                        int current = Provider.CurrentPageIndex + 1;
                        int total = Provider.TotalPages;
                        if (current <= total)
                        {
                            Provider.PageButtonStatus = Convert.ToString(current);
                            Provider.CurrentPageIndex = current;
                            ReloadDs(ParamCacheController.IsMerger);
                            Provider.SetSelectAllStatue = "flase";
                        }
                        else
                        {
                            Provider.AlertMsg = "已是最后一页！";
                        }
                        break;
                    case "BtnMgrEnd":
                        Provider.CurrentPageIndex = Provider.TotalPages;
                        Provider.PageButtonStatus = Convert.ToString(Provider.TotalPages);
                        ReloadDs(ParamCacheController.IsMerger);
                        Provider.SetSelectAllStatue = "flase";
                        break;
                    case "BtnMgrGo":
                        //快速跳转
                        int pageIndex = Convert.ToInt32(Provider.TxtMgrPage);
                        if (pageIndex < 1) { pageIndex = 1; }
                        if (pageIndex > Provider.TotalPages)
                        {
                            pageIndex = Provider.TotalPages;
                        }
                        Provider.CurrentPageIndex = pageIndex;
                        Provider.PageButtonStatus = Convert.ToString(pageIndex);
                        ReloadDs(ParamCacheController.IsMerger);
                        Provider.SetSelectAllStatue = "flase";
                        break;
                }

            }

            /// <summary>
            /// Builds a flat option list with one row per form followed by one row per region of
            /// that form. Every row carries the form's position as Index. Example: T1 with regions
            /// 5 and 6, then T2 with no regions, gives T1(0), Float_T1_5(0), Float_T1_6(0), T2(1).
            /// All rows start unchecked with an empty expression.
            /// </summary>
            private IList<DataAreaSplitOptinos> GetFormFloagList()
            {
                int formIndex = 0;
                List<DataAreaSplitOptinos> items = new List<DataAreaSplitOptinos>();
                IDataMergeNDetachService s = DataMergeNDetachFactory.GetDataMergeNDetachService(Context);
                IList<DetachedFormDefine> filterForms = s.GetAllFormsWithRegions(int.Parse(CurrentTask));
                foreach (DetachedFormDefine form in filterForms)
                {
                    DataAreaSplitOptinos item = new DataAreaSplitOptinos();
                    item.Gid = form.Table.Code;
                    item.Title = form.Table.Title;
                    item.FormType = form.Table.FormType;
                    item.Checked = "";
                    item.Expression = string.Empty;
                    item.Index = formIndex;
                    items.Add(item);
                    foreach (DetachedFormDefine.RegionData region in form.RegionDatas)
                    {
                        DataAreaSplitOptinos childItem = new DataAreaSplitOptinos();
                        childItem.Gid = "Float_" + form.Table.Code + "_" + region.DataRegion.ID;
                        childItem.Title = region.DataRegion.Title;
                        childItem.FormType = FormType.Float;
                        childItem.Checked = "";
                        childItem.Expression = string.Empty;
                        childItem.Index = formIndex;
                        items.Add(childItem);
                    }
                    formIndex++;
                }
                return items;
            }

            /// <summary>
            /// Opens the split form options dialog. It shares the window name DaSelectEntitys with
            /// the target area and entity windows.
            /// </summary>
            private void PopSplitOption()
            {
                string market = ParamCacheController.IsMerger ? "合并" : "分离";
                string url = ResolveControlUrl("~/Modules/Common/DataAreaMergerSplit/SplitFormOption.ascx");
                WebWindowDefine w = new WebWindowDefine()
                {
                    Url = url,
                    Width = 500,
                    Height = 500,
                    Title = "数据分区" + market,
                    Name = "DaSelectEntitys",
                    Modal = true
                };
                SendMessage(new MSGWindowOpen(w));
            }

            /// <summary>
            /// Stores the source in Domain.UserState["SourceDataArea"] before opening the target
            /// dialog. For a merge the value is the hyphen-joined checked area codes, and for a
            /// split it is the split source code. The title is URL-encoded into the query string.
            /// </summary>
            private void PopTargetDataArea()
            {
                string title = "";
                if (ParamCacheController.IsMerger)
                {
                    title = "合并";
                    Domain.UserState["SourceDataArea"] = GetMergerCheckedDataArea();
                }
                else
                {
                    title = "分离";
                    Domain.UserState["SourceDataArea"] = Provider.SplitSourceCode;
                }
                Provider.HideStatus = "0";
                string url = ResolveControlUrl("~/Modules/Common/DataAreaMergerSplit/TargetDataArea.ascx?Title=" + HttpUtility.UrlEncode(title));
                WebWindowDefine w = new WebWindowDefine()
                {
                    Url = url,
                    Width = 250,
                    Height = 180,
                    Title = "数据分区" + title,
                    Name = "DaSelectEntitys",
                    Modal = true
                };
                SendMessage(new MSGWindowOpen(w));
            }

            /// <summary>
            /// Joins the codes of checked areas with "-", in list order. Example: [A, B✓, C✓] gives
            /// "B-C". Returns null when no area is checked or no areas are cached.
            /// </summary>
            private string GetMergerCheckedDataArea()
            {
                IList<CommonWebTableItem> allDataAreas = ParamCacheController.SelectedAreas;
                string result = null;
                if (allDataAreas != null)
                {
                    int index = 0;
                    foreach (CommonWebTableItem item in allDataAreas)
                    {
                        if (item.Check == "Checked")
                        {
                            if (index == 0)
                            {
                                result = item.Code;
                            }
                            else
                            {
                                result = result + "-" + item.Code;
                            }
                            index++;
                        }
                    }
                }
                return result;
            }

            private void PopEntitySelect()
            {
                // Passing false checks task, period and writability but does not require any
                // checked item, since entities are being picked here.
                if (!CheckTaskPeriodSelected(false))
                {
                    return;
                }
                int entityViewId = GetEntityViewId();
                // A view ID of 0 means the task has no suitable master entity view, and the method
                // returns without an alert.
                if (entityViewId == 0)
                {
                    return;
                }
                DateTime periodDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                    .GetTaskPeriodDurDefine(Convert.ToInt32(CurrentTask), CurrentPeriod).EndDate;
                SelectEntitysUrl url = SelectEntitysUrl.CreateInstanceForTask(Convert.ToInt32(CurrentTask), Context);
                // The picker URL carries the source area ("default" becomes empty), the period end
                // date as DateTime.ToBinary, and OperateName "DaSelectEntitys", which
                // OnEntityChoose filters on.
                url.Domains = "['DAMegrSplit']";
                url.DataArea = Provider.SplitSourceCode == "default" ? "" : Provider.SplitSourceCode;
                url.QueryVersionDate = periodDate.ToBinary();
                url.OperateName = "DaSelectEntitys";
                string btnUrl = ResolveControlUrl(url.GetSelectEntitysUrl());
                WebWindowDefine w = new WebWindowDefine()
                {
                    Url = btnUrl,
                    Width = 700,
                    Height = 500,
                    Title = "选择单位",
                    Name = "DaSelectEntitys",
                    Modal = true
                };
                SendMessage(new MSGWindowOpen(w));
            }

            /// <summary>
            /// Returns the ID of the first master entity view, in the task's order, whose table is
            /// not a period entity. Returns 0 when every master entity is a period entity or the
            /// task has none.
            /// </summary>
            private int GetEntityViewId()
            {
                IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(Context);
                TaskDefine taskDefine = controller.QueryTaskDefine(Convert.ToInt32(CurrentTask));
                for (int i = 0, loop = taskDefine.MasterEntitiesID.Length; i < loop; i++)
                {
                    EntityViewDefine entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController()
                        .QueryEntityView(taskDefine.MasterEntitiesID[i]);
                    if (!access.IsPeriodEntity(entityView.TableID))
                    {
                        return entityView.ID;
                    }
                }
                return 0;
            }

            /// <summary>
            /// Checks run in order: both lists found, a task selected, a period selected, the
            /// period open for writing, then (when isCheckItem is true) at least one checked item.
            /// The first failure shows its alert, sends HideStatus "0" and returns false.
            /// </summary>
            private bool CheckTaskPeriodSelected(bool isCheckItem)
            {
                IWebListProvider task = Domain.GetProvider<IWebListProvider>("Task");
                IWebListProvider period = Domain.GetProvider<IWebListProvider>("Period");
                if (task == null || period == null)
                {
                    Provider.AlertMsg = "无法查找任务或时期配置,请刷新页面!";
                    Provider.HideStatus = "0";
                    return false;
                }
                if (task.SelectedItems == null)
                {
                    Provider.AlertMsg = "请选择任务!";
                    Provider.HideStatus = "0";
                    return false;
                }
                if (period.SelectedItems == null)
                {
                    Provider.AlertMsg = "请选择时期!";
                    Provider.HideStatus = "0";
                    return false;
                }


                IRunTimeViewController runTimeView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // Uses the first selected task and period. The task item name is the task ID as a
                // string.
                if (!runTimeView.IsCurrentPeriodCanWrite(Convert.ToInt32(task.SelectedItems[0].Name), period.SelectedItems[0].Name))
                {
                    Provider.AlertMsg = "该任务当前时期填报已关闭，请确认!";
                    Provider.HideStatus = "0";
                    return false;
                }
                if (!CheckSelectedItems())
                {
                    if (isCheckItem)
                    {
                        Provider.AlertMsg = "未选择任何" + (ParamCacheController.IsMerger ? "数据分区！" : "单位！");
                        Provider.HideStatus = "0";
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Looks at SelectedAreas in merge mode and SelectedEntitys in split mode, and returns
            /// true at the first item marked "Checked".
            /// </summary>
            private bool CheckSelectedItems()
            {
                IList<CommonWebTableItem> selectedItems = ParamCacheController.SelectedAreas;
                if (!ParamCacheController.IsMerger)
                {
                    selectedItems = ParamCacheController.SelectedEntitys;
                }
                if (selectedItems == null)
                {
                    return false;
                }
                foreach (CommonWebTableItem item in selectedItems)
                {
                    if (item.Check == "Checked")
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Builds the merge candidate list from active data areas the user can read. At the
            /// same time it builds &lt;option&gt; HTML for the client's area selector, marking as
            /// selected the area that matches SplitSourceCode. An empty area code appears as
            /// "default" in Gid and Code.
            /// </summary>
            private IList<CommonWebTableItem> GetDataAreas()
            {
                IList<CommonWebTableItem> dataAreas = new List<CommonWebTableItem>();
                IList<DataAreaDefine> allDataAreas = QueryCommon.GetAllActiveDataAreas(Context);
                StringBuilder strData = new StringBuilder();
                for (int i = 0; i < allDataAreas.Count(); i++)
                {
                    DataAreaDefine areaDefin = allDataAreas.ElementAt(i);
                    bool isAuth = DataAuthority.CanReadDataArea(Context, areaDefin.Code);
                    if (isAuth)
                    {
                        CommonWebTableItem item = new CommonWebTableItem()
                        {
                            Gid = string.IsNullOrEmpty(areaDefin.Code) ? "default" : areaDefin.Code,
                            Title = areaDefin.Title,
                            Code = string.IsNullOrEmpty(areaDefin.Code) ? "default" : areaDefin.Code,
                            Desc = areaDefin.Description,
                            Check = GetDataAreaStatus(string.IsNullOrEmpty(areaDefin.Code) ? "default" : areaDefin.Code)
                        };
                        string select = "";
                        if (!string.IsNullOrEmpty(Provider.SplitSourceCode) && Provider.SplitSourceCode == item.Code)
                        {
                            select = "selected";
                        }

                        // Values and titles are HTML-encoded before being placed in the option
                        // markup.
                        strData.Append("<option  value='" + HttpUtility.HtmlEncode(item.Gid) + "' " + select + ">" + HttpUtility.HtmlEncode(item.Title) + "</option>");
                        dataAreas.Add(item);
                    }
                }
                // A newly created target area is not yet among the active areas, so it is appended
                // as an extra selected option.
                if (ParamCacheController.TargetDataArea != null && ParamCacheController.TargetDataArea.IsNew)
                {
                    strData.Append("<option  value='" + HttpUtility.HtmlEncode(ParamCacheController.TargetDataArea.Code) + "' selected >" + HttpUtility.HtmlEncode(ParamCacheController.TargetDataArea.Title) + "</option>");
                }
                Provider.DataAreaOptions = strData.ToString();
                return dataAreas;
            }

            /// <summary>
            /// Returns the Check of the cached area with the same code, or an empty string when no
            /// areas are cached or the code is not found.
            /// </summary>
            private string GetDataAreaStatus(string code)
            {
                if (ParamCacheController.SelectedAreas == null)
                {
                    return string.Empty;
                }
                foreach (CommonWebTableItem item in ParamCacheController.SelectedAreas)
                {
                    if (item.Code.Equals(code))
                    {
                        return item.Check;
                    }
                }
                return string.Empty;
            }

        }

        /// <summary>
        /// Tab strip with a merge tab and a split tab. A click sends TabSelectedChangeMsg, with
        /// isMerger true only for the tab named tabMerger.
        /// </summary>
        [Model]
        public class DataAreaTabModel : WebTab, IWebTab, IClick
        {
            public DataAreaTabModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                if (!IsPostBack)
                {
                    Provider.Items = new WebTabItem[]{new WebTabItem("tabMerger","数据分区合并",true),
                    new WebTabItem("tabSplit","数据分区分离",true)};
                }
                // The click handler is attached on every load, postbacks included, while the items
                // are set only on the first request.
                OnClick += WebTabModel_OnClick;
            }
            private void WebTabModel_OnClick(object sender, WebTabEventArgs e)
            {
                bool isMerger = e.Item.Name == "tabMerger";
                SendMessage(new TabSelectedChangeMsg(isMerger));
            }
        }

        /// <summary>
        /// Table model whose header row carries, in each th's format attribute, an escaped HTML
        /// template for its cells. The templates use {Gid}, {Check}, {Code} and {Title}. The header
        /// is rebuilt when the tab changes.
        /// </summary>
        [Model]
        public class CommonDataTableModel : WebTable
        {
            public CommonDataTableModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                Register<CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.TabSelectedChangeMsg>(OnHeaderChange);
                if (!IsPostBack)
                {
                    Provider.HeadHtml = GetHeader(true);
                }
            }

            /// <summary>
            /// In merge mode the header has a 200px checkbox column and a title column at 90%. In
            /// split mode it has a 60px checkbox column, a 100px code column and a 100px name
            /// column. Each cell's checkbox calls CheckIsAll, and the header checkbox calls
            /// CheckAll on the form model.
            /// </summary>
            private string GetHeader(bool isMerger)
            {
                //设置表头
                //1.设置标题
                string lastTitle = "分区标题";
                StringWriter sw = new StringWriter();
                HtmlTextWriter writer = new HtmlTextWriter(sw);
                writer.WriteBeginTag("tr");
                writer.WriteAttribute("gid", "{Gid}");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteBeginTag("th");
                // The format value is already entity-escaped, so the cell template is stored as
                // attribute text and is not parsed as markup here.
                writer.WriteAttribute("format", "&lt;center &gt;&lt;input  type='checkbox' class='chkcharacter' value='{Gid}' {Check}  onclick=&quot;$.m('DataAreaMegrAndSplit').CheckIsAll(this);&quot; /&gt;&lt;/center &gt;");
                writer.WriteAttribute("style", "width:" + (isMerger ? "200px;" : "60px;"));
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", "选择");
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteBeginTag("input ");
                writer.WriteAttribute("type", "checkbox");
                writer.WriteAttribute("class", "damscheckall");
                writer.Write("onclick='$.m(\"DataAreaMegrAndSplit\").CheckAll(this);'");
                writer.Write("/>");
                writer.WriteEncodedText("选择");
                writer.WriteEndTag("th");


                string lastTotalWidth = "90%;";
                if (!isMerger)
                {
                    writer.WriteBeginTag("th");
                    writer.WriteAttribute("format", "&lt;center &gt;&lt;span gid={Gid} tag='单位主代码' &gt; {Code} &lt;/span &gt;&lt;/center &gt;");
                    writer.WriteAttribute("style", "width: 100px;");
                    writer.WriteAttribute("align", "center");
                    writer.WriteAttribute("title", "单位主代码");
                    writer.Write(HtmlTextWriter.TagRightChar);
                    writer.WriteEncodedText("单位主代码");
                    writer.WriteEndTag("th");
                    lastTotalWidth = "100px;";
                    lastTitle = "单位名称";
                }

                writer.WriteBeginTag("th");
                writer.WriteAttribute("format", "&lt;span gid={Gid} tag='" + lastTitle + "' &gt; {Title} &lt;/span &gt;");
                writer.WriteAttribute("style", "width:" + lastTotalWidth);
                writer.WriteAttribute("align", "center");
                writer.WriteAttribute("title", lastTitle);
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteEncodedText(lastTitle);
                writer.WriteEndTag("th");
                writer.WriteEndTag("tr");
                writer.Close();
                return sw.ToString();
            }

            /// <summary>
            /// Keeps the header in step with the tab. The form model reloads the rows for the same
            /// message.
            /// </summary>
            private void OnHeaderChange(object sender, CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit.TabSelectedChangeMsg msg)
            {
                Provider.HeadHtml = GetHeader(msg.IsMerger);
            }
        }

        /// <summary>
        /// Paged data set that returns rows from the shared cache. Twelve rows make a page.
        /// </summary>
        [Model]
        public class CommonTableDsModel : WebPageDataSet, IWebDataSet, IResultScriptModel
        {
            const int PageSize = 12;
            public CommonTableDsModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public DataAreaParamCache ParamCacheController
            {
                get { return ParamCacheManager.GetCacheController(); }
            }

            public IEnumerable<ResultData> GetScriptObjects()
            {
                int pageSize = PageSize;
                // Without a Tag (before ReloadDs has run) only ON_SUCCESS is yielded. Otherwise
                // the Tag is [mode, zero-based page], and the page index defaults to 0 when the
                // list has one element.
                if (((IResultScriptModelProvider)Provider).Tag != null)
                {
                    int pageIndex = 0;
                    IList loadType = ((IList)((IResultScriptModelProvider)Provider).Tag);
                    if (loadType.Count > 1)
                    {
                        pageIndex = Convert.ToInt32(loadType[1]);
                    }
                    if ((bool)loadType[0])
                    {
                        if (ParamCacheController.SelectedAreas != null)
                        {
                            IList<CommonWebTableItem> _allActiveDataAreas = ParamCacheController.SelectedAreas;
                            // Example: 30 cached items with page index 2 gives startPos 24, and
                            // rows 24 to 29 are yielded (6 rows). A page past the end yields no
                            // rows.
                            int startPos = pageSize * pageIndex;
                            for (int i = startPos; i < startPos + pageSize
                                && i < _allActiveDataAreas.Count(); i++)
                            {
                                CommonWebTableItem option = _allActiveDataAreas[i];
                                yield return new CommonWebTableItems()
                                {
                                    Gid = option.Gid,
                                    Code = option.Code,
                                    Title = option.Title,
                                    Check = option.Check,
                                    Desc = option.Desc
                                };
                            }
                        }
                    }
                    else
                    {
                        // Split mode pages the cached entity list in the same way.
                        if (ParamCacheController.SelectedEntitys != null)
                        {
                            IList<CommonWebTableItem> _allActiveDataAreas = ParamCacheController.SelectedEntitys;
                            int startPos = pageSize * pageIndex;
                            for (int i = startPos; i < startPos + pageSize
                                && i < _allActiveDataAreas.Count(); i++)
                            {
                                CommonWebTableItem option = _allActiveDataAreas[i];
                                yield return new CommonWebTableItems()
                                {
                                    Gid = option.Gid,
                                    Code = option.Code,
                                    Title = option.Title,
                                    Check = option.Check,
                                    Desc = option.Desc
                                };
                            }
                        }
                    }
                }
                // ON_SUCCESS is yielded last in every case, after any rows.
                yield return DataItem.ON_SUCCESS;
            }

            public override void OnLoad(HttpContext context)
            {
            }
        }

        /// <summary>
        /// Task drop-down. On the first request it lists the tasks the user can see, selects one,
        /// and sends MSGTaskDDChanged with that task's period view.
        /// </summary>
        [Model]
        public class MergerSplitTaskModel : WebList, ISelect
        {
            public MergerSplitTaskModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                // The Tag is set to "load" so that Select skips the first selection event after
                // the list is filled. Otherwise the initial task change would be announced twice.
                if (IsPostBack) return;

                //Provider.Tag这里是标识，只用来标记第一次加载，第一次加载后，tag即被清空
                Provider.Tag = "load";
                IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                IList<TaskDefine> tasks = runTimeView.GetAllTaskDefines();
                if (tasks.Count == 0)
                {
                    return;
                }
                TaskDefine selectTask = tasks[0];
                WebListItem[] items = new WebListItem[tasks.Count];
                for (int i = 0; i < tasks.Count; i++)
                {
                    TaskDefine task = tasks[i];
                    items[i] = new WebListItem(task.ID.ToString(), task.Title);
                }
                Provider.Items = items;
                ICurrentTaskOperator currentTaskOperator = CurrentTaskOperators.GetInstance();
                CurrentTask _CurrentTask;
                currentTaskOperator.TryGetCurrentTask(Context, out _CurrentTask);
                // A non-zero TaskId from the current-task operator overrides the default of the
                // first task in the list.
                if (_CurrentTask.TaskId != 0)
                {
                    selectTask = runTimeView.QueryTaskDefine(_CurrentTask.TaskId);
                }
                Provider.SelectedKeys = new string[] { selectTask.ID.ToString() };
                EntityViewDefine periodEntityViewDefine = QueryCommon.GetPeriodViewDefine(selectTask, Context);
                //触发任务变动消息，通知相关任务变动
                SendTaskDDChangedMsg(selectTask, periodEntityViewDefine);
            }

            /// <summary>
            /// Virtual so a derived list can change how the task change is announced.
            /// </summary>
            protected virtual void SendTaskDDChangedMsg(TaskDefine taskDefine, EntityViewDefine periodEntityViewDefine)
            {
                SendMessage(new MSGTaskDDChanged(taskDefine, periodEntityViewDefine));
            }

            public void Select()
            {
                try
                {
                    // Consumes the first-load marker: the first Select call only clears the Tag
                    // and returns.
                    if (Provider.Tag != null)
                    {
                        Provider.Tag = null;
                        return;
                    }
                    if (Provider.SelectedItems != null && Provider.SelectedItems.Length > 0)
                    {
                        int taskid = int.Parse(Provider.SelectedItems[0].Name);
                        IRunTimeViewCtlWithAuthority runTimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                        TaskDefine selectTask = runTimeView.QueryTaskDefine(taskid);
                        EntityViewDefine periodEntityViewDefine = QueryCommon.GetPeriodViewDefine(selectTask, Context);
                        //触发任务变动消息，通知相关任务变动
                        SendTaskDDChangedMsg(selectTask, periodEntityViewDefine);
                    }
                }
                catch (Exception)
                {
                    // Any failure while resolving the task or its period view becomes an alert,
                    // and no message is sent.
                    Provider.AlertMessage = "读取时期视图失败！";
                }
            }
        }

        /// <summary>
        /// Period drop-down, filled when a task change arrives. It registers in OnInit and does
        /// nothing in OnLoad.
        /// </summary>
        [Model]
        public class MergerSplitPeriodModel : WebList
        {
            public MergerSplitPeriodModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
            }

            public override void OnInit(HttpContext context)
            {
                base.OnInit(context);
                Register<MSGTaskDDChanged>(OnTaskChanged);
            }
            protected void OnTaskChanged(object sender, MSGTaskDDChanged msg)
            {
                try
                {
                    if (msg.PeriodViewDefine != null)
                    {
                        // Periods are queried as of the current time. An empty result leaves the
                        // list unchanged.
                        IEntityQuery periodEntityQuery = EntityQueryManager.NewEntityQuery(Context, msg.PeriodViewDefine, DateTime.Now);
                        IEntityTable periodTable = periodEntityQuery.ExecuteReader(Context);
                        ICollection<IDataRow> periodRows = periodTable.GetAllRows();
                        if (periodRows.Count == 0)
                        {
                            return;
                        }
                        // Rows are ordered by key, descending. When the profile gives no period,
                        // the last row in that order (the smallest key) is used. Example: keys C,
                        // B, A become C, B, A and the fallback is A.
                        IOrderedEnumerable<IDataRow> oe = periodRows.OrderByDescending(c => c.EntityKeyData);
                        string periodCode = ParamCacheManager.GetPeriodFromProfile(Context, msg.CurrentTask.ID);
                        WebListItem[] items = new WebListItem[periodRows.Count];
                        for (int i = 0; i < periodRows.Count; i++)
                        {
                            IDataRow row = oe.ElementAt(i);
                            items[i] = new WebListItem(row.EntityKeyData, row.RowCaption, row.EntitySelectInfo);
                            if (i == periodRows.Count - 1 && string.IsNullOrEmpty(periodCode))
                            {
                                periodCode = row.EntityKeyData;
                            }
                        }
                        Provider.Items = items;
                        ICurrentTaskOperator currentTaskOperator = CurrentTaskOperators.GetInstance();
                        CurrentTask _CurrentTask;
                        currentTaskOperator.TryGetCurrentTask(Context, out _CurrentTask);
                        // A period code from the current-task operator overrides both the profile
                        // value and the fallback.
                        if (!string.IsNullOrEmpty(_CurrentTask.PeriodCode))
                        {
                            periodCode = _CurrentTask.PeriodCode;
                        }
                        Provider.SelectedKeys = new string[] { periodCode };
                    }
                }
                catch (Exception)
                {
                    Provider.AlertMessage = "时期加载失败！";
                }
            }
        }

        /// <summary>
        /// Data area drop-down. On the first request it lists every active area as returned, shows
        /// an empty code as "default", and selects the last area in the list.
        /// </summary>
        [Model]
        public class MergerSplitDataAreaModel : WebList
        {
            public MergerSplitDataAreaModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(HttpContext context)
            {
                if (IsPostBack) return;
                string selecteItem = "";
                IList<CommonWebTableItem> dataAreas = new List<CommonWebTableItem>();
                IList<DataAreaDefine> allDataAreas = QueryCommon.GetAllActiveDataAreas(Context);
                WebListItem[] items = new WebListItem[allDataAreas.Count];
                for (int i = 0; i < allDataAreas.Count(); i++)
                {
                    DataAreaDefine areaDefin = allDataAreas.ElementAt(i);
                    items[i] = new WebListItem(string.IsNullOrEmpty(areaDefin.Code) ? "default" : areaDefin.Code, areaDefin.Title, areaDefin.Description);
                    if (i == allDataAreas.Count() - 1)
                    {
                        selecteItem = string.IsNullOrEmpty(areaDefin.Code) ? "default" : areaDefin.Code;
                    }
                }
                Provider.Items = items;
                Provider.SelectedKeys = new string[] { selecteItem };
            }
        }

    }
}
