/*
 * Hosts a data-input filter form for a text column and handles its callbacks. On the first
 * request, Page_Load wires the form control to its model and provider types and copies the
 * dataLinkId and curRegionId query values into the control's options. The model's OnLoad collects
 * the column's distinct values into the provider and restores the values saved in the user's
 * temporary filter profile as the default selection. Command then serves client actions: it saves
 * or deletes the filter item, the plan or the sort setting, and sends a message to other models.
 * The provider interface carries the shared state between the model and the client.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataInput.Plugin;
using System;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.UI.Common.SortFieldSetting;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Logic;
using CaltaFen.ROL.UI.Model.Util;
using System.Web;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 基本数据录入插件之筛选计划页面
    /// </summary>
    [UsingModels(typeof(FilterCharTypeFormModel))]
    public class FilterCharType : ModelUserControl
    {
        #region 常量定义

        /// <summary>
        /// 当前域
        /// </summary>
        private const string Domains = "['DataInput']";
        /// <summary>
        /// 记录数据链接Id常量名
        /// </summary>
        private const string DataLinkIdConst = "DataLinkId";
        /// <summary>
        /// 当前地区Id常量名
        /// </summary>
        private const string CurRegionIdConst = "CurRegionId";

        #endregion

        #region 变量声明

        /// <summary>
        /// js存放路径
        /// </summary>
        protected string BaseJsUrl;

        /// <summary>
        /// 字符型表筛选的表单控件
        /// </summary>
        protected WebFormControl FilterCharTypeFormId;

        #endregion

        #region 页面事件

        /// <summary>
        /// 页面加载时触发事件
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">空的参数</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The form is configured only on the first request; postbacks skip this block.
            if (IsPostBack)
                return;

            this.BaseJsUrl = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/Filter/");
            this.FilterCharTypeFormId.Domains = Domains;
            this.FilterCharTypeFormId.ModelName = "FilterCharTypeFormModel";
            this.FilterCharTypeFormId.ModelType = TypeUtil.GetTypeName(typeof(FilterCharTypeFormModel));
            this.FilterCharTypeFormId.ProviderType = TypeUtil.GetTypeName(typeof(IFilterCharTypeFormProvider));
            this.FilterCharTypeFormId.ClientModelDefine = "Client_FilterCharTypeForm";
            // Each query value is added only when it is non-empty, and it is passed on as the raw
            // string without any numeric check here.
            if (!string.IsNullOrEmpty(this.Request.QueryString["dataLinkId"]))
            {
                this.FilterCharTypeFormId.Options.Add(DataLinkIdConst, this.Request.QueryString["dataLinkId"]);
            }
            if (!string.IsNullOrEmpty(this.Request.QueryString["curRegionId"]))
            {
                this.FilterCharTypeFormId.Options.Add(CurRegionIdConst, this.Request.QueryString["curRegionId"]);
            }
        }

        #endregion

        #region 设置字符型表model的provider

        /// <summary>
        /// 字符型表筛选的provider
        /// </summary>
        public class FilterCharTypeFormProvider : WebFromProvider, IFilterCharTypeFormProvider
        {
            private Dictionary<string, string> _columnData;

            #region IFilterCharTypeFormProvider 成员

            /// <summary>
            /// 数据链接Id
            /// </summary>
            public int DataLinkId
            {
                // A DataLinkId of 0 makes both Command and SetColumnInfo return without doing
                // anything.
                get;
                set;
            }

            /// <summary>
            /// 当前地区Id
            /// </summary>
            public int CurRegionId
            {
                get;
                set;
            }

            /// <summary>
            /// 列标识
            /// </summary>
            public string ColumnFlag 
            {
                get;
                set;
            }

            /// <summary>
            /// 默认选择的项
            /// </summary>
            public HashSet<string> DefaultSelected 
            { 
                get; 
                set; 
            }

            /// <summary>
            /// 筛选计划Id
            /// </summary>
            public string FilterPlanId
            {
                // Set by the client and used by the "setPlan" command, which saves it as the
                // temporary plan and sends it in the message.
                get;
                set;
            }

            /// <summary>
            /// 是否初始化列数据（字段的值）信息
            /// </summary>
            public bool IsInitColumnData 
            { 
                get; 
                set; 
            }

            /// <summary>
            /// 关联的数据链接Id
            /// </summary>
            public int AssociatedDataLinkId
            {
                get;
                set;
            }

            /// <summary>
            /// 列数据（字段的值）信息
            /// </summary>
            public Dictionary<string, string> ColumnData
            {
                get
                {
                    // While the backing field is null, each read returns a new empty dictionary.
                    // Callers can therefore read Count without a null check, but entries added to
                    // that returned dictionary are not kept.
                    if (this._columnData == null)
                    {
                        return new Dictionary<string, string>();
                    }
                    return this._columnData;
                }
                set
                {
                    this._columnData = value;
                }
            }

            /// <summary>
            /// 是否初始化数据区的高度
            /// </summary>
            public bool IsInitDataDivHeight
            {
                get;
                set;
            }

            #endregion
        }

        #endregion

        #region 设置字符型表model

        /// <summary>
        /// 字符型表筛选model
        /// </summary>
        public class FilterCharTypeFormModel : WebForm<IFilterCharTypeFormProvider>
        {
            #region 相关上下文环境

            /// <summary>
            /// Both controllers are fetched once per model instance. SetColumnInfo and
            /// AddAssociatedDataLink use them to resolve data links and field definitions.
            /// </summary>
            private readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            private readonly IDataDefinitionsRuntimeController _runtimeController =  DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            #endregion

            #region 构造函数

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="name">名称</param>
            /// <param name="scopeCode">范围代码</param>
            public FilterCharTypeFormModel(string name, ScopeCode scopeCode)
                : base(name, scopeCode)
            {
            }

            #endregion

            #region 重写call back command加载时的事件

            public override void OnLoad(System.Web.HttpContext context)
            {
                base.OnLoad(context);
                if (IsPostBack)
                    return;

                // The order matters. SetDefaultSelected checks Provider.ColumnData, which
                // SetColumnInfo fills, so saved selections are restored only when column values
                // were found.
                this.Provider.IsInitDataDivHeight = true;
                this.SetColumnInfo();
                this.SetDefaultSelected();
            }
            #endregion

            #region 重写call back command

            /// <summary>
            /// 客户端请求的call back command
            /// </summary>
            public override void Command()
            {
                //1:获得当前表单Id
                int formId = this.GetFormId();
                // GetFormId throws instead of returning 0 when there is no active form. The other
                // two checks return silently when the region or data link id was never set.
                if (formId <= 0 || this.Provider.CurRegionId <= 0 || this.Provider.DataLinkId <= 0)
                {
                    return;
                }

                //创建除录入Manager
                DataInputFilterItemDefManager dataInputManager = new DataInputFilterItemDefManager(Nep.Context.GetRolContext(this.Context).UserID,
                    formId, this.Provider.CurRegionId, this.Domain);

                //2：进行不同客户操作的区分处理
                switch (this.Provider.CommandName)
                {
                    case "submit"://确认筛选
                        //首先判断是否选择全部，全都未选，除外。
                        int resultState;//结果标识
                        string filterCondition;//筛选表达式
                        // A false result means no column flag or an empty selection. Otherwise
                        // resultState is 1 when every value was picked, or 2 when an INLIST
                        // condition was built for a subset.
                        if (!this.IsExistFilterCondition(this.Provider.CommandArgs, out resultState, out filterCondition))
                        {
                            return;
                        }

                        switch (resultState)
                        {
                            // Picking every value is treated as no filter. The stored item for
                            // this data link is deleted and an empty show-all message is sent.
                            case 1://显示全部

                                //删除Profile中数据链接中的所有显示的列
                                dataInputManager.DeleteFilterTempItemProfile(Convert.ToString(this.Provider.DataLinkId));
                                this.SendFilterMessage(string.Empty, true);
                                break;
                            case 2://根据筛选的结果进行显示

                                if (string.IsNullOrEmpty(filterCondition))
                                {
                                    return;
                                }

                                //判断该条件是否符合语法规则
                                if (!CheckCondition(filterCondition))
                                {
                                    return;
                                }

                                // The condition is stored as a "char" temp item keyed by the data
                                // link id. GetStorageItems later reads it back to restore the
                                // checked values.
                                FilterItemDef item = new FilterItemDef();
                                item.CurrentCondition = filterCondition;
                                item.DataLinkId = Convert.ToString(this.Provider.DataLinkId);
                                item.DataType = "char";
                                dataInputManager.SaveFilterTempItemProfile(item);

                                // The message carries the raw semicolon-separated selection, not
                                // the INLIST expression, with showAll false.
                                this.SendFilterMessage(this.Provider.CommandArgs, false);
                                break;
                            default:
                                break;
                        }

                        break;
                    case "clearItem"://事件项的清空
                        dataInputManager.DeleteFilterTempItemProfile(Convert.ToString(this.Provider.DataLinkId));
                        this.SendFilterMessage(string.Empty, true);
                        break;
                    // This clears the temporary plan for the whole manager scope, not for a single
                    // data link.
                    case "clearPlan"://能清空的计划Id
                        dataInputManager.DeleteFilterPlanTempProfile();
                        this.SendFilterMessage(string.Empty, true);
                        break;
                    case "setPlan":
                        //利用当前计划Id保存profile
                        dataInputManager.SaveFilterPlanTempProfile(this.Provider.FilterPlanId);
                        this.SendFilterMessage(this.Provider.FilterPlanId, false);
                        break;
                    // An empty sort expression is ignored. Otherwise it is saved together with the
                    // data link id and broadcast.
                    case "sort":
                        if (!string.IsNullOrEmpty(this.Provider.CommandArgs))
                        {
                            CaltaFen.ROL.BLL.SortItemDef sortItem = new BLL.SortItemDef(this.Provider.CommandArgs, Convert.ToString(this.Provider.DataLinkId));
                            dataInputManager.SaveSortTempItemProfile(sortItem);
                            SendSortMessage(this.Provider.CommandArgs);
                        }
                        break;
                    default:
                        break;
                }
            }

            #endregion

            #region 方法

            /// <summary>
            /// 暴露消息出去
            /// </summary>
            /// <param name="filterCondition">筛选条件</param>
            private void SendFilterMessage(string filterCondition, bool isShowAll)
            {
                // Other models listening for the "DataInput_TempFilter" name get the condition
                // text and the show-all flag.
                this.SendMessage(new DataInputFilterMSG("DataInput_TempFilter", filterCondition, isShowAll));
            }

            /// <summary>
            /// 是否存在筛选条件
            /// </summary>
            /// <param name="selectedArgs">页面上选择的列名称集合</param>
            /// <param name="resultState">结果标识</param>
            /// <param name="filterCondition">筛选条件</param>
            /// <returns>是否成功</returns>
            private bool IsExistFilterCondition(string selectedArgs, out int resultState, out string filterCondition)
            {
                // Both out values are set before any exit, so a false return gives resultState -1
                // and an empty condition.
                filterCondition = string.Empty;
                resultState = -1;

                if (string.IsNullOrEmpty(this.Provider.ColumnFlag) || string.IsNullOrEmpty(selectedArgs))
                {
                    return false;
                }
                string[] selectedColumns = selectedArgs.Split(';');
                if (selectedColumns.Length <= 0)
                {
                    return false;
                }
                // Only the counts are compared, not the names. For example, three known values
                // with "a;b;c" gives state 1. If ColumnData was never filled, its count is 0 and
                // any selection goes on to build a condition.
                if (selectedColumns.Length == this.Provider.ColumnData.Count)
                {
                    resultState = 1;
                    return true;
                }
                // Each value is put between double quotes exactly as given. For example,
                // ColumnFlag "T[F]" with the selection "a;b" gives INLIST(T[F],"a","b").
                filterCondition = "INLIST(" + this.Provider.ColumnFlag;
                for (int i = 0; i < selectedColumns.Length; i++)
                {
                    filterCondition += ",\"" + selectedColumns[i] + "\"";
                }
                filterCondition += ")";
                resultState = 2;
                return true;
            }

            /// <summary>
            /// 判断该条件的语法是否符合规则
            /// </summary>
            /// <param name="conditonArgs">查询的表达式</param>
            /// <returns>是否符合规则</returns>
            private bool CheckCondition(string conditonArgs)
            {
                int formId = this.GetFormId();
                IPFSServices curPFSSV = this.Domain.FindModel<IPFSServices>();
                // The checker is built for the working task of the PFS services and for the active
                // form.
                IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(this.Context, curPFSSV.WorkingTask.ID, formId);
                string message;
                bool hasError = checker.CheckConditionSyntax(conditonArgs, out message);
                // A true result from CheckConditionSyntax is treated as valid. False appends an
                // alert to Domain.AfterScript, which the client runs, and rejects the condition.
                if (!hasError)
                {
                    this.Domain.AfterScript += "jAlert('请检查筛选条件表达式是否正确！', '系统提示', null);";
                    return false;
                }
                else
                {
                    return true;
                }
            }

            #region 设置页面上的默认选择列

            /// <summary>
            /// 设置列默认选中
            /// </summary>
            private void SetDefaultSelected()
            {
                HashSet<string> selectedColumns = this.GetStorageItems();
                // DefaultSelected is assigned only when both saved items and column values exist.
                // Otherwise it keeps whatever value it already had.
                if (selectedColumns == null || selectedColumns.Count <= 0)
                {
                    return;
                }

                if (this.Provider.ColumnData == null || this.Provider.ColumnData.Count <= 0)
                {
                    return;
                }

                this.Provider.DefaultSelected = selectedColumns;
            }

            #endregion

            #region 获得profile中的存储项

            /// <summary>
            /// 获得Profile中的存储项
            /// </summary>
            /// <returns>存储项的信息集合</returns>
            private HashSet<string> GetStorageItems()
            {
                int currentFormId = this.GetFormId();
                // GetFormId has already thrown if there is no active form, so this mainly rejects
                // a missing region id. Because OnLoad calls this method, that exception surfaces
                // on the first load.
                if (this.Provider.CurRegionId <= 0 || currentFormId <= 0)
                {
                    throw new Exception("获取表中列信息时出错！");
                }

                DataInputFilterItemDefManager dataInputManager = new DataInputFilterItemDefManager(
                       Nep.Context.GetRolContext(this.Context).UserID, currentFormId, this.Provider.CurRegionId, this.Domain);
                FilterItemDef item;
                // With no saved item for this data link, nothing is preselected.
                if (!dataInputManager.HasFilterTempItemProfile(Convert.ToString(this.Provider.DataLinkId), out item))
                {
                    return null;
                }

                //若没有存储项或者不是inlist类型表达式
                if (!item.CurrentCondition.Substring(0, 6).ToUpper().Equals("INLIST"))
                {
                    return null;
                }

                HashSet<string> storageItems = new HashSet<string>();

                //对其进行解析，固定格式
                int fIndex = item.CurrentCondition.IndexOf(',');
                int lIndex = item.CurrentCondition.LastIndexOf(')');
                // Throws when the last ')' does not come after the first comma.
                if (fIndex >= lIndex)
                {
                    throw new Exception("筛选条件设置出错！");
                }
                string nameArgs = item.CurrentCondition.Substring(fIndex + 1, lIndex - fIndex - 1);
                // The outer quotes are removed and the values are split on "," between quotes, so
                // commas inside a value stay part of it.
                if (nameArgs.Length >= 2 && nameArgs.StartsWith("\"") && nameArgs.EndsWith("\""))
                {
                    nameArgs = nameArgs.Substring(1, nameArgs.Length - 2);
                }
                string[] names = nameArgs.Split(new string[] { "\",\"" }, StringSplitOptions.None);
                for (int i = 0; i < names.Length; i++)
                {
                    // Each piece is already the text between the quotes, as in "a" -> a.
                    string txt = names[i];
                    storageItems.Add(txt);
                }
                return storageItems;
            }
            #endregion

            #region 根据输入的字母语法域获得相关表信息

            /// <summary>
            /// 是否有关联字段名
            /// </summary>
            /// <param name="linkExpression">链接表达式</param>
            /// <param name="associatedFieldName">返回关联字段名</param>
            /// <returns>是否有关联字段名</returns>
            private bool HasAssociatedFieldName(string linkExpression, out string associatedFieldName)
            {
                // Takes the text between the first '[' and the first ']'. For example, "TAB[CODE]"
                // gives CODE. It returns false when '[' is not before ']', including when neither
                // character is present (both are -1).
                associatedFieldName = string.Empty;
                if (string.IsNullOrEmpty(linkExpression))
                {
                    return false;
                }
                int fIndex = linkExpression.IndexOf('[');
                int lIndex = linkExpression.IndexOf(']');
                if (fIndex >= lIndex)
                {
                    return false;
                }

                associatedFieldName = linkExpression.Substring(fIndex + 1, lIndex - fIndex - 1);
                return true;
            }

            /// <summary>
            /// 向查询中添加关联数据列
            /// </summary>
            /// <param name="dataQuery">数据查询</param>
            /// <param name="dataLinkDef">当前选定的数据链接定义</param>
            /// <param name="associatedDataLinkDef">关联的数据链接定义（输出）</param>
            /// <param name="captionLookupColumn">标题列索引设置（输出，key是datalinkId;value是列索引）</param>
            /// <returns>添加是否成功</returns>
            private IDataTable AddAssociatedDataLink(IDataQuery dataQuery, DataLinkDefine dataLinkDef,
                    ref DataLinkDefine associatedDataLinkDef, ref Dictionary<int, int> captionLookupColumn)
            {
                //判断能否查询到数据，使用关联的数据的列
                string associatedFieldName;
                // Only a link expression that names a bracketed field can be matched against
                // another link in the region.
                if (!this.HasAssociatedFieldName(dataLinkDef.LinkExpression, out associatedFieldName))
                {
                    return null;
                }

                IList<DataLinkDefine> linkDefs = this._runTimeViewControl.GetAllLinksInRegion(this.Provider.CurRegionId);
                if (linkDefs == null || linkDefs.Count <= 0)
                {
                    return null;
                }

                // The current link is added as a query column before the search, so the query
                // returns it even if no match is found.
                dataQuery.AddColumn(dataLinkDef);
                int linkFormId;
                FieldDefine relDefine;

                // The first link that has a numeric field id, a known field type and a code equal
                // to the associated name is chosen. It replaces ColumnFlag with TableName[Code],
                // joins the query and, when it has a selector view, gets a caption lookup column
                // stored under its link id. The loop then stops.
                foreach (DataLinkDefine ldef in linkDefs)
                {
                    //另一个链接的表达式也须为数字
                    if (!int.TryParse(ldef.LinkExpression, out linkFormId))
                    {
                        continue;
                    }

                    relDefine = _runtimeController.QueryFieldDefine(linkFormId);
                    if (relDefine == null)
                    {
                        continue;
                    }

                    if(relDefine.Type == FieldType.ftUnknown)
                    {
                        continue;
                    }

                    if (relDefine.Code != associatedFieldName)
                    {
                        continue;
                    }

                    associatedDataLinkDef = ldef;
                    this.Provider.AssociatedDataLinkId = ldef.ID;
                    this.Provider.ColumnFlag = relDefine.TableName + "[" + relDefine.Code + "]";
                    dataQuery.AddColumn(ldef);
                    if (ldef.SelectorViewID <= 0)
                    {
                        break;
                    }

                    int captionColumn = dataQuery.AddComplexCaptionLookupColumn(relDefine, ldef.SelectorViewID);
                    captionLookupColumn.Add(ldef.ID, captionColumn);
                    break;
                }
                // The query runs even when nothing matched. In that case the caller's empty
                // DataLinkDefine and the empty caption map are left as they were, so
                // GetDataByAssociatedDataLink returns null.
                return dataQuery.ExecuteQuery(this.Context);

            }

            /// <summary>
            /// 获得关联的数据表中的相关数据
            /// </summary>
            /// <param name="dataTable">数据表</param>
            /// <param name="associatedDataLink">关联的数据链接</param>
            /// <param name="captionLookupColumn">标题列索引设置		Key: DataLinkId		Value: Index</param>
            /// <returns>输出实体数据集字段值</returns>
            private Dictionary<string, string> GetDataByAssociatedDataLink(IDataTable dataTable,
                DataLinkDefine associatedDataLink,
                Dictionary<int, int> captionLookupColumn)
            {
                // Returns null when there are no rows, no link or no caption column. So an
                // associated link without a selector view never yields column data.
                if (dataTable == null || dataTable.Count <= 0 || associatedDataLink == null || captionLookupColumn == null || captionLookupColumn.Count <= 0)
                {
                    return null;
                }

                Dictionary<string, string> columnData = new Dictionary<string, string>();
                string txt;
                for (int j = 0; j < dataTable.Count; j++)
                {
                    IDataRow row = dataTable[j];

                    if (associatedDataLink.SelectorViewID <= 0)
                    {
                        continue;
                    }

                    // The key is the stored value and the value is the caption text found at the
                    // lookup index. Rows with an empty value or caption are skipped, and the first
                    // caption seen for each value wins.
                    txt = row.GetAsString(associatedDataLink);
                    if (string.IsNullOrEmpty(txt))
                    {
                        continue;
                    }

                    int columnIndex;
                    if (captionLookupColumn.TryGetValue(associatedDataLink.ID, out columnIndex))
                    {
                        if (columnIndex <= 0)
                        {
                            continue;
                        }

                        string columnText = row.GetAsString(columnIndex);
                        if (string.IsNullOrEmpty(columnText) || string.IsNullOrEmpty(txt))
                        {
                            continue;
                        }

                        if (!columnData.ContainsKey(txt))
                        {
                            columnData.Add(txt, columnText);
                        }
                    }
                }

                return columnData;
            }

            #endregion

            #region 根据数据链接创建列数据的信息

            /// <summary>
            /// 设置列的字段信息
            /// </summary>
            private void SetColumnInfo()
            {
                // Three things are needed here: a data link id, the PFS services model and the
                // entity selector. The query is scoped by the data area, the working task and the
                // selector's entity keys.
                if (this.Provider.DataLinkId <= 0)
                {
                    return;
                }

                IPFSServices pfs = this.Domain.FindModel<IPFSServices>();
                IEntitySelector selector = this.Domain.FindModel<IEntitySelector>();
                if (pfs == null || selector == null)
                {
                    return;
                }

                //2:根据数据链接获得表达式的相关信息
                DataLinkDefine currentDataLinDef = this._runTimeViewControl.QueryDataLinkDefine(this.Provider.DataLinkId);
                if (currentDataLinDef == null)
                {
                    return;
                }

                IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(this.Context);
                dataQuery.DataAreaCode = pfs.DataAreaCode;
                dataQuery.DefaultTaskId = pfs.WorkingTask.ID;
                dataQuery.MasterKeys = selector.EntityKeys;
                IDataTable dataTable = null;
                Dictionary<string, string> columnData = new Dictionary<string, string>();

                //2.1:当前数据表的链接表达式（若为ufc，则链接当前表，否则链接关联的表）
                int currentEntityId;
                // A numeric link expression is a field id in the current table and is read
                // directly. Any other expression goes through the associated link found in the
                // region.
                if (int.TryParse(currentDataLinDef.LinkExpression, out currentEntityId))
                {
                    FieldDefine relDefine = this._runtimeController.QueryFieldDefine(currentEntityId);
                    if (relDefine == null)
                    {
                        return;
                    }

                    this.Provider.ColumnFlag = relDefine.TableName + "[" + relDefine.Code + "]";
                    dataQuery.AddColumn(currentDataLinDef);
                    dataTable = dataQuery.ExecuteQuery(this.Context);

                    //3:构建相关表格的数据
                    if (dataTable != null && dataTable.Count > 0)
                    {
                        for (int i = 0; i < dataTable.Count; i++)
                        {
                            IDataRow row = dataTable[i];
                            // Only null texts are skipped, so empty strings are kept once. Keys
                            // use the row index, so dropped duplicates leave gaps. For example,
                            // rows x, y, x give column0=x and column1=y.
                            string text = row.GetAsString(currentDataLinDef);

                            if (text == null)
                            {
                                continue;
                            }

                            if (!columnData.ContainsValue(text))
                            {
                                columnData.Add("column" + Convert.ToString(i), text);
                            }
                        }
                    }
                }
                else
                {
                    //判断能否查询到数据，使用关联的数据的列
                    Dictionary<int, int> captionLookupColumn = new Dictionary<int, int>();
                    // This empty placeholder is replaced only when AddAssociatedDataLink finds a
                    // matching link.
                    DataLinkDefine associatedDataLinkDef = new DataLinkDefine();

                    dataTable = this.AddAssociatedDataLink(dataQuery, currentDataLinDef, ref associatedDataLinkDef, ref captionLookupColumn);
                    columnData = this.GetDataByAssociatedDataLink(dataTable, associatedDataLinkDef, captionLookupColumn);
                }

                //设置列的列数据信息
                if (columnData == null || columnData.Count <= 0)
                {
                    return;
                }
                this.Provider.ColumnData = columnData;
                this.Provider.IsInitColumnData = true;
            }

            #endregion

            #region 获得formId

            /// <summary>
            /// 获得FormId
            /// </summary>
            /// <returns>formId</returns>
            private int GetFormId()
            {
                IFormSelector formCtrl = this.Domain.FindModel<IFormSelector>();
                int currentFormId = 0;
                // Returns a positive form id or throws. It throws when there is no IFormSelector
                // model or its ActiveFormId is not positive, so callers never receive 0.
                if (formCtrl != null && formCtrl.ActiveFormId > 0)
                {
                    currentFormId = formCtrl.ActiveFormId;
                }

                if (currentFormId == 0)
                {
                    throw new Exception("获取当前表单时出错！");
                }

                return currentFormId;
            }
            #endregion

            #region 发送排序消息

            /// <summary>
            /// 发送排序消息
            /// </summary>
            /// <param name="sortExpr">页面上传递过来的表达式</param>
            private void SendSortMessage(string sortExpr)
            {
                // Other models listening for the "DataInput_SortItem" name get the expression as
                // the page sent it.
                this.SendMessage(new MsgSortItemSetted(sortExpr, "DataInput_SortItem"));
            }
            #endregion

            #endregion

        }

        #endregion

        #region 定义接口
        /// <summary>
        /// 字符型表筛选的provider
        /// </summary>
        [ModelProvider(typeof(FilterCharTypeFormProvider))]
        public interface IFilterCharTypeFormProvider : IWebFormProvider
        {
            /// <summary>
            /// 当前地区Id
            /// </summary>
            int CurRegionId
            {
                get;
                set;
            }

            /// <summary>
            /// 数据链接Id
            /// </summary>
            int DataLinkId
            {
                get;
                set;
            }

            /// <summary>
            /// 关联的数据链接Id
            /// </summary>
            int AssociatedDataLinkId
            {
                get;
                set;
            }

            /// <summary>
            /// 列标识
            /// </summary>
            string ColumnFlag
            {
                get;
                set;
            }

            /// <summary>
            /// 列数据（字段的值）信息
            /// </summary>
            Dictionary<string, string> ColumnData
            {
                // Keys are "column" plus the row index for direct links, or the stored value for
                // associated links. Values are the texts shown for selection.
                get;
                set;
            }

            /// <summary>
            /// 默认选择的项
            /// </summary>
            HashSet<string> DefaultSelected
            {
                get;
                set;
            }

            /// <summary>
            /// 筛选计划Id
            /// </summary>
            string FilterPlanId
            {
                get;
                set;
            }

            /// <summary>
            /// 是否初始化列数据（字段的值）信息
            /// </summary>
            bool IsInitColumnData
            {
                get;
                set;
            }

            /// <summary>
            /// OnLoad sets this to true on the first load, alongside the column and selection
            /// setup.
            /// </summary>
            bool IsInitDataDivHeight { get; set; }
        }
        #endregion
    }
}
