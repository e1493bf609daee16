/*
 * Supplies the rows of the subject-apply table. OnLoad registers handlers for load, click and page
 * messages addressed to "SubjectApplyTable". The load handler stores the selected node key and
 * parameter in Provider.Tag, and paging sets PageIndex. GetScriptObjects then combines that tag
 * with session values to build the subject list for a form. It yields a page-info script, one row
 * per subject on the current page with twelve checkbox cells, and then a closing script. If Tag is
 * still null, it yields nothing at all.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    [ModelAttribute]
    public class SubjectApplyTableDataSet : WebPageDataSet, IWebDataSet, IResultScriptModel
	{
        /// <summary>
        /// Rows per page; both the slice of rows and the pageCount sent to the client come from
        /// this value.
        /// </summary>
        private const int PageSize = 20;
        /// <summary>
        /// Resolves the form definition from the numeric ID embedded in the selected node key.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        #region public method

        // ***注意***
        // 构造函数中的参数不能修改。
        // 第一个参数为Model内存储的数据源的名称，必须是【全局唯一】的！
        // 第二个参数为Model内存储的数据源的作用于范围类型。
        // 注意：如果scope设置为Session的情况下，则在整个会话过程中需要确保数据源名称不能重名，否则会出现问题！ 
        public SubjectApplyTableDataSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 处理Model的加载，一般用于注册监听函数等。
        /// </summary>
        /// <param name="context">当前页面的HttpContext对象。</param>
        public override void OnLoad(System.Web.HttpContext context)
        {
            // 获取表格数据
            this.Register<LoadTableDataMsg>(
                new MessageListener<LoadTableDataMsg>(OnLoadTableData)
                );
            // 处理表格项的单击
            this.Register<TableItemClickMsg>(
                new MessageListener<TableItemClickMsg>(OnTableItemClick)
                );
            // 监听分页消息
            this.Register<PageMsg>(
                new MessageListener<PageMsg>(OnPaginate)
                );
        }

        /// <summary>
        /// 处理分页消息
        /// </summary>
        /// <param name="sender">发送消息的对象</param>
        /// <param name="msg">分页消息</param>
        public void OnPaginate(object sender, PageMsg msg)
        {
            // 只处理发送给本数据集的消息
            if (!msg.ModelName.Equals("SubjectApplyTable"))
            {
                return;
            }

            // 变更当前分页信息
            this.PageIndex = msg.PageIndex;
            // 添加相关脚本
            ModelDomain domain = Domain;
            // Shows the loading bar; the closing script of GetScriptObjects hides it again after
            // the rows are emitted.
            domain.AfterScript += "$('#divTableArea').showloadingbar();";
        }

        public void OnTableItemClick(object sender, TableItemClickMsg msg)
        {
            if (!msg.ModelName.Equals("SubjectApplyTable")) return;
        }

        /// <summary>
        /// 处理表格数据的获取，当需要从指定的数据源获取数据集时触发。
        /// </summary>
        /// <param name="sender">发送消息的对象</param>
        /// <param name="msg">获取表格数据的消息</param>
        public void OnLoadTableData(object sender, LoadTableDataMsg msg)
        {
            // 仅响应发送到本数据集的消息
            if (!msg.ModelName.Equals("SubjectApplyTable")) return;
            // Index 0 is the node key parsed in GetScriptObjects, and index 1 is parsed as an int
            // for the year-based state lookups; a new load always restarts at the first page.
            this.Provider.Tag = new object[] { msg.NodeTag, msg.Param };
            // 获取第一页数据
            PageIndex = 0;
        }

        /// <summary>
        /// 提供数据集的数据
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Until HasInit is present and true, only PageCount(0) and ON_SUCCESS are produced, so
            // the table renders empty.
            if (Domain.UserState.ContainsKey("HasInit") && (bool)Domain.UserState["HasInit"])
            {
                if (Provider.Tag != null)
                {
                    IList<SubjectDefine> allSubjectList = new List<SubjectDefine>();
                    IList<SubjectDefine> forSubjectList = new List<SubjectDefine>();
                    ISubjectInfoManager pSubjectInfoManager = new SubjectInfoManager();
                    IList<SubjectInfoDefine> pSubjectInfos = new List<SubjectInfoDefine>();
                    FormDefine oFormDefine = new FormDefine();
                    bool bIsFinancialReimburse = false;

                    // Both session values must exist and are "|"-separated; only the first part is
                    // kept, e.g. "P01|Name" gives "P01".
                    string sProvinceCode = Domain.UserState["ProvinceInfo"].ToString().Split('|')[0];
                    string sTaskCode = Domain.UserState["TaskInfo"].ToString().Split('|')[0];

                    try
                    {
                        ISubjectManager iSubjectMgr = new SubjectManager(Context);

                        // "RootNode" skips the lookups, so the list stays empty and only a
                        // zero-item page-info script follows.
                        string sKeyVal = ((IList)this.Provider.Tag)[0].ToString();
                        if (!sKeyVal.Equals("RootNode"))
                        {
                            // Key format is "<prefix>_<formId>": "F_12" loads form 12, while
                            // prefix "G" leaves the lists empty. A key without "_" or with a
                            // non-numeric ID throws here and ends up in the catch.
                            bIsFinancialReimburse = sKeyVal.Split('_')[0].Equals("G");
                            int iFormID = int.Parse(sKeyVal.Split('_')[1]);
                            if (!bIsFinancialReimburse)
                            {
                                oFormDefine = _runTimeViewController.QueryFormById(iFormID);
                                var pallSubject = iSubjectMgr.GetAllSubjects(sProvinceCode, oFormDefine.Code, null);
                                pSubjectInfos = pSubjectInfoManager.GetSubjectInfosInForm(oFormDefine.ID);
                                foreach (var pSubject in pallSubject)
                                {
                                    //不添加没名字的科目
                                    if (string.IsNullOrEmpty(pSubject.Title.Trim(' '))) continue;
                                    forSubjectList.Add(pSubject);
                                }
                            }
                        }

                        // Pairs each subject info with the first subject whose code equals
                        // "province-task-expression". The result follows the order of the infos.
                        foreach (var pSubjectInfo in pSubjectInfos)
                        {
                            string sDataLinkId = new CommonMethod().GetCodeExpression(pSubjectInfo.DataLinkId);
                            // Infos whose data link yields no code expression have no matching
                            // subject and are skipped.
                            if (sDataLinkId == null) continue;
                            string sSubCode = sProvinceCode + "-" + sTaskCode + "-" + sDataLinkId;
                            foreach (var pSubject in forSubjectList)
                            {
                                if (pSubject.Code.Equals(sSubCode))
                                {
                                    allSubjectList.Add(pSubject);
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception while building the list is shown through jAlert, with the
                        // message escaped for a JavaScript string. Enumeration then stops without
                        // ON_SUCCESS.
                        Domain.AfterScript += "jAlert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        yield break;
                    }
                    int pageIndex = this.PageIndex;
                    // Ceiling division: 45 items give 2 full pages plus 1, so 3; 40 give 2; 0 give
                    // 0.
                    int pageCount = allSubjectList.Count / PageSize;
                    if (allSubjectList.Count % PageSize != 0)
                        pageCount++;
                    int itemCount = allSubjectList.Count;
                    string script = "$.m('SubSysAndSubjectManager').onSetPageInfo(" +
                                    "{pageIndex:" + pageIndex + ", pageCount:" + pageCount +
                                    ", itemCount:" + itemCount + "});";
                    yield return new EvalScript(script);
                    // The window runs from s up to e, capped at the list count. With 45 items,
                    // page 0 gives 0..20 and page 2 gives 40..45. A page index past the end makes
                    // s exceed e, so no rows are emitted.
                    int s = PageSize * pageIndex;
                    int e = PageSize > (allSubjectList.Count - s) ? allSubjectList.Count : s + PageSize;
                    object objParam = ((IList)this.Provider.Tag)[1] ?? string.Empty;
                    // An empty or missing parameter stops after the page-info script: no rows, no
                    // closing script and no ON_SUCCESS.
                    if (string.IsNullOrEmpty(objParam.ToString())) yield break;
                    var defaultPeriod = CommonMethod.GetDefaultPeriod(BudgetPeriod.Month);
                    // Both this dictionary and blockList are read at keys 1 to 12 below, so each
                    // must contain all twelve months.
                    Dictionary<int, string> mouthStates = CommonMethod.GetPeriodStateInYear(int.Parse(objParam.ToString()), defaultPeriod); //禁用月份为灰色

                    // Subjects whose field code equals this business-mode field hold a numeric
                    // title that is converted to a display name below.
                    var pFieldDefine = new CommonMethod().GetBusinessModeField(sTaskCode, oFormDefine.ID);
                    for (int i = s; i < e; i++)
                    {
                        if (string.IsNullOrEmpty(allSubjectList[i].Title.Trim(' '))) continue;
                        // Extracts the field code from the fourth "-" part of the subject code,
                        // e.g. "P-T-A-[FLD]" gives "[FLD]" and then "FLD".
                        string sCode = allSubjectList[i].Code.Split('-')[3];
                        string sCodeTrim = sCode.Split('[')[1];
                        string sFieldCode = sCodeTrim.Split(']')[0];
                        // Business-mode rows titled "0" are dropped after paging. They still count
                        // in itemCount and use a slot, so a page can show fewer than 20 rows.
                        if (pFieldDefine != null && pFieldDefine.Code.Equals(sFieldCode) && allSubjectList[i].Title.Equals("0")) continue;
                        var blockList = CommonMethod.GetApplyStateInYear(int.Parse(objParam.ToString()), allSubjectList[i].Code, ApplyKind.Subject);
                        SubjectApplyTableItem tableItem = new SubjectApplyTableItem();
                        // The full subject code identifies the row.
                        tableItem.Gid = allSubjectList[i].Code;

                        if (pFieldDefine != null && pFieldDefine.Code.Equals(sFieldCode))
                        {
                            // The title must parse as an int here; this parse sits outside the
                            // try, so a failure is not turned into an alert.
                            tableItem.SubjectName = new CommonMethod().GetFormBusinessMode(int.Parse(allSubjectList[i].Title));
                        }
                        else
                        {
                            tableItem.SubjectName = !string.IsNullOrEmpty(allSubjectList[i].Title.Trim(' ')) ? allSubjectList[i].Title : allSubjectList[i].Code.Split('-')[3];
                        }
                        
                        // Each month cell is raw checkbox HTML whose value is the month number.
                        // The two looked-up strings are inserted verbatim inside the tag, so they
                        // must be attribute text or empty.
                        tableItem.Jan = "<input type='checkbox'value='1'" + blockList[1] + mouthStates[1] + " />";
                        tableItem.Feb = "<input type='checkbox'value='2'" + blockList[2] + mouthStates[2] + " />";
                        tableItem.Mar = "<input type='checkbox'value='3'" + blockList[3] + mouthStates[3] + " />";
                        tableItem.Apr = "<input type='checkbox'value='4'" + blockList[4] + mouthStates[4] + " />";
                        tableItem.May = "<input type='checkbox'value='5'" + blockList[5] + mouthStates[5] + " />";
                        tableItem.Jun = "<input type='checkbox'value='6'" + blockList[6] + mouthStates[6] + " />";
                        tableItem.Jul = "<input type='checkbox'value='7'" + blockList[7] + mouthStates[7] + " />";
                        tableItem.Aug = "<input type='checkbox'value='8'" + blockList[8] + mouthStates[8] + " />";
                        tableItem.Sep = "<input type='checkbox'value='9'" + blockList[9] + mouthStates[9] + " />";
                        tableItem.Oct = "<input type='checkbox'value='10'" + blockList[10] + mouthStates[10] + " />";
                        tableItem.Nov = "<input type='checkbox'value='11'" + blockList[11] + mouthStates[11] + " />";
                        tableItem.Dec = "<input type='checkbox'value='12'" + blockList[12] + mouthStates[12] + " />";

                        yield return tableItem;
                    }
                    // Runs after the last row, so the client marks checked boxes only once all
                    // cells exist, then hides the loading bar.
                    yield return new EvalScript("$.m('SubSysAndSubjectManager').onMarkChecked('SubjectApply');" +
									"$('#divTableArea').hideloadingbar();");
                }
                else
                {
                    yield break;
                }
            }
            else
            {
                yield return new PageCount(0);
            }
            // Reached only by the not-yet-initialised path and by a full load that completes; the
            // yield break paths end without it.
            yield return DataItem.ON_SUCCESS;
        }
    #endregion
	}
}
