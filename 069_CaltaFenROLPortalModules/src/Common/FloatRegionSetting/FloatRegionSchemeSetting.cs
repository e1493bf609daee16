/*
 * Sets up a page for editing the per-region settings of a float-region scheme, using a web form
 * model for the task, the chosen scheme and the task's scheme list, and a grid model that shows
 * one editable row per data region. Page_Load reads TaskId, SchemeId and Domain from the query
 * string and wires both controls to their provider and model types. The form model never fills the
 * grid itself: it sends a MsgLoadAFloatRegionScheme message that the grid model registers for, and
 * the grid's handler replaces SettingResult and reloads the grid. Saving runs the other way: the
 * Confirm command appends a script calling the grid's SaveData, and SaveFormData merges the edited
 * rows back into SettingResult, sends the non-group settings on as MsgFloatRegionSettings and
 * clicks the #Close element. GridExpend maps grid row 3 to float region "3" and its columns to
 * data link ids, the same keys that LoadARow writes and UpdateOrInsertAnItem reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using com.miletra.grid;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Messaging;
using CaltaFen.ROL.UI.Model.Util;
using CaltaFen.ROL.SystemOption;
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.Common.FloatRegionSetting
{
    using FloatRegionSetting = CaltaFen.ROL.Definitions.FloatRegionSetting;

    /// <summary>
    /// 浮动区域设置
    /// </summary>
    [UsingModels(typeof(FloatRegionSchemeSettingFormModel), typeof(FloatRegionSchemeGridModel))]
    public class FloatRegionSchemeSetting : Module
    {
        /// <summary>
        /// Virtual path of this module's Script folder, resolved again on every Page_Load.
        /// </summary>
        protected string BaseJsUrl;
        protected WebFormControl WebFormControl1;
        protected GridControl FloatRegionSettingGrid;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            this.BaseJsUrl = ResolveUrl("~/Modules/Common/FloatRegionSetting/Script/");

            var domain = string.IsNullOrEmpty(Request.QueryString["Domain"]) ? "client" : Request.QueryString["Domain"];
            // A missing or empty Domain falls back to "client", and a missing TaskId or SchemeId
            // to 0; a present but non-numeric TaskId or SchemeId makes int.Parse throw
            // FormatException. TaskId 0 later makes the form model stop with an alert, and
            // SchemeId 0 selects the default scheme.
            var taskId = string.IsNullOrEmpty(Request.QueryString["TaskId"]) ? 0 : int.Parse(Request.QueryString["TaskId"]);
            this.WebFormControl1.Options.Add("TaskId", taskId);
            var schemeId = string.IsNullOrEmpty(Request.QueryString["SchemeId"]) ? 0 : int.Parse(Request.QueryString["SchemeId"]);
            this.WebFormControl1.Options.Add("SchemeId", schemeId);
            // The form and the grid get the same domain value; the grid model reads the form
            // provider's TaskId through its Domain in LoadSettingByGroupAndRegion.
            this.WebFormControl1.Domains = domain;
            this.WebFormControl1.ProviderType = TypeUtil.GetTypeName(typeof(IFloatRegionSchemeSettingProvider));
            this.WebFormControl1.ModelType = TypeUtil.GetTypeName(typeof(FloatRegionSchemeSettingFormModel));

            // This name must match the $.m('FloatRegionSettingGrid') call that the Confirm command
            // appends, or the save script will not reach this grid.
            this.FloatRegionSettingGrid.ModelName = "FloatRegionSettingGrid";
            this.FloatRegionSettingGrid.Domains = domain;
            this.FloatRegionSettingGrid.ProviderType = TypeUtil.GetTypeName(typeof(IFloatRegionSchemeGridProvider));
            this.FloatRegionSettingGrid.ModelType = TypeUtil.GetTypeName(typeof(FloatRegionSchemeGridModel));
            this.FloatRegionSettingGrid.ClientModelDefine = "Client_FloatRegionSettingGrid";
        }

        #region IFloatRegionSchemeSettingProvider related

        /// <summary>
        /// State held for FloatRegionSchemeSettingFormModel; AlertMessage and SetSchemeList are
        /// write-only through this interface and are only assigned by the model.
        /// </summary>
        [ModelProvider(typeof(FloatRegionSchemeSettingProvider))]
        public interface IFloatRegionSchemeSettingProvider : IWebFormProvider
        {
            String AlertMessage
            {
                set;
            }

            int TaskId
            {
                set;
                get;
            }

            int SchemeId
            {
                set;
                get;
            }

            FloatRegionScheme[] FloatRegionSchemes
            {
                get;
                set;
            }

            /// <summary>
            /// Set to true before each scheme load started from OnLoad or the SetDefaultScheme
            /// command; the SchemeListChange command sends its message without touching it.
            /// </summary>
            bool SetSchemeList
            {
                set;
            }
        }

        /// <summary>
        /// Auto-property implementation of the provider interface with no logic of its own.
        /// </summary>
        public class FloatRegionSchemeSettingProvider : WebFromProvider, IFloatRegionSchemeSettingProvider
        {
            public string AlertMessage { get; set; }

            public int TaskId
            {
                get;
                set;
            }

            public int SchemeId
            {
                get;
                set;
            }

            public bool SetSchemeList
            {
                get;
                set;
            }

            /// <summary>
            /// 浮动区域方案列表
            /// </summary>
            public FloatRegionScheme[] FloatRegionSchemes
            {
                get;
                set;
            }
        }

        #endregion

        #region FloatRegionSchemeSettingFormModel related

        /// <summary>
        /// Form model for the scheme picker: it loads the task's schemes on the first request and
        /// turns commands into MsgLoadAFloatRegionScheme messages or a save script for the grid.
        /// </summary>
        [ModelAttribute]
        public class FloatRegionSchemeSettingFormModel : WebForm<IFloatRegionSchemeSettingProvider>
        {
            public FloatRegionSchemeSettingFormModel(string name, ScopeCode code)
                : base(name, code)
            { }

            public override void OnLoad(HttpContext context)
            {
                // Schemes are loaded only on the first request; postbacks keep the provider state
                // and act through Command.
                if (IsPostBack) { return; }

                // TaskId 0 means the query string carried no task, so loading stops with an alert
                // and no message reaches the grid.
                if (Provider.TaskId == 0)
                {
                    Provider.AlertMessage = "任务信息缺失！";
                    return;
                }

                Provider.FloatRegionSchemes = LoadSchemeList(Provider.TaskId);
                // The grid has no rows until this message arrives; the grid model's handler fills
                // SettingResult and reloads the grid.
                LoadAScheme(Provider.SchemeId, Provider.TaskId);
            }

            public override void Command()
            {
                #region 响应Command

                switch (Provider.CommandName)
                {
                    case "SchemeListChange":
                        int id;
                        // A non-numeric argument leaves id at 0, which the grid's handler treats
                        // as a request for the default scheme.
                        int.TryParse(Provider.CommandArgs, out id);
                        Provider.SchemeId = id;
                        SendMessage(new MsgLoadAFloatRegionScheme(Provider.SchemeId, Provider.TaskId));
                        break;
                    case "Confirm":
                        // The form model does not save anything itself; the appended script asks
                        // the client-side grid model to run SaveData.
                        Domain.AfterScript += "$.m('FloatRegionSettingGrid').SaveData();";
                        break;
                    case "SetDefaultScheme"://默认方案
                        // SchemeId 0 makes the grid's handler call GetDefaultScheme, building
                        // settings from the region definitions instead of a stored scheme.
                        Provider.SchemeId = 0;
                        LoadAScheme(Provider.SchemeId, Provider.TaskId);
                        break;
                }

                #endregion
            }

            /// <summary>
            /// 加载表中的所有浮动区域方案
            /// </summary>
            /// <param name="taskId"></param>
            /// <returns>浮动区域方案列表</returns>
            FloatRegionScheme[] LoadSchemeList(int taskId)
            {
                // LoadSchemeList returns the task's schemes in the order the service returns them,
                // creating a new service instance on each call.
                IFloatRegionSettingService service = FloatRegionSettingServiceFactory.NewInstance();
                var result = service.GetFloatRegionSchemeByTask(taskId);
                return result.ToArray();
            }

            /// <summary>
            /// Looks the provider up by the model name "FloatRegionSchemeSettingModel"; the grid
            /// model uses it to read TaskId from the shared domain.
            /// </summary>
            public static IFloatRegionSchemeSettingProvider GetProvider(ModelDomain domain)
            {
                return domain.GetProvider<IFloatRegionSchemeSettingProvider>("FloatRegionSchemeSettingModel");
            }

            /// <summary>
            /// Sets SetSchemeList and then asks the grid to load; SchemeListChange in Command sends
            /// the same message without setting the flag.
            /// </summary>
            void LoadAScheme(int schemeId, int taskId)
            {
                Provider.SetSchemeList = true;
                SendMessage(new MsgLoadAFloatRegionScheme(schemeId, taskId));
            }
        }

        #endregion

        #region IFloatRegionSchemeGridProvider related

        /// <summary>
        /// SettingResult is the working list for the shown scheme: the message handler replaces it,
        /// LoadFormData reads it and SaveFormData edits it in place.
        /// </summary>
        [ModelProvider(typeof(FloatRegionSchemeGridProvider))]
        public interface IFloatRegionSchemeGridProvider : IGridProvider
        {
            IList<FloatRegionSetting> SettingResult
            {
                get;
                set;
            }
        }

        public class FloatRegionSchemeGridProvider : GridProvider, IFloatRegionSchemeGridProvider
        {
            public IList<FloatRegionSetting> SettingResult { get; set; }
        }

        #endregion

        #region FloatRegionSchemeGridModel related

        /// <summary>
        /// Grid model with a fixed layout of two header rows and one float-region template row,
        /// whose data rows come from SettingResult matched against every region of the task.
        /// </summary>
        [ModelAttribute]
        public class FloatRegionSchemeGridModel : GridForm<IFloatRegionSchemeGridProvider>
        {
            #region Model内容构建相关方法

            public override void OnLoad(HttpContext context)
            {
                // Without this registration the grid never receives the scheme chosen by the form
                // model.
                Register<MsgLoadAFloatRegionScheme>(OnGetMsgLoadAFloatRegionScheme);
            }

            public override com.miletra.grid.GridData LoadGridData()
            {
                com.miletra.grid.GridData gridData = new com.miletra.grid.GridData();

                // Rows 1 and 2 hold the header and row 3 is the template row that GridExpend
                // declares as float region "3"; DataClass "frss" is the marker that GridExpend
                // checks before mapping any cell.
                gridData.RowCount = 4;
                gridData.ColCount = 6;
                gridData.LockTopRow = 3;
                gridData.DataClass = "frss";
                //设置行高为20
                gridData.setRowHeights(1, 20);
                gridData.setRowVisible(1, true);
                gridData.setRowHeights(2, 20);
                gridData.setRowVisible(2, true);

                //设置列宽
                int[] widths = { 0, 160, 60, 60, 290, 99 };
                // The loop starts at column 1, so widths[0] is never read; columns 1 to 5 get 160,
                // 60, 60, 290 and 99.
                for (int i = 1; i < gridData.ColCount; i++)
                {
                    gridData.setColWidths(i, widths[i]);
                }
                //表头部分的行列设置
                gridData.setCell(GetCell(gridData, 1, 1, "浮动区域/分组", false,
                                         TextAlignments.Center, SystemOptionConst.TColorToInt("#DBDBDB")));
                // Header cells are read-only and grey; row 1 holds the group titles and row 2 the
                // sub-titles for columns 2 to 5.
                gridData.mergeCells(1, 1, 1, 2);
                gridData.setCell(GetCell(gridData, 2, 1, "自动合计", false,
                                         TextAlignments.Center, SystemOptionConst.TColorToInt("#DBDBDB")));
                gridData.mergeCells(2, 1, 3, 1);
                gridData.setCell(GetCell(gridData, 4, 1, "筛选", false,
                                         TextAlignments.Center, SystemOptionConst.TColorToInt("#DBDBDB")));
                gridData.mergeCells(4, 1, 5, 1);
                gridData.setCell(GetCell(gridData, 2, 2, "编码字段", false,
                                         TextAlignments.Center, SystemOptionConst.TColorToInt("#DBDBDB")));
                gridData.setCell(GetCell(gridData, 3, 2, "合计级次", false,
                                         TextAlignments.Center, SystemOptionConst.TColorToInt("#DBDBDB")));
                gridData.setCell(GetCell(gridData, 4, 2, "筛选条件", false,
                                         TextAlignments.Center, SystemOptionConst.TColorToInt("#DBDBDB")));
                gridData.setCell(GetCell(gridData, 5, 2, "仅显示合计数", false,
                                         TextAlignments.Center, SystemOptionConst.TColorToInt("#DBDBDB")));

                // Row 3 is the template row: column 1, which shows the region title, gets the grey
                // back colour, and only columns 2 to 5 are made writable.
                InsertARow(gridData.ColCount, 3, gridData, SystemOptionConst.TColorToInt("#DBDBDB"));

                return gridData;
            }

            protected override FormData LoadFormData()
            {
                FormData formData = new FormData();
                FormDataFload floadData = formData.Fload;
                // "3" is the float region id that GridExpend gives row 3; the cast relies on the
                // Fload indexer returning a FormDataFloadRegion for that key.
                FormDataFloadRegion floadRegion = (FormDataFloadRegion) floadData[3.ToString()];

                //插入数据
                LoadSettingByGroupAndRegion(floadRegion, Provider.SettingResult);

                return formData;
            }

            protected override bool SaveFormData(FormData formData)
            {
                // A null form or one with no float-region data is counted as success with an
                // alert, so no message is sent and #Close is not clicked.
                if (formData == null || formData.Fload.Values.Count == 0)
                {
                    Provider.AlertMessage = "没有需要保存的数据！";
                    return true;
                }
                else
                {
                    // Each item is a row dictionary holding "Key", the region id written by
                    // LoadARow, and "DataLinks", the cell entries keyed by column number "2" to
                    // "5".
                    IList gridDataSet = (IList) formData.Fload["3"];
                    var floatRegionSettings = new Dictionary<int, FloatRegionSetting>();

                    // Any failure while merging, such as a missing column key, a null value or a
                    // null SettingResult, is shown through AlertMessage and the save returns
                    // false; rows merged before the failure stay changed in SettingResult.
                    try
                    {
                        // The explicit element type casts each item, so a non-dictionary item
                        // throws InvalidCastException and ends up in the catch; null items are
                        // skipped.
                        foreach (Dictionary<string, object> dr in gridDataSet)
                        {
                            if (dr == null)
                            {
                                continue;
                            }

                            int regionId;
                            // A non-numeric key parses as 0.
                            int.TryParse(dr["Key"].ToString(), out regionId);

                            var dataLinks = (Dictionary<string, object>) dr["DataLinks"];

                            UpdateOrInsertAnItem(Provider.SettingResult, regionId, dataLinks);
                        }
                    }
                    catch (Exception e)
                    {
                        Provider.AlertMessage = e.Message;
                        return false;
                    }

                    // Only region settings are forwarded and group settings are skipped; Ids must
                    // be unique among region settings, since Dictionary.Add throws on a repeat and
                    // this loop is outside the try block.
                    foreach (var floatRegionSetting in Provider.SettingResult)
                    {
                        if (floatRegionSetting.IsGroupSetting)
                        {
                            continue;
                        }
                        floatRegionSettings.Add(floatRegionSetting.Id, floatRegionSetting);
                    }

                    SendMessage(new MsgFloatRegionSettings(floatRegionSettings));

                    // The #Close element is clicked only after every row has merged without error.
                    Domain.AfterScript += "$('#Close').click();";
                    return true;
                }
            }

            /// <summary>
            /// Replaces the data source with a new GridExpend and reloads; the LoadForm argument is
            /// the current time's 64-bit binary form cast to int, which in an unchecked context
            /// keeps only its low 32 bits.
            /// </summary>
            void Reload()
            {
                GridDataSource = new GridExpend();
                LoadForm((int) DateTime.Now.ToBinary());
                LoadData();
            }
            #endregion

            #region 请求---响应

            /// <summary>
            /// SchemeId 0 builds a default list from the task's region definitions, and any other
            /// id loads and reorders that scheme's stored settings. In both cases SettingResult is
            /// replaced, not merged, before Reload redraws the grid.
            /// </summary>
            void OnGetMsgLoadAFloatRegionScheme(object sender, MsgLoadAFloatRegionScheme msg)
            {
                if (msg.SchemeId != 0)
                {
                    IFloatRegionSettingService floatRegionSettingService = FloatRegionSettingServiceFactory.NewInstance();
                    IList<FloatRegionSetting> floatRegionSettings = floatRegionSettingService.GetFloatRegionSettingBySchemeId(msg.SchemeId);
                    Provider.SettingResult = GetSettingResult(floatRegionSettingService, floatRegionSettings, msg.TaskId);
                }
                else
                {
                    Provider.SettingResult = GetDefaultScheme(msg.TaskId);
                }

                Reload();
            }

            #endregion

            #region 功能相关方法

            /// <summary>
            /// 追加行
            /// </summary>
            /// <param name="colCount">总列数</param>
            /// <param name="rowNum">被插入的行</param>
            /// <param name="gridData"></param>
            /// <param name="backColor"></param>
            void InsertARow(int colCount, int rowNum, GridData gridData, int backColor)
            {
                // The bound is exclusive, so with colCount 6 columns 1 to 5 are changed and column
                // 0 is left alone.
                for (int i = 1; i < colCount; i++)
                {
                    var cell = gridData.getCellEx(i, rowNum);

                    if (i == 1)
                    {
                        cell.BackColor = backColor;
                    }
                    else
                    {
                        cell.CanWrite = true;
                    }
                    gridData.setCell(cell);
                }
            }

            /// <summary>
            /// A positive key matches a region setting with that Id, and a negative key matches a
            /// group setting whose Id is its absolute value. For example, key -7 updates group
            /// setting 7, or appends a new group setting with Id 7 if there is none; key 0 counts
            /// as region 0. Only the first match is updated, and columns "2" to "5" supply
            /// GatherFields, GatherSetting, FilterCondition and the display flag.
            /// </summary>
            void UpdateOrInsertAnItem(IList<FloatRegionSetting> floatRegionSettings, int regionId, Dictionary<string, object> dl)
            {
                if (floatRegionSettings == null)
                {
                    throw new ArgumentNullException("floatRegionSettings");
                }

                Dictionary<string, object> dataLink;

                foreach (var floatRegionSetting in floatRegionSettings)
                {
                    // && binds tighter than ||, so this reads as (region setting and Id equals
                    // key) or (group setting and -Id equals key).
                    if (!floatRegionSetting.IsGroupSetting && floatRegionSetting.Id == regionId
                        || floatRegionSetting.IsGroupSetting && -floatRegionSetting.Id == regionId)
                    {
                        dataLink = (Dictionary<string, object>)dl["2"];
                        floatRegionSetting.GatherFields = dataLink["Value"].ToString();

                        dataLink = (Dictionary<string, object>)dl["3"];
                        floatRegionSetting.GatherSetting = dataLink["Value"].ToString();

                        dataLink = (Dictionary<string, object>)dl["4"];
                        floatRegionSetting.FilterCondition = dataLink["Value"].ToString();

                        dataLink = (Dictionary<string, object>)dl["5"];
                        // Only the exact string "1" gives true.
                        floatRegionSetting.IsOnlyDisplayGatherNumber = dataLink["Value"].ToString() == "1" ? true : false;
                        return;
                    }
                }

                // With no match, a new setting is appended to the caller's list, so SettingResult
                // grows in place.
                FloatRegionSetting floatRegionSetting1 = new FloatRegionSetting();
                floatRegionSetting1.Id = Math.Abs(regionId);
                floatRegionSetting1.IsGroupSetting = regionId < 0 ? true : false;

                dataLink = (Dictionary<string, object>)dl["2"];
                floatRegionSetting1.GatherFields = dataLink["Value"].ToString();

                dataLink = (Dictionary<string, object>)dl["3"];
                floatRegionSetting1.GatherSetting = dataLink["Value"].ToString();

                dataLink = (Dictionary<string, object>)dl["4"];
                floatRegionSetting1.FilterCondition = dataLink["Value"].ToString();

                dataLink = (Dictionary<string, object>)dl["5"];
                floatRegionSetting1.IsOnlyDisplayGatherNumber = dataLink["Value"].ToString() == "1" ? true : false;
                floatRegionSettings.Add(floatRegionSetting1);
            }

            /// <summary>
            /// Returns region settings in the order of the task's groups and of the regions inside
            /// each group, followed by the rest; group settings are dropped, and a null or empty
            /// input gives a new empty list.
            /// </summary>
            IList<FloatRegionSetting> GetSettingResult(IFloatRegionSettingService floatRegionSettingService, IList<FloatRegionSetting> floatRegionSettings, int taskId)
            {
                if (floatRegionSettings == null || (floatRegionSettings != null && floatRegionSettings.Count == 0))
                {
                    return new List<FloatRegionSetting>();
                }

                var allSettingDic = new Dictionary<int, FloatRegionSetting>();

                // Walking backwards means the last entry wins for a repeated Id; for example, [Id
                // 5 (A), Id 5 (B)] keeps B.
                for (var i = floatRegionSettings.Count; i > 0; i--)//从后往前只放入分组中的中的重复数据项，只为排序
                {
                    var floatRegionSetting = floatRegionSettings[i - 1];
                    if (floatRegionSetting.IsGroupSetting || allSettingDic.ContainsKey(floatRegionSetting.Id))
                    {
                        continue;
                    }
                    allSettingDic.Add(floatRegionSetting.Id, floatRegionSetting);
                }

                IList<FloatRegionGroup> floatRegionGroups = floatRegionSettingService.GetFloatRegionGroupByTaskId(taskId);
                IList<FloatRegionSetting> result = new List<FloatRegionSetting>();
                // Each region is removed once it has been added, so a region listed under two
                // groups appears only once, at its first group's position.
                foreach (FloatRegionGroup floatRegionGroup in floatRegionGroups)
                {
                    IList<DataRegionDefine> dataRegionDefines = floatRegionSettingService.GetRegionInGroup(floatRegionGroup.ID);
                    foreach (DataRegionDefine dataRegionDefine in dataRegionDefines)
                    {
                        if (allSettingDic.ContainsKey(dataRegionDefine.ID))//先加入分组中的所有数据项
                        {
                            result.Add(allSettingDic[dataRegionDefine.ID]);
                            allSettingDic.Remove(dataRegionDefine.ID);
                        }
                    }
                }

                // This also picks up settings whose region is not listed under any group of the
                // task, in the dictionary's enumeration order.
                foreach (var floatRegionSetting in allSettingDic.Values)//后加入所有不在任何分组中的数据项
                {
                    result.Add(floatRegionSetting);
                }

                return result;
            }

            /// <summary>
            /// Builds one region setting per region of the task, copying gather fields, gather
            /// setting and filter from the region definition, with the display flag off.
            /// </summary>
            IList<FloatRegionSetting> GetDefaultScheme(int taskId)
            {
                IList<FloatRegionSetting> floatRegionSettings = new List<FloatRegionSetting>();
                IEnumerable<DataRegionDefine> dataRegionDefines = GetAllRegionsInTask(taskId);//获取的顺序和应用方案的顺序不一致，应用方案可调顺序（特殊性）
                foreach (DataRegionDefine dataRegionDefine in dataRegionDefines)
                {
                    FloatRegionSetting floatRegionSetting = new FloatRegionSetting();
                    floatRegionSetting.Id = dataRegionDefine.ID;
                    floatRegionSetting.GatherFields = dataRegionDefine.GatherFields;
                    floatRegionSetting.GatherSetting = dataRegionDefine.GetherSetting;
                    floatRegionSetting.FilterCondition = dataRegionDefine.FilterCondition;
                    floatRegionSetting.IsGroupSetting = false;
                    floatRegionSetting.IsOnlyDisplayGatherNumber = false;
                    floatRegionSettings.Add(floatRegionSetting);
                }
                return floatRegionSettings;
            }

            /// <summary>
            /// Lists the task's regions group by group in service order, then the regions in no
            /// group; nothing removes repeats, so a region returned for two groups is listed twice.
            /// </summary>
            IEnumerable<DataRegionDefine> GetAllRegionsInTask(int taskId)
            {
                IList<DataRegionDefine> dataRegionDefines = new List<DataRegionDefine>();
                IFloatRegionSettingService floatRegionSettingService = FloatRegionSettingServiceFactory.NewInstance();

                IList<FloatRegionGroup> floatRegionGroups = floatRegionSettingService.GetFloatRegionGroupByTaskId(taskId);
                IList<DataRegionDefine> regionDefines;
                foreach (FloatRegionGroup floatRegionGroup in floatRegionGroups)
                {
                    regionDefines = floatRegionSettingService.GetRegionInGroup(floatRegionGroup.ID);
                    AddDataRegionToList(dataRegionDefines, regionDefines);
                }
                regionDefines = floatRegionSettingService.GetRegionNotInAnyGroupByTask(taskId);
                AddDataRegionToList(dataRegionDefines, regionDefines);
                return dataRegionDefines;
            }

            /// <summary>
            /// Appends in the given order; a null regionList makes the foreach throw.
            /// </summary>
            void AddDataRegionToList(IList<DataRegionDefine> addedList, IList<DataRegionDefine> regionList)
            {
                foreach (DataRegionDefine dataRegionDefine in regionList)
                {
                    addedList.Add(dataRegionDefine);
                }
            }
            #endregion
            
            #region 私有方法
            /// <summary>
            /// Fetches the cell at (col, row), sets its text, writability, alignment and back
            /// colour, sets font colour 0 and returns it; the callers then pass it to setCell.
            /// </summary>
            GridCell GetCell(GridData gridData, int col, int row, string showText, bool canWrite
                , int horzAlign, int backColor)
            {
                GridCell cellPersonal = gridData.getCellEx(col, row);
                cellPersonal.ShowText = showText;
                cellPersonal.CanWrite = canWrite;
                cellPersonal.HorzAlign = horzAlign;
                cellPersonal.BackColor = backColor;
                cellPersonal.FontColor = 0;
                return cellPersonal;
            }

            /// <summary>
            /// Row order follows GetAllRegionsInTask, not the settings list, so every region of the
            /// task gets a row even without a setting, and settings for regions outside the task
            /// are not shown. The list must be non-null with unique Ids, because Dictionary.Add
            /// throws on a repeat.
            /// </summary>
            void LoadSettingByGroupAndRegion(FormDataFloadRegion floadRegion, IList<FloatRegionSetting> dataRegionSettings)
            {
                // TaskId comes from the form model's provider in the same domain, not from this
                // grid's provider.
                var taskId = FloatRegionSchemeSettingFormModel.GetProvider(Domain).TaskId;
                IEnumerable<DataRegionDefine> dataRegionDefines = GetAllRegionsInTask(taskId);

                var floatRegionSettingDic = new Dictionary<int, FloatRegionSetting>(dataRegionSettings.Count);
                foreach (var floatRegionSetting in dataRegionSettings)
                {
                    floatRegionSettingDic.Add(floatRegionSetting.Id, floatRegionSetting);
                }

                foreach (DataRegionDefine dataRegionDefine in dataRegionDefines)
                {
                    LoadASetting(floadRegion, floatRegionSettingDic, dataRegionDefine);
                }
            }

            void LoadASetting(FormDataFloadRegion floadRegion, Dictionary<int, FloatRegionSetting> dataRegionSettings, DataRegionDefine dataRegion)
            {
                var runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                FormDefine formDefine = runTimeViewController.QueryFormById(dataRegion.FormID);
                // The title is the form code in brackets followed by the region title; for
                // example, code "F01" and title "Detail" give "[F01]Detail".
                string titleTemp = string.Format("[{0}]{1}", formDefine.Code, dataRegion.Title);
                if (dataRegionSettings.ContainsKey(dataRegion.ID))
                {
                    var floatRegionSetting = dataRegionSettings[dataRegion.ID];
                    LoadARow(floadRegion, dataRegion.ID.ToString(), titleTemp
                        , floatRegionSetting.GatherFields
                        , floatRegionSetting.GatherSetting
                        , floatRegionSetting.FilterCondition
                        , floatRegionSetting.IsOnlyDisplayGatherNumber ? "是" : "否");
                }
                else
                {
                    // A region with no stored setting gets empty cells and 否 in the display
                    // column.
                    LoadARow(floadRegion, dataRegion.ID.ToString(), titleTemp, null, null, null, "否");
                }
            }

            /// <summary>
            /// Keys "1" to "5" are the column numbers that GridExpend returns as data link ids, and
            /// Key is the region id that SaveFormData parses back.
            /// </summary>
            void LoadARow(FormDataFloadRegion floadRegion, string key, string title, string bmzd, string hjjc, string sxtj, string xshjs)
            {
                var temp = new FormDataFloadRegionData();
                temp.Key = key;
                temp["1"].Value = title;
                temp["2"].Value = bmzd;
                temp["3"].Value = hjjc;
                temp["4"].Value = sxtj;
                temp["5"].Value = xshjs;
                
                floadRegion.Add(temp);
            }
            #endregion
        }

        #endregion

        /// <summary>
        /// Cell-mapping adapter installed as GridDataSource in Reload; each mapping and attribute
        /// method returns null unless DataClass is "frss", the marker set in LoadGridData.
        /// </summary>
        private class GridExpend : IGridDataSource, ITDAttributeAdapter
        {
            public string GetRegionId(GridData gridData, int rowNum, int colNum)
            {
                // Every column from 1 up on row 3 belongs to region "3", the key that LoadFormData
                // and SaveFormData use.
                return rowNum == 3 && colNum > 0 && gridData.DataClass == "frss" ? rowNum.ToString() : null;
            }

            public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
            {
                // The data link id is the column number, so column 2 becomes link "2", which
                // UpdateOrInsertAnItem reads back as dl["2"].
                return rowNum == 3 && colNum > 0 && gridData.DataClass == "frss" ? colNum.ToString() : null;
            }

            public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
            {
                // Column 0 of row 3 carries the float region id.
                return rowNum == 3 && colNum == 0 && gridData.DataClass == "frss" ? rowNum.ToString() : null;
            }

            public string GetRegionKind(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum < 3 || colNum < 1)
                {
                    return null;
                }
                if (rowNum == 3 && gridData.DataClass == "frss")
                {
                    return "3";
                }
                return null;
            }

            /// <summary>
            /// Names of the cell attributes that GetAttrValue answers.
            /// </summary>
            public string[] AttributeNames { get { return new[] { "dF", "iM", "roc" }; } }

            public GridData LoadGridData()
            {
                return null;
            }

            /// <summary>
            /// On any row of an "frss" grid, column 1 gets "roc" = "1" and column 5 gets "iM" = "2"
            /// and "dF" = "2000"; every other query returns null.
            /// </summary>
            public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
            {
                if (gridData.DataClass == "frss")
                {
                    if (colNum == 1 && attrName == "roc")
                    {
                        return "1";
                    }
                    if (colNum == 5)
                    {
                        if (attrName == "iM")
                        {
                            return "2";
                        }
                        if (attrName == "dF")
                        {
                            return "2000";
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Attribute writes are ignored.
            /// </summary>
            public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
            {
            }

            /// <summary>
            /// Always false; assignments are discarded.
            /// </summary>
            public bool IsPermillage
            {
                get
                {
                    return false;
                }
                
                set
                {
                }
            }
        }

        #region 消息

        /// <summary>
        /// Message from the form model to the grid model; SchemeId can only be set through the
        /// constructor, and 0 asks for the default scheme built from the region definitions.
        /// </summary>
        class MsgLoadAFloatRegionScheme
        {
            internal int SchemeId { get; private set; }
            internal int TaskId { get; set; }

            internal MsgLoadAFloatRegionScheme(int schemeId, int taskId)
            {
                SchemeId = schemeId;
                TaskId = taskId;
            } 
        }
        #endregion
    }
}
