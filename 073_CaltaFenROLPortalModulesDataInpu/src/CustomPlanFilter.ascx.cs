/*
 * Lets a user keep a list of filter plans, each with a name, a filter condition and a sort
 * expression, for one region of the active form. On the first request Page_Load binds a form, a
 * grid and a toolbar model, and the form carries the region id taken from the query string. The
 * grid model builds a map from field code to title for the region and loads the user's saved plans
 * from FilterSetProfileProvider into a floating grid region. On save it validates the conditions,
 * applies the added, deleted and modified rows, renumbers the plans and writes the profile back.
 * It then compares the plans with a snapshot kept in the services' UserData to decide whether to
 * send a new filter message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.Nep.Authorization;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormDataIO;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(
        typeof(CustomPlanFilterFormModel),
        typeof(CustomPlanFilterGridModel),
        typeof(CustomPlanFilterToolbarModel)
        )]
    public partial class CustomPlanFilter : ModelUserControl
    {
        #region 固定字符串、变量定义

        /// <summary>
        /// The same domain list is given to the form, grid and toolbar controls in Page_Load, and
        /// OnEditSortExpr writes the same value into the sort window's query string.
        /// </summary>
        private const string Domains = "['DataInput']";
        /// <summary>
        /// Tags the formula-builder and sort-setting requests, and names the formula window.
        /// OnGetFormula and OnGetSortExpr ignore any result that does not carry this flag.
        /// </summary>
        private const string FilterIdentify = "DataInput_CustomPlanFilter";
        /// <summary>
        /// The option key under which the region id from the query string is handed to the form
        /// control.
        /// </summary>
        private const string CurRegionIdConst = "CurRegionId";

        /// <summary>
        /// Assigned only on the first request, so on postbacks it keeps its default null.
        /// </summary>
        protected string BaseJsUrl;

        #endregion

        #region 页面加载
        protected void Page_Load(object sender, EventArgs e)
        {
            // The three controls are configured only once; postbacks reuse that setup.
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Filter/");

                #region 表单

                this.CustomPlanFilterFormId.Domains = Domains;
                this.CustomPlanFilterFormId.ModelName = "CustomPlanFilterFormModel";
                this.CustomPlanFilterFormId.ModelType = TypeUtil.GetTypeName(typeof(CustomPlanFilterFormModel));
                this.CustomPlanFilterFormId.ProviderType = TypeUtil.GetTypeName(typeof(ICustomPlanFilterFormProvider));
                this.CustomPlanFilterFormId.ClientModelDefine = "Client_CustomPlanFilterForm";
                // A missing or empty curRegionId query value is passed on as "0" rather than left
                // out.
                this.CustomPlanFilterFormId.Options.Add(CurRegionIdConst, string.IsNullOrEmpty(Request.QueryString["curRegionId"]) ? "0" : Request.QueryString["curRegionId"]);

                #endregion

                #region 网格

                this.CustomPlanFilterGridId.Domains = Domains;
                this.CustomPlanFilterGridId.ModelName = "CustomPlanFilterGridModel";
                this.CustomPlanFilterGridId.ModelType = TypeUtil.GetTypeName(typeof (CustomPlanFilterGridModel));
                this.CustomPlanFilterGridId.ProviderType = TypeUtil.GetTypeName(typeof (ICustomPlanFilterGridProvider));
                this.CustomPlanFilterGridId.ClientModelDefine = "Client_CustomPlanFilterGrid";

                #endregion

                #region 工具栏
                //工具栏
                this.CustomPlanFilterToolbarId.Domains = Domains;
                this.CustomPlanFilterToolbarId.ModelName = "CustomPlanFilterToolbarModel";
                this.CustomPlanFilterToolbarId.ModelType = TypeUtil.GetTypeName(typeof(CustomPlanFilterToolbarModel));
                this.CustomPlanFilterToolbarId.ClientModelDefine = "Client_CustomPlanFilterToolbar";

                #endregion

            }
        }
        #endregion

        #region 表单定义

        #region 表单模型
        /// <summary>
        /// Only wraps the form provider. The grid model reaches it through Domain.FindModel to read
        /// the current region id.
        /// </summary>
        public class CustomPlanFilterFormModel : WebForm<ICustomPlanFilterFormProvider>
        {
            public CustomPlanFilterFormModel(string name, ScopeCode scopeCode)
                : base(name, scopeCode)
            { }
        }
        #endregion

        #region 表单数据提供者
        public class CustomPlanFilterFormProvider : WebFromProvider, ICustomPlanFilterFormProvider
        {
            /// <summary>
            /// A value of 0 or less makes SetPlanFilterItemDic, StoreFieldInRegion,
            /// UpdatePlanFilterProfile and OnEditSortExpr do nothing.
            /// </summary>
            public int CurRegionId { get; set; }
        }

        #endregion

        #endregion

        #region GridModel

        /// <summary>
        /// Drives the plan grid. It loads the plans into the "CustomPlanFilter" floating region,
        /// turns edited rows back into PlanFilterItemDef entries and persists them. It also opens
        /// the formula and sort editors and receives their results through registered messages.
        /// </summary>
        public class CustomPlanFilterGridModel : GridForm<ICustomPlanFilterGridProvider>
        {
            #region 服务对象

            /// <summary>
            /// Set again on every OnLoad. It supplies the working task id and the UserData
            /// dictionary that holds the snapshot and cache entries used by IsNeededReloadForm and
            /// RefreshCancelTotalCache.
            /// </summary>
            private IPFSServices _pfsServices;
            #endregion

            #region 方案窗体加载事件
            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);
                _pfsServices = Domain.FindModel<IPFSServices>();

                // The handlers are registered on every request, postbacks included, so that
                // results coming back from the popup windows reach this model.
                Register<MsgFormulaResultReturn>(OnGetFormula);
                Register<MsgSortResultReturn>(OnGetSortExpr);

                if (!IsPostBack)
                {
                    // The data source and the initial load are set up only on the first request.
                    GridDataSource = new CustomPlanFilterGridDataSouse();
                    // The id passed to LoadForm is the absolute value of a fresh GUID's hash, so
                    // it changes on each first load.
                    LoadForm(Math.Abs(Guid.NewGuid().GetHashCode()));
                    LoadData();
                }
            }
            #endregion

            #region Grid数据定义

            /// <summary>
            /// Builds a 3-row, 5-column layout. Row 1 holds the titles and row 2 is the editable
            /// template row that GridDataSource maps to the floating region. With ColCount 5 the
            /// loop runs m from 1 to 4, one column per title.
            /// </summary>
            public override GridData LoadGridData()
            {
                GridData data = new GridData();
                // The title order matches the cell keys "1" to "4" that LoadFormData fills and
                // SaveData reads: index, name, filter condition, sort condition.
                string[] colTitle = new[] { "序号", "方案名称", "筛选条件", "排序条件" };
                data.RowCount = 3;
                data.ColCount = colTitle.Length + 1;

                data.setColWidths(1, 50);
                data.setColWidths(2, 105);
                data.setColWidths(3, 230);
                data.setColWidths(4, 230);

                data.LockTopRow = 2;
                for (int m = 1; m < data.ColCount; m++)
                {
                    #region 第1行
                    GridCell cell04 = data.getCellEx(m, 1);
                    cell04.FontColor = HtmlColor.Parse("#000000");
                    cell04.BackColor = HtmlColor.Parse("buttonface");
                    cell04.HorzAlign = 3;
                    cell04.CanInput = false;
                    cell04.CanRead = true;
                    cell04.CanModify = false;
                    cell04.CanWrite = false;
                    // Because m never exceeds 4, each header cell gets colTitle[m - 1]. For
                    // example, column 3 gets the filter condition title.
                    cell04.ShowText = m > 4 ? null : colTitle[m - 1];
                    data.setCell(m, 1, cell04);
                    #endregion

                    #region 第2行
                    GridCell cell14 = data.getCellEx(m, 2);
                    cell14.FontColor = HtmlColor.Parse("#000000");
                    if (m == 1)
                    {
                        cell14.HorzAlign = 3;
                    }
                    else
                    {
                        cell14.HorzAlign = 1;
                    }
                    cell14.BackColor = HtmlColor.Parse("#FFFFFF");
                    cell14.CanInput = true;
                    cell14.CanRead = true;
                    // In the template row only the name (column 2) and the filter condition
                    // (column 3) are modifiable. The index and sort columns are not.
                    cell14.CanModify = (m == 2 || m == 3);
                    cell14.CanWrite = true;
                    cell14.DataType = 1;
                    data.setCell(m, 2, cell14);
                    #endregion
                }
                return data;
            }
            #endregion

            #region 表单数据定义
            /// <summary>
            /// Returns the form data for the "CustomPlanFilter" floating region, with one row per
            /// plan in the dictionary's enumeration order. Cells 1 to 4 carry the index, name,
            /// filter and sort expression. The sort cell also gets a readable title built from the
            /// region's field map.
            /// </summary>
            protected override FormData LoadFormData()
            {
                FormData formData = new FormData();
                CaltaFen.ROL.UI.Controls.Grid.FormDataFload floads = (CaltaFen.ROL.UI.Controls.Grid.FormDataFload)formData.Fload;
                CaltaFen.ROL.UI.Controls.Grid.FormDataFloadRegion floadRegion = (CaltaFen.ROL.UI.Controls.Grid.FormDataFloadRegion)floads["CustomPlanFilter"];

                // Must run before the row loop, because GetTitleBySortExpr looks up field titles
                // in the FieldDicInRegion map built here.
                StoreFieldInRegion();
                // If the profile has no plans, the provider's existing dictionary is left in place
                // rather than cleared.
                SetPlanFilterItemDic();
                // With no plans the returned FormData still contains the region, only without
                // rows.
                if (Provider.PlanFilterItemDic == null || Provider.PlanFilterItemDic.Count == 0)
                {
                    return formData;
                }

                // Index is the zero-based row position. IsExistErrorFormula turns it into the
                // client row number as Index + 3.
                int index = 0;
                foreach (var pair in Provider.PlanFilterItemDic)
                {
                    // Key holds the plan id, which SaveData uses to find the plan for Delete and
                    // Modify rows. ExData carries the whole PlanFilterItemDef alongside the cell
                    // values.
                    FormDataFloadRegionData floadRegionData = new FormDataFloadRegionData
                    {
                        Index = index,
                        ExtentInfo = new Dictionary<string, object> 
                        { 
                            { "ExData", pair.Value } 
                        },
                        Key = pair.Key,
                        ["1"] = {Value = pair.Value.PlanIndex},
                        ["2"] = {Value = pair.Value.PlanName},
                        ["3"] = {Value = pair.Value.PlanFilterExpr},
                        ["4"] = {Value = pair.Value.PlanSortExpr, Title = GetTitleBySortExpr(pair.Value.PlanSortExpr)}
                    };
                    floadRegion.Add(floadRegionData);

                    index++;
                }

                return formData;
            }

            private void SetPlanFilterItemDic()
            {
                // GetFormId throws when no form is active, so this method fails instead of
                // returning in that case.
                int formId = GetFormId();
                int userId = CaltaFen.Nep.Context.GetRolContext(Context).UserID;
                int regionId = Domain.FindModel<CustomPlanFilterFormModel>().Provider.CurRegionId;

                // Region 0, which comes from a missing query value, skips the profile lookup.
                if (formId <= 0 || regionId <= 0)
                {
                    return;
                }

                FilterSetDef filterTempDef = FilterSetProfileProvider.QueryProfile(userId, formId, regionId);
                if (filterTempDef != null && filterTempDef.PlanFilterItemDefs != null && filterTempDef.PlanFilterItemDefs.Count > 0)
                {
                    // The provider takes the profile's dictionary as it is. Later edits in
                    // SaveData change entries of this same dictionary.
                    Provider.PlanFilterItemDic = filterTempDef.PlanFilterItemDefs;
                }
            }

            /// <summary>
            /// Builds the code-to-title map of fields linked in the current region. Only data links
            /// whose LinkExpression parses as an integer count, and that number is the field id
            /// queried. For example, links "101" and "abc" yield one lookup, for field 101.
            /// </summary>
            private void StoreFieldInRegion()
            {
                CustomPlanFilterFormModel planFilterFormModel = Domain.FindModel<CustomPlanFilterFormModel>();
                if (planFilterFormModel == null || planFilterFormModel.Provider == null ||
                    planFilterFormModel.Provider.CurRegionId <= 0)
                {
                    return;
                }

                IRunTimeViewController rv =
                    ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                // Each missing prerequisite (region, view controller, links, definitions
                // controller) ends the method and leaves the previous map in place.
                if (rv == null) return;

                IList<DataLinkDefine> dataLinkList = rv.GetAllLinksInRegion(planFilterFormModel.Provider.CurRegionId);
                if (dataLinkList == null || dataLinkList.Count == 0)
                {
                    return;
                }

                IDataDefinitionsRuntimeController dataDefinitionsRuntimeController =
                    DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                if (dataDefinitionsRuntimeController == null) return;

                List<FieldDefine> fieldDefineList = new List<FieldDefine>();
                int targetNum;
                FieldDefine targetField;
                foreach (DataLinkDefine dataLink in dataLinkList)
                {
                    if (int.TryParse(dataLink.LinkExpression, out targetNum))
                    {
                        targetField = dataDefinitionsRuntimeController.QueryFieldDefine(targetNum);
                        fieldDefineList.Add(targetField);
                    }
                }

                Dictionary<string, string> temp = new Dictionary<string, string>();
                foreach (FieldDefine fieldDefine in fieldDefineList)
                {
                    // Two links that resolve to the same field code make Add throw an
                    // ArgumentException.
                    temp.Add(fieldDefine.Code, fieldDefine.Title);
                }

                // When the backing field is null the getter returns a throwaway empty dictionary,
                // so the Clear only matters for an existing map, which is emptied before being
                // replaced.
                Provider.FieldDicInRegion.Clear();
                Provider.FieldDicInRegion = temp;
            }

            /// <summary>
            /// Turns a stored sort expression into a readable one item by item. For example,
            /// "[A]+;[B]-" with A mapped to Amount and B to Name gives "[Amount]升序;[Name]降序". Items
            /// whose code is not in the region's field map are dropped.
            /// </summary>
            private string GetTitleBySortExpr(string sortExpr)
            {
                if (string.IsNullOrEmpty(sortExpr))
                {
                    return string.Empty;
                }

                string result = string.Empty;
                string[] items = sortExpr.Split(';');
                foreach (string item in items)
                {
                    int n1 = item.IndexOf('[');
                    int n2 = item.LastIndexOf(']');
                    // Requires a ']' after the '['. If only ']' is present, n1 is -1 and the code
                    // is taken from the start of the item. For example, "A]+" yields the code "A".
                    if (n1 < n2)
                    {
                        string itemCode = item.Substring(n1 + 1, n2 - n1 - 1);
                        string itemTitle;
                        if (Provider.FieldDicInRegion.TryGetValue(itemCode, out itemTitle))
                        {
                            result += "[" + itemTitle + "]";

                            // "+" is tested first, so an item containing both signs is labelled
                            // ascending. An item with neither sign gets the title alone.
                            if (item.Contains("+"))
                            {
                                result += "升序";
                            }
                            else if(item.Contains("-"))
                            {
                                result += "降序";
                            }
                            result += ";";
                        }
                    }
                }

                // Removes the trailing separator. When no item matched, the result is an empty
                // string.
                return result.TrimEnd(';');
            }

            #endregion

            #region 保存表单数据

            /// <summary>
            /// The message from SaveData, whether for success or failure, is shown through
            /// AlertMessage whenever it is not empty.
            /// </summary>
            protected override bool SaveFormData(FormData formData)
            {
                string resultMsg;
                bool result = SaveData(formData, out resultMsg);
                if (!string.IsNullOrEmpty(resultMsg))
                {
                    Provider.AlertMessage = resultMsg;
                }

                return result;
            }

            /// <summary>
            /// After the base class runs the command, a successful "save" reloads the grid so the
            /// renumbered and newly keyed plans are displayed.
            /// </summary>
            public override void Command()
            {
                base.Command();

                object commandResult = Provider.CommandResult;
                // CommandResult is cast to bool only after the null check, and only for the "save"
                // command.
                if (Provider.CommandName == "save" && commandResult != null && (bool)commandResult)
                {
                    try
                    {
                        ReloadFormData();
                    }
                    catch (Exception ex)
                    {
                        // A failure while reloading is reported to the browser through jAlert
                        // instead of being rethrown.
                        Domain.AfterScript += "jAlert('" + ex.Message + "')";
                    }
                }
            }

            /// <summary>
            /// Reloads the grid, clears the change flag and the focused cell position, then resets
            /// the save and move items on the toolbar.
            /// </summary>
            public void ReloadFormData()
            {
                LoadData();
                Provider.IsDataChange = false;
                Provider.FocusCellPosition = string.Empty;

                RefreshButtonState();
            }

            /// <summary>
            /// Applies the edited rows to Provider.PlanFilterItemDic and persists them. Conditions
            /// are validated before anything changes, so a bad condition leaves the dictionary
            /// untouched. Rows whose state is not Add, Delete or Modify are ignored. After the loop
            /// the plans are renumbered and written to the profile.
            /// </summary>
            private bool SaveData(FormData formData, out string resultMsg)
            {
                // This default message remains for a null formData and for the case where
                // UpdatePlanFilterProfile returns false.
                resultMsg = "保存失败！";
                if (formData == null)
                {
                    return false;
                }

                try
                {
                    FormDataFload floads = (FormDataFload)formData.Fload;
                    FormDataFloadRegion floadRegion = (FormDataFloadRegion)floads["CustomPlanFilter"];
                    // An empty region counts as success and neither renumbers nor writes the
                    // profile.
                    if (floadRegion.Count < 1)
                    {
                        resultMsg = "保存成功！";
                        return true;
                    }

                    string errorRowNumStr;
                    if (IsExistErrorFormula(floadRegion, out errorRowNumStr))
                    {
                        resultMsg = "筛选条件表达式错误！";
                        // The client script receives the comma-separated row numbers of the bad
                        // conditions, for example "3,5", so it can mark those cells.
                        Domain.AfterScript += "$.m('CustomPlanFilterGridModel').onUpdateErrorCellCss('" + errorRowNumStr + "');";
                        return false;
                    }

                    int i;
                    for (i = 0; i < floadRegion.Count; i++)
                    {
                        FormDataFloadRegionData regionData = (FormDataFloadRegionData)floadRegion[i];
                        FormDataFloadRegionData.StateCode state = (FormDataFloadRegionData.StateCode)regionData.State;

                        switch (state)
                        {
                            case FormDataFloadRegionData.StateCode.Add:

                                // An added row that lacks a name or a condition is discarded, and
                                // its slot in OrderedPlanDic is dropped too.
                                if (string.IsNullOrEmpty(regionData["2"].Value) || string.IsNullOrEmpty(regionData["3"].Value))
                                {
                                    if (Provider.OrderedPlanDic.ContainsKey(regionData.Index))
                                    {
                                        Provider.OrderedPlanDic.Remove(regionData.Index);
                                    }
                                }
                                else
                                {
                                    // The new id is one above the highest existing plan number.
                                    // For example, plan_0 and plan_3 give plan_4.
                                    string newPlanId = GetInsertRowKey();
                                    // Only an existing order slot for this row is rekeyed to the
                                    // new id; no slot is created here. When OrderedPlanDic is not
                                    // empty, UpdateStoreOrderByRegIndex keeps only plans that have
                                    // a slot.
                                    if (Provider.OrderedPlanDic.ContainsKey(regionData.Index))
                                    {
                                        Provider.OrderedPlanDic[regionData.Index] = newPlanId;
                                    }
                                    // A null or empty sort cell is stored as an empty string.
                                    string sortExpr = string.IsNullOrEmpty(regionData["4"].Value) ? string.Empty : regionData["4"].Value;
                                    PlanFilterItemDef dataInputFilterItemDef = new PlanFilterItemDef(newPlanId, string.Empty, regionData["2"].Value, regionData["3"].Value, sortExpr);
                                    Provider.PlanFilterItemDic.Add(newPlanId, dataInputFilterItemDef);
                                }

                                break;
                            case FormDataFloadRegionData.StateCode.Delete:
                                PlanFilterItemDef removedFilterPlan;
                                if (Provider.PlanFilterItemDic.TryGetValue(regionData.Key, out removedFilterPlan))
                                {
                                    Provider.PlanFilterItemDic.Remove(regionData.Key);
                                }

                                //方案都删除了，其在当前行上升移动后的次序数据对应的行，也要删除，因为引用的方案已不存在
                                if (Provider.OrderedPlanDic.ContainsKey(regionData.Index))
                                {
                                    Provider.OrderedPlanDic.Remove(regionData.Index);
                                }


                                break;
                            case FormDataFloadRegionData.StateCode.Modify:

                                PlanFilterItemDef dataInputFilterItemDefForMdfy;
                                // Rows whose key is not in the dictionary are skipped.
                                if (Provider.PlanFilterItemDic.TryGetValue(regionData.Key, out dataInputFilterItemDefForMdfy))
                                {
                                    string planName = regionData["2"].Value;
                                    string planFilterExpr = regionData["3"].Value;
                                    // Clearing the name or the condition of an existing plan
                                    // deletes the plan instead of saving it empty.
                                    if (string.IsNullOrEmpty(planName) || string.IsNullOrEmpty(planFilterExpr))
                                    {
                                        if (Provider.OrderedPlanDic.ContainsKey(regionData.Index))
                                        {
                                            Provider.OrderedPlanDic.Remove(regionData.Index);
                                        }
                                        Provider.PlanFilterItemDic.Remove(regionData.Key);
                                    }
                                    else
                                    {
                                        // Only cells flagged as modified are copied onto the
                                        // existing PlanFilterItemDef, which is changed in place.
                                        if (regionData["2"].Modified)
                                        {
                                            Provider.PlanFilterItemDic[regionData.Key].PlanName = planName;
                                        }

                                        if (regionData["3"].Modified)
                                        {
                                            Provider.PlanFilterItemDic[regionData.Key].PlanFilterExpr = planFilterExpr;
                                        }

                                        if (regionData["4"].Modified)
                                        {
                                            string sortExpr = string.IsNullOrEmpty(regionData["4"].Value) ? string.Empty : regionData["4"].Value;
                                            Provider.PlanFilterItemDic[regionData.Key].PlanSortExpr = sortExpr;
                                        }
                                    }
                                }
                              
                                break;
                        }
                    }

                    // Renumbering runs after every row has been applied, so that Add rows already
                    // carry their new ids in OrderedPlanDic.
                    UpdateStoreOrderByRegIndex();

                    // A region id of 0 makes this return false, and the save then reports the
                    // default failure message.
                    if (!UpdatePlanFilterProfile())
                    {
                        return false;
                    }

                    resultMsg = "保存成功！";
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception, including one from GetFormId, becomes the save message
                    // instead of propagating.
                    resultMsg = ex.Message;
                    return false;
                }
            }

            private void SendFilterMessage(string filterCondition, bool isShowAll)
            {
                // With isShowAll true and an empty condition the data input view is cleared of any
                // plan. Otherwise filterCondition carries the selected plan id.
                SendMessage(new DataInputFilterMSG("DataInput_TempFilter", filterCondition, isShowAll));
            }

            /// <summary>
            /// Checks the syntax of the filter conditions in Add rows, and in Modify rows of known
            /// plans whose condition cell changed. Empty conditions and Delete rows are not
            /// checked. The failing rows are collected as client row numbers (Index + 3); for
            /// example, Index 0 and 2 give "3,5".
            /// </summary>
            private bool IsExistErrorFormula(FormDataFloadRegion floadRegions, out string strErrorRowNum)
            {
                strErrorRowNum = string.Empty;
                for (int i = 0; i < floadRegions.Count; i++)
                {
                    FormDataFloadRegionData regionData = (FormDataFloadRegionData)floadRegions[i];

                    FormDataFloadRegionData.StateCode state =
                        (FormDataFloadRegionData.StateCode)regionData.State;

                    switch (state)
                    {
                        case FormDataFloadRegionData.StateCode.Add:
                            if (string.IsNullOrEmpty(regionData["3"].Value))
                            {
                                // Inside the switch, continue moves on to the next row of the for
                                // loop.
                                continue;
                            }

                            if (!CheckCondition(regionData["3"].Value))
                            {
                                string errorRowCode = (regionData.Index + 3).ToString(CultureInfo.InvariantCulture);

                                if (string.IsNullOrEmpty(strErrorRowNum))
                                {
                                    strErrorRowNum += errorRowCode;
                                }
                                else
                                {
                                    strErrorRowNum += "," + errorRowCode;
                                }
                            }

                            break;
                        case FormDataFloadRegionData.StateCode.Modify:
                            PlanFilterItemDef dataInputFilterItemDef;
                            if (Provider.PlanFilterItemDic.TryGetValue(regionData.Key, out dataInputFilterItemDef))
                            {
                                if (regionData["3"].Modified && !string.IsNullOrEmpty(regionData["3"].Value))
                                {
                                    if (!(CheckCondition(regionData["3"].Value)))
                                    {
                                        string errorRowCode = (regionData.Index + 3).ToString(CultureInfo.InvariantCulture);

                                        if (string.IsNullOrEmpty(strErrorRowNum))
                                        {
                                            strErrorRowNum += errorRowCode;
                                        }
                                        else
                                        {
                                            strErrorRowNum += "," + errorRowCode;
                                        }
                                    }
                                }
                            }

                            break;
                    }
                }

                return !string.IsNullOrEmpty(strErrorRowNum);
            }

            private void RefreshButtonState()
            {
                CustomPlanFilterToolbarModel customPlanFilterToolbarModel = Domain.FindModel<CustomPlanFilterToolbarModel>();
                customPlanFilterToolbarModel.SetItemState("save", true, false);
                customPlanFilterToolbarModel.SetItemState("upMove", true, true);
                customPlanFilterToolbarModel.SetItemState("downMove", true, true);
            }

            /// <summary>
            ///  刷新筛选方案缓存
            /// </summary>
            private void ReloadForm(int userId, int formId, int regionId)
            {
                string currentPlanId;
                bool hasSortExprInCurPlanId;
                // Refreshes the data input view only when IsNeededReloadForm detects a change that
                // affects the plan currently in use.
                bool isNeededReloadForm = IsNeededReloadForm(formId, regionId, out currentPlanId, out hasSortExprInCurPlanId);
                if (!isNeededReloadForm)
                {
                    return;
                }
                
                // The cancel-total state is adjusted before the filter message is sent.
                RefreshCancelTotalCache(regionId, hasSortExprInCurPlanId);
                
                DataInputFilterItemDefManager dataInputFilterItemDefManager = new DataInputFilterItemDefManager(userId, formId, regionId, Domain);
                // An empty currentPlanId means the used plan was removed, or no plans remain. The
                // temporary filter profile is deleted and the view is told to show all rows.
                if (string.IsNullOrEmpty(currentPlanId) || Provider.PlanFilterItemDic == null || Provider.PlanFilterItemDic.Count == 0)
                {
                    dataInputFilterItemDefManager.DeleteFilterPlanTempProfile();
                    SendFilterMessage(string.Empty, true);
                }
                else
                {
                    SendFilterMessage(currentPlanId, false);
                }
            }

            /// <summary>
            /// Uses two UserData entries: "CancelTotal_&lt;regionId&gt;" and
            /// "CancelTotalState_BeforePlanSort", a dictionary from region id text to the saved
            /// value. It does nothing unless the region's CancelTotal entry exists. For example,
            /// CancelTotal_7 = false with a sorted plan saves {"7": false} and sets CancelTotal_7
            /// to true. A later unsorted plan restores false and removes the key, because the entry
            /// was the only one.
            /// </summary>
            private void RefreshCancelTotalCache(int regionId, bool hasSortExpr)
            {
                if (_pfsServices == null || _pfsServices.UserData == null)
                {
                    return;
                }

                if (!_pfsServices.UserData.ContainsKey("CancelTotal_" + regionId))
                {
                    return;
                }

                bool isNeededSetObjState = false;
                object cancelTotalState_BeforePlanSort;
                if (_pfsServices.UserData.TryGetValue("CancelTotalState_BeforePlanSort", out cancelTotalState_BeforePlanSort))
                {
                    if (cancelTotalState_BeforePlanSort != null)
                    {
                        // With a sort expression, a non-null saved-state entry ends the method,
                        // whichever regions that entry covers.
                        if (hasSortExpr)
                        {
                            return;
                        }

                        var cancelTotalStateDic = cancelTotalState_BeforePlanSort as Dictionary<string, object>;
                        if (cancelTotalStateDic == null || cancelTotalStateDic.Count <= 0)
                        {
                            return;
                        }

                        object setState;
                        if (cancelTotalStateDic.TryGetValue(Convert.ToString(regionId), out setState) && setState != null)
                        {
                            _pfsServices.UserData["CancelTotal_" + regionId] = (bool) setState;

                            // The last restored entry removes the whole key. Otherwise only this
                            // region's entry is removed and the dictionary is written back.
                            if (cancelTotalStateDic.Count == 1)
                            {
                                _pfsServices.UserData.Remove("CancelTotalState_BeforePlanSort");
                            }
                            else
                            {
                                cancelTotalStateDic.Remove(Convert.ToString(regionId));
                                _pfsServices.UserData["CancelTotalState_BeforePlanSort"] = cancelTotalStateDic;
                            }
                        }
                        else
                        {
                            isNeededSetObjState = true;
                        }
                    }
                    else
                    {
                        isNeededSetObjState = true;
                    }
                }
                else
                {
                    isNeededSetObjState = true;
                }

                // The flag is set on every path without a usable saved value, but the state is
                // saved and CancelTotal forced to true only when the current plan has a sort
                // expression.
                if (isNeededSetObjState)
                {
                    if (hasSortExpr)
                    {
                        Dictionary<string, object> cancelTotalState_BeforePlanSortTemp =
                            cancelTotalState_BeforePlanSort as Dictionary<string, object> ?? new Dictionary<string, object>();
                        cancelTotalState_BeforePlanSortTemp[Convert.ToString(regionId)] =
                                                                _pfsServices.UserData["CancelTotal_" + regionId];
                        _pfsServices.UserData["CancelTotalState_BeforePlanSort"] =
                            cancelTotalState_BeforePlanSortTemp;
                        _pfsServices.UserData["CancelTotal_" + regionId] = true;
                    }
                }
            }


            /// <summary>
            /// Returns null when the cache key is absent or holds null.
            /// </summary>
            private Dictionary<string, FilterTempSetDef> OnGetFilterTempCacheArgs()
            {
                object dataInputRegFilterTempSetDefCache;
                if (!_pfsServices.UserData.TryGetValue("DataInputRegFilterTempSetDefCache", out dataInputRegFilterTempSetDefCache))
                {
                    return null;
                }

                if (dataInputRegFilterTempSetDefCache == null)
                {
                    return null;
                }

                // The cache may hold the typed dictionary DataInputFilterItemDefManager stores or an
                // object-valued one; the object form is converted entry by entry, entries that are
                // not FilterTempSetDef becoming null.
                var typedRegFilterTempSetDefCache = dataInputRegFilterTempSetDefCache as Dictionary<string, FilterTempSetDef>;
                if (typedRegFilterTempSetDefCache != null)
                {
                    // The typed dictionary is returned as the same instance. IsNeededReloadForm
                    // writes the dictionary back after editing it, which also stores a converted
                    // copy.
                    return typedRegFilterTempSetDefCache;
                }
                var regFilterTempSetDefCache = dataInputRegFilterTempSetDefCache as Dictionary<string, object>;
                var tmpRegFilterTempSetDefCache = new Dictionary<string, FilterTempSetDef>();
                foreach (var filterTempPair in regFilterTempSetDefCache)
                {
                    var filterTempDef = filterTempPair.Value as FilterTempSetDef;
                    tmpRegFilterTempSetDefCache.Add(filterTempPair.Key, filterTempDef);
                }


                return tmpRegFilterTempSetDefCache;
            }


            /// <summary>
            /// The key joins form and region, for example form 12 and region 7 give "12_7". The
            /// first call for a key only records a snapshot of the plans, if any exist, and returns
            /// false. Later calls replace the snapshot, then decide from the temp filter cache's
            /// UsedPlanId whether the view needs refreshing. They return true when no plans remain,
            /// when the used plan was removed, or when its name, filter or sort differs from the
            /// snapshot.
            /// </summary>
            private bool IsNeededReloadForm(int formId, int regionId, out string currentPlanId, out bool hasSortExpr)
            {
                currentPlanId = string.Empty;
                hasSortExpr = false;

                if (_pfsServices == null)
                {
                    return false;
                }

                bool isExistFilterPlan = Provider.PlanFilterItemDic != null && Provider.PlanFilterItemDic.Count > 0;

                string formAndRegConnKey = Convert.ToString(formId) + "_" + Convert.ToString(regionId);
                string refCondition = "DataInputRegFilterPlanFilterItemDefs_" + formAndRegConnKey;
                if (!_pfsServices.UserData.ContainsKey(refCondition))
                {
                    // When there are no plans nothing is stored, so the next call again counts as
                    // the first one.
                    if (isExistFilterPlan)
                    {
                        _pfsServices.UserData[refCondition] = Provider.PlanFilterItemDic;
                    }
                    return false;
                }


                // The stored value is the Dictionary<string, PlanFilterItemDef> of an earlier call,
                // or null when that call had no plans.
                var prevPlanFilterItemDef = _pfsServices.UserData[refCondition] as Dictionary<string, PlanFilterItemDef>;
                // The snapshot is replaced before the comparison, so the next call compares
                // against the current plans.
                _pfsServices.UserData[refCondition] = Provider.PlanFilterItemDic;

                var filterTempCache = OnGetFilterTempCacheArgs();
                if (filterTempCache == null || filterTempCache.Count == 0)
                {
                    return false;
                }

                if (!isExistFilterPlan)
                {
                    // With no plans left, the used plan id is cleared in the cache, and true is
                    // returned so that ReloadForm shows all rows.
                    if (filterTempCache.ContainsKey(formAndRegConnKey) && !string.IsNullOrEmpty(filterTempCache[formAndRegConnKey].UsedPlanId))
                    {
                        filterTempCache[formAndRegConnKey].UsedPlanId = null;
                        _pfsServices.UserData["DataInputRegFilterTempSetDefCache"] = filterTempCache;
                    }

                    return true;
                }

                if (!filterTempCache.ContainsKey(formAndRegConnKey))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(filterTempCache[formAndRegConnKey].UsedPlanId))
                {
                    return false;
                }

                // The used plan no longer exists; true is returned with currentPlanId left empty.
                if (!Provider.PlanFilterItemDic.ContainsKey(filterTempCache[formAndRegConnKey].UsedPlanId))
                {
                    return true;
                }

                bool isNeededReloadForm = false;
                currentPlanId = filterTempCache[formAndRegConnKey].UsedPlanId;

                if (prevPlanFilterItemDef != null && prevPlanFilterItemDef.ContainsKey(currentPlanId))
                {
                    var prevCurPlanFilterItemDef = (PlanFilterItemDef)prevPlanFilterItemDef[currentPlanId];
                    PlanFilterItemDef curPlanFilterItemDef = Provider.PlanFilterItemDic[currentPlanId];

                    bool isPlanNameSame = false;
                    bool isPlanFilterSame = false;
                    bool isPlanSortSame = false;

                    if (prevCurPlanFilterItemDef.PlanName == curPlanFilterItemDef.PlanName)
                    {
                        isPlanNameSame = true;
                    }
                    if (prevCurPlanFilterItemDef.PlanFilterExpr == curPlanFilterItemDef.PlanFilterExpr)
                    {
                        isPlanFilterSame = true;
                    }
                    if (prevCurPlanFilterItemDef.PlanSortExpr == curPlanFilterItemDef.PlanSortExpr)
                    {
                        isPlanSortSame = true;
                    }

                    if (!isPlanNameSame || !isPlanFilterSame || !isPlanSortSame)
                    {
                        isNeededReloadForm = true;
                    }

                    // hasSortExpr reflects the current plan's sort expression whether or not a
                    // change was found, and it is only set when the snapshot contains the plan.
                    if (!string.IsNullOrEmpty(curPlanFilterItemDef.PlanSortExpr))
                    {
                        hasSortExpr = true;
                    }

                }

                return isNeededReloadForm;
            }

            /// <summary>
            /// OrderedPlanDic maps a row index to a plan id. The plans are rebuilt in row-index
            /// order and renumbered from 1. For example, {0: plan_2, 1: plan_0, 3: plan_5} gives
            /// plan_2 "1", plan_0 "2" and plan_5 "3". Plans without a slot, and slots naming
            /// unknown ids, are dropped. An empty map leaves the plans and their indexes unchanged.
            /// </summary>
            private void UpdateStoreOrderByRegIndex()
            {
                if (Provider.OrderedPlanDic == null || Provider.OrderedPlanDic.Count == 0)
                {
                    return;
                }

                // Both bounds start at 0, so the scan always includes index 0 and also covers any
                // negative keys.
                int minRegionIndex = 0;
                int maxRegionIndex = 0;

                foreach (var pair in Provider.OrderedPlanDic)
                {
                    if (pair.Key < minRegionIndex)
                    {
                        minRegionIndex = pair.Key;
                    }
                    else if (pair.Key > maxRegionIndex)
                    {
                        maxRegionIndex = pair.Key;
                    }
                }

                Dictionary<string, PlanFilterItemDef> temp = new Dictionary<string, PlanFilterItemDef>();
                int sortIndex = 1;
                for (int i = minRegionIndex; i <= maxRegionIndex; i++)
                {
                    if (Provider.OrderedPlanDic.ContainsKey(i))
                    {
                        string planId = Provider.OrderedPlanDic[i];
                        if (Provider.PlanFilterItemDic.ContainsKey(planId))
                        {
                            PlanFilterItemDef itemDef = Provider.PlanFilterItemDic[planId];
                            itemDef.PlanIndex = Convert.ToString(sortIndex);  
                            temp.Add(planId, itemDef);

                            sortIndex++;
                        }
                    }
                }

                // Both maps are emptied before the rebuilt dictionary replaces the plans, so the
                // order slots are used only once per save.
                Provider.OrderedPlanDic.Clear();
                Provider.PlanFilterItemDic.Clear();
                Provider.PlanFilterItemDic = temp;
            }

            public void AfterMoveSaveData()
            {
                // Renumbers and persists after a move, then reloads the grid. The result of
                // UpdatePlanFilterProfile is not checked.
                UpdateStoreOrderByRegIndex();
                UpdatePlanFilterProfile();

                Domain.FindModel<CustomPlanFilterGridModel>().LoadData();
            }

            /// <summary>
            /// 保存筛选表达式方案更改
            /// </summary>
            public bool UpdatePlanFilterProfile()
            {
                // GetFormId throws when no form is active. A region id of 0, or a missing form
                // model, returns false without saving.
                int formId = GetFormId();

                CustomPlanFilterFormModel customPlanFilterFormModel = Domain.FindModel<CustomPlanFilterFormModel>();
                int regionId = 0;
                if (customPlanFilterFormModel != null)
                {
                    regionId = customPlanFilterFormModel.Provider.CurRegionId;
                }

                if (formId <= 0 || regionId <= 0)
                {
                    return false;
                }

                int userId = CaltaFen.Nep.Context.GetRolContext(Context).UserID;
                FilterSetDef filterTempDef = FilterSetProfileProvider.QueryProfile(userId, formId, regionId);
                // Only PlanFilterItemDefs is replaced, so the other settings of an existing
                // profile are saved back unchanged.
                filterTempDef = filterTempDef ?? new FilterSetDef();
                filterTempDef.PlanFilterItemDefs = Provider.PlanFilterItemDic;
                FilterSetProfileProvider.SaveProfile(userId, formId, regionId, filterTempDef);

                // Runs after the profile is saved, so any filter message sent reflects the stored
                // plans.
                ReloadForm(userId, formId, regionId);
                return true;
            }

            /// <summary>
            /// 表达式设置
            /// </summary>
            public void OnEditFormula()
            {
                try
                {
                    // GetFormId and GetTaskId throw when there is no form or task, and the catch
                    // below shows that error through jAlert.
                    int formId = GetFormId();
                    int taskId = GetTaskId();

                    if (formId > 0 && taskId > 0)
                    {
                        // Builds the builder's input for the current task and form as a filter
                        // expression, seeded with the last formula received in OnGetFormula. The
                        // input is passed through Domain.UserState["FormulaInputParam"], and the
                        // result returns as a MsgFormulaResultReturn.
                        FormulaAccessList prop = new FormulaAccessList(null, taskId, false, true, formId,
                                                                       ExprType.Filter);
                        prop.SetShowFormList(new List<int> { formId });

                        string formulaExpr = string.Empty;
                        if (!string.IsNullOrEmpty(Provider.FormulaExpr))
                        {
                            formulaExpr = Provider.FormulaExpr;
                        }
                        prop.Add(new FormulaAccess(formulaExpr, ExprType.Filter));
                        prop.SetIdentify(FilterIdentify);

                        Domain.UserState["FormulaInputParam"] = prop;

                        WebWindowDefine popWindowDef = new WebWindowDefine("公式生成器", ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=DataInput"), true)
                        {
                            FullScreen = true,
                            Name = FilterIdentify
                        };

                        SendMessage(new MSGWindowOpen(popWindowDef));
                    }
                }
                catch (Exception ex)
                {
                    Domain.AfterScript += "jAlert('" + ex.Message + "', '系统提示', null);";
                }
            }

            public void OnEditSortExpr()
            {
                ICustomPlanFilterFormProvider formProvider = Domain.FindModel<CustomPlanFilterFormModel>().Provider;
                int formId = GetFormId();
                int taskId = GetTaskId();

                // GetFormId and GetTaskId can throw here, and unlike OnEditFormula nothing catches
                // it. The window opens only when a region is set.
                if (formProvider.CurRegionId > 0 && formId > 0 && taskId > 0)
                {
                    string sortExpr = string.IsNullOrEmpty(Provider.SortExpr) ? "" : Provider.SortExpr;

                    // The sort expression goes into the query string URL-encoded.
                    string queryString = string.Format("?InputValue={0}&RegionId={1}&Domains=['DataInput']&TaskId={2}&FormId={3}&OpenSituation={4}",
                        HttpUtility.UrlEncode(sortExpr), formProvider.CurRegionId, taskId, formId, FilterIdentify);

                    // For example, sort "[A]+", region 7, task 3 and form 12 give a query string
                    // with InputValue=%5bA%5d%2b, RegionId=7, TaskId=3 and FormId=12. The result
                    // returns as a MsgSortResultReturn.
                    string webPage = ModelPage.ResolveControlUrl("~/Modules/Common/SortFieldSetting/SortSetting.ascx" + queryString);
                    WebWindowDefine popWindowDef = new WebWindowDefine("排序设置", webPage, true)
                    {
                        Name = "SortSetting",
                        Width = 520,
                        Height = 550,
                        Buttons = "close"
                    };
                    SendMessage(new MSGWindowOpen(popWindowDef));
                }
            }

            /// <summary>
            /// Checks the condition syntax against the working task and active form. The checker's
            /// message is discarded, so callers only learn whether the condition passed.
            /// </summary>
            private bool CheckCondition(string conditonArgs)
            {
                int formId = GetFormId();
                IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, _pfsServices.WorkingTask.ID, formId);

                string msg;
                bool isRight = checker.CheckConditionSyntax(conditonArgs, out msg);
                if (!isRight)
                {
                    return false;
                }

                return true;
            }

            private void OnGetFormula(object sender, MsgFormulaResultReturn msg)
            {
                if (msg.FormulaAccessList == null)
                {
                    return;
                }

                // Only results tagged with FilterIdentify are accepted, and only the first formula
                // in the list is taken.
                if (msg.FormulaAccessList.IdentifyFlag == FilterIdentify)
                {
                    Provider.FormulaExpr = msg.FormulaAccessList.FormulaList[0].FormulaExpr;
                    Provider.IsFormulaSet = true;
                }
            }

            private void OnGetSortExpr(object sender, MsgSortResultReturn msg)
            {
                if (msg == null)
                {
                    return;
                }

                // Results from other sort windows are ignored because their flag differs.
                if (msg.IdentifyFlag == FilterIdentify)
                {
                    Provider.SortExpr = msg.SortExpr;
                    Provider.IsSortSet = true;
                }
            }

            /// <summary>
            /// Never returns 0. A missing selector or an inactive form throws instead, which
            /// callers such as SaveData turn into a message.
            /// </summary>
            private int GetFormId()
            {
                IFormSelector formSelector = Domain.FindModel<IFormSelector>();
                int formId = 0;
                if (formSelector != null && formSelector.ActiveFormId > 0)
                {
                    formId = formSelector.ActiveFormId;
                }

                if (formId == 0)
                {
                    throw new Exception("获取当前表单时出错！");
                }

                return formId;
            }

            /// <summary>
            /// Like GetFormId, this either returns a positive task id or throws.
            /// </summary>
            private int GetTaskId()
            {
                int taskId = 0;

                if (_pfsServices != null && _pfsServices.WorkingTask != null && _pfsServices.WorkingTask.ID > 0)
                {
                    taskId = _pfsServices.WorkingTask.ID;
                }

                if (taskId == 0)
                {
                    throw new Exception("获取当前任务时出错！");
                }

                return taskId;
            }

            /// <summary>
            /// Keys are expected to look like "plan_&lt;number&gt;". Despite its name, minId holds
            /// the largest number found. plan_0 alone gives plan_1, and an empty dictionary gives
            /// plan_0. A key without '_' or without a numeric suffix makes this throw.
            /// </summary>
            private string GetInsertRowKey()
            {
                if (Provider.PlanFilterItemDic == null || Provider.PlanFilterItemDic.Count == 0)
                {
                    return "plan_0";
                }

                int minId = 0;
                foreach (var pair in Provider.PlanFilterItemDic)
                {
                    string[] tmps = pair.Key.Split('_');
                    int itemId = Convert.ToInt32(tmps[1]);
                    if (itemId > minId)
                    {
                        minId = itemId;
                    }
                }

                return "plan_" + (minId + 1).ToString(CultureInfo.InvariantCulture);
            }

            #endregion
        }
        #endregion

        #region GridProvider
        /// <summary>
        /// Holds the grid's state across requests. The collection getters return a new empty
        /// instance while the backing field is null without storing it, so anything added to that
        /// instance is lost until a setter assigns a real collection.
        /// </summary>
        public class CustomPlanFilterGridProvider : GridProvider, ICustomPlanFilterGridProvider
        {
            private Dictionary<string, UserFormulaItem> _planFormulaDic;
            private Dictionary<string, PlanFilterItemDef> _planFilterItemDic;
            /// <summary>
            /// Filled from outside this model; UpdateStoreOrderByRegIndex consumes it and clears
            /// it.
            /// </summary>
            private Dictionary<int, string> _orderedPlanDic;
            private List<int> _errorCellRowNumList;
            private Dictionary<string, string> _fieldDicInRegion;

            /// <summary>
            /// Set by OnGetFormula and used to seed the formula builder the next time it opens.
            /// </summary>
            public string FormulaExpr { get; set; }

            public bool IsFormulaSet { get; set; }

            /// <summary>
            /// Set by OnGetSortExpr and passed URL-encoded to the sort setting window.
            /// </summary>
            public string SortExpr { get; set; }

            public bool IsSortSet { get; set; }

            public string FocusCellPosition { get; set; }

            public Dictionary<int, string> OrderedPlanDic
            {
                get
                {
                    return _orderedPlanDic ?? new Dictionary<int, string>();
                }
                set
                {
                    _orderedPlanDic = value;
                }
            }

            public Dictionary<string, UserFormulaItem> PlanFormulaDic
            {
                get
                {
                    return _planFormulaDic ?? new Dictionary<string, UserFormulaItem>();
                }
                set
                {
                    _planFormulaDic = value;
                }
            }

            public Dictionary<string, PlanFilterItemDef> PlanFilterItemDic
            {
                get
                {
                    return _planFilterItemDic ??
                           new Dictionary<string, PlanFilterItemDef>();
                }
                set
                {
                    _planFilterItemDic = value;
                }
            }

            /// <summary>
            /// ReloadFormData resets it to false after each successful reload.
            /// </summary>
            public new bool IsDataChange { get; set; }

            public List<int> ErrorCellRowNumList
            {
                get
                {
                    return _errorCellRowNumList ?? new List<int>();
                }
                set
                {
                    _errorCellRowNumList = value;
                }
            }

            public Dictionary<string, string> FieldDicInRegion
            {
                get
                {
                    return _fieldDicInRegion ?? new Dictionary<string, string>();
                }
                set
                {
                    _fieldDicInRegion = value;
                }
            }
        }
        #endregion

        #region GridDataSouce
        /// <summary>
        /// Tells the grid which cells belong to the plan region. Row 2 forms the "CustomPlanFilter"
        /// region of the TABLE_RESZIE_TABLE kind, anchored at column 0. Columns below 5 link to
        /// data ids equal to the column number, which match the cell keys "1" to "4" of the form
        /// data; for example, cell (2, 3) links to "3", the filter condition. The attribute methods
        /// and LoadGridData do nothing.
        /// </summary>
        public class CustomPlanFilterGridDataSouse : IGridDataSource, ITDAttributeAdapter
        {
            private readonly string[] _attributeNames = new[] 
            {
                "fIdentity"
            };

            public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
            {
                return null;
            }

            public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
            {
            }

            public bool IsPermillage { get; set; }

            public string GetRegionId(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum.Equals(2))
                {
                    return "CustomPlanFilter";
                }
                return null;
            }

            public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum.Equals(2) && colNum < 5)
                {
                    return colNum.ToString(CultureInfo.InvariantCulture);
                }
                return null;
            }

            public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum.Equals(2) && colNum.Equals(0))
                {
                    return "CustomPlanFilter";
                }
                return null;
            }

            public string GetRegionKind(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum.Equals(2))
                {
                    return DataRegionKind.TABLE_RESZIE_TABLE.ToString();
                }
                return null;
            }

            public string[] AttributeNames
            {
                get { return _attributeNames; }
            }

            public GridData LoadGridData()
            {
                return null;
            }
        }
        #endregion

        #region 工具栏
        /// <summary>
        /// Adds eight grid actions, from row insertion through save to close. No click handler is
        /// passed, so the buttons are handled outside this class.
        /// </summary>
        public class CustomPlanFilterToolbarModel : WebToolbar
        {
            private const string Target = "default";
            private const string Group = "customPlanFilter";

            private const string BeforeInsert = "beforeInsert";
            private const string AfterInsert = "afterInsert";
            private const string Delete = "delete";
            private const string UpMove = "upMove";
            private const string DownMove = "downMove";
            private const string Refresh = "refresh";
            private const string Save = "save";
            private const string Close = "close";

            public override void OnLoad(HttpContext context)
            {
                base.OnLoad(context);

                #region button

                AddToolItem(true, BeforeInsert, "前插一行", Target, "Icon_AddLine_Before", Group, null);
                AddToolItem(true, AfterInsert, "后插一行", Target, "Icon_AddLine_After", Group, null);
                AddToolItem(true, Delete, "删行", Target, "datainput-deleterow", Group, null);
                AddToolItem(true, UpMove, "上移", Target, "Icon_MoveUp", Group, null);
                AddToolItem(true, DownMove, "下移", Target, "Icon_MoveDown", Group, null);
                AddToolItem(true, Refresh, "刷新", Target, "datainput-redo", Group, null);
                AddToolItem(true, Save, "保存", Target, "Icon_Save", Group, null);
                AddToolItem(true, Close, "关闭", Target, "datainput-close", Group, null);

                #endregion
                // The initial states of refresh, save and close are set only on the first request.
                // RefreshButtonState later changes save and the move items.
                if (!IsPostBack)
                {
                    SetItemState(Refresh, true, true);
                    SetItemState(Save, true, false);
                    SetItemState(Close, true, true);
                    Update();
                }
            }

            private void AddToolItem(bool canClick, string name, string title, string target, string imgCss, string group, ToolBarItemClick onClick)
            {
                ToolItem delToolItem = new ToolItem();
                delToolItem.CanClick = canClick;
                delToolItem.Name = name;
                delToolItem.Title = title;
                delToolItem.Target = target;
                delToolItem.ImageCssClass = imgCss;
                delToolItem.Group = group;
                // Close is the only item floated to the right.
                if (name == Close)
                {
                    delToolItem.FloatRight = true;
                }
                AddItem(delToolItem, onClick);
            }
        }
        #endregion
    }
}
