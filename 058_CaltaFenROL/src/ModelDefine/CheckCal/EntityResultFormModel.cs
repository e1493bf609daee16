/*
 * Drives a paged web view of check results made of two lists: a list of error entries and a list
 * of entities, with the error list filtered by the chosen entities and by the error, warning and
 * prompt type flags. The model runs in one of two modes, chosen by the provider's function name.
 * The default mode reads errors for the check id held in the domain. The error-explain mode reads
 * the entities that have error explanations for the domain's task and period. OnLoad registers the
 * message handlers, and small dispatchers route each action to its Default or WithErrorExplain
 * variant. Paging state is kept in paired fields and provider properties, and many actions reset
 * the current page to 1 and recompute totals with GetTotalPage while writing HTML to
 * Provider.ErrorInfo or sending entity options through MsgAddListItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.Framework;
using CaltaFen.Nep;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.FmlRun.CheckResult;
using CaltaFen.ROL.FmlRun.Common;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.Workflow.Report.ToDo;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// Form model whose state is split between the backing fields here and the provider. Each
    /// handler reads the domain's check id, task id, period and type flags through CheckResultForm
    /// and writes its results back to the provider.
    /// </summary>
    [ModelAttribute]
    public class EntityResultFormModel : WebForm<IEntityResultFormProvider>, IWebForm, ICommand
    {
        #region 成员变量

        private readonly char[] _splitChar = ":".ToCharArray();

        private const string EntityTableSession = "EntityTableSession";
        public const string ModelName = "EntityResultForm";
        private int _pageCount;
        private int _totalPage;
        private int _currentPage;
        private int _entityCurrentPage;
        private int _entityPageCount;
        private int _entityTotalCount;
        /// <summary>
        /// Set fresh on each ExplainError call and handed to CheckCommon.PopErrorExplainForm
        /// together with this model.
        /// </summary>
        private IGetErrorExplainStatus _getErrorExplainStatus;

        /// <summary>
        /// All six paging properties share one pattern. A zero backing field means the value is not
        /// loaded yet, so the getter pulls it from the provider. The setter updates both the field
        /// and the provider, so later reads in the same instance skip the provider. Because zero
        /// doubles as the unloaded marker, a stored 0 is read again from the provider on the next
        /// get.
        /// </summary>
        private int PageCount
        {
            get
            {
                if (_pageCount == 0)
                {
                    _pageCount = Provider.PageCountGet;
                }
                return _pageCount;
            }
            set
            {
                _pageCount = value;
                Provider.PageCountSet = _pageCount;
            }
        }

        private int TotalPage
        {
            get
            {
                if (_totalPage == 0)
                {
                    _totalPage = Provider.TotalPageGet;
                }
                return _totalPage;
            }
            set
            {
                _totalPage = value;
                Provider.TotalPageSet = _totalPage;
            }
        }

        /// <summary>
        /// One-based page of the error list. GetTotalPageCount resets it to 1 as a side effect, so
        /// each caller of that method ends up on page 1.
        /// </summary>
        private int CurrentPage
        {
            get
            {
                if (_currentPage == 0)
                {
                    _currentPage = Provider.CurrentPageGet;
                }
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                Provider.CurrentPageSet = _currentPage;

            }
        }

        private int EntityCurrentPage
        {
            get
            {
                if (_entityCurrentPage == 0)
                {
                    _entityCurrentPage = Provider.EntityCurrentPageGet;
                }
                return _entityCurrentPage;
            }
            set
            {
                _entityCurrentPage = value;
                Provider.EntityCurrentPageSet = _entityCurrentPage;
            }
        }

        private int EntityPageCount
        {
            get
            {
                if (_entityPageCount == 0)
                {
                    _entityPageCount = Provider.EntityPageCountGet;
                }
                return _entityPageCount;
            }
            set
            {
                _entityPageCount = value;
                Provider.EntityPageCountSet = _entityPageCount;
            }
        }

        /// <summary>
        /// Every assignment in this class gives it either the result of GetTotalPage or 1, so it
        /// holds a number of entity pages rather than a number of entities.
        /// </summary>
        private int EntityTotalCount
        {
            get
            {
                if (_entityTotalCount == 0)
                {
                    _entityTotalCount = Provider.EntityTotalCountGet;
                }
                return _entityTotalCount;
            }
            set
            {
                _entityTotalCount = value;
                Provider.EntityTotalCountSet = _entityTotalCount;
            }
        }

        #endregion 成员变量

        public EntityResultFormModel(string name, ScopeCode scope) : base(name, scope) { }

        /// <summary>
        /// Builds the seven-slot array written to Provider.InitData. Slot 0 is left empty here.
        /// Slots 1 to 6 carry the error, warning, prompt, entity and form colours and the
        /// show-formula flag as text.
        /// </summary>
        public void ShowCheckResult()
        {
            string[] str = { CheckSysOption.ErrorColor,CheckSysOption.WarningColor,CheckSysOption.PromptColor,CheckSysOption.EntityColor,CheckSysOption.FormColor,CheckSysOption.IsShowFml.ToString()};
            var arr = new string[7];
            var index = 1;
            arr[0] = "";
            foreach (string s in str)
            {
                arr[index++] = s;
            }
            Provider.InitData = arr;
           
        }

        /// <summary>
        /// Loads the first page of errors for the entities that have error explanations, fills the
        /// entity list with its first page, and sets both pagers to page 1 with totals from
        /// GetTotalPage. When no entity has an explanation, it returns before Provider.InitData is
        /// written, so the init array is not set at all in that case.
        /// </summary>
        public void ShowErrorExplain()
        {
            string[] str = new string[1];
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            // The entity table is disposed when this block ends, so
            // GetEntityOptionWithErrorExplain, which takes the table, has to run inside the block.
            using (IEntityTable table = dataAccess.GetEntityTableByTaskId(CheckResultForm.GetTaskId(Domain), CheckResultForm.GetPeriod(Domain), Context))
            {
                var entityList = dataAccess.GetEntitysWithErrorExplain(table, CheckResultForm.GetPeriod(Domain));
                if (entityList == null || entityList.Count == 0)
                {
                    return;
                }
                var entityKeys = entityList.ToArray();
                str[0] =
                    (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                    GetErrorInfoWithErrorExplain(entityKeys, PageCount, 1);
                SendMessage(new MsgAddListItem(
                        (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                            GetEntityOptionWithErrorExplain(entityKeys, CheckResultForm.GetTaskId(Domain),
                                                            Context, EntityPageCount, 1, table)));
                int entityKeysCount = entityKeys.Length;
                // Example: 60 explained entities at 25 per page give 60/25 = 2 with a remainder of
                // 10, so 3 entity pages.
                EntityTotalCount = GetTotalPage(EntityPageCount, entityKeysCount);
                EntityCurrentPage = 1;
                int totalCount = dataAccess.GetEntityErrorCountWithErrorExplain(entityKeys.ToList());
                CurrentPage = 1;
                TotalPage = GetTotalPage(PageCount, totalCount);
                string[] str1 = { CheckSysOption.ErrorColor, CheckSysOption.WarningColor, CheckSysOption.PromptColor, CheckSysOption.EntityColor, CheckSysOption.FormColor, CheckSysOption.IsShowFml.ToString() };
                var arr = new string[7];
                var index = 1;
                // Same layout as ShowCheckResult, except that slot 0 carries the HTML of the first
                // error page.
                arr[0] = str[0];
                foreach (string s in str1)
                {
                    arr[index++] = s;
                }
          
                Provider.InitData = arr;

            }
        }

        /// <summary>
        /// Handlers are registered on every request, including postbacks. The page sizes and the
        /// first display are set only when the request is not a postback.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            Register<MsgCheckId>(onChangCheckId);

            Register<MsgPageCountChange>(onChangePageCount);

            Register<MsgListSelect>(onEntityChange);

            Register<MsgModifyFinish>(onErrorExplainFinish);

            Register<MsgShowCheckErrorTypeChange>(onShowErrorTypeChange);

            if (!IsPostBack)
            {
                // The entity page size is fixed at 25, and the error page size comes from the
                // system option. Both must be set before ShowErrorExplain or onChangCheckId run,
                // because those methods read them to size their first pages.
                EntityPageCount = 25;
                PageCount = CheckSysOption.ErrorPageCount;
                if (!FunctionIsShowErrorExplain())
                {
                    ShowCheckResult();
                }
                else
                {
                    ShowErrorExplain();
                }
              
                // Runs on first load outside the explained-error view. It fills the error list and
                // entity list for the current check id.
                if (!FunctionIsShowErrorExplain())
                {
                    onChangCheckId(this, new MsgCheckId(CheckResultForm.GetCheckId(Domain)));
                }
            }
        }


        /// <summary>
        /// Mode switch used by every dispatcher below: an exact, case-sensitive comparison of the
        /// provider's function name.
        /// </summary>
        private bool FunctionIsShowErrorExplain()
        {
            return Provider.FunctionName == "ErrorExplainShow";
        }

        /// <summary>
        /// Same entity lookup as ShowErrorExplain, but a null list becomes an empty array instead
        /// of an early return, so callers can always pass the result on.
        /// </summary>
        private string[] GetErrorExplainEntityKeys()
        {
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            using (IEntityTable table = dataAccess.GetEntityTableByTaskId(CheckResultForm.GetTaskId(Domain), CheckResultForm.GetPeriod(Domain), Context))
            {
                var entityList = dataAccess.GetEntitysWithErrorExplain(table, CheckResultForm.GetPeriod(Domain));
                return entityList == null ? new string[0] : entityList.ToArray();
            }
        }

        /// <summary>
        /// Turns each entity dimension value into a key string holding the task's entity dimension
        /// and the period dimension, both set by name. Returns null when the input is null or
        /// empty, which callers treat as no keys.
        /// </summary>
        private string[] GetEntityKeyValue(string[] entityValue, string period, int taskId)
        {
            if (entityValue == null || entityValue.Length == 0)
            {
                return null;
            }
            var rst = new string[entityValue.Length];
            var index = 0;
            // The period dimension is addressed by this fixed name, while the entity dimension
            // name is looked up for the task.
            const string periodDimName = "时期";
            string entityDimName = QueryCommon.GetEntityDimension(taskId, Context);
            foreach (string dimvalue in entityValue)
            {
                var ns = new NameValueSet();
                ns[entityDimName] = dimvalue;
                ns[periodDimName] = period;
                // One key per input value, in input order, each being the string form of its
                // NameValueSet.
                rst[index++] = ns.ToString();
            }
            return rst;
        }

        protected void onChangePageCount(object sender, MsgPageCountChange msg)
        {
            if (FunctionIsShowErrorExplain())
            {
                ChangePageCountWithErrorExplain(msg.PageCount);
            }
            else
            {
                ChangePageCount(msg.PageCount);
            }
        }

        /// <summary>
        /// Applies a new error page size to the stored selection only. When selectedEntitys is
        /// null, nothing but PageCount changes. Unlike ChangePageCount, it computes TotalPage with
        /// GetTotalPage directly, so CurrentPage is not reset and the current page number is kept
        /// with the new size.
        /// </summary>
        private void ChangePageCountWithErrorExplain(int pageCount)
        {
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            PageCount = pageCount;
            if (Provider.selectedEntitys != null)
            {
                var entityKeyValues = Provider.selectedEntitys;
                // An empty selection, such as the one onChangCheckId stores, makes
                // GetEntityKeyValue return null, which becomes an empty key array.
                entityKeyValues = GetEntityKeyValue(entityKeyValues, CheckResultForm.GetPeriod(Domain), CheckResultForm.GetTaskId(Domain)) ?? new string[0];
                int totalCount = dataAccess.GetEntityErrorCountWithErrorExplain(entityKeyValues.ToList());
                TotalPage = GetTotalPage(PageCount, totalCount);
                int curPage = CurrentPage;
                int count = PageCount;
                Provider.ErrorInfo = (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                    GetErrorInfoWithErrorExplain(entityKeyValues, count, curPage);
            }
        }
        
        
        /// <summary>
        /// Writes one page of error HTML for the given entities into Provider.ErrorInfo, using the
        /// domain's type and influence flags. The row offset is one-based: page 3 at 20 per page
        /// starts at row 41.
        /// </summary>
        private void OnSetErroInfos(int pageCount, int currentPage, string[] entityKeys, Guid checkId)
        {
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            IEntityErrorManager entityErrorManager = null;

            int startNum = (currentPage - 1) * pageCount + 1;
            EntityErrorDetailQueryCondition queryCondition =
                    new EntityErrorDetailQueryCondition(Context.Dao.DatabaseType,
                        checkId, entityKeys, startNum, pageCount,
                        CheckResultForm.GetIsShowErrorType(Domain),
                        CheckResultForm.GetIsShowWarningType(Domain),
                        CheckResultForm.GetIsShowPromptType(Domain),
                        CheckResultForm.GetIsInfluReport(Domain));
            {
                Provider.ErrorInfo = ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))
                        .GetErrorInfoHtmlByEntity(queryCondition, out entityErrorManager);
            }
        }

        /// <summary>
        /// Uses the stored selection when it is not null, otherwise the keys derived from the
        /// query. Any non-null selection takes the first branch, even the empty array stored by
        /// onChangCheckId. GetTotalPageCount resets CurrentPage to 1 before OnSetErroInfos reads
        /// it, so a size change always shows the first page.
        /// </summary>
        private void ChangePageCount(int pageCount)
        {
            PageCount = pageCount;
            Guid checkId = CheckResultForm.GetCheckId(Domain);
            var checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            if (Provider.selectedEntitys != null)
            {

                TotalPage = GetTotalPageCount(new CheckDataAccessImpl(Context.Dao), checkId, Provider.selectedEntitys, PageCount);
                OnSetErroInfos(pageCount, CurrentPage, Provider.selectedEntitys, checkId);
                return;

            }
            string[] entityKeys = CheckResultForm.EntityKeysWithQuery(Domain, HttpContext);
            TotalPage = GetTotalPageCount(new CheckDataAccessImpl(Context.Dao), checkId, entityKeys, PageCount);
            OnSetErroInfos(pageCount, CurrentPage, entityKeys, checkId);
        }

        /// <summary>
        /// Rebuilds both lists after the type filters change. First the error list is recounted and
        /// page 1 is shown. Then the entity page total is recomputed from the entity count under
        /// the same filters, and entity page 1 is shown. The keys follow the show-all checkbox: the
        /// keys derived from the query when it is set, the stored selection otherwise.
        /// </summary>
        protected void onShowErrorTypeChange(object sender, MsgShowCheckErrorTypeChange showCheckErrorType)
        {
            CurrentPage = 1;
            string[] entityKeys = null;
            if (Provider.cbShowAllEntity)
            {
                entityKeys = CheckResultForm.EntityKeysWithQuery(Domain, HttpContext);
            }
            else
            {
                entityKeys = Provider.selectedEntitys;
            }
            {
                // GetTotalPageCount has already set CurrentPage to 1, so ShowThePage shows the
                // first page.
                TotalPage = GetTotalPageCount(new CheckDataAccessImpl(Context.Dao), CheckResultForm.GetCheckId(Domain), entityKeys, PageCount);
                ShowThePage(CurrentPage);
                var checkDataAccess = new CheckDataAccessImpl(Context.Dao);
                bool isShowErrorType = CheckResultForm.GetIsShowErrorType(Domain);
                bool isShowWarningType = CheckResultForm.GetIsShowWarningType(Domain);
                bool isShowPromptType = CheckResultForm.GetIsShowPromptType(Domain); ;
                bool isInfluReport = CheckResultForm.GetIsInfluReport(Domain);
                var queryCondition = new EntityErrorDetailQueryCondition(
                        Context.Dao.DatabaseType, CheckResultForm.GetCheckId(Domain),
                        entityKeys, 1, EntityPageCount, isShowErrorType, isShowWarningType, isShowPromptType, isInfluReport);
                
            }
            // Example: an entity count of 30 at 25 per page gives 30/25 = 1 with a remainder of 5,
            // so 2 entity pages.
            EntityTotalCount = GetTotalPage(EntityPageCount, new CheckDataAccessImpl(Context.Dao).GetEntityCount(new EntityErrorDetailQueryCondition(
                        Context.Dao.DatabaseType, CheckResultForm.GetCheckId(Domain),
                        entityKeys, 1, EntityPageCount, CheckResultForm.GetIsShowErrorType(Domain),
                        CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain),
                        CheckResultForm.GetIsInfluReport(Domain))));
            EntityCurrentPage = 1;
            ShowTheEntityPage(EntityCurrentPage);
        }


        /// <summary>
        /// Counts the error rows for the keys under the current type filters and converts that
        /// count into pages. It also sets CurrentPage to 1, so a caller that reads CurrentPage
        /// afterwards gets 1.
        /// </summary>
        private int GetTotalPageCount(ICheckDataAccess dataAccess, Guid checkId, string[] entityKeys, int pageCount)
        {
            bool isShowErrorType = CheckResultForm.GetIsShowErrorType(Domain);
            bool isShowWarningType = CheckResultForm.GetIsShowWarningType(Domain);
            bool isShowPromptType = CheckResultForm.GetIsShowPromptType(Domain);
            bool isInfluReport = CheckResultForm.GetIsInfluReport(Domain);
            var queryCondition = new EntityErrorDetailQueryCondition(
                dataAccess.GetDao.DatabaseType, checkId, entityKeys, 1, pageCount, isShowErrorType, isShowWarningType, isShowPromptType, isInfluReport);
            int entityErrorCount = dataAccess.GetEntityErrorInfoCount(queryCondition);
            CurrentPage = 1;
            return GetTotalPage(pageCount, entityErrorCount);
        }

        /// <summary>
        /// Resets the view for a newly chosen check. An empty check id clears the view: ErrorInfo
        /// gets the marker -1, CurrentPage and TotalPage are set to 1, and an empty entity list is
        /// sent. Otherwise the selection is reset to all entities, the first error page is written,
        /// the entity list gets its first page, and the entity page total is stored.
        /// </summary>
        protected void onChangCheckId(object sender, MsgCheckId msg)
        {
            Guid checkId = msg.CheckId;
            if (checkId == Guid.Empty)
            {
                Provider.ErrorInfo = "-1";
                CurrentPage = 1;
                TotalPage = 1;
                SendMessage(new MsgAddListItem(new List<Dictionary<string, string>>(0)));
                return;
                }
            var dataAccess = new CheckDataAccessImpl(Context.Dao);
            // Turning show-all on and clearing the selection here means later paging and size
            // changes use the query keys or an empty selection, not one left from the previous
            // check.
            Provider.cbShowAllEntity = true;
            Provider.selectedEntitys = new string[0];
            bool isShowErrorType = CheckResultForm.GetIsShowErrorType(Domain);
            bool isShowWarningType = CheckResultForm.GetIsShowWarningType(Domain);
            bool isShowPromptType = CheckResultForm.GetIsShowPromptType(Domain);
            bool isInfluReport = CheckResultForm.GetIsInfluReport(Domain);

            using (IEntityTable table = dataAccess.GetEntityTable(checkId, Context))
            {
                int pageCount = PageCount;
                string[] entityKeys = CheckResultForm.EntityKeysWithQuery(Domain, HttpContext);
                var queryCondition = new EntityErrorDetailQueryCondition(
                    Context.Dao.DatabaseType, checkId, entityKeys, 1, pageCount, isShowErrorType,
                    isShowWarningType, isShowPromptType, isInfluReport);
                // GetTotalPageCount also resets CurrentPage to 1, which matches page 1 written on
                // the next line.
                TotalPage = GetTotalPageCount(dataAccess, checkId, entityKeys, pageCount);
                OnSetErroInfos(pageCount, 1, entityKeys, checkId);
                ErrorInfo errorInfo = ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain));
                SendMessage(new MsgAddListItem(
                        errorInfo.GetEntityOption(queryCondition, table)));
                if (entityKeys.Length != 0)
                {
                    entityKeys.ToList();
                }
                int totalCount = dataAccess.GetEntityCount(queryCondition);
                EntityTotalCount = GetTotalPage(EntityPageCount, totalCount);
            }
        }

        /// <summary>
        /// Dispatches a named command from the provider. Names not listed are ignored, and Out and
        /// Print end as a no-op here. GoPage and GoEntityPage show the page number held by the
        /// pager properties, which come from the provider when they have not been set in this
        /// instance.
        /// </summary>
        public override void Command()
        {
            switch (Provider.CommandName)
            {
                case "Out":
                case "Print":
                    break;
                case "ExplainError":
                    // CommandArgs must be a GUID string, because the Guid constructor throws
                    // otherwise.
                    ExplainError(new Guid(Provider.CommandArgs));
                    break;
                case "ShowAllEntity":
                    ShowAllEntity();
                    break;
                case "GoPage":
                    ShowThePage(CurrentPage);
                    break;
                case "GoEntityPage":
                    ShowTheEntityPage(EntityCurrentPage);
                    break;
                case "Search":
                    SearchEntity(Provider.searchInputBox);
                    break;
                // Entity clicks and form clicks share one path: the argument is parsed into an
                // EntityFormInfo, and a data-input URL is built for it.
                case "EntityClick": EntityFormInfo entityFormInfo = EntityFormInfo.GetEntityFormInfo(Provider.CommandArgs); PopDataInput(entityFormInfo); break;
                case "FormClick": EntityFormInfo entityFormInfo1 = EntityFormInfo.GetEntityFormInfo(Provider.CommandArgs); PopDataInput(entityFormInfo1); break;
            }
        }

        /// <summary>
        /// Stops at the first failing check and shows its message through alertMsg. DataInputUrl is
        /// set only when both checks pass.
        /// </summary>
        private void PopDataInput(EntityFormInfo entityFormInfo)
        {
            string errorMsg = string.Empty;
            if (!EntityFormInfo.CanPopDataInput(entityFormInfo, Domain, Context, out errorMsg))
            {
                Provider.alertMsg = errorMsg;
                return;
            }

            string dataInputUrl = string.Empty;
            if (!GetDataInputUrl(Context, Domain, entityFormInfo, out dataInputUrl, out errorMsg))
            {
                Provider.alertMsg = errorMsg;
                return;
            }
            Provider.DataInputUrl = dataInputUrl;
        }

        /// <summary>
        /// Builds a data-input link for the clicked entity, opening the first portal tab of module
        /// type DataInput that the current user may act on. The works parameter encodes the task,
        /// period, data area, entity key and the task's default entity view, plus the form id when
        /// it is not 0. When no such tab is permitted, it returns false with an error message and
        /// leaves dataInputUrl empty.
        /// </summary>
        internal static bool GetDataInputUrl(IContext context, ModelDomain domain, EntityFormInfo entityFormInfo, out string dataInputUrl, out string errorMsg)
        {
            dataInputUrl = string.Empty;
            int taskId = CheckResultForm.GetTaskId(domain);
            string period = CheckResultForm.GetPeriod(domain);

            string tabRef = null;
            var tabs = global::Portal.PortalDefinition.Load().FindAllTabByModuleType("DataInput");
            // Tabs are checked in the order the portal definition returns them, and the loop stops
            // at the first permitted one.
            foreach (var tab in tabs)
            {
                var actable = context.GetRolContext().CanAct(global::Portal.API.PortalResourceCategory.Code, tab.ResKey, 0);
                if (actable)
                {
                    tabRef = tab.reference;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(tabRef))
            {
                WaitingWorksInfoEncoder ec = new WaitingWorksInfoEncoder();
                ec.TaskId = taskId;
                ec.Period = period;
                ec.DataAreaCode = CheckResultForm.GetDataArea(domain);
                ec.Unit = entityFormInfo.EntityKey;
                int viewId = EntityViewUtil.FindDefaultDisplayEntityViewWithoutProfile(context, taskId).ID;
                ec.ViewId = viewId;
                // A form id of 0 leaves the encoder's form id unset, so the works string then
                // carries only entity-level data.
                if (entityFormInfo.FormId != 0)
                {
                    ec.FormId = entityFormInfo.FormId;
                }
                dataInputUrl = string.Format("Default.aspx?TabRef={0}&works={1}", tabRef, ec.ToString());
                errorMsg = string.Empty;
                return true;
            }
            else
            {
                errorMsg = "未能匹配到目标页面";
                return false;
            }

        }



        private void ShowAllEntity()
        {
            if (!FunctionIsShowErrorExplain())
            {
                ShowAllEntityDefault();
            }
            else
            {
                ShowAllEntityWithErrorExplain();
            }
        }

        /// <summary>
        /// Acts only when the show-all checkbox is on. It then shows the first error page for the
        /// keys derived from the query, with GetTotalPageCount recomputing the total.
        /// </summary>
        private void ShowAllEntityDefault()
        {
            if (Provider.cbShowAllEntity)
            {
                Guid checkId = CheckResultForm.GetCheckId(Domain);
                int pageCount = PageCount;
                CurrentPage = 1;
                string[] entityKeys = CheckResultForm.EntityKeysWithQuery(Domain, HttpContext);
                TotalPage = GetTotalPageCount(new CheckDataAccessImpl(Context.Dao), checkId, entityKeys, PageCount);
                OnSetErroInfos(pageCount, CurrentPage, entityKeys, checkId);
            }
        }

        /// <summary>
        /// Like ShowErrorExplain, but it refreshes only the error list and its pager, not the
        /// entity list or the init data. When no entity has an explanation, it leaves everything as
        /// it was.
        /// </summary>
        private void ShowAllEntityWithErrorExplain()
        {
            if (Provider.cbShowAllEntity)
            {
                int pageCount = PageCount;
                ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
                using (IEntityTable table = dataAccess.GetEntityTableByTaskId(CheckResultForm.GetTaskId(Domain), CheckResultForm.GetPeriod(Domain), Context))
                {
                    var entityList = dataAccess.GetEntitysWithErrorExplain(table, CheckResultForm.GetPeriod(Domain));
                    if (entityList == null || entityList.Count == 0)
                    {
                        return;
                    }
                    var entityKeys = entityList.ToArray();
                    Provider.ErrorInfo = 
                        (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                        GetErrorInfoWithErrorExplain(entityKeys, pageCount, 1);
                    int totalCount = dataAccess.GetEntityErrorCountWithErrorExplain(entityKeys.ToList());
                    CurrentPage = 1;
                    TotalPage = GetTotalPage(pageCount, totalCount);
                }
            }
        }

        protected void SearchEntity(string searchStr)
        {
            if (!FunctionIsShowErrorExplain())
            {
                SearchEntityDefault(searchStr);
            }
            else
            {
                SearchEntityWithErrorExplain(searchStr);
            }
        }

        /// <summary>
        /// An empty search restores the unfiltered entity list at page 1 together with its page
        /// total. Otherwise the search text is added to the condition, and the matching entities
        /// replace the list. A null search result keeps the current list and raises a not-found
        /// alert.
        /// </summary>
        private void SearchEntityDefault(string searchStr)
        {
            Guid checkId = CheckResultForm.GetCheckId(Domain);
            var dataAccess = new CheckDataAccessImpl(Context.Dao);

            using (IEntityTable table = dataAccess.GetEntityTable(checkId, Context))
            {
                string[] entityKeys = CheckResultForm.EntityKeysWithQuery(Domain, HttpContext);
                bool isShowErrorType = CheckResultForm.GetIsShowErrorType(Domain);
                bool isShowWarningType = CheckResultForm.GetIsShowWarningType(Domain);
                bool isShowPromptType = CheckResultForm.GetIsShowPromptType(Domain); ;
                bool isInfluReport = CheckResultForm.GetIsInfluReport(Domain);
                var queryCondition = new EntityErrorDetailQueryCondition(
                    Context.Dao.DatabaseType, checkId, entityKeys, 1, EntityPageCount, isShowErrorType, isShowWarningType, isShowPromptType, isInfluReport);
                if (string.IsNullOrEmpty(searchStr))
                {
                    SendMessage(new MsgAddListItem(
                        (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                        GetEntityOption(queryCondition, table)));

                    if (entityKeys.Length != 0)
                    {
                        entityKeys.ToList();
                    }

                    int totalCount = dataAccess.GetEntityCount(queryCondition);
                    EntityTotalCount = GetTotalPage(EntityPageCount, totalCount);
                    EntityCurrentPage = 1;
                    return;
                }

                queryCondition.SearchStr = searchStr;
                List<Dictionary<string, string>> vo = (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                    SearchEntityOption(queryCondition, table);
                if (vo == null)
                {
                    Provider.alertMsg = "没有找到符合要求的实体";
                    return;
                }
                // Pages are counted from the number of returned rows. Example: 12 matches at 25
                // per page give 0 full pages plus 1 for the remainder, so 1 page.
                EntityTotalCount = GetTotalPage(EntityPageCount, vo.Count);
                EntityCurrentPage = 1;
                SendMessage(new MsgAddListItem(vo));
            }
        }

        /// <summary>
        /// Searches only among the entities with error explanations for the task and period, and
        /// returns silently when there are none. An empty search refills the list with entity page
        /// 1. A match replaces the list with the found options and sets a single entity page.
        /// </summary>
        private void SearchEntityWithErrorExplain(string searchStr)
        {
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            using (IEntityTable table = dataAccess.GetEntityTableByTaskId(CheckResultForm.GetTaskId(Domain), CheckResultForm.GetPeriod(Domain), Context))
            {
                var entityList = dataAccess.GetEntitysWithErrorExplain(table, CheckResultForm.GetPeriod(Domain));
                if (entityList == null || entityList.Count == 0)
                {
                    return;
                }
                var entityKeys = entityList.ToArray();
                if (string.IsNullOrEmpty(searchStr))
                {
                    SendMessage(new MsgAddListItem(
                        (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                            GetEntityOptionWithErrorExplain(entityKeys, CheckResultForm.GetTaskId(Domain),
                                                            Context, EntityPageCount, 1, table)));
                    int entityKeysCount = entityKeys.Length;
                    EntityTotalCount = GetTotalPage(EntityPageCount, entityKeysCount);
                    EntityCurrentPage = 1;
                    return;
                }
                List<Dictionary<string, string>> vo =
                    (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                        SearchEntityOptionWithErrorExplain(table, entityKeys, CheckResultForm.GetTaskId(Domain),
                                                           Context, searchStr, PageCount, 1);
                if (vo == null)
                {
                    Provider.alertMsg = "没有找到符合要求的实体";
                    return;
                }
                EntityTotalCount = 1;
                EntityCurrentPage = 1;
                SendMessage(new MsgAddListItem(vo));
            }
        }

        /// <summary>
        /// Opens the error-explain form for one error. A non-empty return from PopErrorExplainForm
        /// is shown as an alert.
        /// </summary>
        private void ExplainError(Guid errorId)
        {
            _getErrorExplainStatus = new GetErrorExplainStatus();
            string str = CheckCommon.PopErrorExplainForm(errorId, this, _getErrorExplainStatus);
            if (!string.IsNullOrEmpty(str))
            {
                Provider.alertMsg = str;
            }
        }

        /// <summary>
        /// Reads the current user's name from the ROL context, for the array built in
        /// onErrorExplainFinish.
        /// </summary>
        private static string GetUserName(IContext context)
        {
            ROLContext rolContext = context.GetRolContext();
            return rolContext.UserName;
        }

        private static int GetUserId(IContext context)
        {
            ROLContext rolContext = context.GetRolContext();

            return rolContext.UserID;
        }

        /// <summary>
        /// Packs the edit outcome into a four-slot array for the provider. The slots hold the
        /// explanation text (or -1 when the edit was not an add), 1 for an add or 0 otherwise, the
        /// current user name, and 1 or 0 for the option that shows all users' explanations.
        /// </summary>
        protected void onErrorExplainFinish(object sender, MsgModifyFinish msg)
        {
            string addOrEdit = msg.IsAdd ? "1" : "0";
            string strErrorExplain = msg.IsAdd ? msg.ErrorExplainStr : "-1";
            string userName = GetUserName(Context);
            Provider.ModifyErrorExplainStr = new[] { strErrorExplain, addOrEdit, userName,
                (CheckSysOption.IsShowAllUserErrorExplain ?"1":"0")};
        }

        /// <summary>
        /// Ceiling division of rows by page size, never returning less than one page. Example: 53
        /// rows at 25 per page give 2 full pages plus 1 for the remainder of 3, so 3 pages, and 0
        /// rows give 1 page. pageCount must not be 0, or the division throws.
        /// </summary>
        private int GetTotalPage(int pageCount, int totalCount)
        {
            if (totalCount == 0)
            {
                return 1;
            }
            int totalPage = totalCount / pageCount;
            totalPage += totalCount % pageCount > 0 ? 1 : 0;
            return totalPage;
        }

        protected void ShowThePage(int currentPage)
        {
            if (!FunctionIsShowErrorExplain())
            {
                ShowThePageDefault(currentPage);
            }
            else
            {
                ShowThePageWithErrorExplain(currentPage);
            }
        }

        /// <summary>
        /// Shows one error page without changing the pager totals. With show-all on, it uses the
        /// keys derived from the query through OnSetErroInfos. Otherwise it queries the stored
        /// selection directly with the same one-based offset.
        /// </summary>
        private void ShowThePageDefault(int currentPage)
        {
            // Example: page 2 at 25 per page starts at row 26. Only the selection branch uses this
            // value.
            int startNum = (currentPage - 1) * PageCount + 1;
            var checkId = CheckResultForm.GetCheckId(Domain);
            IEntityErrorManager entityErrorManager = null;
            EntityErrorDetailQueryCondition queryCondition = null;
            if (Provider.cbShowAllEntity)
            {
                string[] entityKeys = CheckResultForm.EntityKeysWithQuery(Domain, HttpContext);
                OnSetErroInfos(PageCount, currentPage, entityKeys, checkId);
            }
            else
            {
                queryCondition = new EntityErrorDetailQueryCondition(
                    Context.Dao.DatabaseType, checkId, Provider.selectedEntitys, startNum, PageCount,
                    CheckResultForm.GetIsShowErrorType(Domain),
                    CheckResultForm.GetIsShowWarningType(Domain),
                    CheckResultForm.GetIsShowPromptType(Domain),
                    CheckResultForm.GetIsInfluReport(Domain));

                Provider.ErrorInfo = ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))
                        .GetErrorInfoHtmlByEntity(queryCondition, out entityErrorManager);
            }
        }

        /// <summary>
        /// In show-all mode, the keys are the explained entities, which are already in key form. A
        /// selection is first turned into dimension keys, and an empty selection becomes an empty
        /// array.
        /// </summary>
        private void ShowThePageWithErrorExplain(int currentPage)
        {
            if (Provider.cbShowAllEntity)
            {
                string[] entityKeyValues = GetErrorExplainEntityKeys();
                Provider.ErrorInfo = (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                    GetErrorInfoWithErrorExplain(entityKeyValues, PageCount, currentPage);
            }
            else
            {
                string[] entityKeyValues = GetEntityKeyValue(Provider.selectedEntitys,
                                                             CheckResultForm.GetPeriod(Domain),
                                                             CheckResultForm.GetTaskId(Domain)) ?? new string[0];
                Provider.ErrorInfo = (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                    GetErrorInfoWithErrorExplain(entityKeyValues, PageCount, currentPage);
            }
        }

        protected void ShowTheEntityPage(int currentEntityPage)
        {
            if (!FunctionIsShowErrorExplain())
            {
                ShowTheEntityPageDefault(currentEntityPage);
            }
            else
            {
                ShowTheEntityPageWithErrorExplain(currentEntityPage);
            }
        }

        /// <summary>
        /// Sends one page of entity options built from the keys derived from the query and the
        /// current type filters. It does not read the stored selection or change any pager value.
        /// Example: entity page 3 at 25 per page starts at entity 51.
        /// </summary>
        private void ShowTheEntityPageDefault(int currentEntityPage)
        {
            int entityStartNum = (currentEntityPage - 1) * EntityPageCount + 1;
            var checkId = CheckResultForm.GetCheckId(Domain);
            var checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            string[] allEntityKeys = CheckResultForm.EntityKeysWithQuery(Domain, HttpContext);
            bool isShowErrorType = CheckResultForm.GetIsShowErrorType(Domain);
            bool isShowWarningType = CheckResultForm.GetIsShowWarningType(Domain);
            bool isShowPromptType = CheckResultForm.GetIsShowPromptType(Domain);
            bool isInfluReport = CheckResultForm.GetIsInfluReport(Domain);
            EntityErrorDetailQueryCondition queryCondition = new EntityErrorDetailQueryCondition(
                Context.Dao.DatabaseType, checkId, allEntityKeys, entityStartNum, EntityPageCount,
                isShowErrorType, isShowWarningType, isShowPromptType, isInfluReport);
       
            using (IEntityTable table = checkDataAccess.GetEntityTable(checkId, Context))
            {
                SendMessage(new MsgAddListItem(
                    (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                        GetEntityOption(queryCondition, table)));
            }

        }

        /// <summary>
        /// Returns without output when the domain has no period, when the task id is 0 or below, or
        /// when no entity has an explanation. Otherwise it sends the requested page of explained
        /// entities at the entity page size.
        /// </summary>
        private void ShowTheEntityPageWithErrorExplain(int currentEntityPage)
        {
            if (string.IsNullOrEmpty(CheckResultForm.GetPeriod(Domain)) || CheckResultForm.GetTaskId(Domain) <= 0)
            {
                return;
            }
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            using (IEntityTable entityTable = dataAccess.GetEntityTableByTaskId(CheckResultForm.GetTaskId(Domain), CheckResultForm.GetPeriod(Domain), Context))
            {
                var entityList = dataAccess.GetEntitysWithErrorExplain(entityTable, CheckResultForm.GetPeriod(Domain));
                if (entityList == null || entityList.Count == 0)
                {
                    return;
                }
                SendMessage(new MsgAddListItem(
                    (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                        GetEntityOptionWithErrorExplain(entityList.ToArray(),
                                                        CheckResultForm.GetTaskId(Domain),
                                                        Context, EntityPageCount, currentEntityPage, entityTable)));
            }

        }


        /// <summary>
        /// The lists are refreshed for the new selection before it is stored in
        /// Provider.selectedEntitys, so the refresh works from the message keys rather than the
        /// previously stored ones.
        /// </summary>
        protected void onEntityChange(object sender, MsgListSelect msg)
        {
            string[] entityKeys = msg.SelectKeys;
            EntityChange(entityKeys);
            Provider.selectedEntitys = entityKeys;
        }

        private void EntityChange(string[] entityValue)
        {
            if (!FunctionIsShowErrorExplain())
            {
                EntityChangeDefault(entityValue);
            }
            else
            {
                EntityChangeWithErrorExplain(entityValue);
            }
        }

        /// <summary>
        /// Turns show-all off, shows error page 1 for the chosen entities, then recounts TotalPage.
        /// GetTotalPageCount sets CurrentPage to 1 again, which matches the page already shown.
        /// </summary>
        private void EntityChangeDefault(string[] entityValue)
        {
            Provider.cbShowAllEntity = false;
            int startNum = 1;
            var checkId = CheckResultForm.GetCheckId(Domain);
            IEntityErrorManager entityErrorManager = null;

            Provider.ErrorInfo = ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain)).
                                         GetErrorInfoHtmlByEntity(
                                                                  new EntityErrorDetailQueryCondition(Context.Dao.
                                                                                                          DatabaseType,
                                                                                                      checkId,
                                                                                                      entityValue,startNum,
                                                                                                      PageCount,
                                                                    CheckResultForm.GetIsShowErrorType(Domain), CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain), CheckResultForm.GetIsInfluReport(Domain)), out entityErrorManager);
            CurrentPage = 1;
            var checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            TotalPage = GetTotalPageCount(checkDataAccess, checkId, entityValue, PageCount);
        }

        /// <summary>
        /// Selected values are turned into dimension keys before the lookup. An empty selection
        /// makes GetEntityKeyValue return null, which is treated as no keys.
        /// </summary>
        private void EntityChangeWithErrorExplain(string[] entityValue)
        {
            Provider.cbShowAllEntity = false;

            string[] entityKeyValues = GetEntityKeyValue(entityValue, CheckResultForm.GetPeriod(Domain),
                                                         CheckResultForm.GetTaskId(Domain)) ?? new string[0];
            Provider.ErrorInfo = (ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain))).
                GetErrorInfoWithErrorExplain(entityKeyValues, PageCount, 1);
            CurrentPage = 1;
            ICheckDataAccess dataAccess = new CheckDataAccessImpl(Context.Dao);
            // The total is counted over the same converted keys used for the page, so the pager
            // and the shown page refer to the same entity set.
            int totalCount = dataAccess.GetEntityErrorCountWithErrorExplain(entityKeyValues.ToList());
            TotalPage = GetTotalPage(PageCount, totalCount);
             
        }
    }
}
