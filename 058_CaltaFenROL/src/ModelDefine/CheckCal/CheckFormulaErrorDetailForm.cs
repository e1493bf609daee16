/*
 * Serves the paged list of check errors for the check whose id CheckResultForm.GetCheckId reads
 * from the Domain. The list can cover all errors, one form's errors or one formula's errors. Tree
 * selection, page-size changes, check-id changes and error-type filter changes arrive as
 * registered messages. Each handler resets the page and calls GetAllError, GetFormErrorInfo or
 * GetFmlErrorInfo, chosen by Provider.treeItemType (1, 2 or 3). Those methods write the page HTML
 * to Provider.ErrorInfo and, when asked, recompute TotalPage. Paging values travel through
 * separate Get and Set provider properties, cached in the private fields for the current request.
 */
using System;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.FmlRun.Common;
using CaltaFen.ROL.FmlRun.CheckResult;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.SystemOption;
namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 表示错误详细信息的页面
    /// </summary>
    public class CheckFormulaErrorDetailProvider: WebFromProvider, ICheckFormulaErrorDetailProvider
    {
        /// <summary>
        /// HTML of the current error page; OnChangeCheckId writes "-1" here instead when there is
        /// no check id.
        /// </summary>
        public string ErrorInfo { get; set; }
        /// <summary>
        /// 只用来读取值，因为读取后所有的值都发生改变了
        /// </summary>
        public Int32 CurrentPageForGet { get; set; }
        /// <summary>
        /// 只用来设值，因为设值时还没有进行读取，就point is 分流
        /// </summary>
        public Int32 CurrentPageForSet { get; set; }
        /// <summary>
        /// 只用来读取值，因为读取后所有的值都发生改变了，因为改变了所以才有get
        /// </summary>
        public Int32 TotalPageForGet { get; set; }
        /// <summary>
        /// 只用来设值，因为设值时还没有进行读取，就point is 分流
        /// </summary>
        public Int32 TotalPageForSet { get; set; }

        /// <summary>
        /// Page size pair, split the same way as the current page and total page pairs above.
        /// </summary>
        public Int32 PageCountForGet { get; set; }
        public Int32 PageCountForSet { get; set; }

        /// <summary>
        /// Formula id of the current formula view, reused by paging when treeItemType is 3.
        /// </summary>
        public Int32 fmlId { get; set; }
        /// <summary>
        /// Form id kept as a string; GetFormId turns an empty value into Int32.MinValue, and
        /// SetFormId(-1) clears it.
        /// </summary>
        public string FormId { get; set; }
        public string AlertMessage { get; set; }

        public string[] InitData { get; set; }
        /// <summary>
        /// Which list is shown: 1 for all errors, 2 for one form's errors, 3 for one formula's
        /// errors.
        /// </summary>
        public Int32 treeItemType { get; set; }

        /// <summary>
        /// 修改误解释并保存后Session中保存的值
        /// </summary>
        public string[] ModifyErrorExplainStr { get; set; }
        /// <summary>
        /// 打开数据填报的URL
        /// </summary>
        public string DataInputUrl { get; set; }
    }
    [ModelAttribute]
    public class CheckFormulaErrorDetailForm : WebForm<ICheckFormulaErrorDetailProvider>, ICommand
    {
        /// <summary>
        /// Request-level caches; 0 means not read yet, so the getters below fall back to the
        /// provider's posted value.
        /// </summary>
        int _currentPage;
        int _totalPage;
        int _pageCount;
        private readonly char[] _splitChar = ":".ToCharArray();
        private IGetErrorExplainStatus _getErrorExplainStatus;



        /// <summary>
        /// Lazily filled by EntityKeysWithQuery and kept for the life of this form instance.
        /// </summary>
        private string[] _entityKeysWithQuery;
        
        public CheckFormulaErrorDetailForm(string name, Model.ScopeCode scope) : base(name, scope)
        {
        }
        public override void OnLoad(System.Web.HttpContext context)
        {
            // Handlers are registered on every request, including postbacks, so messages sent
            // during this request reach the form.
            Register<MsgCheckTreeSelect>(onChangeTreeSelect);//根据树选项选择的改变而改变
            Register<MsgPageCountChange>(onChangePageCount);
            Register<MsgCheckId>(OnChangeCheckId);
            Register<MsgModifyFinish>(onErrorExplainFinish);
            Register<MsgShowCheckErrorTypeChange>(onShowErrorTypeChange);

            if (!IsPostBack)
            {
                // Only on first load: page size comes from the system option, the view starts as
                // "all errors", and the first page of the current check is loaded.
                PageCount = CheckSysOption.ErrorPageCount;
                Provider.treeItemType = 1;
                OnChangeCheckId(this, new MsgCheckId(CheckResultForm.GetCheckId(Domain)));
                InitAllError();
            }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        private int CurrentPage
        {
            get
            {
                // A value of 0 means nothing was set yet in this request, so the value posted back
                // in CurrentPageForGet is used. Once set, the local value wins.
                if (_currentPage == 0)
                    _currentPage = Provider.CurrentPageForGet;
                return _currentPage;
            }
            set
            {
                _currentPage = value;
                // Outgoing values go only to the Set property, so the posted Get value stays as it
                // came in.
                Provider.CurrentPageForSet = _currentPage;
            }
        }
        private int TotalPage
        {
            get
            {
                // Same lazy pattern as CurrentPage: 0 falls back to the posted TotalPageForGet.
                if (_totalPage == 0)
                    _totalPage = Provider.TotalPageForGet;
                return _totalPage;
            }
            set
            {
                _totalPage = value;
                Provider.TotalPageForSet = _totalPage;
            }
        }
        private int PageCount
        {
            get
            {
                // Same lazy pattern; the first load sets this from CheckSysOption.ErrorPageCount
                // before any read.
                if (_pageCount == 0)
                {
                    _pageCount = Provider.PageCountForGet;
                }
                return _pageCount;
            }
            set
            {
                _pageCount = value;
                Provider.PageCountForSet = _pageCount;
            }
        }

        protected void onShowErrorTypeChange(object sender, MsgShowCheckErrorTypeChange showCheckErrorType)
        {
            // A filter change can shrink the list, so paging restarts at page 1 before reloading.
            CurrentPage = 1;//跳转第一页
            ShowThePage(CurrentPage);
        }

        private int GetFormId()
        {
            // Int32.MinValue stands for no form id; a non-numeric string would make
            // Convert.ToInt32 throw.
            if (string.IsNullOrEmpty(Provider.FormId))
                return Int32.MinValue;
            return Convert.ToInt32(Provider.FormId);
        }
        private void SetFormId(int formId)
        {
            Provider.FormId = formId.ToString();
        }
        protected void OnChangeCheckId(object sender, MsgCheckId msg)
        {
            // With no check, the paging is reset to page 1 of 1 and the form and formula ids are
            // cleared. No query runs.
            if (msg.CheckId == Guid.Empty)
            {
                CurrentPage = 1;
                TotalPage = 1;
                Provider.ErrorInfo = "-1";
                Provider.fmlId = 0;
                SetFormId(-1);

                return;
            }

            // A new check always returns to the "all errors" view on page 1, and the total is
            // recounted.
            Provider.treeItemType = 1;
            Provider.fmlId = 0;
            SetFormId(-1);
            CurrentPage = 1;
            
            GetAllError(msg.CheckId, true);
        }

        public override void Command()
        {
            switch (Provider.CommandName)
            {
                // These two commands fall through to a break, so this form does no work for them.
                case "Out":
                case "Print":
                    break;
                case "GoPage":
                    // CurrentPage here is the page number posted back by the client in
                    // CurrentPageForGet.
                    ShowThePage(CurrentPage);
                    break;
                //转到某页
                case "ExplainError": //进行错误误解释
                    // CommandArgs must be a GUID string; otherwise the Guid constructor throws
                    // FormatException.
                    ExplainError(new Guid(Provider.CommandArgs));
                    break;
                // Both entity and form clicks parse CommandArgs the same way and open data input
                // through PopDataInput.
                case "EntityClick":
                    EntityFormInfo clickEntityInfo = EntityFormInfo.GetEntityFormInfo(Provider.CommandArgs);
                    PopDataInput(clickEntityInfo);
                    break;
                case "FormClick":
                    EntityFormInfo clickFormInfo = EntityFormInfo.GetEntityFormInfo(Provider.CommandArgs);
                    PopDataInput(clickFormInfo); 
                    break;
            }
        }



        /// <summary>
        /// Runs two checks in order, and either can stop it: first whether data input may open,
        /// then whether a URL can be built. A failure sets AlertMessage and leaves DataInputUrl
        /// unchanged.
        /// </summary>
        private void PopDataInput(EntityFormInfo entityFormInfo)
        {
            var errorMessage = string.Empty;
            if (!EntityFormInfo.CanPopDataInput(entityFormInfo, Domain, Context, out errorMessage))
            {
                Provider.AlertMessage = errorMessage;
                return;
            }

            var dataInputUrl = string.Empty;
            if (!EntityResultFormModel.GetDataInputUrl(Context, Domain, entityFormInfo, out dataInputUrl, out errorMessage))
            {
                Provider.AlertMessage = errorMessage;
                return;
            }

            Provider.DataInputUrl = dataInputUrl;
        }

        private void onChangePageCount(object sender, MsgPageCountChange msg)
        {
            // The new size is stored even when there is no check, so it applies to the next load.
            PageCount = msg.PageCount;
            Guid checkId = CheckResultForm.GetCheckId(Domain);
            if (checkId == Guid.Empty)
            {
                return;
            }
            // Page 1 is forced because old page numbers no longer match the new size. The list is
            // reloaded for whichever view treeItemType names.
            CurrentPage = 1;
            switch (Provider.treeItemType)
            {
                case 1:
                    GetAllError(checkId, true);
                break;
                case 2:
                    GetFormErrorInfo(checkId, GetFormId(), true);
                break;
                case 3:
                    GetFmlErrorInfo(checkId, Provider.fmlId, true);
                break;
            }
        }

        //重新生成错误信息
        private void ExplainError(Guid errorId)//事件点击
        {
            // A fresh status object for each click, handed to CheckCommon.PopErrorExplainForm; a
            // non-empty returned string becomes the alert.
            _getErrorExplainStatus = new GetErrorExplainStatus();
            var msg = CheckCommon.PopErrorExplainForm(errorId, this, _getErrorExplainStatus);//实现了_getErrorExplainStatus的接口，就是直接返回一个同样的值过去给有误解释的UI
            if (!string.IsNullOrEmpty(msg))
            {
                Provider.AlertMessage = msg;
            }
        }

        private static string GetUserName(IContext context)
        {
            ROLContext rolContext = Nep.Context.GetRolContext(context);
            return rolContext.UserName;
        }
        /// <summary>
        /// 误解释完成
        /// </summary>
        protected void onErrorExplainFinish(object sender, MsgModifyFinish msg)
        {
            // Packs four strings for the provider: the explanation text (or "-1" when not adding),
            // an add flag "1" or "0", the current user name, and the show-all-users option as "1"
            // or "0".
            string isAdd = msg.IsAdd ? "1" : "0";
            string explainStr = msg.IsAdd ? msg.ErrorExplainStr : "-1";
            string userName = GetUserName(Context);
            Provider.ModifyErrorExplainStr = new[] { explainStr, isAdd, userName, CheckSysOption.IsShowAllUserErrorExplain ? "1" : "0" };//需要将用户、将要将有误解释的单位、将要将有误解释的主表添加到session中，再保存到数据库
        }

        /// <summary>
        /// 检查查询返回的检查Guid
        /// </summary>
        private string QueryGuid
        {
            get
            {
                object queryGuid = null;
                // The query GUID is read from Domain.UserState. A missing key throws
                // ApplicationException, so callers read it only after IsExcuteQuery is true.
                if (Domain.UserState.TryGetValue("CheckGuid", out queryGuid))
                {
                    return queryGuid.ToString();
                }
                throw new ApplicationException("没有Guid，无法读取缓存！");
            }
        }

        /// <summary>
        /// 是否有查询被执行
        /// </summary>
        private bool IsExcuteQuery
        {
            get
            {
                object isExcuteQuery = null;
                if (Domain.UserState.TryGetValue("IsExcuteCheckQuery", out isExcuteQuery))
                {
                    // True only when the key exists and converts to true; a missing key gives
                    // false.
                    if (Convert.ToBoolean(isExcuteQuery))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 符合查询条件的实体
        /// </summary>
        private string[] EntityKeysWithQuery
        {
            get
            {
                // Without an executed query this stays null, and null is passed into every query
                // condition. With a query, keys come from the session cache once and are reused.
                if (_entityKeysWithQuery == null&&IsExcuteQuery)
                {
                    _entityKeysWithQuery = CheckQueryCachManager.NewInstance(true, HttpContext.Session).GetEntityKeys(QueryGuid);
                }
                return _entityKeysWithQuery;
            }
        }

        protected void onChangeTreeSelect(object sender, MsgCheckTreeSelect msg)
        {
            // Tree clicks are ignored when no check is loaded.
            Guid checkId = CheckResultForm.GetCheckId(Domain);
            if (checkId == Guid.Empty)
            {
                return;
            }
            // The tree key prefix picks the view: "RT" for all errors, "FD" for a form, "FM" for a
            // formula. Other prefixes change nothing.
            switch (CheckResultTreeType.GetTreeItemType(msg.Id))
            {
                case "RT":
                    Provider.treeItemType = 1;
                    CurrentPage = 1;
                    GetAllError(checkId, true);
                    break;
                case "FD":
                    Provider.treeItemType = 2;
                    CurrentPage = 1;
                    GetFormErrorInfo(checkId, CheckResultTreeType.GetId(msg.Id), true);
                    break;
                case "FM":
                    CurrentPage = 1;
                    Provider.treeItemType = 3;
                    GetFmlErrorInfo(checkId, CheckResultTreeType.GetId(msg.Id), true);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 初始化错误着色信息
        /// </summary>
        private void InitAllError()
        {
            // A positional array: an empty first slot, the error, warning, prompt, entity and form
            // colors, then IsShowFml as text.
            Provider.InitData = new[]
                                    {
                                        "",CheckSysOption.ErrorColor,
                                        CheckSysOption.WarningColor,
                                        CheckSysOption.PromptColor,
                                        CheckSysOption.EntityColor,
                                        CheckSysOption.FormColor,
                                        CheckSysOption.IsShowFml.ToString()
                                    };
        }
        /// <summary>
        /// 通过检查配置Id，获得所有的错误
        /// </summary>
        /// <param name="checkId"></param>
        private void GetAllError(Guid checkId, bool isFirst)
        {
            // Page size is read once so the page query and the count use the same value.
            int pageCount = PageCount;
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);

            string errorInfo;

            // Start index is 1-based; for example page 3 with size 20 gives (3-1)*20+1 = 41.
            int firstIndex = (CurrentPage - 1) * pageCount + 1;
            errorInfo =
                ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain)).GetErrorInfoHtmlByFormula(new EntityErrorDetailQueryConditionByFormula(Context.Dao.DatabaseType,
                checkId,
                EntityErrorDetailQueryConditionByFormula.AllFormula, EntityKeysWithQuery, firstIndex, pageCount, CheckResultForm.GetIsShowErrorType(Domain), CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain), CheckResultForm.GetIsInfluReport(Domain)));
            //只有查询第一次才需要计算总数
            if (isFirst)
            {
                // The count uses the same filters as the page query but passes -1 for start and
                // size.
                int totalCount = checkDataAccess.GetEntityErrorByFmlCount(new EntityErrorDetailQueryConditionByFormula(Context.Dao.DatabaseType,
                checkId,
                EntityErrorDetailQueryConditionByFormula.AllFormula, EntityKeysWithQuery, -1, -1, CheckResultForm.GetIsShowErrorType(Domain), CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain), CheckResultForm.GetIsInfluReport(Domain)));
                TotalPage = GetTotalPage(pageCount, totalCount);
            }

            Provider.ErrorInfo = errorInfo;
        }

        /// <summary>
        /// 通过表单Id拿到错误信息
        /// </summary>
        /// <param name="checkId"></param>
        /// <param name="formId"></param>
        /// <param name="isFirst"></param>
        private void GetFormErrorInfo(Guid checkId, int formId, bool isFirst)
        {
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            if (isFirst)
            {
                int totalCount = checkDataAccess.GetFormErrorInfoCount(new FormErrorDetailQueryCondition(Context.Dao.DatabaseType,
                    checkId, formId, EntityKeysWithQuery, -1, -1, CheckResultForm.GetIsShowErrorType(Domain), CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain), CheckResultForm.GetIsInfluReport(Domain)));
                // The total is computed before SetFormId, and only when isFirst is set.
                TotalPage = GetTotalPage(PageCount, totalCount);
            }

            // Stores the form id so later paging (GoPage, page size change) can rebuild this view
            // through GetFormId.
            SetFormId(formId);
            int firstIndex = PageCount * (CurrentPage - 1) + 1;
            Provider.ErrorInfo =
                ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain)).GetEntityErrorInfoByForm(new FormErrorDetailQueryCondition(Context.Dao.DatabaseType,
                checkId, formId, EntityKeysWithQuery, firstIndex, PageCount, CheckResultForm.GetIsShowErrorType(Domain), CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain), CheckResultForm.GetIsInfluReport(Domain)));
        }


        private void GetFmlErrorInfo(Guid checkId, int fmlId, bool isFirst)
        {
            // Storing fmlId on the provider lets ShowThePage and onChangePageCount reload the same
            // formula later.
            Provider.fmlId = Convert.ToInt32(fmlId);
            int firstIndex = PageCount * (CurrentPage - 1) + 1;
            string errorInfo =
                ErrorInfo.InstanceWithClass(Context.Dao, CheckResultForm.GetIsShowLink(Domain)).GetEntityErrorInfoByFml(new EntityErrorDetailQueryConditionByFormula(Context.Dao.DatabaseType,
                checkId,
                Provider.fmlId, EntityKeysWithQuery, firstIndex, PageCount, CheckResultForm.GetIsShowErrorType(Domain), CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain), CheckResultForm.GetIsInfluReport(Domain)));
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
            if (isFirst)
            {
                int totalCount = checkDataAccess.GetEntityErrorByFmlCount(new EntityErrorDetailQueryConditionByFormula(Context.Dao.DatabaseType,
                checkId,
                Provider.fmlId, EntityKeysWithQuery, -1, -1, CheckResultForm.GetIsShowErrorType(Domain), CheckResultForm.GetIsShowWarningType(Domain), CheckResultForm.GetIsShowPromptType(Domain), CheckResultForm.GetIsInfluReport(Domain)));
                TotalPage = GetTotalPage(PageCount, totalCount);
            }

            Provider.ErrorInfo = errorInfo;
        }
        protected void ShowThePage(int currentPage)//事件点击
        {
            Guid checkId = CheckResultForm.GetCheckId(Domain);
            if (checkId == Guid.Empty)
            {
                return;
            }

            // Every caller passes isFirst true, so the total page count is recomputed on each page
            // change.
            CurrentPage = currentPage;
            switch (Provider.treeItemType)
            {
                case 1:
                GetAllError(checkId, true);
                break;
                case 2:
                GetFormErrorInfo(checkId, GetFormId(), true);
                break;
                case 3:
                GetFmlErrorInfo(checkId, Provider.fmlId, true);
                break;
            }
        }
        /// <summary>
        /// Ceiling division with a minimum of 1, e.g. 45 errors at 20 per page gives 45/20 = 2,
        /// plus 1 for the remainder 5, so 3. A count of 0 gives 1. pageCount must be non-zero for a
        /// non-zero count, or the division throws.
        /// </summary>
        private int GetTotalPage(int pageCount, int totalCount)
        {
            
            if (totalCount == 0 )
            {
                return 1;
            }
            int totalPage = totalCount / pageCount;
            totalPage +=(totalCount % pageCount > 0 ? 1 : 0);
            return totalPage;
        }
    }
}
