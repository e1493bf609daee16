/*
 * Drives a card-style record editor made of a form model, a toolbar and a grid model that shows
 * one data row of a region's card input template at a time. The form model turns a "LoadData"
 * command into a LoadDataMsg, which the grid model (registered for it in OnLoad) handles by
 * storing the operate type and reloading. Loading lazily resolves the template, the master keys
 * and the auto-executed formula scheme, fetches the row through CardInputHelper, records row
 * navigation state on the provider and marks links read-only. Saving writes through
 * CardInputHelper, picks a neighbour row after a delete and runs the formula scheme.
 * Provider.IsDataSaved ties the two paths: after a failed save, only "Cancel" reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.StaticNames;
using com.miletra.expression.common;
using com.miletra.grid;
using CaltaFen.ROL.UI.Plugin;
using System.Collections;
using Blob = CaltaFen.ROL.DataAccess.Blob;

namespace CaltaFen.ROL.UI.DataInput.CardInput
{
    /// <summary>
    /// Carries the operate type from CardInputFormModel.Command to CardInputGridModel.OnLoadData,
    /// which compares it with "Cancel" and stores it as Provider.OperateType for the helper calls.
    /// </summary>
    class LoadDataMsg
    {
        public LoadDataMsg(string operateType)
        {
            this.OperateType = operateType;
        }

        public string OperateType { get; set; }
    }

    #region Provider
    public class CardInputFormProvider : WebFromProvider, ICardInputFormProvider
    {

    }
    #endregion Provider

    #region Model
    [ModelAttribute]
    public class CardInputFormModel : WebForm<ICardInputFormProvider>
    {
        public CardInputFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {

            }
        }

        /// <summary>
        /// Only "LoadData" is handled here, and CommandArgs becomes the operate type unchanged.
        /// </summary>
        public override void Command()
        {
            if (Provider.CommandName.Equals("LoadData"))
            {
                SendMessage(new LoadDataMsg(Provider.CommandArgs));
            }
        }
    }
    #endregion Model

    #region Tool Bar
    [ModelAttribute]
    public class CardInputToolbarModel : WebToolbar
    {
        /// <summary>
        /// The ten items are added on every load, postback included, each clickable and with a null
        /// click handler; Update runs only on the first load.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            this.AddToolbarItem("ItemAppend", "新建", string.Empty, "Icon_New_Item", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemDelete", "删除", string.Empty, "Icon_DeleteItem", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemCancel", "取消", string.Empty, "Icon_Undo", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemSave", "保存", string.Empty, "Icon_Save", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemRefresh", "刷新", string.Empty, "Icon_Refresh", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemMoveToFirst", "首张", string.Empty, "Icon_FirstItem", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemMoveToPrev", "上张", string.Empty, "Icon_PreItem", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemMoveToNext", "下张", string.Empty, "Icon_NextItem", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemMoveToLast", "末张", string.Empty, "Icon_LastItem", "none", "default", 0, true, null);
            this.AddToolbarItem("ItemClose", "关闭", string.Empty, "Icon_Close", "none", "default", 0, true, null);

            if (!this.IsPostBack)
                this.Update();
        }

        /// <summary>
        /// Copies the arguments into a ToolItem and registers it with the given handler through
        /// AddItem.
        /// </summary>
        private void AddToolbarItem(string name, string title, string group, string imageCss, string itemStyle, string target, int width, bool canClick, ToolBarItemClick onClick)
        {
            ToolItem toolItem = new ToolItem()
            {
                Name = name,
                Title = title,
                Group = group,
                ImageCssClass = imageCss,
                Style = itemStyle,
                Target = target,
                Width = width,
                CanClick = canClick
            };
            this.AddItem(toolItem, onClick);
        }
    }
    #endregion Tool Bar

    #region Grid
    /// <summary>
    /// Holds the card grid's row navigation and edit state, which CardInputGridModel reads and
    /// writes during load, save and command handling.
    /// </summary>
    public class CardInputGridProvider : GridProvider, ICardInputGridProvider
    {
        /// <summary>
        /// Task, period, data area, entity, form and region ids taken from UserState
        /// "CardInputParams" on first load; the grid model's private key properties read straight
        /// from it.
        /// </summary>
        public BasicParams BasicParams { get; set; }

        /// <summary>
        /// CurRowKey is both input and output of each load and save; LoadFormData copies the old
        /// value into PrevRowKey before replacing it.
        /// </summary>
        public string PrevRowKey { get; set; }
        public string CurRowKey { get; set; }
        public string OperateType { get; set; }

        /// <summary>
        /// Filled by LoadFormData from CardInputHelper.GetFormData; SaveFormData treats CurRowIndex
        /// as 1-based when it indexes DataRowKeys after a delete.
        /// </summary>
        public int DataRowCount { get; set; }
        public int CurRowIndex { get; set; }
        public List<string> DataRowKeys { get; set; }

        /// <summary>
        /// Maps a data link id, as a string, to its read-only flag; it is the same dictionary
        /// instance the grid model fills in SetDataLinkReadOnly.
        /// </summary>
        public Dictionary<string, object> DataLinkEditable { get; set; }

        /// <summary>
        /// Set true at the start of every LoadFormData and after a successful save, false when a
        /// save throws; OnLoadData reloads only while it is true, unless the operate type is
        /// "Cancel".
        /// </summary>
        public bool IsDataSaved { get; set; }
        public bool IsFormReadOnly { get; set; }
    }
    #endregion Grid

    #region Model\Grid
 
    /// <summary>
    /// Also implements IPFSFormEditor; of its members, read-only marking, the attachment events and
    /// the auto-properties carry state, and the others throw NotSupportedException.
    /// </summary>
    [ModelAttribute]
    public class CardInputGridModel : GridForm<ICardInputGridProvider>, IPFSFormEditor
    {
        /// <summary>
        /// Zero means not resolved yet. CardInputFormId caches here once a positive id is found;
        /// DefaultSchemeId stays 0 when no scheme qualifies, so its search runs again on every
        /// access.
        /// </summary>
        private int _cardInputFormId = 0;
        private int _defaultSchemeId = 0;
        /// <summary>
        /// Built on first use by MasterKeys and then reused for every load, save and formula run of
        /// this instance.
        /// </summary>
        private NameValueSet _masterKeys = null;

        /// <summary>
        /// The editor model found in the domain by OnLoad; when present, the attachment events are
        /// taken from it instead of from this model's own fields.
        /// </summary>
        private IPFSFormEditor _default = null;

        private int TaskId
        {
            get { return Provider.BasicParams.TaskId; }
        }
        private string Period
        {
            get { return Provider.BasicParams.Period; }
        }
        private string DataArea
        {
            get { return Provider.BasicParams.DataArea; }
        }
        private string EntityKey
        {
            get { return Provider.BasicParams.EntityKey; }
        }
        private int DependentFormId
        {
            get { return Provider.BasicParams.FormId; }
        }

        /// <summary>
        /// Resolved from the data region named by BasicParams.DataRegId. The two ArgumentException
        /// messages are jAlert scripts, one for a missing region and one for a region with no card
        /// template.
        /// </summary>
        private int CardInputFormId
        {
            get
            {
                if (this._cardInputFormId <= 0)
                {
                    DataRegionDefine dataRegionDefine = this.RunTimeViewCtrl.QueryDataRegionDefine(Provider.BasicParams.DataRegId);
                    if (dataRegionDefine == null)
                    {
                        throw new ArgumentException(string.Format("jAlert('获取区域【{0}】对象时出错！', '提示', null);", Provider.BasicParams.DataRegId));
                    }
                    if (dataRegionDefine.CardInputFormID <= 0)
                    {
                        throw new ArgumentException(string.Format("jAlert('区域【{0}|{1}】未设置卡片录入模板！', '提示', null);", dataRegionDefine.ID, dataRegionDefine.Title));
                    }
                    this._cardInputFormId = dataRegionDefine.CardInputFormID;
                }
                return this._cardInputFormId;
            }
        }

        /// <summary>
        /// 获得录入数据区域的表间公式方案
        /// </summary>
        private int DefaultSchemeId
        {
            // Takes the first task scheme, in the order GetAllFormulaSchemeDefines returns them,
            // that the user may read and whose AutoExecute is true; with none the result is 0,
            // which makes FormulaCalc do nothing.
            get
            {
                if (this._defaultSchemeId <= 0)
                {
                    //选择区域默认表间公式方案
                    IRunTimeViewCtlWithAuthority runTimeViewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(this.Context);
                    ICollection<FormulaSchemeDefine> schemeDefines = runTimeViewCtl.GetAllFormulaSchemeDefines(this.TaskId);
                    foreach (FormulaSchemeDefine schemeDefine in schemeDefines)
                    {
                        if (DataAuthority.CanReadScheme(this.Context, schemeDefine.ID))
                        {
                            if (this._defaultSchemeId <= 0 && schemeDefine.AutoExecute == true)
                            {
                                this._defaultSchemeId = schemeDefine.ID;
                                break;
                            }
                        }
                    }
                }
                return this._defaultSchemeId;
            }
        }
        /// <summary>
        /// 获取当前实体维度的维度值信息
        /// </summary>
        private NameValueSet MasterKeys
        {
            get
            {
                return this._masterKeys ?? (this._masterKeys = CardInputHelper.CreateMasterKeys(this.Context, this.TaskId, this.EntityKey, this.Period));
            }
        }

        /// <summary>
        /// Each access calls the factory's NewInstance and asks it for the runtime view controller;
        /// nothing is cached here.
        /// </summary>
        private IRunTimeViewController RunTimeViewCtrl
        {
            get
            {
                return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            }
        }

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // Looked up on every load, postback included, because the attachment event properties
            // depend on it.
            this._default = base.Domain.FindModel<IPFSFormEditor>();
            if (!IsPostBack)
            {
                // Both checks guard the as-cast: a missing key or a value of another type leaves
                // BasicParams unchanged, and a null then stops the load below.
                if (Domain.UserState.ContainsKey("CardInputParams") && Domain.UserState["CardInputParams"] is BasicParams)
                {
                    Provider.BasicParams = Domain.UserState["CardInputParams"] as BasicParams;
                }
                if (Provider.BasicParams == null)
                {
                    // The script alerts and closes the 'CardInput' window when the dialog returns
                    // true; returning here also skips the LoadDataMsg registration at the end of
                    // the method.
                    Domain.AfterScript += "jAlert('获取卡片录入基础参数时出错！', '系统提示', function(result) { if (result) $.ui.window.close('CardInput'); });";
                    return;
                }

                // The grid data source is bound to the card template before the form and its first
                // row are loaded.
                GridDataSource = new GridDataDaoSource(CardInputFormId);
                GridDataSource.IsPermillage = DataOptions.UseGroupingForNumber;

                LoadForm(CardInputFormId);
                LoadData();
            }

            // Registered on every request, postback included, so a LoadDataMsg from the form model
            // reaches this grid.
            Register<LoadDataMsg>(OnLoadData);
        }

        private void OnLoadData(object sender, LoadDataMsg msg)
        {
            // After a failed save only "Cancel" may reload, so navigating does not discard the
            // rejected input; the operate type is stored before LoadData so the helper sees it.
            if (Provider.IsDataSaved || msg.OperateType.Equals("Cancel"))
            {
                Provider.OperateType = msg.OperateType;
                LoadData();
            }
        }

        /// <summary>
        /// Parses the card template's stored binary layout into grid data.
        /// </summary>
        public override GridData LoadGridData()
        {
            FormDefine formDefine = RunTimeViewCtrl.QueryFormById(CardInputFormId);
            return GridData.bytesToGrid(formDefine.BinaryData);
        }

        protected override FormData LoadFormData()
        {
            // Set before anything else, so any load, even one that fails, clears the blocked state
            // left by an earlier failed save.
            Provider.IsDataSaved = true;

            FormData formData = new FormData();

            try
            {
                // rowKey starts as the current key and comes back as the key of the row actually
                // loaded for the operate type; the row count, index, key list and fmlDataLinkId
                // are filled by the helper.
                int dataRowCount, curRowIndex;
                List<string> rowKeys = new List<string>();

                string rowKey = Provider.CurRowKey;

                ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(this.Context);
                // Links computed by the default formula scheme within this template; they are made
                // read-only further down.
                List<int> dataLinkIds = access.GetAutoCalcDataLinks(TaskId, DefaultSchemeId, CardInputFormId);

                // Field ids bound to financial extraction links, passed to the helper together
                // with the auto-calc links.
                List<int> financialFields = GetFinancialFields();

                List<int> fmlDataLinkId = new List<int>();//浮动区域中的链接

                formData = CardInputHelper.GetFormData(Context, MasterKeys, TaskId, CardInputFormId,
                    DataArea, ref rowKey,
                    Provider.OperateType, out dataRowCount,
                    out curRowIndex, rowKeys, dataLinkIds, financialFields, ref fmlDataLinkId);

                // The old key is kept before it is replaced, so after a successful load the
                // provider holds both the previous and the newly loaded row key.
                Provider.PrevRowKey = Provider.CurRowKey;
                Provider.CurRowKey = rowKey;
                Provider.DataRowCount = dataRowCount;
                Provider.CurRowIndex = curRowIndex;
                Provider.DataRowKeys = rowKeys;

                bool isReadOnly = IsFormReadOnly();
                Provider.IsFormReadOnly = isReadOnly;

                // A read-only form marks every link of the template read-only and skips the
                // formula-based marking below.
                if (isReadOnly)
                {
                    this.SetFormLinksReadOnly();
                    return formData;
                }

                //表间公式只设置未设置焦点区的只读属性
                foreach (int dataLinkId in dataLinkIds)
                {
                    SetDataLinkReadOnly(dataLinkId, true);
                }

                //仅当系统选项允许被公式运行修改时，才设置浮动区公式中公式对应的链接只读(表间公式是存储在设计参数中,所以
                //在参数变化后不会自动重新设置只读属性)
                bool cellAllEdit = CaltaFen.ROL.SystemOption.EfdcSysOption.EfdcCellAllEdit;
                // With EfdcCellAllEdit on, these links are set editable, except links whose
                // EditMode is Null, which SetDataLinkReadOnly leaves unchanged.
                foreach (int dataLinkId in fmlDataLinkId)
                {
                    SetDataLinkReadOnly(dataLinkId, !cellAllEdit);
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown through AlertMessage; the returned formData is whatever was
                // assigned before the throw, an empty FormData if the helper itself failed.
                Provider.AlertMessage = ex.Message;
            }
            return formData;
        }

        /// <summary>
        /// Read-only when the dependent form is read-only for this task, period, area and entity,
        /// when amounts are shown converted, or when a historical data version is viewed. The two
        /// UserState flags must hold bool values when present, or the cast throws.
        /// </summary>
        private bool IsFormReadOnly()
        {
            IDictionary<string, string> keyWithRes = null;
            bool isReadonly = DataInputCommon.IsFormReadOnly(DependentFormId, Context, TaskId,
                Period, DataArea, EntityKey,true, ref keyWithRes);

            bool isAmountConverted = Domain.UserState.ContainsKey("AmountConverted") && (bool)Domain.UserState["AmountConverted"];
            bool isViewHistoryData = Domain.UserState.ContainsKey("IsViewHistoryDataVer") && (bool)Domain.UserState["IsViewHistoryDataVer"];

            return (isReadonly || isAmountConverted || isViewHistoryData);
        }

        /// <summary>
        /// 获取财务链接列表
        /// </summary>
        /// <returns></returns>
        private List<int> GetFinancialLinks()
        {
            // Returns an empty list when no extraction URL is configured or the extraction helper
            // returns null; otherwise it returns the helper's list itself.
            var result = new List<int>();
            string strUrl = CaltaFen.ROL.SystemOption.EfdcSysOption.EfdcHttpUrl;
            if (string.IsNullOrEmpty(strUrl))
            {
                return result;
            }

            var finance = CWExtractionInterface.Extraction.ExtractionFactory.CreateExtractionHelper();
            finance.ExtractionContext = this.Context;

            var temp = finance.GetCwDataLinks(this.TaskId, this.Period, this.DataArea, this.EntityKey, this.DependentFormId);
            if (temp == null)
            {
                return result;
            }

            return temp;
        }

        /// <summary>
        /// 获取财务字段列表
        /// </summary>
        /// <returns></returns>
        private List<int> GetFinancialFields()
        {
            // Each link's LinkExpression is read as a field id. Non-numeric expressions are
            // skipped and repeats dropped, so expressions "12", "12" and "7" give [12, 7].
            List<int> dataLinkIds = GetFinancialLinks();
            List<int> fieldIds = new List<int>();
            if (dataLinkIds == null || dataLinkIds.Count == 0)
            {
                return fieldIds;
            }
            
            foreach(int dataLinkId in dataLinkIds)
            {
                DataLinkDefine dataLink = RunTimeViewCtrl.QueryDataLinkDefine(dataLinkId);
                int field = 0;

                if (int.TryParse(dataLink.LinkExpression, out field))
                {
                    if (!fieldIds.Contains(field))
                    {
                        fieldIds.Add(field);
                    }
                }
            }

            return fieldIds;
        }

        private void SetFormLinksReadOnly()
        {
            // Covers every link in the card template, not only the formula links.
            IList<DataLinkDefine> weiXinLinksInForm = RunTimeViewCtrl.GetAllLinksInForm(CardInputFormId);

            //表间公式只设置未设置焦点区的只读属性
            foreach (DataLinkDefine dataLink in weiXinLinksInForm)
            {
                SetDataLinkReadOnly(dataLink.ID, true);
            }
        }

        /// <summary>
        /// Returns false for null input or on any exception, and true once the save, the delete
        /// navigation and the formula run have all completed.
        /// </summary>
        protected override bool SaveFormData(FormData formData)
        {
            if (formData == null)
            {
                return false;
            }

            #region 操作对话框提示字
            // Any operate type other than "Delete" is reported with the save wording.
            string operateNote = Provider.OperateType.Equals("Delete") ? "删除" : "保存";
            #endregion 操作对话框提示字

            try
            {
                IRunTimeViewController runTimeViewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                DataRegionDefine dataRegionDefine = runTimeViewCtrl.QueryDataRegionDefine(Provider.BasicParams.DataRegId);

                string rowKey = Provider.CurRowKey;

                // rowKey goes in as the current row; the helper may return a different key, which
                // becomes CurRowKey.
                CardInputHelper.SaveFormData(formData, Context, MasterKeys, TaskId, CardInputFormId, DataArea, dataRegionDefine, ref rowKey,
                    Provider.OperateType,true);
                Provider.CurRowKey = rowKey;

                if (Provider.OperateType.Equals("Delete"))
                {
                    //删除记录后刷新页面
                    string tmpRowKey;
                    // Moves to a neighbour of the deleted row, with CurRowIndex taken as 1-based:
                    // with 3 keys and CurRowIndex 3, index 2 is the last, so key [1] is chosen;
                    // with CurRowIndex 1, index 0 also picks key [1]; if the list held only this
                    // row, the key becomes empty.
                    int count = Provider.DataRowKeys.Count;
                    int index = Provider.CurRowIndex - 1;
                    if (count > 1)
                    {
                        if (index == count - 1)
                        {
                            tmpRowKey = Provider.DataRowKeys[index - 1];
                        }
                        else
                        {
                            tmpRowKey = Provider.DataRowKeys[index + 1];
                        }
                    }
                    else
                    {
                        tmpRowKey = string.Empty;
                    }
                    Provider.CurRowKey = tmpRowKey;
                }
                // Runs inside the try, so a formula failure is reported through the failure alert
                // and leaves IsDataSaved false.
                FormulaCalc();

                Provider.IsDataSaved = true;
                // Assignment replaces any earlier AfterScript; the appended script clears the 'rV'
                // attribute of the grid's attached cell when one exists.
                Domain.AfterScript = string.Format("jAlert('{0}成功！', '系统提示', null);", operateNote);
                Domain.AfterScript += "var grid = $.m(\"CardInputGridModel\")._grid; if(grid && grid.attachedCell) grid.attachedCell.attr('rV','');";
                return true;
            }
            catch (Exception ex)
            {
                Provider.IsDataSaved = false;
                // The message is HTML-encoded and then escaped as a JavaScript string, so it can
                // sit inside the single-quoted jAlert argument.
                Domain.AfterScript = string.Format("jAlert('{0}失败！<br/>{1}', '系统提示', null);", operateNote,
                    HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(ex.Message)));
                return false;
            }
        }

        #region 自动运行表间公式方案
        /// <summary>
        /// 执行公式运算
        /// </summary>
        private void FormulaCalc()
        {
            // Skipped when no readable auto-execute scheme exists or automatic calculation on save
            // is off; otherwise the scheme runs once, not as a manual run, restricted to the
            // dependent form and evaluated over this entity's master keys.
            if (DefaultSchemeId <= 0 || !DataOptions.RunAutoCalcOnFormSave)
            {
                return;
            }
            IFormulaRunner runner = DefaultDataAccessProvider.NewFormulaRunner(Context);
            FmlCalcParams param = new FmlCalcParams(TaskId, DefaultSchemeId);
            param.RunFormId = DependentFormId;
            param.RunManualCalc = false;

            string entityDimName = DataInputCommon.GetEntityDimName(Context,TaskId,false);

            runner.Prepare(DataArea, param, entityDimName);

            runner.Execute(MasterKeys);
        }
        #endregion
        #region 附件功能

        public override void Command()
        {
            // base.Command runs first, and only the two attachment commands are handled here.
            // CommandArgs is converted to a JsonObject from its string form; a missing DataLinkId
            // becomes 0, and a non-numeric one makes int.Parse throw.
            base.Command();
            if (Provider.CommandName.Equals("QueryAttachedFile") || Provider.CommandName.Equals("DownloadAttachedFile"))
            {
                JsonObject jsonObj = Provider.CommandArgs == null ? null : (JsonObject)Provider.CommandArgs.ToString();
                if (jsonObj == null)
                {
                    return;
                }
                string fileGuids = jsonObj["FileGuids"] == null ? null : jsonObj["FileGuids"].ToString();  
                string strDataLinkId = jsonObj["DataLinkId"] == null ? "0" : jsonObj["DataLinkId"].ToString();
                string rowKeys = jsonObj["RowKeys"] == null ? null : jsonObj["RowKeys"].ToString();
                this.DealWithAttachedFile(Provider.CommandName, fileGuids, rowKeys, int.Parse(strDataLinkId));
            }
        }

        private void DealWithAttachedFile(string actionName, string fileGuids, string rowKeys, Int32 dataLinkId)
        {
            // An appended record has no stored row yet, so only other operate types fall back to
            // the current row key.
            if (string.IsNullOrEmpty(rowKeys) && !this.Provider.OperateType.Equals("Append"))
            {
                rowKeys = this.Provider.CurRowKey;
            }
            IDataDefinitionsRuntimeController dataDefinitionspCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IRunTimeViewController runTimeViewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            DataLinkDefine dataLink = runTimeViewCtrl.QueryDataLinkDefine(dataLinkId);
            if (dataLink == null)
            {
                return;
            }
            int fieldDefineId;
            FieldDefine fieldDefine = null;
            // The link must name a field by a numeric id; otherwise, or when the field is unknown,
            // the command ends silently.
            if (int.TryParse(dataLink.LinkExpression, out fieldDefineId))
            {
                fieldDefine = dataDefinitionspCtrl.QueryFieldDefine(fieldDefineId);
            }
            if (fieldDefine == null)
            {
                return;
            }

            IList<DataLinkDefine> dataLinkDefines = new List<DataLinkDefine>() { dataLink };
            Dictionary<int, int> regionTopIds = new Dictionary<int, int>();
            Dictionary<int, int> regionBottomIds = new Dictionary<int, int>();

            IDataQuery dataQuery = DataInputCommon.GetDataQuery(Context, TaskId,
                Period, DataArea, EntityKey, dataLinkDefines, ref regionTopIds, ref regionBottomIds);

            if (dataQuery == null)
            {
                return;
            }

            DimValueSet dimensionSelect = null;
            NameValueSet dimensions = new NameValueSet();
            // rowKeys is parsed into dimension values, and the row is looked up only when the text
            // contains '{'; otherwise dataRow stays null.
            dimensions.ParseString(rowKeys);
            if (dimensions.Count > 0)
            {
                dimensionSelect = dimensions.ToDimValueSet();
            }
            IDataRow dataRow = (string.IsNullOrEmpty(rowKeys) ||
                rowKeys.IndexOf('{') == -1) ? null : DataInputCommon.QueryRowDataByKey(dimensionSelect, Context, dataQuery, fieldDefine.TableName);

            switch (actionName)
            {
                case "QueryAttachedFile":
                    {
                        JsonArray jsonFiles = null;
                        if (dataRow != null)
                        {
                            // With no row, jsonFiles is null and formats as an empty string, so
                            // the client dialog opens with an empty eval(); its third argument
                            // comes from the client-side getCanEditAttachedCell.
                            Blob.BlobFiles files = (Blob.BlobFiles)dataRow.GetValue(dataLink).AsObject;
                            jsonFiles = FileItemHelper.SetFilesData(0, files);
                        }
                        this.Domain.AfterScript += string.Format("$.m(\"CardInputGridModel\")._grid.attachedCell.attachFile(\"openFormDlg\", eval({0}), $.m(\"CardInputGridModel\").getCanEditAttachedCell());", jsonFiles);
                    }         
                    break;
                case "DownloadAttachedFile":
                    {
                        // Downloading needs an existing row; without one nothing is sent.
                        if (dataRow == null)
                        {
                            return;
                        }

                        this.DownloadAttachedFile(fileGuids, dataRow, dataLink);
                    }
                    break;
            }
        }

        private void DownloadAttachedFile(string fileGuids, IDataRow dataRow, DataLinkDefine dataLinkDefine)
        {
            if (string.IsNullOrEmpty(fileGuids))
            {
                return;
            }
            // Leading and trailing commas are trimmed before splitting, so "g1,g2," gives ["g1",
            // "g2"]. Each requested GUID takes the first file with an exactly equal FileGuid;
            // unknown GUIDs are skipped, a GUID listed twice is added twice, and the selection is
            // passed to the OnDownLoadAttachedFile subscribers.
            string tmpfileGuids = fileGuids.Trim(new char[] { ',' });
            string[] fileGuidsArr = tmpfileGuids.Split(',');
            if (fileGuidsArr.Length <= 0)
            {
                return;
            }
            Blob.BlobFiles allFiles = (Blob.BlobFiles)dataRow.GetValue(dataLinkDefine).AsObject;
            if (allFiles == null || allFiles.FileCount <= 0)
            {
                return;
            }
            Blob.BlobFiles selectedFiles = new Blob.BlobFiles();
            for (int j = 0; j < fileGuidsArr.Length; j++)
            {
                string fileGuid = fileGuidsArr[j];
                for (int i = 0; i < allFiles.FileCount; i++)
                {
                    Blob.BlobSection fileInfo = allFiles[i];
                    if (fileInfo.FileGuid.Equals(fileGuid))
                    {
                        selectedFiles.AddFile(fileInfo);
                        break;
                    }
                }
            }
            //后台传数据至前台下载
            OnDownLoadAttachedFile.Invoke(new object[] { selectedFiles });
        }

        #endregion

        #region IPFSFormEditor
        public void LoadForm()
        {
            throw new NotSupportedException();
        }

        public bool IsFormReadOnly(int formId)
        {
            throw new NotSupportedException();
        }

        public void SaveData()
        {
            throw new NotSupportedException();
        }

        public void DeleteForm()
        {
            throw new NotSupportedException();
        }

        public void ClearData()
        {
            throw new NotSupportedException();
        }

        public void LoadData(Dictionary<string, object> loadDataSetting)
        {
            throw new NotSupportedException();
        }

        public void PrintTaskBegin(bool isCustomTemplet)
        {
            throw new NotSupportedException();
        }

        public void PrintTaskEnd()
        {
            throw new NotSupportedException();
        }

        public void PrintView()
        {
            throw new NotSupportedException();
        }

        public void Print()
        {
            throw new NotSupportedException();
        }

        public void PrintDesign()
        {
            throw new NotSupportedException();
        }

        public void PrintLoad()
        {
            throw new NotSupportedException();
        }

        public void PrintLoad(string printTemplate, string labels, bool isCustomTemplet)
        {
            throw new NotSupportedException();
        }

        public void PrintLoad(Int32 formId, string printTemplate, string labels, bool isCustomTemplet)
        {
            throw new NotSupportedException();
        }

        public void PrintLoad(int taskId, string workPeriod, string dataAreaCode, string entityKeys, Int32 formId, string printTemplate, string labels, bool isCustomTemplet)
        {
            throw new NotSupportedException();
        }

        public void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel)
        {
            throw new NotSupportedException();
        }

        public int CurrentDataLink
        {
            get;
            private set;
        }

        public void FocusDataLink(int dataLinkId)
        {
            throw new NotSupportedException();
        }

        public void FocusDataLinks(int[] dataLinkIds)
        {
            throw new NotSupportedException();
        }

        public void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor)
        {
            throw new NotSupportedException();
        }

        public void ChangeDataLinkColor(CellColorAttr cellAttr)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Ids at or below 0 are ignored. Making a link editable is refused for links whose
        /// EditMode is Null, so they keep their earlier state. The stored value is the read-only
        /// flag, and the shared dictionary is reassigned to the provider on each change.
        /// </summary>
        public void SetDataLinkReadOnly(int dataLinkId, bool isReadonly)
        {
            if (dataLinkId > 0)
            {
                DataLinkDefine dataLink = RunTimeViewCtrl.QueryDataLinkDefine(dataLinkId);
                if (!isReadonly && dataLink.EditMode == DataLinkEditMode.Null)
                {
                    return;
                }
                _dataLinkEditable[dataLinkId.ToString()] = isReadonly;
                Provider.DataLinkEditable = this._dataLinkEditable;
            }
        }

        public bool DataWritable
        {
            get;
            private set;
        }

        public bool ChangeDataWritable(IPlugin plugin, bool dataWritable)
        {
            throw new NotSupportedException();
        }

        public bool IsSingleFloadRegion
        {
            get;
            set;
        }

        public bool DataModified
        {
            get;
            set;
        }

        public string this[int dataLinkId]
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public object MesureShiftInfo
        {
            get;
            set;
        }

        public int DataVer
        {
            get;
            set;
        }

        public NameValueSet DimensionSelect
        {
            get;
            set;
        }

        public bool AllowMeasureConvert
        {
            get;
            private set;
        }

        public PriorityEvent<FormLoadedNotify> FormLoaded
        {
            get;
            private set;
        }

        public PriorityEvent<FormDataNotify> BeforeDataLoad
        {
            get;
            private set;
        }

        public PriorityEvent<FormDataNotify> BeforeExportExcel
        {
            get;
            private set;
        }

        public PriorityEvent<FormDataNotify> AfterDataLoad
        {
            get;
            private set;
        }

        public PriorityEvent<FormDataNotify> BeforeDataSave
        {
            get;
            private set;
        }

        public PriorityEvent<FormDataNotify> AfterDataSave
        {
            get;
            private set;
        }

        public PriorityEvent<FormDataNotify> AfterDataDelete
        {
            get;
            private set;
        }

        public PriorityEvent<DataWritableNotify> BeforeDataWritable
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns _default's event when OnLoad found an editor model in the domain, so its
        /// subscribers receive the downloads; otherwise it returns this model's own event.
        /// </summary>
        public PriorityEvent<AttachedFileNotify> OnDownLoadAttachedFile
        {
            get
            {
                if (this._default == null)
                {
                    return this._onDownLoadAttachedFile;
                }
                else
                {
                    return this._default.OnDownLoadAttachedFile;
                }
            }
        }

        public PriorityEvent<AttachedFileNotify> OnPreviewAttachedFile
        {
            get
            {
                if (this._default == null)
                {
                    return this._onPreviewAttachedFile;
                }
                else
                {
                    return this._default.OnPreviewAttachedFile;
                }
            }
        }


        /// <summary>
        /// Keyed by the data link id as a string and holding the read-only flag;
        /// SetDataLinkReadOnly assigns it to Provider.DataLinkEditable.
        /// </summary>
        readonly Dictionary<string, object> _dataLinkEditable = new Dictionary<string, object>();

        readonly PriorityEvent<AttachedFileNotify> _onDownLoadAttachedFile = new PriorityEvent<AttachedFileNotify>();
        readonly PriorityEvent<AttachedFileNotify> _onPreviewAttachedFile = new PriorityEvent<AttachedFileNotify>();

        #endregion IPFSFormEditor
    }
    #endregion Model/Grid
}
