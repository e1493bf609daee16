/*
 * Drives a query panel that shows a list of query blocks. It loads a saved query template into
 * block items, runs each grid block through QueryDig to build paged grid data, and stores the
 * grids, counts and editable form data in the Provider, keyed by block index. Action dispatches
 * named UI commands, and entity or period selection messages rebuild a drag's select items before
 * refreshing. When FunType is non-zero, cells become editable and the edited values can be saved,
 * calculated or checked by querying each block again at its current page. Check errors return
 * through LogCheckError and are collected into lists that are published to the Provider when
 * checking ends.
 */
namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    using com.miletra.expression;
    using com.miletra.expression.common;
    using com.miletra.expression.nodes;
    using com.miletra.grid;
    using CaltaFen.Framework;
    using CaltaFen.Nep;
    using CaltaFen.JavaLib;
    using CaltaFen.Nep.DA;
    using CaltaFen.Nep.Extensions;
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataState;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.Export;
    using CaltaFen.ROL.FmlCheck.CheckBusiness;
    using CaltaFen.ROL.Query;
    using CaltaFen.ROL.Query.Caliber;
    using CaltaFen.ROL.Query.DataAccess.Authority;
    using CaltaFen.ROL.Query.DataAccess.Common;
    using CaltaFen.ROL.SystemOption;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Controls.Grid;
    using CaltaFen.ROL.UI.Controls.New;
    using CaltaFen.ROL.UI.Core;
    using CaltaFen.ROL.UI.EntityTree;
    using CaltaFen.ROL.UI.EntityTree.StaticTree;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.QueryPanel.Common;
    using CaltaFen.ROL.UI.QueryPanel.MSG;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Web;
    using QueryData = CaltaFen.ROL.Query.DataAccess.Common.QueryData;
    using FormData = CaltaFen.ROL.UI.Controls.Grid.FormData;
    using CellDefine = CaltaFen.ROL.Query.DataAccess.Common.CellDefine;

    /// <summary>
    /// Holds no grid state of its own apart from a few caches: almost every value the panel shares
    /// is read from and written to the Provider under a string key. So ModalId, CurrentQueryIndex,
    /// FunType and QueryItemInfo must already be stored there before the actions that read them
    /// run.
    /// </summary>
    public class RecordQueryModel: Model, ICheckErrorProcessor
    {
        /// <summary>
        /// Page size forced onto grid blocks whose PageRowCount is non-zero in RefreshGridData.
        /// GetAllGridData, NewQueryBlockItem and ModalChange use the literal 500 for the same
        /// purpose, so all of these must change together.
        /// </summary>
        private const int PerPageCount = 500;
        /// <summary>
        /// Key of the single fixed region of a FormData. InitFormData uses this constant, while
        /// SaveFormData and _ExecuteFormulas index the region with the literal "00", so the two
        /// must stay equal.
        /// </summary>
        public const string FixRegionId = "00";
        /// <summary>
        /// Module name passed to the log entries written by Calculate and WriteLog.
        /// </summary>
        private const string Log_CustomDataInput = "自定义录入";
        /// <summary>
        /// Block last loaded with editing on. getFormAuthorityHelper initialises new helpers from
        /// its field defines and creates a helper only while this is set.
        /// </summary>
        private IQueryBlock _currentQueryBlock;
        /// <summary>
        /// Created on first use in GetCellEditState and then reused for the life of this instance.
        /// </summary>
        private IDataAssist _defaultDataAssist;
        /// <summary>
        /// Cache for CalColor; zero means the value has not been computed yet.
        /// </summary>
        private int _calColor = 0;
        /// <summary>
        /// Entity validity results keyed "unit_period". The key holds no task id, so a result
        /// computed for one task is reused for any other task with the same unit and period.
        /// </summary>
        private Dictionary<string, bool> _unitValidCache = new Dictionary<string, bool>();
        /// <summary>
        /// Authority helpers keyed "taskId_period_dataArea", filled by getFormAuthorityHelper so
        /// each combination is created and initialised only once per instance.
        /// </summary>
        private Dictionary<string, IFormAuthorityHelper> _formAuthorityHelperCache = new Dictionary<string, IFormAuthorityHelper>();
        /// <summary>
        /// Lines describing inserted or modified values, added by LogState while saving and written
        /// out and cleared by WriteLog.
        /// </summary>
        private List<string> _dataModifyInfo = new List<string>();

        /// <summary>
        /// Index of the block being checked. When Check runs for block k, this still holds k (the
        /// initial 0, or the value set at the end of the previous loop pass), so LogCheckError ties
        /// each error to the right block.
        /// </summary>
        private int QueryBlokItemIndex;

        /// <summary>
        /// Block items stored under "QueryItems". When nothing is stored, the getter returns a new
        /// empty list without storing it, so items added to that list are lost.
        /// </summary>
        private List<QueryBlockItem> QueryItems
        {
            get
            {
                if (Provider["QueryItems"] != null)
                {
                    return (List<QueryBlockItem>)Provider["QueryItems"];
                }
                return new List<QueryBlockItem>();
            }
            set
            {
                Provider["QueryItems"] = value;
            }
        }

        /// <summary>
        /// Index of the block the user is working on. It is unboxed straight from the Provider, so
        /// reading it throws when the key is absent; RefreshGridData treats -1 as "no current
        /// block".
        /// </summary>
        private int CurrentQueryIndex
        {
            get
            {
                return (int)Provider["CurrentQueryIndex"];
            }
        }

        /// <summary>
        /// Indexes QueryItems with CurrentQueryIndex, so it throws for -1 or any index beyond the
        /// list.
        /// </summary>
        private QueryBlockItem CurrentQueryItem
        {
            get
            {
                return this.QueryItems[this.CurrentQueryIndex];
            }

            set
            {
                this.QueryItems[this.CurrentQueryIndex] = value;
            }
        }

        /// <summary>
        /// Query settings (tasks, data area, condition, condition drags). When nothing is stored, a
        /// new QueryInfo is returned but not stored, so changes made through it, including the
        /// TaskIds setter, are not kept.
        /// </summary>
        private QueryInfo QueryItemInfo
        {
            get
            {
                if (Provider["QueryItemInfo"] != null)
                {
                    return (QueryInfo)Provider["QueryItemInfo"];
                }
                return new QueryInfo();
            }
            set
            {
                 Provider["QueryItemInfo"]  = value;
            }
        }

        /// <summary>
        /// Id of the loaded template. ModalChange does nothing unless it is positive, and
        /// ExportExcel uses a default title when it is 0. Reading it throws if the key was never
        /// set.
        /// </summary>
        private int ModalId
        {
            get
            {
                return (int)Provider["ModalId"];
            }
            set
            {
                Provider["ModalId"] = value;
            }
        }

        /// <summary>
        /// Reads the stored value through its string form, so anything that does not parse as a
        /// boolean counts as false.
        /// </summary>
        public bool IsModifyed
        {
            get
            {
                bool result = false;
                if (Provider["IsModifyed"] != null)
                {
                    bool.TryParse(Provider["IsModifyed"].ToString(), out result);
                }
                return result;
            }
            set
            {
                Provider["IsModifyed"] = value;
            }
        }

        /// <summary>
        /// Write-only flag; SaveAllData clears it after a successful save.
        /// </summary>
        public bool IsDataModifyed
        {
            set
            {
                Provider["IsDataModifyed"] = value;
            }
        }

        /// <summary>
        /// Delegates to QueryItemInfo. Many methods read TaskIds[0], so the array must hold at
        /// least one task; SetQueryInfo supplies one when the template has none.
        /// </summary>
        private int[] TaskIds
        {
            get
            {
                return this.QueryItemInfo.TaskIds;
            }

            set
            {
                this.QueryItemInfo.TaskIds = value;
            }
        }

        /// <summary>
        /// False unless the stored value's string form parses as true.
        /// </summary>
        public bool IsAllowNullEntitys
        {
            get
            {
                bool result = false;
                object obj = Provider["IsAllowNullEntitys"];
                if (obj != null && bool.TryParse(obj.ToString(), out result))
                {
                    return result;
                }
                return result;
            }
        }

        /// <summary>
        /// Write-only. Several steps of one action may set it, and only the last value remains in
        /// the Provider.
        /// </summary>
        private string AlertMessage
        {
            set
            {
                Provider["AlertMessage"] = value;
            }
        }

        /// <summary>
        /// Mode of the panel. Zero leaves grids read-only; any other value makes cells editable and
        /// builds form data. GetAllGridData also skips form data when the value is 3.
        /// </summary>
        private int FunType
        {
            get
            {
                return (int)Provider["FunType"];
            }
        }

        /// <summary>
        /// Areas currently selected in the grid, as stored by the caller; it may be null, which
        /// SetCell, SplitCell, MergeCell and FmlView check for.
        /// </summary>
        private FieldAreaList ModifyedAreas
        {
            get
            {
                return (FieldAreaList)Provider["ModifyedAreas"];
            }
        }

        /// <summary>
        /// Maps a block index, or -1 for the template-wide conditions, to a map from entity view id
        /// to static tree text; built by InitConditionDrags.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> ConditionDrags
        {
            set
            {
                Provider["ConditionDrags"] = value;
            }
        }

        /// <summary>
        /// Current page per block index, counted from 1. Callers subtract 1 to get the 0-based page
        /// passed to QueryDig and LoadData, and store page + 1 back.
        /// </summary>
        private Dictionary<int, int> PageIndexs
        {
            get
            {
                if (Provider["PageIndexs"] == null)
                {
                    Provider["PageIndexs"] = new Dictionary<int, int>();
                }
                return (Dictionary<int, int>)Provider["PageIndexs"];
            }
            set
            {
                Provider["PageIndexs"] = value;
            }
        }

        /// <summary>
        /// Number of pages per block index, written together with TotalCounts after each load.
        /// </summary>
        private Dictionary<int, int> PageCounts
        {
            get
            {
                if (Provider["PageCounts"] == null)
                {
                    Provider["PageCounts"] = new Dictionary<int, int>();
                }
                return (Dictionary<int, int>)Provider["PageCounts"];
            }
            set
            {
                Provider["PageCounts"] = value;
            }
        }

        /// <summary>
        /// Total row count per block index, taken from QueryData.QueryCount.
        /// </summary>
        private Dictionary<int, int> TotalCounts
        {
            get
            {
                if (Provider["TotalCounts"] == null)
                {
                    Provider["TotalCounts"] = new Dictionary<int, int>();
                }
                return (Dictionary<int, int>)Provider["TotalCounts"];
            }
            set
            {
                Provider["TotalCounts"] = value;
            }
        }

        /// <summary>
        /// Loaded grid per block index, kept as the base64 text produced by GridData.gridToBase64
        /// and read back by SetCell.
        /// </summary>
        private Dictionary<int, string> GridDatas
        {
            get
            {
                if (Provider["GridDatas"] == null)
                {
                    Provider["GridDatas"] = new Dictionary<int, string>();
                }
                return (Dictionary<int, string>)Provider["GridDatas"];
            }
            set
            {
                Provider["GridDatas"] = value;
            }
        }

        /// <summary>
        /// Editable form values per block index, filled only in editing mode. SaveAllData and
        /// CheckAll look them up by block position.
        /// </summary>
        private Dictionary<int, FormData> FormDatas
        {
            get
            {
                if (Provider["FormDatas"] == null)
                {
                    Provider["FormDatas"] = new Dictionary<int, FormData>();
                }
                return (Dictionary<int, FormData>)Provider["FormDatas"];
            }
            set
            {
                Provider["FormDatas"] = value;
            }
        }

        /// <summary>
        /// Per block index, a map from "row_col" to the finder string built by InitFormData for
        /// reference-field cells.
        /// </summary>
        private Dictionary<int, Dictionary<string, string>> EntityViewFinders
        {
            get
            {
                if (Provider["EntityViewFinders"] == null)
                {
                    Provider["EntityViewFinders"] = new Dictionary<int, Dictionary<string, string>>();
                }
                return (Dictionary<int, Dictionary<string, string>>)Provider["EntityViewFinders"];
            }
            set
            {
                Provider["EntityViewFinders"] = value;
            }
        }

        /// <summary>
        /// Candidate fields per block index. The getter does not create the dictionary, so
        /// FieldsSelect needs a value stored earlier, for example by GetSelectFields.
        /// </summary>
        private Dictionary<int, List<QuerySelectFieldItem>> SelectFields
        {
            get
            {
                return (Dictionary<int, List<QuerySelectFieldItem>>)Provider["SelectFields"];
            }
            set
            {
                Provider["SelectFields"] = value;
            }
        }

        /// <summary>
        /// Page row counts each block had before they were raised to 500, keyed by block index.
        /// </summary>
        private Dictionary<int, int> PerPageCounts
        {
            set
            {
                Provider["PerPageCounts"] = value;
            }
        }

        /// <summary>
        /// Subscribes to entity and period selection messages, so these handlers run only after
        /// Load.
        /// </summary>
        public override void Load()
        {
            base.Load();
            RegMessageListener("EntitySelectModel", new MessageListener(OnEntitySelect));
            RegMessageListener("SelectedPeriodModel", new MessageListener(OnPeriodSelect));
        }

        /// <summary>
        /// Applies a period selection to the current block's period drag, found through the first
        /// task's period entity view. An empty selection means every period of the linked tasks.
        /// One resulting period turns the drag into a fixed filter; several periods move a drag
        /// that had no layout onto the axis opposite the indicator drag. Finally the block is
        /// refreshed with a new guid and marked modified.
        /// </summary>
        private void OnPeriodSelect(string modelname, object msg)
        {
            MSGSelectPeriods mSGSelectPeriods = (MSGSelectPeriods)msg;
            if (mSGSelectPeriods.OperateName != "globalbase_selectperiod")
            {
                return;
            }
            EntityViewDefine periodEntityView = EntityUtil.GetPeriodEntityView(Context, EntityUtil.QueryTaskDefine(Context, this.TaskIds[0]));
            QueryDragDefine queryDragDefine = this.CurrentQueryItem.FindQueryDragByViewId(periodEntityView.ID);
            queryDragDefine.ViewId = periodEntityView.ID;
            // True unless an indicator (Zhibiao) drag lies on the column axis. The loop overwrites
            // it for each such drag, so the last one decides; with none it stays true.
            bool flag = true;
            for (int i = 0; i < this.CurrentQueryItem.QueryDrags.Length; i++)
            {
                QueryDragDefine queryDragDefine2 = this.CurrentQueryItem.QueryDrags[i];
                if (queryDragDefine2.DragType == QueryDragType.Zhibiao)
                {
                    flag = (queryDragDefine2.LayoutType == QueryLayoutType.Column);
                }
            }
            List<QuerySelectItem> list = new List<QuerySelectItem>();
            // Nothing selected: fill the drag with every period of the tasks linked to the first
            // task.
            if (mSGSelectPeriods.SelectedEntityKeyDatas.Length == 0)
            {
                KeyValuePair<string, string>[] array = QueryBlockItemService.GetPeriodsByLinkedTasks(this.TaskIds[0], Context).ToArray();
                KeyValuePair<string, string>[] array2 = array;
                for (int j = 0; j < array2.Length; j++)
                {
                    KeyValuePair<string, string> keyValuePair = array2[j];
                    list.Add(new QuerySelectItem
                    {
                        DragId = queryDragDefine.Id,
                        Code = keyValuePair.Key,
                        ID = QueryResConst.NewId(),
                        Title = keyValuePair.Value
                    });
                }
            }
            // Runs zero times when the message has no keys, so the list then holds only the
            // periods added above.
            for (int i = 0; i < mSGSelectPeriods.SelectedEntityKeyDatas.Length; i++)
            {
                list.Add(new QuerySelectItem
                {
                    DragId = queryDragDefine.Id,
                    Code = mSGSelectPeriods.SelectedEntityKeyDatas[i],
                    ID = QueryResConst.NewId(),
                    Title = mSGSelectPeriods.SelectedEntityTitles[i]
                });
            }
            queryDragDefine.SelectItems = list.ToArray();
            queryDragDefine.HasSelectItem = (queryDragDefine.SelectItems.Length > 0);
            // A single period becomes the drag's fixed select code and title, and the drag no
            // longer lays out rows or columns. A drag that already has a layout keeps it when
            // several periods are chosen.
            if (queryDragDefine.SelectItems.Length == 1)
            {
                queryDragDefine.LayoutType = QueryLayoutType.Nothing;
                queryDragDefine.SelectCode = queryDragDefine.SelectItems[0].Code;
                queryDragDefine.SelectTitle = queryDragDefine.SelectItems[0].Title;
            }
            else if (queryDragDefine.LayoutType == QueryLayoutType.Nothing)
            {
                // Example: with an indicator drag on Column, flag is false and the periods go on
                // Column as well.
                queryDragDefine.LayoutType = (flag ? QueryLayoutType.Row : QueryLayoutType.Column);
            }
            this.RefreshGridData(true, true, false);
        }

        /// <summary>
        /// Handles unit and period selections from the entity selector. It rebuilds the select
        /// items of the matching drag, refreshes select codes for every block, and reloads drags
        /// without items. For periods only, it then decides between a fixed filter and a layout
        /// axis, and refreshes the current block with a new guid.
        /// </summary>
        private void OnEntitySelect(string modelname, object msg)
        {
            MSGSelectEntitys mSGSelectEntitys = (MSGSelectEntitys)msg;
            if (mSGSelectEntitys.OperateName != "globalbase_selectunit" && mSGSelectEntitys.OperateName != "globalbase_selectperiod")
            {
                return;
            }
            bool flag = mSGSelectEntitys.OperateName == "globalbase_selectunit";
            QueryDragDefine queryDragDefine = this.CurrentQueryItem.FindQueryDragByViewId(mSGSelectEntitys.EntityViewId);
            // Taken before the changes below. Several periods are placed on Row when the block's
            // first drag is on Row, and otherwise on Column.
            bool flag2 = this.CurrentQueryItem.QueryDrags[0].LayoutType == QueryLayoutType.Row;
            queryDragDefine.SelectItems = QueryBlockItemService.CreateSelectItems(queryDragDefine, mSGSelectEntitys, this.TaskIds[0], Context);
            queryDragDefine.HasSelectItem = (queryDragDefine.SelectItems.Length > 0);
            // Runs over every block, not just the current one, so each drag's select code matches
            // its new items before ReloadQueryDrags reads them.
            this.InitSelectCodeAndSelectTitle();
            this.ReloadQueryDrags(this.CurrentQueryItem);
            // Unit selections keep the drag's existing layout and only change its items.
            if (!flag)
            {
                // With at most one period selected, the drag becomes a fixed filter on that
                // period. With zero items, the current select code is kept.
                if (queryDragDefine.SelectItems.Length <= 1)
                {
                    queryDragDefine.LayoutType = QueryLayoutType.Nothing;
                    if (queryDragDefine.SelectItems.Length == 1)
                    {
                        queryDragDefine.SelectCode = queryDragDefine.SelectItems[0].Code;
                        queryDragDefine.SelectTitle = queryDragDefine.SelectItems[0].Title;
                    }
                    queryDragDefine.SelectItems = new QuerySelectItem[0];
                    queryDragDefine.HasSelectItem = false;
                }
                else
                {
                    queryDragDefine.LayoutType = (flag2 ? QueryLayoutType.Row : QueryLayoutType.Column);
                }
            }
            this.RefreshGridData(true, true, false);
        }

        /// <summary>
        /// Maps command names from the view to methods; unknown names are ignored. The refresh
        /// variants differ in their flags: "RefreshGridDataFalse" keeps guids and the modified
        /// flag, "ConditionSelected" changes guids without marking the template modified, and
        /// "GlobalConditionSelected" reloads every block.
        /// </summary>
        public override void Action(string name)
        {
            string text = name;
            switch (text)
            {
                case "ModalChange":
                    this.ModalChange();
                    break;
                case "NewQueryBlockItem":
                    this.NewQueryBlockItem();
                    break;
                case "RefreshGridDataFalse":
                    this.RefreshGridData(false, false, false);
                    break;
                case "RefreshGridDataTrue":
                    this.RefreshGridData(true, true, false);
                    break;
                case "ExportExcel":
                    this.ExportExcel();
                    break;
                case "PrintGridData":
                    this.PrintGridData();
                    break;
                case "SaveModal":
                    this.SaveModal();
                    break;
                case "FieldsSelect":
                    this.FieldsSelect();
                    break;
                case "GetSelectFields":
                    this.GetSelectFields();
                    break;
                case "SaveAsModal":
                    this.SaveAsModal();
                    break;
                case "SaveData":
                    this.SaveAllData();
                    break;
                case "MergeCell":
                    this.MergeCell();
                    break;
                case "SplitCell":
                    this.SplitCell();
                    break;
                case "CaculateAll":
                    this.CaculateAll();
                    break;
                case "CheckAll":
                    this.CheckAll();
                    break;
                case "FmlView":
                    this.FmlView();
                    break;
                case "SetCell":
                    this.SetCell();
                    break;
                case "ConditionSelected":
                    this.RefreshGridData(true, false, false);
                    break;
                case "GlobalConditionSelected":
                    this.RefreshGridData(true, false, true);
                    break;
            }
        }

        /// <summary>
        /// Copies the cells inside the selected cell-setting areas into the current block as
        /// QueryGridCell2 entries, each with its grid cell, data and name, then converts the block
        /// back into the current item. It queries the current page again to get cell names and
        /// reads the stored grid, so a refresh must already have filled PageIndexs and GridDatas
        /// for this index.
        /// </summary>
        private void SetCell()
        {
            if (this.ModifyedAreas != null && this.ModifyedAreas.Areas.Length > 0)
            {
                List<FieldArea> cellSettingAreas = this.ModifyedAreas.GetCellSettingAreas();
                IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(this.QueryItems[this.CurrentQueryIndex]);
                queryBlock.QueryInfo = this.QueryItemInfo;
                // Stored page numbers start at 1; a missing or zero page is treated as page 1 and
                // written back.
                int num = this.PageIndexs[this.CurrentQueryIndex] - 1;
                if (num < 0)
                {
                    num = 0;
                    this.PageIndexs[this.CurrentQueryIndex] = num + 1;
                }
                QueryData queryData = new QueryDig(Context, this.TaskIds, this.QueryItemInfo.DataArea, queryBlock, queryBlock.PageRowCount, num, DigInfo.Empty).QueryData;
                if (this.FunType != 0)
                {
                    queryData.CanEdit = true;
                }
                queryData.LoadData(Context, num);
                GridData gridData = GridData.base64ToGrid(this.GridDatas[this.CurrentQueryIndex]);
                if (gridData != null && queryData != null)
                {
                    bool flag = false;
                    // The list and flag are shared by all areas, so each AddGridCells call
                    // receives the cells gathered from every area processed so far.
                    List<QueryGridCell2> list = new List<QueryGridCell2>();
                    foreach (FieldArea current in cellSettingAreas)
                    {
                        for (int i = current.Top; i <= current.Bottom; i++)
                        {
                            for (int j = current.Left; j <= current.Right; j++)
                            {
                                GridCell cell = gridData.getCell(j, i);
                                // Accepts a cell only inside the header zone: the area's right
                                // edge within the column header levels plus inserted columns, or
                                // its bottom within the row levels plus inserted rows. Example: 2
                                // column levels, 1 inserted before and 0 after give 3, so an area
                                // with Right 3 passes.
                                if (queryData.Access.ColLevelCount + this.QueryItems[this.CurrentQueryIndex].CellProps.Headinfo.InsertBeforeColCount + this.QueryItems[this.CurrentQueryIndex].CellProps.Headinfo.InsertAfterColCount >= current.Right || queryData.Access.RowLevelCount + this.QueryItems[this.CurrentQueryIndex].CellProps.Headinfo.InsertBeforeRowCount + this.QueryItems[this.CurrentQueryIndex].CellProps.Headinfo.InsertAfterRowCount >= current.Bottom)
                                {
                                    if (this.QueryItems[this.CurrentQueryIndex] != null && cell != null)
                                    {
                                        QueryGridCell2 queryGridCell = new QueryGridCell2();
                                        queryGridCell.SetGridCell(cell);
                                        queryGridCell.CellData = cell.CellData;
                                        queryGridCell.Name = queryData.GetName(j, i);
                                        flag = true;
                                        list.Add(queryGridCell);
                                    }
                                }
                            }
                        }
                        if (flag)
                        {
                            queryBlock.AddGridCells(list.ToArray());
                            this.QueryItems[this.CurrentQueryIndex] = QueryBlockItemService.BlockToItem(queryBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes merges from the cells of the first selected area that is not a cell-setting
        /// area; the break ends the loop after that area. Example: a cell at column 2, row 1
        /// spanning 3 columns and 1 row deletes the merge from (2,1) to (4,1). The updated
        /// CellProps go to the current item, and the block is refreshed.
        /// </summary>
        private void SplitCell()
        {
            if (this.ModifyedAreas != null && this.ModifyedAreas.Areas.Length != 0)
            {
                QueryGridData queryGridData = new QueryGridData();
                IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(this.CurrentQueryItem);
                queryBlock.QueryInfo = this.QueryItemInfo;
                int num = this.PageIndexs[this.CurrentQueryIndex] - 1;
                if (num < 0)
                {
                    num = 0;
                    this.PageIndexs[this.CurrentQueryIndex] = num + 1;
                }
                queryGridData.MakeStaicGrid(Context, queryBlock, queryBlock.PageRowCount, num);
                List<FieldArea> notCellSettingAreas = this.ModifyedAreas.GetNotCellSettingAreas();
                CellPropList cellPropList = queryBlock.CellProps;
                foreach (FieldArea current in notCellSettingAreas)
                {
                    GridData gridData = queryGridData.MakeStaicGrid(Context, queryBlock, queryBlock.PageRowCount, num);
                    for (int i = current.Top; i <= current.Bottom; i++)
                    {
                        for (int j = current.Left; j <= current.Right; j++)
                        {
                            GridCell cellEx = gridData.getCellEx(j, i);
                            // getCellEx is expected to return a cell for every position in the
                            // area; only cells spanning more than one column or row have a merge
                            // to remove.
                            if (cellEx.ColSpan > 1 || cellEx.RowSpan > 1)
                            {
                                cellPropList.MergeCells.delete(j, i, j + cellEx.ColSpan - 1, i + cellEx.RowSpan - 1);
                            }
                        }
                    }
                    this.CurrentQueryItem.CellProps = cellPropList;
                    this.RefreshGridData(true, true, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Merges the first selected area that is not a cell-setting area into one QueryMergeCells
        /// entry listing every cell with its name and the area's bounds, then refreshes. Areas
        /// outside the header zone (same test as SetCell) are refused with an alert, since only
        /// header cells may be merged.
        /// </summary>
        private void MergeCell()
        {
            if (this.ModifyedAreas != null && this.ModifyedAreas.Areas.Length != 0)
            {
                QueryGridData queryGridData = new QueryGridData();
                IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(this.CurrentQueryItem);
                queryBlock.QueryInfo = this.QueryItemInfo;
                int num = this.PageIndexs[this.CurrentQueryIndex] - 1;
                if (num < 0)
                {
                    num = 0;
                    this.PageIndexs[this.CurrentQueryIndex] = num + 1;
                }
                queryGridData.MakeStaicGrid(Context, queryBlock, queryBlock.PageRowCount, num);
                List<FieldArea> notCellSettingAreas = this.ModifyedAreas.GetNotCellSettingAreas();
                CellPropList cellPropList = queryBlock.CellProps;
                foreach (FieldArea current in notCellSettingAreas)
                {
                    // Example: 1 row level with no inserted rows allows an area whose Bottom is at
                    // most 1, whatever its columns.
                    if (queryGridData.Access.ColLevelCount + this.CurrentQueryItem.CellProps.Headinfo.InsertBeforeColCount + this.CurrentQueryItem.CellProps.Headinfo.InsertAfterColCount >= current.Right || queryGridData.Access.RowLevelCount + this.CurrentQueryItem.CellProps.Headinfo.InsertBeforeRowCount + this.CurrentQueryItem.CellProps.Headinfo.InsertAfterRowCount >= current.Bottom)
                    {
                        QueryMergeCells queryMergeCells = new QueryMergeCells();
                        for (int i = current.Top; i <= current.Bottom; i++)
                        {
                            for (int j = current.Left; j <= current.Right; j++)
                            {
                                QueryMergeCell queryMergeCell = new QueryMergeCell();
                                queryMergeCell.Col = j;
                                queryMergeCell.Row = i;
                                queryMergeCell.Name = queryGridData.Access.GetName(j, i);
                                queryMergeCells.Add(queryMergeCell);
                            }
                        }
                        queryMergeCells.Top = current.Top;
                        queryMergeCells.Left = current.Left;
                        queryMergeCells.Right = current.Right;
                        queryMergeCells.Bottom = current.Bottom;
                        cellPropList.MergeCells.CellList.Add(queryMergeCells);
                        this.CurrentQueryItem.CellProps = cellPropList;
                        this.RefreshGridData(true, true, false);
                        break;
                    }
                    else
                    {
                        this.AlertMessage = "不能合并数据单元格。";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the blocks of a new, unsaved query. It records each block's original page row
        /// count in PerPageCounts, raises non-zero counts below 500 to 500, and turns on ShowZero
        /// and ShowList. It then rebuilds the data area and condition lists and refreshes without a
        /// new guid.
        /// </summary>
        private void NewQueryBlockItem()
        {
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            this.InitSelectCodeAndSelectTitle();
            for (int i = 0; i < this.QueryItems.Count; i++)
            {
                QueryBlockItem queryBlockItem = this.QueryItems[i];
                // The value is recorded before it is raised, so PerPageCounts keeps the count the
                // block was saved with.
                dictionary.Add(i, queryBlockItem.PageRowCount);
                if (queryBlockItem.PageRowCount != 0 && queryBlockItem.PageRowCount < 500)
                {
                    this.QueryItems[i].PageRowCount = 500;
                }
                queryBlockItem.ShowZero = true;
                queryBlockItem.ShowList = true;
            }
            this.PerPageCounts = dictionary;
            this.InitDataAreaList();
            this.InitConditionDrags();
            this.RefreshGridData(false, false, false);
        }

        /// <summary>
        /// Builds the field list of the current block's first indicator drag for the field picker.
        /// Select codes that are integers are treated as field ids and resolved to field defines.
        /// The result is stored under the current index only. Without an indicator drag, an alert
        /// is set instead.
        /// </summary>
        private void GetSelectFields()
        {
            Dictionary<int, List<QuerySelectFieldItem>> dictionary = new Dictionary<int, List<QuerySelectFieldItem>>();
            List<QuerySelectFieldItem> list = new List<QuerySelectFieldItem>();
            bool flag = false;
            if (this.CurrentQueryItem != null)
            {
                foreach (QueryDragDefine current in this.CurrentQueryItem.QueryDrags)
                {
                    if (current.DragType == QueryDragType.Zhibiao)
                    {
                        IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
                        for (int i = 0; i < (current.SelectItems).Count<QuerySelectItem>(); i++)
                        {
                            QuerySelectItem querySelectItem = (current.SelectItems).ElementAt(i);
                            // Codes that are not integers throw here and are skipped, so only
                            // field-id codes reach QueryFieldDefine.
                            try
                            {
                                Convert.ToInt32(querySelectItem.Code);
                            }
                            catch (Exception)
                            {
                                continue;
                            }
                            FieldDefine fieldDefine = dataDefinitionsManager.GetRuntimeController().QueryFieldDefine(Convert.ToInt32(querySelectItem.Code));
                            list.Add(new QuerySelectFieldItem
                            {
                                Code = fieldDefine.Code,
                                FieldType = QuerySelectFieldType.Field,
                                Id = fieldDefine.ID,
                                Title = fieldDefine.Title
                            });
                        }
                        dictionary.Add(this.CurrentQueryIndex, list);
                        flag = true;
                        this.SelectFields = dictionary;
                        break;
                    }
                }
                if (!flag)
                {
                    this.AlertMessage = "行列维度上没有指标拖拉项。";
                    return;
                }
            }
            else
            {
                this.AlertMessage = "没有选中任何查询块。";
            }
        }

        /// <summary>
        /// Replaces the select items of the current block's first indicator drag with items built
        /// from the fields stored for this index, then refreshes. SelectFields must hold an entry
        /// for the current index, usually left there by GetSelectFields.
        /// </summary>
        private void FieldsSelect()
        {
            List<QuerySelectFieldItem> list = this.SelectFields[this.CurrentQueryIndex];
            for (int i = 0; i < (this.CurrentQueryItem.QueryDrags).Count<QueryDragDefine>(); i++)
            {
                QueryDragDefine queryDragDefine = this.CurrentQueryItem.QueryDrags[i];
                if (queryDragDefine.DragType == QueryDragType.Zhibiao)
                {
                    queryDragDefine.SelectItems = QueryBlockItemServiceNew.CreateSelectItems(queryDragDefine, list, Context).ToArray();
                    break;
                }
            }
            this.RefreshGridData(true, true, false);
        }

        /// <summary>
        /// Creates a template from the "ModalName" and "GroupId" Provider values and makes it the
        /// current ModalId. It logs the creation, naming the group's title or the root when GroupId
        /// is not positive, and then saves every block into the new template. The template is read
        /// back by id so SaveModal gets the stored definition with its FunType.
        /// </summary>
        private void SaveAsModal()
        {
            IRunTimeQueryController authQueryController = CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context);
            QueryModalDefine queryModalDefine = new QueryModalDefine();
            queryModalDefine.Title = Provider["ModalName"].ToString();
            queryModalDefine.GroupId = (int)Provider["GroupId"];
            queryModalDefine.FunType = this.FunType;
            int iD = authQueryController.InsertQueryModalDefine(queryModalDefine);
            queryModalDefine.ID = iD;
            this.ModalId = queryModalDefine.ID;
            Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.Other, "创建查询模板", "在查询分组【" + (((int)Provider["GroupId"] > 0) ? authQueryController.FindModalGroupById((int)Provider["GroupId"]).Title : "根节点") + "】中创建查询模板【" + Provider["ModalName"].ToString() + "】", Nep.Context.GetRolContext(Context).UserID, "查询模块"));
            this.SaveModal(CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context).FindQueryModalById(queryModalDefine.ID));
        }

        /// <summary>
        /// Saves into the template whose id is in ModalId.
        /// </summary>
        private void SaveModal()
        {
            this.SaveModal(CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context).FindQueryModalById(this.ModalId));
        }

        /// <summary>
        /// Writes all blocks and the query settings into the given template when the user may read
        /// and write it, otherwise only sets an alert. Settings are inserted when the template has
        /// none yet and updated otherwise. They are saved with Setting true and CanChangerange
        /// false, and the task list is joined with ";". A successful save clears IsModifyed.
        /// </summary>
        public void SaveModal(QueryModalDefine modal)
        {
            if (QueryDataAuthority.CanReadWriteModal(Context, modal.ID, modal.FunType))
            {
                QueryBlockItemService.SaveAllBlocks(Context, modal.ID, this.QueryItems, true);
                IQueryInfo iQueryInfo = CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context).FindOneQueryService(modal.ID);
                bool flag = false;
                if (iQueryInfo == null)
                {
                    iQueryInfo = new QueryInfo();
                    iQueryInfo.ModalId = modal.ID;
                    flag = true;
                }
                iQueryInfo.Setting = true;
                iQueryInfo.CanChangerange = false;
                iQueryInfo.Condition = this.QueryItemInfo.Condition;
                iQueryInfo.Range = QueryInfo.joinIntArray(";", this.TaskIds);
                iQueryInfo.DataArea = this.QueryItemInfo.DataArea;
                iQueryInfo.ConditionDrags = this.QueryItemInfo.ConditionDrags;
                if (flag)
                {
                    CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context).InsertQueryService(iQueryInfo);
                }
                else
                {
                    CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context).UpdateQueryService(iQueryInfo);
                }
                this.IsModifyed = false;
                this.AlertMessage = "保存模板成功。";
                return;
            }
            this.AlertMessage = "您没有足够的权限修改该模板。";
        }

        /// <summary>
        /// 打印
        /// </summary>
        private void PrintGridData()
        {
            try
            {
                // The printer is another model in the same domain, found by name; each block's
                // grid, and each extra page of it, is loaded and previewed in turn.
                IModel model = base.Domain.FindModel("ModelNQueryFormPrint");
                CSIFormPrinter pf = model.Origin<CSIFormPrinter>();
                Dictionary<string, GridData> grids = this.LoadGrids();
                
                foreach (var groupItem in grids)
                {
                    ((IPrinter)pf).Action((PrintAction)new PrintAction.Load(groupItem.Value, ""));
                    ((IPrinter)pf).Action((PrintAction)new PrintAction.Preview());
                }
            }
            catch (Exception ex)
            {
                this.AlertMessage = ex.Message;
            }
        }

        /// <summary>
        /// Exports every grid block with all its pages as one .xls workbook without zipping. The
        /// bytes go to the "ExcelData" Provider key even when empty. When the exporter returns no
        /// message and no bytes, a "no data" alert is set; otherwise its message, possibly null,
        /// becomes the alert.
        /// </summary>
        private void ExportExcel()
        {
            try
            {
                Dictionary<string, GridData> grids = this.LoadGrids();
                IRunTimeQueryController queryController = CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context);
                // A template id of 0 means an unsaved query, which gets a fixed default title.
                var modalTitle = this.ModalId == 0 ? "查询数据" : queryController.FindQueryModalById(this.ModalId).Title;
                ExportExcelParameter exportExcelParameter = new ExportExcelParameter(modalTitle, null, null);
                exportExcelParameter.ExcelType = ExcelType.Xls;
                exportExcelParameter.IsZip = false; //不压缩
                IExportManager exportManager = new ExportManager(true);
                byte[] excelData = new byte[0];
                string message = exportManager.ExportExcels(exportExcelParameter, grids, ref excelData);
                if (message == null && excelData.Length == 0)
                {
                    AlertMessage = "无数据导出。";
                }
                else
                {
                    AlertMessage = message;
                }
                Provider["ExcelData"] = excelData;
            }
            catch (Exception ex)
            {
                this.AlertMessage = ex.Message;
            }
        }

        /// <summary>
        /// Loads every grid block in full for export or print, using a 65000-row page and a fresh
        /// guid per block. The first page goes under the block title, or a default title when it is
        /// empty, and page n (n ≥ 2) under "title_n". An exception in one block is turned into an
        /// alert and the loop moves on to the next block.
        /// </summary>
        private Dictionary<string, GridData> LoadGrids()
        {
            Dictionary<string, GridData> gridDatas = new Dictionary<string, GridData>();
            for (int i = 0; i < this.QueryItems.Count; i++)
            {
                try
                {
                    IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(this.QueryItems[i]);
                    queryBlock.QueryInfo = this.QueryItemInfo;
                    if (queryBlock.BlockType == "grid")
                    {
                        queryBlock.Guid = Guid.NewGuid().ToString();
                        var Access = new QueryDig(Context, this.TaskIds, this.QueryItemInfo.DataArea, queryBlock, 65000, 0, DigInfo.Empty).QueryData;
                        Access.LoadData(Context, 0);
                        var querydataPageCount = Access.GetQueryDataPageCount(Context, this.QueryItemInfo.DataArea, queryBlock, 65000);
                        var groupItemTitle = string.IsNullOrEmpty(queryBlock.BlockTitle) ? "查询块" : queryBlock.BlockTitle;
                        // A title already used by an earlier block gets the block number
                        // appended, so every block is exported.
                        while (gridDatas.ContainsKey(groupItemTitle))
                        {
                            // Example: a second block (i = 1) also titled "A" becomes "A_2", or
                            // "A_2_2" when a first block's page 2 already used "A_2".
                            groupItemTitle += "_" + Convert.ToString(i + 1);
                        }
                        gridDatas.Add(groupItemTitle, Access.GridData);
                        for (int itemindex = 1; itemindex < querydataPageCount; ++itemindex)
                        {
                            Access.LoadData(Context, itemindex);
                            var groupItemTitleOfmore = groupItemTitle + "_" + Convert.ToString(itemindex + 1);
                            GridData gridData = Access.GridData;
                            gridDatas.Add(groupItemTitleOfmore, gridData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.AlertMessage = ex.Message;
                }
            }
            return gridDatas;
        }

        /// <summary>
        /// Loads the template in ModalId: its query settings, its template-wide condition drags and
        /// its blocks. Page row counts are recorded and raised as in NewQueryBlockItem, zero rows
        /// are shown only in editing mode, and select items, select codes and the data area and
        /// condition lists are rebuilt before the refresh. Any exception becomes an alert.
        /// </summary>
        private void ModalChange()
        {
            try
            {
                if (this.ModalId > 0)
                {
                    IRunTimeQueryController authQueryController = CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context);
                    List<IQueryBlock> list = authQueryController.FindQueryBlockByModal(this.ModalId);
                    IQueryInfo iQueryInfo = authQueryController.FindOneQueryService(this.ModalId);
                    // Must come first: UpdateConditionDrags and InitSelectItemsOfLinkTasks read
                    // QueryItemInfo and its TaskIds, and changes through the getter are only kept
                    // once a QueryInfo is stored.
                    this.QueryItemInfo = this.SetQueryInfo(iQueryInfo);
                    if (iQueryInfo != null)
                    {
                        // Template-wide condition drags are read as the drags of block id
                        // -ModalId.
                        this.UpdateConditionDrags(authQueryController.GetQueryDragDefinesByBlock(-this.ModalId).ToArray());
                    }
                    else
                    {
                        this.UpdateConditionDrags(new QueryDragDefine[0]);
                    }
                    List<QueryBlockItem> list2 = new List<QueryBlockItem>();
                    Dictionary<int, int> dictionary = new Dictionary<int, int>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        dictionary.Add(i, (list.ElementAt(i)).PageRowCount);
                        if ((list.ElementAt(i)).PageRowCount != 0 && (list.ElementAt(i)).PageRowCount < 500)
                        {
                            (list.ElementAt(i)).PageRowCount = 500;
                        }
                        (list.ElementAt(i)).ShowZero = (this.FunType != 0);
                        list2.Add(QueryBlockItemService.BlockToItem(list.ElementAt(i)));
                    }
                    this.QueryItems = list2;
                    this.PerPageCounts = dictionary;
                    this.InitSelectItemsOfLinkTasks(list2);
                    this.InitSelectCodeAndSelectTitle();
                    this.InitDataAreaList();
                    this.InitConditionDrags();
                    this.RefreshGridData(false, false, false);
                }
            }
            catch (Exception ex)
            {
                this.AlertMessage = ex.Message;
            }
        }

        /// <summary>
        /// Prepares blocks freshly loaded from a template. It replaces null drag and title arrays
        /// with empty ones and drops temporary drags, which InitBlockItem rebuilds for linked
        /// blocks. It then removes repeated integer codes from indicator drags and gives period
        /// drags without items every period of the linked tasks.
        /// </summary>
        private void InitSelectItemsOfLinkTasks(List<QueryBlockItem> blockItems)
        {
            foreach (QueryBlockItem current in blockItems)
            {
                if (current.QueryDrags == null)
                {
                    current.QueryDrags = new QueryDragDefine[0];
                }
                if (current.QueryTitles == null)
                {
                    current.QueryTitles = new QueryTitleDefine[0];
                }
                List<QueryDragDefine> list = new List<QueryDragDefine>(current.QueryDrags);
                for (int i = 0; i < list.Count; i++)
                {
                    QueryDragDefine queryDragDefine = list[i];
                    if (queryDragDefine.IsTemp || queryDragDefine.IsDigTemp)
                    {
                        list.RemoveAt(i);
                        // Steps back so the drag that moved into position i after RemoveAt is not
                        // skipped.
                        i--;
                    }
                    else
                    {
                        if (queryDragDefine.HasSelectItem)
                        {
                            if (queryDragDefine.DragType == QueryDragType.Zhibiao)
                            {
                                HashSet<int> hashSet = new HashSet<int>();
                                List<QuerySelectItem> list2 = new List<QuerySelectItem>();
                                if (queryDragDefine.SelectItems != null)
                                {
                                    QuerySelectItem[] selectItems = queryDragDefine.SelectItems;
                                    for (int j = 0; j < selectItems.Length; j++)
                                    {
                                        QuerySelectItem querySelectItem = selectItems[j];
                                        int item;
                                        // Example: codes "12", "7", "12", "x" keep "12", "7", "x":
                                        // the first copy of each integer code wins, and
                                        // non-integer codes are always kept.
                                        if (int.TryParse(querySelectItem.Code, out item))
                                        {
                                            if (!hashSet.Contains(item))
                                            {
                                                hashSet.Add(item);
                                                list2.Add(querySelectItem);
                                            }
                                        }
                                        else
                                        {
                                            list2.Add(querySelectItem);
                                        }
                                    }
                                }
                                queryDragDefine.SelectItems = list2.ToArray();
                            }
                        }
                        else
                        {
                            // Only row and entity-table drags on a period view are filled; other
                            // drags without items are left for ReloadQueryDrags.
                            if (queryDragDefine.DragType == QueryDragType.Row || queryDragDefine.DragType == QueryDragType.EntityTable)
                            {
                                if (EntityUtil.IsPeriodView(Context, queryDragDefine.ViewId))
                                {
                                    KeyValuePair<string, string>[] array = QueryBlockItemService.GetPeriodsByLinkedTasks(this.QueryItemInfo.TaskIds[0], Context).ToArray();
                                    List<QuerySelectItem> list3 = new List<QuerySelectItem>();
                                    KeyValuePair<string, string>[] array2 = array;
                                    for (int k = 0; k < array2.Length; k++)
                                    {
                                        KeyValuePair<string, string> keyValuePair = array2[k];
                                        list3.Add(new QuerySelectItem
                                        {
                                            DragId = queryDragDefine.Id,
                                            Code = keyValuePair.Key,
                                            ID = QueryResConst.NewId(),
                                            Title = keyValuePair.Value
                                        });
                                    }
                                    queryDragDefine.SelectItems = list3.ToArray();
                                    if (list3.Count > 0)
                                    {
                                        queryDragDefine.HasSelectItem = true;
                                    }
                                }
                            }
                        }
                    }
                }
                current.QueryDrags = list.ToArray();
            }
        }

        /// <summary>
        /// Publishes every data area as a code/title combo item under "DataAreaList".
        /// </summary>
        private void InitDataAreaList()
        {
            List<ComboBoxItem> list = new List<ComboBoxItem>();
            IList<DataAreaDefine> allDataAreaDefines = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController().getAllDataAreaDefines();
            for (int i = 0; i < allDataAreaDefines.Count; i++)
            {
                list.Add(new ComboBoxItem(allDataAreaDefines[i].Code, allDataAreaDefines[i].Title));
            }
            Provider["DataAreaList"] = list;
        }

        /// <summary>
        /// Builds ConditionDrags. For the template-wide drags (key -1) and for each block (key =
        /// block index), every drag without a layout contributes its view id once. Views with no
        /// select items map to the static tree text for the view, and views with items map to an
        /// empty string. Blocks that contribute nothing get no entry.
        /// </summary>
        private void InitConditionDrags()
        {
            Dictionary<int, Dictionary<int, string>> dictionary = new Dictionary<int, Dictionary<int, string>>();
            if (this.QueryItemInfo.ConditionDrags != null && this.QueryItemInfo.ConditionDrags.Length > 0)
            {
                Dictionary<int, string> dictionary2 = new Dictionary<int, string>();
                for (int i = 0; i < this.QueryItemInfo.ConditionDrags.Length; i++)
                {
                    QueryDragDefine queryDragDefine = this.QueryItemInfo.ConditionDrags[i];
                    // The first drag for a view id decides its value; later drags on the same view
                    // are ignored.
                    if (queryDragDefine.LayoutType == QueryLayoutType.Nothing && !dictionary2.ContainsKey(queryDragDefine.ViewId))
                    {
                        if (queryDragDefine.SelectItems.Length == 0)
                        {
                            string value = this.GetFileById(queryDragDefine.ViewId);
                            dictionary2.Add(queryDragDefine.ViewId, value);
                        }
                        else
                        {
                            dictionary2.Add(queryDragDefine.ViewId, string.Empty);
                        }
                    }
                }
                if (dictionary2.Count > 0)
                {
                    dictionary.Add(-1, dictionary2);
                }
            }
            for (int j = 0; j < this.QueryItems.Count; j++)
            {
                QueryBlockItem queryBlockItem = (this.QueryItems).ElementAt<QueryBlockItem>(j);
                Dictionary<int, string> dictionary3 = new Dictionary<int, string>();
                foreach (QueryDragDefine current in queryBlockItem.QueryDrags)
                {
                    if (current.LayoutType == QueryLayoutType.Nothing && !dictionary3.ContainsKey(current.ViewId))
                    {
                        if (current.SelectItems.Length == 0)
                        {
                            string value2 = this.GetFileById(current.ViewId);
                            dictionary3.Add(current.ViewId, value2);
                        }
                        else
                        {
                            dictionary3.Add(current.ViewId, string.Empty);
                        }
                    }
                }
                if (dictionary3.Count > 0)
                {
                    dictionary.Add(j, dictionary3);
                }
            }
            this.ConditionDrags = dictionary;
        }

        /// <summary>
        /// Returns the static tree stored for an entity view, read as UTF-8 text.
        /// </summary>
        private string GetFileById(int id)
        {
            string text = string.Empty;
            text = Encoding.UTF8.GetString(StaticTreeCacheManager.GetStaticTreeInfoByEntityViewId(Context, id));
            return text;
        }

        /// <summary>
        /// Sets the select code and title of every drag in every block against the first task.
        /// </summary>
        private void InitSelectCodeAndSelectTitle()
        {
            foreach (QueryBlockItem current in this.QueryItems)
            {
                foreach (QueryDragDefine current2 in current.QueryDrags)
                {
                    QueryBlockItemService.InitSelectCodeAndSelectTitle(current2, Context, this.TaskIds[0].ToString());
                }
            }
        }

        /// <summary>
        /// Fills a block's drags according to its relation to an owner block, found by BlockId
        /// among the current items. Owned ("Is") and inheriting blocks reload their own drags.
        /// Linked blocks copy the owner's drags as temporary clones, keeping only the indicator
        /// items named in RelationOptions. A missing owner turns a linked or inheriting block back
        /// into an owned block with OwnerId 0.
        /// </summary>
        private void InitBlockItem(QueryBlockItem blockItem)
        {
            if (blockItem.RelationType == BlockRelationType.Is)
            {
                this.ReloadQueryDrags(blockItem);
                return;
            }
            if (blockItem.RelationType == BlockRelationType.Links)
            {
                QueryBlockItem blockModel = this.GetBlockModel(blockItem.OwnerId);
                if (blockModel == null)
                {
                    blockItem.RelationType = BlockRelationType.Is;
                    blockItem.OwnerId = 0;
                    // A linked block with a missing owner returns here without reloading its
                    // drags.
                    return;
                }
                blockItem.QueryDrags = new QueryDragDefine[blockModel.QueryDrags.Count()];
                for (int i = 0; i < blockItem.QueryDrags.Length; i++)
                {
                    QueryDragDefine queryDragDefine = blockModel.QueryDrags[i].Clone();
                    queryDragDefine.IsTemp = true;
                    blockItem.QueryDrags[i] = queryDragDefine;
                    if (queryDragDefine.DragType == QueryDragType.Zhibiao)
                    {
                        queryDragDefine.IsTemp = true;
                        if (queryDragDefine.SelectItems != null)
                        {
                            List<QuerySelectItem> list = new List<QuerySelectItem>();
                            QuerySelectItem[] selectItems = queryDragDefine.SelectItems;
                            for (int j = 0; j < selectItems.Length; j++)
                            {
                                QuerySelectItem querySelectItem = selectItems[j];
                                if (blockItem.RelationOptions.ContainField(querySelectItem.ID))
                                {
                                    list.Add(querySelectItem);
                                }
                            }
                            // When none of the owner's items is named in RelationOptions, the full
                            // cloned list is kept rather than an empty one.
                            if (list.Count > 0)
                            {
                                queryDragDefine.SelectItems = list.ToArray();
                            }
                            queryDragDefine.HasSelectItem = (queryDragDefine.SelectItems.Length > 0);
                        }
                    }
                }
                return;
            }
            if (blockItem.RelationType == BlockRelationType.Inherit)
            {
                QueryBlockItem blockModel2 = this.GetBlockModel(blockItem.OwnerId);
                if (blockModel2 == null)
                {
                    blockItem.RelationType = BlockRelationType.Is;
                    blockItem.OwnerId = 0;
                }
                this.ReloadQueryDrags(blockItem);
                return;
            }
            this.ReloadQueryDrags(blockItem);
        }

        /// <summary>
        /// Gives select items to drags that have none, except in linked blocks, whose drags come
        /// from the owner. Entity-table drags switch to the user's profile view of the same table
        /// when one exists. Laid-out row and entity drags get the entity rows, and caliber drags
        /// get the caliber items. A drag without a layout and without a select code takes the first
        /// item, or else the first row of its entity view.
        /// </summary>
        private void ReloadQueryDrags(QueryBlockItem blockItem)
        {
            for (int i = 0; i < blockItem.QueryDrags.Length; i++)
            {
                QueryDragDefine queryDragDefine = blockItem.QueryDrags[i];
                if (blockItem.RelationType != BlockRelationType.Links && (!queryDragDefine.HasSelectItem || queryDragDefine.SelectItems.Length <= 0))
                {
                    if (queryDragDefine.DragType == QueryDragType.EntityTable)
                    {
                        EntityViewDefine entityViewDefine = EntityUtil.GetEntityViewDefine(queryDragDefine.ViewId);
                        int profileEntityView = EntityViewProfile.GetProfileEntityView(entityViewDefine.TableID, Nep.Context.GetRolContext(Context).UserID);
                        // A profile view id greater than 0 means the user has chosen a view for
                        // this table.
                        int viewId = (profileEntityView > 0) ? profileEntityView : entityViewDefine.ID;
                        queryDragDefine.ViewId = viewId;
                    }
                    if (queryDragDefine.LayoutType != QueryLayoutType.Nothing)
                    {
                        if (queryDragDefine.DragType == QueryDragType.EntityTable || queryDragDefine.DragType == QueryDragType.Row)
                        {
                            EntityViewDefine entityViewDefine2 = EntityUtil.GetEntityViewDefine(queryDragDefine.ViewId);
                            IEntityTable entityTable;
                            try
                            {
                                // The entity query is limited to the block's period select code,
                                // or none when GetConditionSelectCode finds no period drag.
                                IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, entityViewDefine2, this.GetConditionSelectCode(blockItem), "", this.TaskIds[0]);
                                // Only non-period entity-table drags get the block's own query
                                // conditions applied to the entity query.
                                if (queryDragDefine.DragType == QueryDragType.EntityTable && !EntityUtil.IsPeriodView(Context, entityViewDefine2.ID))
                                {
                                    IQueryBlock block = QueryBlockItemService.ItemToBlock(blockItem);
                                    block.QueryInfo = this.QueryItemInfo;
                                    QueryAccess queryAccess = new QueryAccess(Context, block);
                                    queryAccess.SetQueryCondition(entityQuery);
                                }
                                entityTable = entityQuery.ExecuteReader(Context);
                            }
                            catch (Exception)
                            {
                                // TaskIds reads QueryItemInfo.TaskIds, so this retry differs from
                                // the first attempt only in skipping the block's query conditions.
                                IEntityQuery entityQuery2 = EntityUtil.NewEntityQuery(Context, entityViewDefine2, this.GetConditionSelectCode(blockItem), "", this.QueryItemInfo.TaskIds[0]);
                                entityTable = entityQuery2.ExecuteReader(Context);
                            }
                            using (entityTable)
                            {
                                IList<IDataRow> allRows = entityTable.GetAllRows();
                                queryDragDefine.SelectItems = QueryBlockItemService.CreateSelectItems(queryDragDefine, allRows);
                            }
                        }
                        else
                        {
                            if (queryDragDefine.DragType == QueryDragType.Dg)
                            {
                                int viewId2 = queryDragDefine.ViewId;
                                IRunTimeQueryController authQueryController = CaltaFen.ROL.Query.DataAccess.Cache.QueryCacheFactory.GetAuthQueryController(Context);
                                IList<CaliberItem> list = authQueryController.QueryAllCaliberItemsByCaliberId(viewId2);
                                queryDragDefine.SelectItems = QueryBlockItemService.CreateSelectItems(queryDragDefine, list.ToArray<CaliberItem>());
                            }
                        }
                    }
                    // Guarantees a non-null array, so the later Length checks in this class do not
                    // fail for this drag.
                    if (queryDragDefine.SelectItems == null)
                    {
                        queryDragDefine.SelectItems = new QuerySelectItem[0];
                    }
                    if (queryDragDefine.LayoutType == QueryLayoutType.Nothing && string.IsNullOrEmpty(queryDragDefine.SelectCode))
                    {
                        if (queryDragDefine.SelectItems != null && queryDragDefine.SelectItems.Length > 0)
                        {
                            queryDragDefine.SelectCode = queryDragDefine.SelectItems[0].Code;
                            queryDragDefine.SelectTitle = queryDragDefine.SelectItems[0].Title;
                        }
                        else
                        {
                            IEntityTable entityTable2;
                            // Read across all data versions of the view, so a drag can default to
                            // an entity row that no longer exists in the current version.
                            using (entityTable2 = EntityUtil.NewEntityQuery(Context, EntityUtil.GetEntityViewDefine(queryDragDefine.ViewId), TableDefine.DateVersionForAll).ExecuteReader(Context))
                            {
                                IList<IDataRow> allRows2 = entityTable2.GetAllRows();
                                if (allRows2.Count > 0)
                                {
                                    queryDragDefine.SelectCode = allRows2[0].EntityKeyData;
                                    queryDragDefine.SelectTitle = allRows2[0].RowCaption;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the select code of the block's first entity-table drag on a period view whose
        /// Prepose is not Du, or an empty string when there is none.
        /// </summary>
        private string GetConditionSelectCode(QueryBlockItem blockItem)
        {
            string result = string.Empty;
            foreach (QueryDragDefine current in blockItem.QueryDrags)
            {
                if (current.DragType == QueryDragType.EntityTable && current.Prepose != QueryPreposeType.Du && EntityUtil.IsPeriodView(Context, current.ViewId))
                {
                    result = current.SelectCode;
                    break;
                }
            }
            return result;
        }
        
        /// <summary>
        /// Looks up a block among the current items by BlockId; null when no item matches.
        /// </summary>
        private QueryBlockItem GetBlockModel(int blockId)
        {
            foreach (QueryBlockItem current in this.QueryItems)
            {
                if (current.BlockId == blockId)
                {
                    return current;
                }
            }
            return null;
        }

        /// <summary>
        /// Stores clones of the given drags as the query's condition drags, each with its select
        /// code and title set for the first task. QueryItemInfo must already be stored in the
        /// Provider: otherwise each getter call returns a different new QueryInfo, and indexing
        /// ConditionDrags fails on the second one.
        /// </summary>
        private void UpdateConditionDrags(QueryDragDefine[] dragDefines)
        {
            this.QueryItemInfo.ConditionDrags = new QueryDragDefine[dragDefines.Length];
            for (int i = 0; i < dragDefines.Length; i++)
            {
                QueryDragDefine queryDragDefine = dragDefines[i].Clone();     
               
                QueryBlockItemService.InitSelectCodeAndSelectTitle(queryDragDefine, Context, this.TaskIds[0].ToString());
                this.QueryItemInfo.ConditionDrags[i] = queryDragDefine;
            }
        }

        /// <summary>
        /// Reloads the current block's grid, or every block when there is no current block (-1) or
        /// isLoadAllData is set. isGuidChange gives the block and its dependants new guids, and
        /// isModifyed may set IsModifyed. Errors become the alert. Only grid blocks produce grid
        /// data, page counts and form data.
        /// </summary>
        private void RefreshGridData(bool isGuidChange, bool isModifyed, bool isLoadAllData)
        {
            try
            {
                if (this.CurrentQueryIndex == -1 || isLoadAllData)
                {
                    GetAllGridData(isGuidChange, isModifyed);
                }
                else
                {
                    this.InitBlockItem(this.CurrentQueryItem);
                    IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(this.CurrentQueryItem);

                    var relationBlocks = new List<QueryBlockItem>();
                    ChangeGuid(this.CurrentQueryIndex, isGuidChange, queryBlock, ref relationBlocks, isModifyed);
                    // Blocks that link to or inherit from the current block depend on it, so all
                    // blocks are reloaded. The list is only filled when isGuidChange is set.
                    if (relationBlocks != null && relationBlocks.Count > 0)
                    {
                        GetAllGridData(isGuidChange, isModifyed);
                        return;
                    }
                    queryBlock.QueryInfo = this.QueryItemInfo;
                    int num = (this.PageIndexs.ContainsKey(this.CurrentQueryIndex) ? this.PageIndexs[this.CurrentQueryIndex] : 0) - 1;
                    if (num < 0)
                    {
                        num = 0;
                        this.PageIndexs[this.CurrentQueryIndex] = num + 1;
                    }
                    // Blocks of any other type get their guid and item changes but no grid data.
                    if (queryBlock.BlockType.Equals("grid"))
                    {
                        if (queryBlock.PageRowCount != 0 && queryBlock.PageRowCount != PerPageCount)
                        {
                            this.CurrentQueryItem.PageRowCount = PerPageCount;
                            queryBlock.PageRowCount = PerPageCount;
                        }
                        QueryData queryData = new QueryDig(Context, this.TaskIds, this.QueryItemInfo.DataArea, queryBlock, queryBlock.PageRowCount, num, DigInfo.Empty).QueryData;
                        if (this.FunType != 0)
                        {
                            // Set before LoadData so that each cell's editability is narrowed by
                            // SetCellStyle while the data loads.
                            queryData.SetCell = new DelegateSetCell(SetCellStyle);
                            queryData.CanEdit = true;
                            _currentQueryBlock = queryBlock;
                        }
                        queryData.LoadData(Context, num);

                        if (this.FunType != 0)
                        {
                            var entityViewFinder = new Dictionary<string, string>();
                            FormData formData = InitFormData(queryData, ref entityViewFinder);
                            if (formData != null)
                            {
                                FormDatas.Remove(this.CurrentQueryIndex);
                                FormDatas.Add(this.CurrentQueryIndex, formData);
                                EntityViewFinders.Remove(this.CurrentQueryIndex);
                                EntityViewFinders.Add(this.CurrentQueryIndex, entityViewFinder);
                            }
                        }

                        // Removed then added, because Dictionary.Add throws on an existing key.
                        this.GridDatas.Remove(this.CurrentQueryIndex);
                        this.TotalCounts.Remove(this.CurrentQueryIndex);
                        this.PageCounts.Remove(this.CurrentQueryIndex);
                        this.PageIndexs.Remove(this.CurrentQueryIndex);
                        this.TotalCounts.Add(this.CurrentQueryIndex, queryData.QueryCount);
                        // A page row count of 0 means one unpaged grid, so the grid's own
                        // PageCount is used. Example: 1234 rows with 500 per page gives
                        // ceil(2.468) = 3 pages.
                        this.PageCounts.Add(this.CurrentQueryIndex, (queryBlock.PageRowCount == 0) ? queryData.GridData.PageCount : ((int)Math.Ceiling(queryData.QueryCount / (double)queryBlock.PageRowCount)));
                        this.PageIndexs.Add(this.CurrentQueryIndex, num + 1);
                        // When the frozen rows or columns would cover the whole grid, freezing is
                        // turned off.
                        if (queryData.GridData.RowCount == queryData.GridData.lockTopRow())
                        {
                            queryData.GridData.LockTopRow = 0;
                        }
                        if (queryData.GridData.ColCount == queryData.GridData.lockTopCol())
                        {
                            queryData.GridData.LockTopCol = 0;
                        }
                        this.GridDatas.Add(this.CurrentQueryIndex, GridData.gridToBase64(queryData.GridData));
                    }
                }
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = ex.Message;
            }
        }

        /// <summary>
        /// Clears every per-block dictionary and reloads each block from the first page, so every
        /// block returns to page 1. Form data is built only when FunType is neither 0 nor 3, so
        /// FormDatas and EntityViewFinders may have gaps where a block is not a grid block.
        /// </summary>
        private void GetAllGridData(bool isGuidChange, bool isModifyed)
        {
            int index = 0;
            this.PageIndexs.Clear();
            this.PageCounts.Clear();
            this.TotalCounts.Clear();
            this.GridDatas.Clear();
            this.FormDatas.Clear();
            this.EntityViewFinders.Clear();
            for (int i = 0; i < this.QueryItems.Count; i++)
            {
                QueryBlockItem blockItem = (this.QueryItems).ElementAt<QueryBlockItem>(i);
                InitBlockItem(blockItem);
                IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(blockItem);

                var relationBlocks = new List<QueryBlockItem>();
                ChangeGuid(i, isGuidChange, queryBlock, ref relationBlocks, isModifyed);
                queryBlock.QueryInfo = this.QueryItemInfo;
                if (queryBlock.BlockType.Equals("grid"))
                {
                    if (queryBlock.PageRowCount != 0 && queryBlock.PageRowCount != 500)
                    {
                        (this.QueryItems).ElementAt<QueryBlockItem>(i).PageRowCount = 500;
                        queryBlock.PageRowCount = 500;
                    }
                    QueryData queryData = new QueryDig(Context, this.TaskIds, this.QueryItemInfo.DataArea, queryBlock, queryBlock.PageRowCount, index, DigInfo.Empty).QueryData;
                    if (this.FunType != 0)
                    {
                        queryData.SetCell = new DelegateSetCell(this.SetCellStyle);
                        queryData.CanEdit = true;
                        _currentQueryBlock = queryBlock;
                    }
                    queryData.LoadData(Context, index);
                    if (this.FunType != 0 && this.FunType != 3)
                    {
                        var entityViewFinder = new Dictionary<string, string>();
                        FormData formData = InitFormData(queryData, ref entityViewFinder);
                        if (formData != null)
                        {
                            this.FormDatas.Add(i, formData);
                            this.EntityViewFinders.Add(i, entityViewFinder);
                        }
                    }
                    this.PageCounts.Add(i, (queryBlock.PageRowCount == 0) ? queryData.GridData.PageCount : ((int)Math.Ceiling(queryData.QueryCount / (double)queryBlock.PageRowCount)));
                    this.TotalCounts.Add(i, queryData.QueryCount);
                    this.PageIndexs.Add(i, index + 1);
                    if (queryData.GridData.RowCount == queryData.GridData.lockTopRow())
                    {
                        queryData.GridData.LockTopRow = 0;
                    }
                    if (queryData.GridData.ColCount == queryData.GridData.lockTopCol())
                    {
                        queryData.GridData.LockTopCol = 0;
                    }
                    this.GridDatas.Add(i, GridData.gridToBase64(queryData.GridData));
                }
            }
        }

        /// <summary>
        /// Narrows editability of a cell during loading; it never makes a read-only cell editable.
        /// A cell stays editable only when its field is known, its dimension key has more than one
        /// entry including "时期", and at least one task's authority helper lets the DWZDM entity
        /// write the field for that period.
        /// </summary>
        private void SetCellStyle(CaltaFen.ROL.Query.DataAccess.Common.CellDefine cellDefine, GridCell cell)
        {
            if (!cell.CanModify)
            {
                return;
            }
            NameValueSet nameValueSet = new NameValueSet();
            nameValueSet.ParseString(cellDefine.DimisionKey);
            if (cellDefine.FieldDefine != null && nameValueSet.Count > 1)
            {
                int num = nameValueSet.IndexOfName("时期");
                if (num >= 0)
                {
                    bool flag = false;
                    string period = (string)nameValueSet[num];
                    string entityKey = (string)nameValueSet["DWZDM"];

                    foreach (int taskId in TaskIds)
                    {
                        IFormAuthorityHelper fromAuthority = getFormAuthorityHelper(taskId, period, QueryItemInfo.DataArea);
                        if (fromAuthority.IsFieldCanWrite(entityKey, cellDefine.FieldDefine))
                        {
                            flag = true;
                            break;
                        }
                    }

                    cell.CanModify = flag;
                }
                else
                {
                    cell.CanModify = false;
                }
            }
            else
            {
                cell.CanModify = false;
            }
        }

        /// <summary>
        /// Returns the helper for a task, period and data area, creating and initialising it with
        /// the current block's field defines on first use. Example: task 12, period "P1" and a null
        /// area give the key "12_P1_". When _currentQueryBlock is null no helper is created, and a
        /// key not seen before makes the indexer throw.
        /// </summary>
        private IFormAuthorityHelper getFormAuthorityHelper(int taskId, string period, string dataAreaCode)
        {
            string key = string.Format("{0}_{1}_{2}", taskId, period, dataAreaCode ?? string.Empty);
            if (!_formAuthorityHelperCache.ContainsKey(key) && _currentQueryBlock != null)
            {
                IFormAuthorityHelper authority = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(taskId, period, dataAreaCode, Context);
                authority.Init(_currentQueryBlock.GetAllFieldDefines());
                _formAuthorityHelperCache.Add(key, authority);
            }
            return _formAuthorityHelperCache[key];
        }

        /// <summary>
        /// Decides whether a unit may be edited for a period by trying each task in order. A task
        /// is rejected when the period is closed for writing, when the entity state is Read or
        /// ReadWrite, or, for state None, when the task has no default entity view or the unit is
        /// not valid on the period. The first task that passes returns true; otherwise the last
        /// rejection stands, and an empty task list returns true.
        /// </summary>
        private bool GetCellEditState(CaltaFen.ROL.Definitions.IRunTimeViewController controller, string unit, string period, CaltaFen.ROL.Definitions.FieldDefine fieldDefine, NameValueSet dimension, int unitIndex)
        {
            bool result = true;
            foreach (int current in this.TaskIds)
            {
                //首先判断是否可写当前时期 
                if (!controller.IsCurrentPeriodCanWrite(current, period))
                {
                    result = false;
                }
                else
                {
                    //判断对象状态
                    RolDataState entityState = DataUploadManager.Instance.GetEntityState(current, period, this.QueryItemInfo.DataArea, unit, null);
                    if (entityState == RolDataState.Read || entityState == RolDataState.ReadWrite)
                    {
                        result = false;
                    }
                    else
                    {
                        if (entityState == RolDataState.None)
                        {
                            var defaultEntityView = EntityUtil.GetDefaultEntityView(Context, current);
                            if (defaultEntityView == null)
                            {
                                result = false;
                                continue;
                            }
                            if (_defaultDataAssist == null)
                            {
                                _defaultDataAssist = DefaultDataAccessProvider.NewSimpleAccess(Context);
                            }
                            string key = unit + "_" + period;
                            if (!_unitValidCache.ContainsKey(key))
                            {
                                _unitValidCache.Add(key, _defaultDataAssist.IsEntityValidOnPeriod(QueryItemInfo.DataArea, dimension.GetName(unitIndex), unit, period, current));
                            }
                            if (!_unitValidCache[key])
                            {
                                result = false;
                                continue;
                            }
                        }
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only when isGuidChange is set: gives the block a new guid, collects every item that
        /// links to or inherits from it with its own new guid, and copies the block's guid onto
        /// item i. IsModifyed can only be raised here, never cleared.
        /// </summary>
        private void ChangeGuid(int i, bool isGuidChange, IQueryBlock block, ref List<QueryBlockItem> relationBlocks, bool isModifyed)
        {
            if (isGuidChange)
            {
                if (relationBlocks == null)
                {
                    relationBlocks = new List<QueryBlockItem>();
                }
                block.Guid = Guid.NewGuid().ToString();
                if (!this.IsModifyed)
                {
                    this.IsModifyed = isModifyed;
                }
                for (int j = 0; j < this.QueryItems.Count; j++)
                {
                    QueryBlockItem queryBlockItem = this.QueryItems[j];
                    if (queryBlockItem.RelationType != BlockRelationType.Is && queryBlockItem.OwnerId == block.BlockId)
                    {
                        queryBlockItem.Guid = Guid.NewGuid().ToString();
                        relationBlocks.Add(queryBlockItem);
                    }
                }
                (this.QueryItems).ElementAt<QueryBlockItem>(i).Guid = block.Guid;
            }
        }

        /// <summary>
        /// Builds the editable form values for the loaded grid. Each edited cell goes under its
        /// "row_col" key: enum code and meaning for reference fields, or the grid text when the
        /// field is not a reference and the text is not empty. Reference fields also get a finder
        /// string made of their table's default view id and a selector code chosen from the field's
        /// three reference flags.
        /// </summary>
        private FormData InitFormData(QueryData grid, ref Dictionary<string, string> entityViewFinder)
        {
            FormData formData = new FormData();
            FormDataFixed formDataFixed = (FormDataFixed)formData.Fixed;
            FormDataFixedRegion formDataFixedRegion = (FormDataFixedRegion)formDataFixed[FixRegionId];
            List<CellDefine> editedCells = grid.GetEditedCells();
            foreach (CellDefine item in editedCells)
            {
                if (item.FieldDefine.ReferField > 0 && (!string.IsNullOrEmpty(item.EnumCode) || !string.IsNullOrEmpty(item.EnumMean)))
                {
                    FormDataCell formDataCell = formDataFixedRegion[item.Row + "_" + item.Col];
                    formDataCell.Value = item.EnumCode;
                    formDataCell.Title = item.EnumMean;
                }
                else if (item.FieldDefine.ReferField <= 0)
                {
                    string cellData = grid.GridData.getCellData(item.Col, item.Row);
                    if (!string.IsNullOrEmpty(cellData))
                    {
                        FormDataCell formDataCell2 = formDataFixedRegion[item.Row + "_" + item.Col];
                        formDataCell2.Value = (formDataCell2.Title = cellData);
                    }
                }
                if (item.FieldDefine != null && item.FieldDefine.ReferField > 0)
                {
                    FieldDefine fieldDefine = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(item.FieldDefine.ReferField);
                    if (fieldDefine != null)
                    {
                        EntityViewDefine defaultEntityViewByTable = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(fieldDefine.OwnerTableID);
                        if (defaultEntityViewByTable != null)
                        {
                            // Example: default view 40 on a field that allows multiple selection
                            // only gives "40-17".
                            string value = defaultEntityViewByTable.ID + "-";
                            if (item.FieldDefine.AllowUndDeineCode)
                            {
                                if (item.FieldDefine.AllowMultSelect && item.FieldDefine.AllowNotLeafNodeRefer)
                                {
                                    value += "27";
                                }
                                else if (item.FieldDefine.AllowMultSelect)
                                {
                                    value += "25";
                                }
                                else if (item.FieldDefine.AllowNotLeafNodeRefer)
                                {
                                    value += "26";
                                }
                                else
                                {
                                    value += "3";
                                }
                            }
                            else if (item.FieldDefine.AllowMultSelect && item.FieldDefine.AllowNotLeafNodeRefer)
                            {
                                value += "19";
                            }
                            else if (item.FieldDefine.AllowMultSelect)
                            {
                                value += "17";
                            }
                            else if (item.FieldDefine.AllowNotLeafNodeRefer)
                            {
                                value += "18";
                            }
                            else
                            {
                                value += "2";
                            }
                            entityViewFinder.Add(item.Row + "_" + item.Col, value);
                        }
                    }
                }
            }
            return formData;
        }

        /// <summary>
        /// Computed once as 65280 from the OR of its three parts and kept in _calColor.
        /// </summary>
        private int CalColor
        {
            get
            {
                if (this._calColor == 0)
                {
                    int num = 0;
                    int num2 = 65280;
                    int num3 = 0;
                    this._calColor = (num | num2 | num3);
                }
                return this._calColor;
            }
        }

        /// <summary>
        /// Copies the stored query settings into a new QueryInfo, replacing missing parts with
        /// defaults. Missing ranges and task lists fall back to the first task returned by
        /// GetAllTasks, text fields to "", and drags to an empty array. With no stored settings at
        /// all, Setting is false and ModalId is the current template.
        /// </summary>
        private QueryInfo SetQueryInfo(IQueryInfo info)
        {
            QueryInfo queryInfo = new QueryInfo();
            if (info == null)
            {
                queryInfo.CanChangerange = false;
                queryInfo.Condition = "";
                queryInfo.ConditionDrags = new QueryDragDefine[0];
                queryInfo.DataArea = "";
                queryInfo.ModalId = this.ModalId;
                queryInfo.Range = QueryInfo.joinIntArray(";", new int[]
				{
					EntityUtil.GetAllTasks(Context)[0].ID
				});
                queryInfo.Setting = false;
                queryInfo.TaskIds = new int[]
				{
					EntityUtil.GetAllTasks(Context)[0].ID
				};
            }
            else
            {
                queryInfo.CanChangerange = info.CanChangerange;
                queryInfo.Condition = (info.Condition ?? "");
                queryInfo.ConditionDrags = (info.ConditionDrags ?? new QueryDragDefine[0]);
                queryInfo.DataArea = (info.DataArea ?? "");
                queryInfo.ModalId = info.ModalId;
                queryInfo.Range = (info.Range ?? QueryInfo.joinIntArray(";", new int[]
				{
					EntityUtil.GetAllTasks(Context)[0].ID
				}));
                queryInfo.Setting = info.Setting;
                queryInfo.TaskIds = (info.TaskIds ?? new int[]
				{
					EntityUtil.GetAllTasks(Context)[0].ID
				});
            }
            return queryInfo;
        }

        /// <summary>
        /// Saves the edited values of every block. Each block is queried again at its current page
        /// and saved with the form data stored under its position. The loop assumes every block has
        /// PageIndexs and FormDatas entries; a missing one throws, and the exception is marked on
        /// the context and shown as the alert. After success the grid is refreshed and the
        /// data-modified flag cleared.
        /// </summary>
        public void SaveAllData()
        {
            if (this.FormDatas == null || this.FormDatas.Count <= 0)
            {
                this.AlertMessage = "获取表单数据失败。";
                return;
            }
            try
            {
                int index = 0;
                int num = 0;
                foreach (QueryBlockItem queryBlockItem in this.QueryItems)
                {
                    index = this.PageIndexs[num] - 1;
                    if (index < 0)
                    {
                        index = 0;
                        this.PageIndexs[num] = index + 1;
                    }
                    IQueryBlock block = QueryBlockItemService.ItemToBlock(queryBlockItem);
                    block.QueryInfo = this.QueryItemInfo;
                    QueryData queryData = new QueryDig(Context, this.TaskIds, this.QueryItemInfo.DataArea, block, block.PageRowCount, index, DigInfo.Empty).QueryData;
                    if (this.FunType != 0)
                    {
                        queryData.CanEdit = true;
                    }
                    queryData.LoadData(Context, index);
                    this.SaveData(this.FormDatas[num], block, queryData);
                    num++;
                }
            }
            catch (Exception ex)
            {
                Context.MarkException(ex);
                this.AlertMessage = ex.Message;
                return;
            }
            this.RefreshGridData(true, true, false);
            this.IsDataModifyed = false;

            this.AlertMessage = "保存数据成功。";
        }

        /// <summary>
        /// Runs calculation formulas for every block at its current page. The first block that
        /// fails, including one with no calculation formulas, stops the loop and its message
        /// becomes the alert. Calculate refreshes the grid after each block.
        /// </summary>
        public void CaculateAll()
        {
            try
            {
                int index = 0;
                int num2 = 0;
                foreach (QueryBlockItem current in this.QueryItems)
                {
                    index = this.PageIndexs[num2] - 1;
                    if (index < 0)
                    {
                        index = 0;
                        this.PageIndexs[num2] = index + 1;
                    }
                    IQueryBlock block = QueryBlockItemService.ItemToBlock(current);
                    block.QueryInfo = this.QueryItemInfo;
                    QueryData queryData = new QueryDig(Context, this.TaskIds, this.QueryItemInfo.DataArea, block, block.PageRowCount, index, DigInfo.Empty).QueryData;
                    if (this.FunType != 0)
                    {
                        queryData.CanEdit = true;
                    }
                    queryData.LoadData(Context, index);
                    this.Calculate(block, queryData);
                    num2++;
                }
            }
            catch (Exception ex)
            {
                this.AlertMessage = ex.Message;
                return;
            }
            this.AlertMessage = "运算已完成。";
        }

        /// <summary>
        /// Runs check formulas for every block at its current page, collecting errors through
        /// LogCheckError, and publishes the results. It returns quietly when there is no form data.
        /// TooManyError from LogCheckError ends checking early but still publishes what was
        /// collected. _errorCount and the lists are not reset in this class, so results of an
        /// earlier run in the same instance carry over.
        /// </summary>
        public void CheckAll()
        {
            try
            {
                if (this.FormDatas == null || this.FormDatas.Count <= 0)
                {
                    return;
                }
                int index = 0;
                int num = 0;
                foreach (QueryBlockItem current in this.QueryItems)
                {
                    index = this.PageIndexs[num] - 1;
                    if (index < 0)
                    {
                        index = 0;
                        this.PageIndexs[num] = index + 1;
                    }
                    IQueryBlock block = QueryBlockItemService.ItemToBlock(current);
                    block.QueryInfo = this.QueryItemInfo;
                    QueryData queryData = new QueryDig(Context, this.TaskIds, this.QueryItemInfo.DataArea, block, block.PageRowCount, index, DigInfo.Empty).QueryData;
                    if (this.FunType != 0)
                    {
                        queryData.CanEdit = true;
                    }
                    queryData.LoadData(Context, index);
                    this.Check(this.FormDatas[num], block, queryData);
                    num++;
                    this.QueryBlokItemIndex = num;
                }
                this.CheckErrorDataProvider = this.CheckErrorDataList;
                this.InformationProvider = this.InformationDataList;
                this.CheckFinished(Context);
            }
            catch (TooManyError)
            {
                this.CheckErrorDataProvider = this.CheckErrorDataList;
                this.InformationProvider = this.InformationDataList;
                this.CheckFinished(Context);                
            }
            catch (Exception ex)
            {
                this.AlertMessage = ex.Message;
            }
        }

        private CaltaFen.ROL.Definitions.IRunTimeViewController _FormController;
        
        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        private CaltaFen.ROL.Definitions.IRunTimeViewController FormController
        {
            get
            {
                if (this._FormController == null)
                {
                    this._FormController = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                }
                return this._FormController;
            }
        }
        
        /// <summary>
        /// Lists the formulas that write or read the field of the top-left cell of the first
        /// selected area. It uses the first task and its default scheme. Missing selection, a
        /// non-data cell, a cell without a field and a field without formulas each end with their
        /// own alert.
        /// </summary>
        private void FmlView()
        {
            IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(this.CurrentQueryItem);
            queryBlock.QueryInfo = this.QueryItemInfo;
            // Read before the selection check, so a missing PageIndexs entry for the current block
            // throws even when nothing is selected.
            int num = this.PageIndexs[this.CurrentQueryIndex] - 1;
            if (num < 0)
            {
                num = 0;
                this.PageIndexs[this.CurrentQueryIndex] = num + 1;
            }
            if (this.ModifyedAreas == null)
            {
                this.AlertMessage = "没有选中任何单元格。";
                return;
            }
            QueryData queryData = new QueryDig(Context, this.QueryItemInfo.TaskIds, this.QueryItemInfo.DataArea, queryBlock, queryBlock.PageRowCount, num, DigInfo.Empty).QueryData;
            if (this.FunType != 0)
            {
                queryData.CanEdit = true;
            }
            queryData.LoadData(Context, num);
            CellDefine cellDefine;
            try
            {
                cellDefine = queryData.GetCellDefine(this.ModifyedAreas.Areas[0].Left, this.ModifyedAreas.Areas[0].Top);
            }
            catch (Exception)
            {
                this.AlertMessage = "请选择数据单元格进行公式查看操作。";
                return;
            }
            if (cellDefine == null || cellDefine.FieldDefine == null)
            {
                this.AlertMessage = "找不到响应指标信息。";
                return;
            }
            int taskID = this.QueryItemInfo.TaskIds[0];
            FieldDefine fieldDefine = cellDefine.FieldDefine;
            RelatedFormulas relatedFormulasByField = this._dataAssist.GetRelatedFormulasByField(taskID, QueryUtil.getDefaultSchemeId(taskID), fieldDefine.ID);

            if (relatedFormulasByField == null)
            {
                this.AlertMessage = "当前单元格没有任何相关公式。";
                return;
            }
            this.GetFormulaInfo(queryBlock, relatedFormulasByField);
        }

        /// <summary>
        /// Adds one information entry per formula, write formulas first and then read formulas,
        /// numbered in one sequence across both lists. Negative and unknown ids are skipped. Titles
        /// carry the form code and title or an inter-form marker, a calculation/check suffix when
        /// either flag is set, and a write or read marker. Entries are appended to any earlier ones
        /// and the whole list is published.
        /// </summary>
        private void GetFormulaInfo(IQueryBlock block, RelatedFormulas relatedFormulas)
        {
            CaltaFen.ROL.Definitions.IFormulaDefinitionsController runtimeController = CaltaFen.ROL.Definitions.FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            int num = 1;
            foreach (int current in relatedFormulas.WriteFormulaIds)
            {
                if (current >= 0)
                {
                    CaltaFen.ROL.Definitions.FormulaDefine formulaDefine = runtimeController.QueryFormulaDefine(current);
                    if (formulaDefine != null)
                    {
                        CheckErrorData checkErrorData = new CheckErrorData();
                        checkErrorData.Title = string.Format("【{0}】　", num++);
                        if (formulaDefine.FormID > 0)
                        {
                            CaltaFen.ROL.Definitions.FormDefine formDefine = this.FormController.QueryFormById(formulaDefine.FormID);
                            checkErrorData.Title += string.Format("[{0}] {1}", formDefine.Code, formDefine.Title);
                        }
                        else
                        {
                            checkErrorData.Title += "（表间）";
                        }
                        if (formulaDefine.UseCalculate && formulaDefine.UseCheck)
                        {
                            checkErrorData.Title += " — 运算、审核公式";
                        }
                        else if (formulaDefine.UseCalculate)
                        {
                            checkErrorData.Title += " — 运算公式";
                        }
                        else if (formulaDefine.UseCheck)
                        {
                            checkErrorData.Title += " — 审核公式";
                        }
                        checkErrorData.Title += "　◆◆修改◆◆";
                        checkErrorData.Kind = formulaDefine.CheckType;
                        checkErrorData.Expression = formulaDefine.Code + "：" + formulaDefine.Expression;
                        checkErrorData.Description = formulaDefine.Description;
                        checkErrorData.ContextData = null;
                        checkErrorData.BlockId = block.BlockId;
                        checkErrorData.DataKeyInfo = null;
                        if (this.InformationDataList == null)
                        {
                            this.InformationDataList = new List<InformationData>();
                        }
                        this.InformationDataList.Add(new InformationData("FmlView", checkErrorData, true));
                    }
                }
            }
            foreach (int current2 in relatedFormulas.ReadFormulaIds)
            {
                if (current2 >= 0)
                {
                    CaltaFen.ROL.Definitions.FormulaDefine formulaDefine2 = runtimeController.QueryFormulaDefine(current2);
                    if (formulaDefine2 != null)
                    {
                        CheckErrorData checkErrorData2 = new CheckErrorData();
                        checkErrorData2.Title = string.Format("【{0}】　", num++);
                        if (formulaDefine2.FormID > 0)
                        {
                            CaltaFen.ROL.Definitions.FormDefine formDefine2 = this.FormController.QueryFormById(formulaDefine2.FormID);
                            checkErrorData2.Title += string.Format("[{0}] {1}", formDefine2.Code, formDefine2.Title);
                        }
                        else
                        {
                            checkErrorData2.Title += "（表间）";
                        }
                        if (formulaDefine2.UseCalculate && formulaDefine2.UseCheck)
                        {
                            checkErrorData2.Title += " — 运算、审核公式";
                        }
                        else if (formulaDefine2.UseCalculate)
                        {
                            checkErrorData2.Title += " — 运算公式";
                        }
                        else if (formulaDefine2.UseCheck)
                        {
                            checkErrorData2.Title += " — 审核公式";
                        }
                        checkErrorData2.Title += "　◇◇读取◇◇";
                        checkErrorData2.Kind = formulaDefine2.CheckType;
                        checkErrorData2.Expression = formulaDefine2.Code + "：" + formulaDefine2.Expression;
                        checkErrorData2.Description = formulaDefine2.Description;
                        checkErrorData2.ContextData = null;
                        checkErrorData2.BlockId = block.BlockId;
                        checkErrorData2.DataKeyInfo = null;
                        if (this.InformationDataList == null)
                        {
                            this.InformationDataList = new List<InformationData>();
                        }
                        this.InformationDataList.Add(new InformationData("FmlView", checkErrorData2, true));
                    }
                }
            }
            this.InformationProvider = this.InformationDataList;
        }

        /// <summary>
        /// Saves one block's form data, but only for a block where IsMaxDetail holds. When the
        /// auto-calculation option is on, it then prepares a formula runner for the first task's
        /// default scheme with the related check formula ids and manual calculation turned off.
        /// </summary>
        public void SaveData(FormData formData, IQueryBlock block, QueryData queryData)
        {
            if (formData != null && block.IsMaxDetail(Context) && queryData != null)
            {
                this.SaveFormData(formData, queryData.GetEditedCells(), block);
                if (DataOptions.RunAutoCalcOnFormSave)
                {
                    int defaultSchemeId = QueryUtil.getDefaultSchemeId(block.QueryInfo.TaskIds[0]);
                    int taskId = block.QueryInfo.TaskIds[0];
                    IFormulaRunner formulaRunner = DefaultDataAccessProvider.NewFormulaRunner(Context);
                    FmlCalcParams fmlCalcParams = new FmlCalcParams(taskId, defaultSchemeId);
                    fmlCalcParams.RunManualCalc = false;
                    IDataQuery dataQuery = queryData.Access.GetDataQuery(block.QueryInfo.DataArea);
                    fmlCalcParams.RunFormulaIds = dataQuery.GetRelatedCheckFormulaIds(Context, taskId);
                    formulaRunner.Prepare(block.QueryInfo.DataArea, fmlCalcParams);
                }
            }
        }

        /// <summary>
        /// Groups the edited cells that have a form value by dimension key and saves each group
        /// through one data table. Cells with an empty key are dropped. All tables are filled
        /// before any is committed and disposed, and the collected change lines are logged. Returns
        /// false only when an argument is null.
        /// </summary>
        private bool SaveFormData(FormData formData, IList<CellDefine> editCellDefines, IQueryBlock block)
        {
            if (formData == null || editCellDefines == null || block == null)
            {
                return false;
            }
            FormDataFixed formDataFixed = (FormDataFixed)formData.Fixed;
            FormDataFixedRegion formDataFixedRegion = (FormDataFixedRegion)formDataFixed["00"];
            Dictionary<string, List<CellDefine>> dictionary = new Dictionary<string, List<CellDefine>>();
            foreach (CellDefine cellDefine in editCellDefines)
            {
                string index = cellDefine.Row + "_" + cellDefine.Col;
                if (formDataFixedRegion.Has(index))
                {
                    if (!dictionary.ContainsKey(cellDefine.DimisionKey))
                    {
                        dictionary.Add(cellDefine.DimisionKey, new List<CellDefine>());
                    }
                    dictionary[cellDefine.DimisionKey].Add(cellDefine);
                }
            }
            List<IDataTable> list = new List<IDataTable>();
            foreach (string current in dictionary.Keys)
            {
                if (!string.IsNullOrEmpty(current))
                {
                    IDataTable dataTable = this.SaveSameDimData(current, dictionary[current], formDataFixedRegion, block);
                    if (dataTable != null)
                    {
                        list.Add(dataTable);
                    }
                }
            }
            foreach (IDataTable current2 in list)
            {
                current2.CommitChanges(true);
                current2.Dispose();
            }
            this.WriteLog(block);
            return true;
        }

        /// <summary>
        /// Writes one group of cells that share a dimension key. It queries the row for that key
        /// with one column per field, appends a new row when none exists, and sets each writable
        /// field from the form value. Every write is logged as insert or modify. Two cells with the
        /// same field id in one group make Dictionary.Add throw.
        /// </summary>
        private IDataTable SaveSameDimData(string dimensionKey, List<CellDefine> cellDefines, FormDataFixedRegion fixedRegion, IQueryBlock block)
        {
            if (string.IsNullOrEmpty(dimensionKey) || cellDefines == null || fixedRegion == null || block == null)
            {
                return null;
            }
            IDataQuery dataQuery = DefaultDataAccessProvider.NewDataQuery(Context);
            dataQuery.DataAreaCode = block.QueryInfo.DataArea;
            dataQuery.DefaultTaskId = block.QueryInfo.TaskIds[0];
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            foreach (CellDefine current in cellDefines)
            {
                dictionary.Add(current.FieldDefine.ID, dataQuery.AddColumn(current.FieldDefine));
            }
            NameValueSet nameValueSet = new NameValueSet();
            nameValueSet.ParseString(dimensionKey);
            dataQuery.MasterKeys = nameValueSet;
            CaltaFen.ROL.DataAccess.IDataTable dataTable = dataQuery.ExecuteQuery(Context);
            if (dataTable != null)
            {
                bool flag = false;
                if (dataTable.Count < 1)
                {
                    dataTable.AppendRow(new DimValueSet(dataTable.RowDimensions));
                    flag = true;
                }
                foreach (CellDefine current2 in cellDefines)
                {
                    IFieldsInfo fieldsInfo = dataTable[0].FieldsInfo;
                    int num = fieldsInfo.IndexOf(current2.FieldDefine);
                    // Writability depends on whether the row was just appended; fields the table
                    // reports as read-only keep their stored value.
                    if (fieldsInfo.GetCanWrite(num, flag))
                    {
                        dataTable[0].SetAsString(current2.FieldDefine, fixedRegion[current2.Row + "_" + current2.Col].Value);
                        this.LogState(flag, dimensionKey, current2.FieldDefine);
                    }
                }
            }
            return dataTable;
        }

        /// <summary>
        /// Runs the calculation formulas related to the block's data for the first task's default
        /// scheme, once per distinct dimension key of the edited cells. It then refreshes the grid
        /// and logs the run with the template id. It throws when there is no calculation formula,
        /// which ends CaculateAll.
        /// </summary>
        public void Calculate(IQueryBlock block, QueryData queryData)
        {
            int defaultSchemeId = QueryUtil.getDefaultSchemeId(block.QueryInfo.TaskIds[0]);
            int taskId = block.QueryInfo.TaskIds[0];
            IFormulaRunner formulaRunner = DefaultDataAccessProvider.NewFormulaRunner(Context);
            FmlCalcParams fmlCalcParams = new FmlCalcParams(taskId, defaultSchemeId);
            IDataQuery dataQuery = queryData.Access.GetDataQuery(block.QueryInfo.DataArea);
            fmlCalcParams.RunFormulaIds = dataQuery.GetRelatedCalcFormulaIds(Context, taskId, true);
            formulaRunner.Prepare(block.QueryInfo.DataArea, fmlCalcParams);
            if (!formulaRunner.HasFormula)
            {
                throw new Exception("没有可用运算公式。");
            }
            this._ExecuteFormulas(formulaRunner, null, queryData.GetEditedCells());
            this.RefreshGridData(true, true, false);
            Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.Other, "运算", "模板ID" + block.ModalId, CaltaFen.Nep.Context.GetRolContext(Context).UserID, Log_CustomDataInput, block.QueryInfo.TaskIds[0], block.QueryInfo.DataArea));
        }

        /// <summary>
        /// Like Calculate but with check formulas, and with this instance passed as the error
        /// processor, so each failed check arrives in LogCheckError. It throws when there is no
        /// check formula.
        /// </summary>
        public void Check(FormData formData, IQueryBlock block, QueryData queryData)
        {
            int defaultSchemeId = QueryUtil.getDefaultSchemeId(block.QueryInfo.TaskIds[0]);
            int taskId = block.QueryInfo.TaskIds[0];
            IFormulaRunner formulaRunner = DefaultDataAccessProvider.NewFormulaRunner(Context);
            FmlCheckParams fmlCheckParams = new FmlCheckParams(taskId, defaultSchemeId);
            IDataQuery dataQuery = queryData.Access.GetDataQuery(block.QueryInfo.DataArea);
            fmlCheckParams.RunFormulaIds = dataQuery.GetRelatedCheckFormulaIds(Context, taskId);
            formulaRunner.Prepare(block.QueryInfo.DataArea, fmlCheckParams, this);
            if (!formulaRunner.HasFormula)
            {
                throw new Exception("没有可用审核公式。");
            }
            this._ExecuteFormulas(formulaRunner, null, queryData.GetEditedCells());
        }

        /// <summary>
        /// Runs the prepared formulas once per distinct dimension key. Example: cells with keys A,
        /// A, B give two runs. With form data, cells whose form value is missing or unchanged are
        /// skipped. The edited cells are kept in AllEditedCellDefines for GetDataLinkIDs.
        /// </summary>
        private void _ExecuteFormulas(IFormulaRunner fmlRunner, FormData formData, IEnumerable<CellDefine> editedCells)
        {
            this.AllEditedCellDefines = editedCells.ToList();
            HashSet<string> hashSet = new HashSet<string>();
            foreach (CellDefine current in editedCells)
            {
                if (formData != null)
                {
                    FormDataFixed formDataFixed = (FormDataFixed)formData.Fixed;
                    FormDataFixedRegion formDataFixedRegion = (FormDataFixedRegion)formDataFixed["00"];
                    FormDataCell formDataCell = formDataFixedRegion[current.Row + "_" + current.Col];
                    if (formDataCell == null || !formDataCell.Modified)
                    {
                        continue;
                    }
                }
                if (!hashSet.Contains(current.DimisionKey))
                {
                    NameValueSet nameValueSet = new NameValueSet();
                    nameValueSet.ParseString(current.DimisionKey);
                    fmlRunner.Execute(nameValueSet);
                    hashSet.Add(current.DimisionKey);
                }
            }
        }

        /// <summary>
        /// Writes the collected change lines as one log entry, joined by CRLF, then clears them so
        /// they are not logged again.
        /// </summary>
        private void WriteLog(IQueryBlock block)
        {
            if (this._dataModifyInfo.Count > 0)
            {
                string info = string.Format("用户({0})在自定义录入中进行的数据操作：{1}", Nep.Context.GetLoginName(Context), string.Join("\r\n", this._dataModifyInfo.ToArray()));
                Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.Other, "操作自定义录入数据", info, CaltaFen.Nep.Context.GetRolContext(Context).UserID, Log_CustomDataInput, block.QueryInfo.TaskIds[0], block.QueryInfo.DataArea));
                this._dataModifyInfo.Clear();
            }
        }

        /// <summary>
        /// Each line records insert or modify, the dimension key, and the field id and title.
        /// </summary>
        private void LogState(bool insertMode, string dimensionKey, CaltaFen.ROL.Definitions.FieldDefine fieldDefine)
        {
            this._dataModifyInfo.Add(string.Format("{0}(主键：{1}，指标：{2}[{3}])", new object[]
			{
				insertMode ? "新增" : "修改",
				dimensionKey,
				fieldDefine.ID,
				fieldDefine.Title
			}));
        }

        /// <summary>
        /// Clamps the configured limit: below 10 it becomes 100, above 1000 it becomes 1000.
        /// Example: 5 gives 100, 50 stays 50, 5000 gives 1000.
        /// </summary>
        protected int MaxErrorCount
        {
            get
            {
                this._maxErrorCount = DataOptions.MaxKeepCheckResultsInMem;
                if (this._maxErrorCount < 10)
                {
                    this._maxErrorCount = 100;
                }
                if (this._maxErrorCount > 1000)
                {
                    this._maxErrorCount = 1000;
                }
                return this._maxErrorCount;
            }
        }

        private int _errorCount = 0;
        private int _maxErrorCount = 0;
        private IDataAssist __dataAssist;
        private List<CheckErrorData> _checkErrorDataList;
        private string _entityDimension = string.Empty;

        /// <summary>
        /// Created on first use and reused by FmlView, LogCheckError and GetDataLinkIDs.
        /// </summary>
        private IDataAssist _dataAssist
        {
            get
            {
                if (this.__dataAssist == null)
                {
                    this.__dataAssist = DefaultDataAccessProvider.NewSimpleAccess(Context);
                }
                return this.__dataAssist;
            }
        }

        /// <summary>
        /// Publishes the check errors to the "CheckErrorData" Provider key.
        /// </summary>
        private List<CheckErrorData> CheckErrorDataProvider
        {
            set
            {
                this.Provider["CheckErrorData"] = value;
            }
        }

        /// <summary>
        /// Created empty on first read, so callers can add to it without a null check.
        /// </summary>
        private List<CheckErrorData> CheckErrorDataList
        {
            get
            {
                if (this._checkErrorDataList == null)
                {
                    this._checkErrorDataList = new List<CheckErrorData>();
                }
                return this._checkErrorDataList;
            }
            set
            {
                this._checkErrorDataList = value;
            }
        }

        private List<InformationData> InformationDataList { get; set; }

        /// <summary>
        /// Publishes information entries to the "Information" Provider key.
        /// </summary>
        private List<InformationData> InformationProvider
        {
            set
            {
                this.Provider["Information"] = value;
            }
        }

        /// <summary>
        /// Entity key field of the first task, looked up on first use and cached once it is
        /// non-empty.
        /// </summary>
        private string EntityDimension
        {
            get
            {
                if (string.IsNullOrEmpty(this._entityDimension))
                {
                    this._entityDimension = CaltaFen.ROL.BLL.DataInputCommon.GetEntityFieldKey(Context, TaskIds[0], false);
                }
                return this._entityDimension;
            }
        }

        /// <summary>
        /// Records one failed check. The count goes up on every call, and once it exceeds
        /// MaxErrorCount TooManyError is thrown before anything is stored, so at most MaxErrorCount
        /// errors are kept. The error data is HTML-encoded and colored by check kind, and the error
        /// is linked to the block being checked and its related cells. An explanation list is
        /// attached, and the error goes into both the error and information lists.
        /// </summary>
        public void LogCheckError(CaltaFen.Nep.IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            FormulaInfo formulaInfo = (FormulaInfo)expression.ExtraInfo;
            _errorCount++;
            if (this._errorCount > this.MaxErrorCount)
            {
                throw new TooManyError();
            }
            errorData = CheckErrorProcessBase.GetErrorData(context, currentDimValues, expression, errorData);
            errorData = HttpUtility.HtmlEncode(errorData);
            CheckErrorData checkErrorData = new CheckErrorData();
            checkErrorData.Title = formulaInfo.GetErrorTitle(this._errorCount);
            checkErrorData.Kind = formulaInfo.CheckKind;
            switch (formulaInfo.CheckKind)
            {
                case FormulaCheckKind.Error:
                    checkErrorData.CheckErrorColor = CheckSysOption.ErrorColor;
                    break;
                case FormulaCheckKind.Prompt:
                    checkErrorData.CheckErrorColor = CheckSysOption.PromptColor;
                    break;
                case FormulaCheckKind.Warning:
                    checkErrorData.CheckErrorColor = CheckSysOption.WarningColor;
                    break;
                default:
                    checkErrorData.CheckErrorColor = "#FFFFFF";
                    break;
            }
            checkErrorData.Expression = formulaInfo.FmlCode + "：" + expression.Expression;
            checkErrorData.Description = expression.Description;
            checkErrorData.ContextData = errorData;
            // QueryBlokItemIndex is kept up to date by CheckAll; calls from elsewhere see whatever
            // value it last left.
            IQueryBlock queryBlock = QueryBlockItemService.ItemToBlock(QueryItems[QueryBlokItemIndex]);
            if (queryBlock != null)
            {
                checkErrorData.BlockId = queryBlock.BlockId;
                checkErrorData.RelatedDataLinks = this.GetDataLinkIDs(currentDimValues, expression.ReadFieldUIDs);
            }
            checkErrorData.DataKeyInfo = currentDimValues;
            checkErrorData.ErrorExplain = this.AppendErrorExplain(context, checkErrorData.Title, formulaInfo.FmlId, currentDimValues, expression.WildcardValue, this.EntityDimension);
            checkErrorData.ErrorExplain.Add(formulaInfo.FormId.ToString());
            this.CheckErrorDataList.Add(checkErrorData);
            string msgId = "CheckInfo";
            InformationData informationData = new InformationData(msgId, checkErrorData, true);
            if (this.InformationDataList == null)
            {
                this.InformationDataList = new List<InformationData>();
            }
            this.InformationDataList.Add(informationData);
        }

        /// <summary>
        /// Returns, in order: the stored explanation, the formula id, the data key and the wildcard
        /// info; LogCheckError then appends the form id as a fifth entry.
        /// </summary>
        private List<string> AppendErrorExplain(CaltaFen.Nep.IContext context, string oldTitle, int fmlId, INameValueProvider entityKeyInfo, string wildcardNumInfo, string entityDimension)
        {
            List<string> list = new List<string>();
            string errorExplainStr = this.GetErrorExplainStr(context, entityKeyInfo[entityDimension].ToString(), fmlId, entityKeyInfo.ToString(), wildcardNumInfo);
            list.Add(errorExplainStr);
            list.Add(fmlId.ToString());
            list.Add(entityKeyInfo.ToString());
            list.Add(wildcardNumInfo);
            return list;
        }

        /// <summary>
        /// Reads the stored explanation for one data key, entity, formula and wildcard; an empty
        /// wildcard is matched as "0". Values go through SqlText before they enter the statement.
        /// Returns "" when no row matches.
        /// </summary>
        private string GetErrorExplainStr(CaltaFen.Nep.IContext context, string entityKey, int fmlId, string dataKeyInfo, string wildcard)
        {
            StringBuilder stringBuilder = new StringBuilder("SELECT ERROR_DESC FROM SYS_CHECK_ERROREXPLAIN ");
            stringBuilder.Append("WHERE DATAKEYINFO = '").Append(SqlText(dataKeyInfo)).Append("' AND ENTITY_KEY='").Append(SqlText(entityKey)).Append("' AND FML_ID='").Append(fmlId).Append("' AND WILDCARDNUMINFO = '").Append(string.IsNullOrEmpty(wildcard) ? "0" : SqlText(wildcard)).Append("'");
            string result = null;
            using (IDataReader dataReader = context.Dao.ExecuteReader(stringBuilder.ToString()))
            {
                if (dataReader.Read())
                {
                    result = dataReader["ERROR_DESC"].ToString();
                }
                else
                {
                    result = "";
                }
            }
            return result;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal, for example a'b
        /// becomes a''b; null stays null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Finds the "row_col" positions of edited cells that have the current dimension key and
        /// one of the fields read by the expression; read field UIDs are mapped to field ids
        /// through their data link info. It relies on AllEditedCellDefines being set by
        /// _ExecuteFormulas.
        /// </summary>
        private List<string> GetDataLinkIDs(INameValueProvider currentDimValues, ICollection<int> readFieldUIDs)
        {
            List<int> list = new List<int>();
            foreach (int current in readFieldUIDs)
            {
                DataLinkInfo dataLinkInfo = this._dataAssist.GetDataLinkInfo(current);
                if (dataLinkInfo != null && dataLinkInfo.FieldDefine != null)
                {
                    list.Add(dataLinkInfo.FieldDefine.ID);
                }
            }
            string obj = currentDimValues.ToString();
            List<string> result = new List<string>(readFieldUIDs.Count);
            foreach (int current2 in list)
            {
                foreach (CellDefine current3 in this.AllEditedCellDefines)
                {
                    if (current3.DimisionKey == obj && current3.FieldDefine.ID == current2)
                    {
                        result.Add(current3.Row + "_" + current3.Col);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Edited cells of the block whose formulas are running, set by _ExecuteFormulas.
        /// </summary>
        private IList<CellDefine> AllEditedCellDefines;

        /// <summary>
        /// Sets the closing alert: a truncated notice when the count passed the limit, the error
        /// count when there were errors, and a pass message otherwise.
        /// </summary>
        public void CheckFinished(CaltaFen.Nep.IContext context)
        {
            if (this._errorCount > this.MaxErrorCount)
            {
                this.AlertMessage = string.Format("审核已完成，审核信息太多，只显示前{0}条", this.MaxErrorCount);
                return;
            }
            if (this._errorCount > 0)
            {
                this.AlertMessage = string.Format("审核已完成，共有审核信息{0}条", this._errorCount);
                return;
            }
            this.AlertMessage = "审核已完成，全部审核通过！";
        }
    }
}
