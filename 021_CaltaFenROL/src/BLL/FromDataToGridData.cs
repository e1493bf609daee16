/*
 * Builds the export grid for one form. It loads the form's stored grid layout and fills fixed and
 * detail regions from the first row of one query per region. It then expands each list region
 * (downwards, by rows) and each row region (sideways, by columns) by copying its template once per
 * record before writing the record values. Last, it can drop hidden rows and columns and add
 * print-label rows above and below. All steps change the same _gridData in place. _regOffsets,
 * _regDataCounts and _insertRowUp, filled by GetGridData, are what GetDataLinkBeginRowCol and
 * GetDataLinkTotalCount later read, so those two accessors need GetGridData to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Font = System.Drawing.Font;
using com.miletra.grid;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using CellType = com.miletra.grid.CellType;
using CaltaFen.ROL.BLL.MultiDimInput;
using com.miletra.expression.common;
using System.Linq;
using com.miletra.expression;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    ///     实现IFromDataToGridData接口的类
    /// </summary>
    public class FromDataToGridData : IDataLinkInfoInGridData
    {
        /// <summary>
        /// Grid being built. GetFromStyle sets it from the form's stored binary layout, and every
        /// fill, colour and label step then changes this same object in place.
        /// </summary>
        protected GridData _gridData;

        protected int _formId;
        protected FormDefine _formDef;
        protected IContext _rolContext;
        /// <summary>
        /// Created once per instance and shared by the fill methods for region links, form lookups,
        /// region lookups and the field cache.
        /// </summary>
        protected readonly IRunTimeViewController _runTimeViewControl =
            ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Looks up a FieldDefine by numeric field ID when cell types, decimals and picture or file
        /// handling are decided for each data link.
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl =
            DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// Its dimensions are copied over the MasterKeys of every region query, and it is also the
        /// master key set used when label formulas are evaluated.
        /// </summary>
        protected NameValueSet _entityKeys;
        protected int _taskId;
        protected string _dataAreaCode;

        /// <summary>
        /// Both defaults are overwritten by every constructor, so the parameters passed at
        /// construction decide whether colours and labels are produced.
        /// </summary>
        protected bool _isExpBackColor = true;
        protected bool _isExpPrintLabel = false;

        /// <summary>
        /// Count of label rows inserted above the data, set by CreatePrintLabel;
        /// GetDataLinkPosition moves every data link row down by this amount.
        /// </summary>
        private int _insertRowUp;
        private int _insertRowDown;
        /// <summary>
        /// Region ID mapped to the number of rows (list region) or columns (row region) that its
        /// expansion inserted; only the first value recorded for an ID is kept.
        /// </summary>
        private Dictionary<int, int> _regOffsets;
        /// <summary>
        /// Region ID mapped to the number of record copies its template was expanded to;
        /// FillGridDataList records it only once per ID.
        /// </summary>
        private Dictionary<int, int> _regDataCounts;
        /// <summary>
        /// Set only by the overload that takes multi-dimension items. When it is null, every query
        /// skips the MultiDimHelper restriction step.
        /// </summary>
        private readonly IList<MultiDimItem> _multiDimItems;
        /// <summary>
        /// Backing field for SyncDao, created on first use.
        /// </summary>
        private IRunTimeViewController m_SyncDao;
        /// <summary>
        /// Backing cache for FieldDefs, filled on first access.
        /// </summary>
        private Dictionary<string, FieldDefine> _fieldDefs;
        /// <summary>
        /// Backing cache for DataRegions, filled on first access.
        /// </summary>
        private IList<DataRegionDefine> _dataRegions;
        /// <summary>
        /// Backing field for FormStyleInfo, created on first use from the form ID.
        /// </summary>
        private FormStyleRegionInfo _formStyleRegionInfo;

        /// <summary>
        /// Optional export settings. When it is null, link colours, field-driven cell types and
        /// unit conversion are skipped, and list or row regions get only their default template
        /// rows. FillGridDataList writes per-region totals, filters, content and link maps back
        /// into this object.
        /// </summary>
        public ExportCondition ExpCondition { get; set; }

        /// <summary>
        /// Filled when label formulas fail their syntax check. No exception is thrown, so the
        /// caller must read it after GetGridData.
        /// </summary>
        public string ExpExceptionMessage { get; set; }

        /// <summary>
        /// Set to true once a fixed region returns a row for a non-empty cell or any list row is
        /// rendered. Nothing in this class sets it back to false.
        /// </summary>
        public bool HasData { get; set; }

        /// <summary>
        /// When true, links with a selector view show the looked-up caption according to their
        /// EnumStyle instead of the raw stored code.
        /// </summary>
        private bool _isExportEnumTitle = true;
        public bool IsExportEnumTitle
        {
            get
            {
                return _isExportEnumTitle;
            }

            set
            {
                _isExportEnumTitle = value;
            }
        }

        /// <summary>
        ///     创建新的Excel导出处理类
        /// </summary>
        /// <param name="formId">               固定表ID </param>
        /// <param name="rolContext">           运行时上下文信息 </param>
        /// <param name="entityKeys">           调用当前方法
        /// 
        /// 时传入的entityKey的信息 </param>
        /// <param name="isExpBackColor">       调用当前方法
        /// 
        /// 时传入的是否需要导出背景色 </param>
        /// <param name="isExpPrintLabel">      调用当前方法
        /// 
        /// 时传入的是否需要打印标签 </param>
        /// <param name="taskId">               当前任务ID </param>
        public FromDataToGridData(int formId, IContext rolContext, NameValueSet entityKeys, bool isExpBackColor, bool isExpPrintLabel, int taskId)
        {
            // Checks run in a set order: formId must be at least 1, then the context and the
            // entity keys must not be null. Each failure throws a plain Exception. This overload
            // leaves _dataAreaCode and _multiDimItems null.
            if (formId < 1)
            {
                throw new Exception("参数formId无效");
            }
            this._formId = formId;

            if (rolContext == null)
            {
                throw new Exception("参数rolContext不能为空");
            }
            this._rolContext = rolContext;

            if (entityKeys == null)
            {
                throw new Exception("参数entityKeys不能为空");
            }
            this._entityKeys = entityKeys;

            this._isExpBackColor = isExpBackColor;

            this._taskId = taskId;

            this._isExpPrintLabel = isExpPrintLabel;

            // The user's DataFormat is taken from the context. If none is stored, one is created
            // for the current user ID and put back, so later instances that share the context
            // reuse it. Only its two grouping flags are kept here.
            DataFormat format = Context.GetRolContext(this._rolContext).Get<CaltaFen.ROL.DataAccess.DataFormat>();
            if(format == null)
            {
                format = new CaltaFen.ROL.DataAccess.DataFormat(Context.GetRolContext(this._rolContext).UserID);
                Context.GetRolContext(this._rolContext).Put<CaltaFen.ROL.DataAccess.DataFormat>(format);
            }
            this._isIntGroup = format.UseGroupingForInt;
            this._isFloatGroup = format.UseGroupingForFloat;
        }

        /// <summary>
        ///     创建新的Excel导出处理类
        /// </summary>
        /// <param name="formId">               固定表ID </param>
        /// <param name="rolContext">           运行时上下文信息 </param>
        /// <param name="entityKeys">           调用当前方法
        /// 
        /// 时传入的entityKey的信息 </param>
        /// <param name="isExpBackColor">       调用当前方法
        /// 
        /// 时传入的是否需要导出背景色 </param>
        /// <param name="isExpPrintLabel">      调用当前方法
        /// 
        /// 时传入的是否需要打印标签 </param>
        /// <param name="dataAreaCode"> 数据域编码 </param>
        /// <param name="taskId">               当前任务ID </param>
        /// <param name="multiDimItems">        多维信息 </param>
        public FromDataToGridData(int formId, IContext rolContext, NameValueSet entityKeys, bool isExpBackColor, bool isExpPrintLabel, string dataAreaCode, int taskId, IList<MultiDimInput.MultiDimItem> multiDimItems)
        {
            // Same checks and order as the shorter overload. This one also keeps the data area
            // code, which goes into every region query, and the multi-dimension items, which
            // restrict each region query through MultiDimHelper.
            if (formId < 1)
            {
                throw new Exception("参数formId无效");
            }
            this._formId = formId;

            if (rolContext == null)
            {
                throw new Exception("参数rolContext不能为空");
            }
            this._rolContext = rolContext;

            if (entityKeys == null)
            {
                throw new Exception("参数entityKeys不能为空");
            }
            this._entityKeys = entityKeys;

            this._isExpBackColor = isExpBackColor;

            this._dataAreaCode = dataAreaCode;

            this._taskId = taskId;

            this._isExpPrintLabel = isExpPrintLabel;

            // The grouping flags are read from the same DataFormat cached in the context, which is
            // created here on first use.
            DataFormat format = Context.GetRolContext(this._rolContext).Get<CaltaFen.ROL.DataAccess.DataFormat>();
            if (format == null)
            {
                format = new CaltaFen.ROL.DataAccess.DataFormat(Context.GetRolContext(this._rolContext).UserID);
                Context.GetRolContext(this._rolContext).Put<CaltaFen.ROL.DataAccess.DataFormat>(format);
            }
            this._isIntGroup = format.UseGroupingForInt;
            this._isFloatGroup = format.UseGroupingForFloat;

            // A null list here has the same effect as the overloads that take no items: the
            // MultiDimHelper step is skipped.
            this._multiDimItems = multiDimItems;
        }

        /// <summary>
        ///     创建新的Excel导出处理类
        /// </summary>
        /// <param name="formId">               固定表ID </param>
        /// <param name="rolContext">           运行时上下文信息 </param>
        /// <param name="entityKeys">           调用当前方法
        /// 
        /// 时传入的entityKey的信息 </param>
        /// <param name="isExpBackColor">       调用当前方法
        /// 
        /// 时传入的是否需要导出背景色 </param>
        /// <param name="isExpPrintLabel">      调用当前方法
        /// 
        /// 时传入的是否需要打印标签 </param>
        /// <param name="dataAreaCode"> 数据域编码 </param>
        /// <param name="taskId">               当前任务ID </param>
        public FromDataToGridData(int formId, IContext rolContext, NameValueSet entityKeys, bool isExpBackColor, bool isExpPrintLabel, string dataAreaCode, int taskId)
        {
            // Like the previous overload but without multi-dimension items, so _multiDimItems
            // stays null and no dimension restriction is added to queries.
            if (formId < 1)
            {
                throw new Exception("参数formId无效");
            }
            this._formId = formId;

            if (rolContext == null)
            {
                throw new Exception("参数rolContext不能为空");
            }
            this._rolContext = rolContext;

            if (entityKeys == null)
            {
                throw new Exception("参数entityKeys不能为空");
            }
            this._entityKeys = entityKeys;

            this._isExpBackColor = isExpBackColor;

            this._dataAreaCode = dataAreaCode;

            this._taskId = taskId;

            this._isExpPrintLabel = isExpPrintLabel;

            // Reuses or creates the user's DataFormat in the context, as the other constructors
            // do.
            DataFormat format = Context.GetRolContext(this._rolContext).Get<CaltaFen.ROL.DataAccess.DataFormat>();
            if (format == null)
            {
                format = new CaltaFen.ROL.DataAccess.DataFormat(Context.GetRolContext(this._rolContext).UserID);
                Context.GetRolContext(this._rolContext).Put<CaltaFen.ROL.DataAccess.DataFormat>(format);
            }
            this._isIntGroup = format.UseGroupingForInt;
            this._isFloatGroup = format.UseGroupingForFloat;
        }

        /// <summary>
        /// 获取GridData
        /// </summary>
        /// <returns> GridData </returns>
        public GridData GetGridData()
        {
            // Keeps hidden rows and columns in the returned grid.
            return GetGridData(false);
        }

        /// <summary>
        /// 获取GridData
        /// </summary>
        /// <param name="removeHiddenCell">隐藏cell是否删除</param>
        /// <returns> GridData </returns>
        public GridData GetGridData(bool removeHiddenCell)
        {
            // 获取固定表精美报表数据
            GetFromStyle();

            // 获取固定表按打印顺序排序后的数据区域
            IList<DataRegionDefine> regs = GetSortedDataRegiionDefine();

            // The dictionaries are created once and then kept. Entries are only added when absent,
            // so calling GetGridData again on the same instance keeps the offsets and counts from
            // the first call.
            if (_regOffsets == null)
            {
                _regOffsets = new Dictionary<int, int>();
            }

            if (_regDataCounts == null)
            {
                _regDataCounts = new Dictionary<int, int>();
            }

            // Running total of rows or columns inserted by earlier float regions; each later
            // region's template position is shifted by it. Example: a first list region with a
            // 3-row template and 5 records returns (5 - 1) * 3 = 12, so the next region's
            // RegionTop is read 12 rows lower.
            int _rowOffset = 0;

            if (regs != null && regs.Count > 0)
            {
                // The first pass fills fixed and detail regions before any float region inserts
                // rows or columns, so their PosX/PosY taken from the form definition still point
                // at the right cells.
                foreach (DataRegionDefine reg in regs)
                {
                    DataRegionKind kind = reg.RegionKind;
                    switch (kind)
                    {
                        case DataRegionKind.FIX_REGION:
                            FillGridDataSimple(reg);
                            break;

                        case DataRegionKind.DETAIL:
                            FillGridDataSimple(reg);
                            break;
                    }
                }

                // The second pass expands list and row regions in the sorted order. The offset
                // returned by each one is added to the running total before the next region is
                // handled.
                for (int i = 0; i < regs.Count; i++)
                {
                    DataRegionDefine reg = regs[i];
                    int currentRegId = reg.ID;
                    FloatRegionSetting floatRegSet = null;
                    // A per-region float setting is only looked up when export settings exist;
                    // otherwise null is passed and the region uses its own definition.
                    if (ExpCondition != null)
                    {
                        floatRegSet = GetFloatRegSet(currentRegId);
                    }
                    int offset = 0;
                    switch (reg.RegionKind)
                    {
                        case DataRegionKind.LIST:
                            offset = FillGridDataList(reg, _rowOffset, floatRegSet);
                            _rowOffset += offset;
                            // For a list region already in _regOffsets, continue skips only the
                            // Add; its offset has already been added to _rowOffset. The row-region
                            // branch keeps the same first-value-wins rule.
                            if (_regOffsets.ContainsKey(reg.ID))
                            {
                                continue;
                            }

                            _regOffsets.Add(reg.ID, offset);
                            break;

                        // Row regions grow by columns. They share the same running offset counter
                        // as list regions, and FillGridDataList applies it to the X axis.
                        case DataRegionKind.ROW:
                            offset = FillGridDataList(reg, _rowOffset, floatRegSet);
                            _rowOffset += offset;
                            if (!_regOffsets.ContainsKey(reg.ID))
                            {
                                _regOffsets.Add(reg.ID, offset);
                            }

                            break;

                        default:
                            break;
                    }
                }
            }

            // Hidden rows and columns are removed before the label rows are inserted, so the label
            // rows themselves are never removed.
            if (removeHiddenCell)
            {
                RemoveHiddenCells();
            }

            // Labels are added last so they wrap the finished data. The inserted row counts are
            // stored for GetDataLinkPosition.
            if (_isExpPrintLabel)
            {
                _gridData = CreatePrintLabel(_gridData, _entityKeys, _dataAreaCode, _taskId, _formId, _rolContext, out _insertRowUp, out _insertRowDown);
            }


            return _gridData;
        }

        private void RemoveHiddenCells()
        {
            // Both counts are read before any deletion. Deleting rows does not change the column
            // count, so the column loop still covers every column.
            int rowCount = _gridData.RowCount;
            int colCount = _gridData.ColCount;

            //删除隐藏行
            for (int i = rowCount - 1; i >= 0; i--)
            {
                // The loop runs from the last row to the first, so deleting row i never moves a
                // row that is still to be checked.
                if (!_gridData.getRowVisible(i))
                {
                    _gridData.deleteRow(i, 1);
                }
            }

            //删除隐藏列
            for (int i = colCount - 1; i >= 0; i--)
            {
                // Columns are scanned from the right for the same reason: deleting one only moves
                // columns that have already been checked.
                if (!_gridData.getColVisible(i))
                {
                    _gridData.deleteCol(i, 1);
                }
            }
        }

        /// <summary>
        /// 获得浮动区域设置项
        /// </summary>
        /// <param name="currentRegId">固定表定义中的数据区域ID</param>
        /// <returns>需要根据数据区域设置浮动区域</returns>
        private FloatRegionSetting GetFloatRegSet(int currentRegId)
        {
            FloatRegionSetting floatRegSet;

            // Returns null when no dictionary is set or the region has no entry. Callers only
            // reach this when ExpCondition is not null.
            if (ExpCondition.FloatRegionSetDic != null)
            {
                if (ExpCondition.FloatRegionSetDic.TryGetValue(currentRegId, out floatRegSet))
                {
                    return floatRegSet;
                }
            }

            return null;
        }

        /// <summary>
        /// 将标签行插入到GRIDDATA
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="labelItems"></param>
        /// <param name="ysRowCount"></param>
        /// <param name="bsRowCount"></param>
        /// <param name="bxRowCount"></param>
        /// <param name="yxRowCount"></param>
        /// <returns></returns>
        private GridData InsertGridDataPrintLabelRow(GridData gridData, LabelItems labelItems, out int ysRowCount, out int bsRowCount, out int bxRowCount, out int yxRowCount)
        {
            //去掉标题中的“页码”
            List<int> removeIndex = new List<int>();
            // Items whose expression contains the page-number placeholder are removed from the
            // LabelItems passed in, so the caller's collection is changed too.
            for (int i = 0; i < labelItems.size(); i++)
            {
                LabelItem item = labelItems.get_Renamed(i);
                string itemExpression = item.Expression;
                if (itemExpression.Contains("{#PageNumber}"))
                {
                    removeIndex.Add(i);
                }
            }

            // Indices were collected in ascending order. Removing them in reverse means removing
            // one item never moves an index still waiting to be removed; for example, indices 1
            // and 4 are removed as 4 and then 1.
            removeIndex.Reverse();
            foreach (int index in removeIndex)
            {
                labelItems.remove(index);
            }

            // The count is taken after the removals, so only the remaining labels are placed.
            int itemCount = labelItems.size();
            // labelPosCount[p] counts the items at each position 0 to 11. An item with any other
            // Position value is counted nowhere and gets no row.
            int[] labelPosCount = new int[12];
            for (int i = 0; i <= 11; i++)
            {
                //计算在每个单元格内各个标签所占的行数
                for (int j = 0; j < itemCount; j++)
                {
                    LabelItem item = labelItems.get_Renamed(j);
                    int position = item.Position;
                    if (position == i)
                    {
                        labelPosCount[i]++;
                    }
                }
            }
            // The twelve positions form four bands of three (left, middle, right). Each band needs
            // as many rows as its busiest position. Example: positions 3, 3, 4, 5 give bsRow {2,
            // 1, 1}, so bsRowCount is 2.
            int[] ysRow = { labelPosCount[0], labelPosCount[1], labelPosCount[2] };
            int[] bsRow = { labelPosCount[3], labelPosCount[4], labelPosCount[5] };
            int[] bxRow = { labelPosCount[6], labelPosCount[7], labelPosCount[8] };
            int[] yxRow = { labelPosCount[9], labelPosCount[10], labelPosCount[11] };
            ysRowCount = ysRow.Max();
            bsRowCount = bsRow.Max();
            bxRowCount = bxRow.Max();
            yxRowCount = yxRow.Max();
            // sRow is the number of rows for the two upper bands and xRow for the two lower bands;
            // both are zero when no label falls in them.
            int sRow = ysRowCount + bsRowCount;
            int xRow = bxRowCount + yxRowCount;
            // The upper rows are inserted starting at row index 1, so existing row 0 stays above
            // them and the upper bands occupy rows 1 to sRow.
            if (sRow > 0)
            {
                gridData.insertRow(1, sRow);
            }
            // The lower rows are appended after the current last row, so they become the last xRow
            // rows of the grid.
            if (xRow > 0)
            {
                gridData.insertRow(gridData.RowCount, xRow);
            }
            return gridData;
        }

        /// <summary>
        ///     创建打印标签
        /// </summary>
        /// <param name="gridData">固定表GridData</param>
        /// <param name="masterKey">主遍历环境</param>
        /// <param name="dataAreaCode">数据域编码</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="formId">固定表ID</param>
        /// <param name="rolContext">角色上下文</param>
        /// <returns> 带标签的GridData </returns>
        private GridData CreatePrintLabel(GridData gridData, NameValueSet masterKey, string dataAreaCode, int taskId, int formId, IContext rolContext, out int insertRowUp, out int insertRowDown)
        {
            //我们的精美报表默认会存储标签，在此将标签取出
            LabelItems labelItems = gridData.Labels;
            // Labels come from one of three sources, in this order: labels stored in the grid
            // itself; else the first template group flagged CurGroup, decoded from its base64
            // PrintData; else the built-in default set. The default set is also used when the
            // current group has no PrintData.
            int labelItemsSize = labelItems.size();
            int ysRowCount = 0;
            int bsRowCount = 0;
            int bxRowCount = 0;
            int yxRowCount = 0;


            // With stored labels only those are used; template groups are not queried at all.
            if (labelItemsSize > 0)
            {
                gridData = InsertGridDataPrintLabelRow(gridData, labelItems, out ysRowCount, out bsRowCount, out bxRowCount, out yxRowCount);
                SetGridDataPrintLabel(gridData, labelItems, masterKey, dataAreaCode, taskId, formId, rolContext, ysRowCount, bsRowCount, bxRowCount, yxRowCount);
            }
            else
            {
                // 查询默认组模版信息中的打印信息
                IPrintTempletRunTimeController runTimeController = PrintTempletManagerFactory.NewInstance().GetRuntimeController();
                // Only the first group with CurGroup set is used; any later group also flagged is
                // ignored.
                List<PrintTempletGroup> printTempletGroups = runTimeController.GetAllPrintTempletGroup();

                PrintTempletGroup printTempletGroup = null;
                foreach (PrintTempletGroup curIn in printTempletGroups)
                {
                    if (!curIn.CurGroup)
                    {
                        continue;
                    }
                    printTempletGroup = curIn;
                    break;
                }

                // The empty collection is replaced by the decoded labels or filled with the
                // defaults, so a LabelItems always reaches the insert step.
                LabelItems printTempletGroupLabelItems = new LabelItems();
                if (printTempletGroup != null)
                {
                    if (printTempletGroup.PrintData != null)
                    {
                        // The decoded template's labels are used as they are; if they turn out
                        // empty, no label rows are inserted.
                        PrintLablesData data = PrintLablesData.base64ToPrintData(printTempletGroup.PrintData);
                        printTempletGroupLabelItems = data.Labels;
                    }
                    else
                    {
                        printTempletGroupLabelItems = SetDefaultGridDataPrintLabel(printTempletGroupLabelItems);
                    }
                }
                else
                {
                    printTempletGroupLabelItems = SetDefaultGridDataPrintLabel(printTempletGroupLabelItems);
                }

                gridData = InsertGridDataPrintLabelRow(gridData, printTempletGroupLabelItems, out ysRowCount, out bsRowCount, out bxRowCount, out yxRowCount);
                SetGridDataPrintLabel(gridData, printTempletGroupLabelItems, masterKey, dataAreaCode, taskId, formId, rolContext, ysRowCount, bsRowCount, bxRowCount, yxRowCount);
            }

            // Total label rows placed above and below the data; both are zero when every label
            // list was empty.
            insertRowUp = ysRowCount + bsRowCount;
            insertRowDown = bxRowCount + yxRowCount;
            return gridData;
        }

        /// <summary>
        /// 设置打印标签对应的GridData
        /// </summary>
        /// <param name="gridData"></param>
        /// <param name="printTempletGroupLabelItems"></param>
        /// <param name="masterKey"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="taskId"></param>
        /// <param name="formId"></param>
        /// <param name="rolContext"></param>
        /// <param name="ysRowCount"></param>
        /// <param name="bsRowCount"></param>
        /// <param name="bxRowCount"></param>
        /// <param name="yxRowCount"></param>
        private void SetGridDataPrintLabel(GridData gridData, LabelItems printTempletGroupLabelItems, NameValueSet masterKey, string dataAreaCode, int taskId, int formId, IContext rolContext, int ysRowCount, int bsRowCount, int bxRowCount, int yxRowCount)
        {
            // Collects every column from 1 upward for which getHideDataCol is false; column 0 is
            // never counted. Only the count is used: it is the column index for right-hand labels
            // and the basis for the middle column.
            ArrayList hideCol = new ArrayList();
            for (int v = 1; v < gridData.ColCount; v++)
            {
                bool V0 = gridData.getHideDataCol(v);
                if (!V0)
                {
                    hideCol.Add(v);
                }
            }
            // printCol also sets how wide the label borders run in GridDataDeal.
            int printCol = hideCol.Count;
            int itemCount = printTempletGroupLabelItems.size();
            int sRow = ysRowCount + bsRowCount;
            int xRow = bxRowCount + yxRowCount;
            // Borders are drawn on the label bands before any label text is written; the cells are
            // fetched again afterwards, so the borders carry over.
            gridData = GridDataDeal(gridData, sRow, xRow, printCol);
            // Placeholders are resolved first, so the text written and the row height measured are
            // the final label text. itemCount stays valid because this step does not add or remove
            // items.
            printTempletGroupLabelItems = AnalyzelabelItemExpression(printTempletGroupLabelItems, masterKey, dataAreaCode, taskId, formId, rolContext);
            // Positions are handled in order 0 to 11. For each position, x counts the items placed
            // so far and gives the item's row within its band, so two items at the same position
            // go on separate rows.
            for (int i = 0; i <= 11; i++)
            {
                // x restarts for each position, so each of the three columns in a band counts its
                // rows on its own.
                int x = 0;
                for (int j = 0; j < itemCount; j++)
                {
                    LabelItem item = printTempletGroupLabelItems.get_Renamed(j);
                    int position = item.Position;
                    if (position == i)
                    {
                        x++;
                        int positionRow = 0;
                        int positionCol = 0;
                        switch (position)
                        {
                            //上部分
                            case 0:
                                // Top-left labels fill rows from 1 downward: the first item at row
                                // 1, the second at row 2, always in column 1.
                                positionRow = x;
                                positionCol = 1;
                                GridCell yscell = gridData.getCell(positionCol, positionRow);
                                yscell.HorzAlign = (int)ALIGN.A_LEFT;
                                yscell = CreateGridCell(yscell, item);
                                gridData.setCell(yscell);
                                break;
                            case 1:
                                positionRow = x;
                                if (printCol > 2)
                                {
                                    // Middle column is printCol / 2 when printCol is even and
                                    // (printCol + 1) / 2 when odd; for example 5 and 6 both give
                                    // column 3. This only applies above 2 columns, where a
                                    // separate middle cell exists.
                                    positionCol = printCol % 2 == 0 ? (printCol / 2) : ((printCol + 1) / 2);
                                    GridCell ysmcell = gridData.getCell(positionCol, positionRow);
                                    ysmcell.HorzAlign = (int)ALIGN.A_CENTER;
                                    ysmcell = CreateGridCell(ysmcell, item);
                                    gridData.setCell(ysmcell);
                                }
                                else
                                {
                                    // With two or fewer visible columns there is no separate
                                    // middle cell. The middle text goes into column 2,
                                    // right-aligned, in front of whatever that cell already holds,
                                    // separated by a run of spaces.
                                    positionCol = 2;
                                    GridCell ysmcell = gridData.getCell(positionCol, positionRow);
                                    ysmcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    ysmcell.FontName = item.Font.Name;
                                    ysmcell.FontSize = item.Font.Size;
                                    ysmcell.RowHeight = SetRowHeight(item);
                                    string ysrStr = ysmcell.CellData;
                                    // Middle positions are processed before right positions. So
                                    // the middle text goes in first and the right label (case 2)
                                    // is appended after it, giving middle then right in the same
                                    // cell.
                                    ysmcell.CellData = item.Expression + "                     " + ysrStr;
                                    gridData.setCell(ysmcell);
                                }
                                break;
                            case 2:
                                positionRow = x;
                                // Right-hand labels always use the last counted visible column,
                                // printCol.
                                positionCol = printCol;
                                if (printCol > 2)
                                {
                                    GridCell ysrcell = gridData.getCell(positionCol, positionRow);
                                    ysrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    ysrcell = CreateGridCell(ysrcell, item);
                                    gridData.setCell(ysrcell);
                                }
                                else
                                {
                                    GridCell ysrcell = gridData.getCell(positionCol, positionRow);
                                    ysrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    ysrcell.FontName = item.Font.Name;
                                    ysrcell.FontSize = item.Font.Size;
                                    ysrcell.RowHeight = SetRowHeight(item);
                                    string ysrStr = ysrcell.CellData;
                                    // When the middle label already filled this cell, the right
                                    // label is appended after it, separated by spaces, so both
                                    // texts stay.
                                    ysrcell.CellData = ysrStr + "                     " + item.Expression;
                                    gridData.setCell(ysrcell);
                                }
                                break;
                            //表身上部分
                            case 3:
                                // The second band fills from its lowest row upward. Example:
                                // ysRowCount 1, bsRowCount 2: the first item goes to row 3, the
                                // second to row 2.
                                positionRow = (ysRowCount + bsRowCount) - (x - 1);
                                positionCol = 1;
                                GridCell bscell = gridData.getCell(positionCol, positionRow);
                                bscell.HorzAlign = (int)ALIGN.A_LEFT;
                                bscell = CreateGridCell(bscell, item);
                                gridData.setCell(bscell);
                                break;
                            case 4:
                                positionRow = (ysRowCount + bsRowCount) - (x - 1);
                                if (printCol > 2)
                                {
                                    positionCol = printCol % 2 == 0 ? (printCol / 2) : ((printCol + 1) / 2);
                                    GridCell bsmcell = gridData.getCell(positionCol, positionRow);
                                    bsmcell.HorzAlign = (int)ALIGN.A_CENTER;
                                    bsmcell = CreateGridCell(bsmcell, item);
                                    gridData.setCell(bsmcell);
                                }
                                else
                                {
                                    positionCol = 2;
                                    GridCell bsmcell = gridData.getCell(positionCol, positionRow);
                                    bsmcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    bsmcell.FontName = item.Font.Name;
                                    bsmcell.FontSize = item.Font.Size;
                                    bsmcell.RowHeight = SetRowHeight(item);
                                    string bsrStr = bsmcell.CellData;
                                    bsmcell.CellData = item.Expression + "                     " + bsrStr;
                                    gridData.setCell(bsmcell);
                                }
                                break;
                            case 5:
                                positionRow = (ysRowCount + bsRowCount) - (x - 1);
                                positionCol = printCol;
                                if (printCol > 2)
                                {
                                    GridCell bsrcell = gridData.getCell(positionCol, positionRow);
                                    bsrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    bsrcell = CreateGridCell(bsrcell, item);
                                    gridData.setCell(bsrcell);
                                }
                                else
                                {
                                    GridCell bsrcell = gridData.getCell(positionCol, positionRow);
                                    bsrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    bsrcell.FontName = item.Font.Name;
                                    bsrcell.FontSize = item.Font.Size;
                                    bsrcell.RowHeight = SetRowHeight(item);
                                    string bsrStr = bsrcell.CellData;
                                    bsrcell.CellData = bsrStr + "                     " + item.Expression;
                                    gridData.setCell(bsrcell);
                                }
                                break;
                            //表身下部分
                            case 6:
                                // The third band starts just after the rows that are not in the
                                // two lower bands. Example: RowCount 20, bxRowCount 1, yxRowCount
                                // 2: the first item goes to row 20 - 1 - 1 - 2 + 1 = 17.
                                positionRow = (gridData.RowCount - 1 - bxRowCount - yxRowCount) + x;
                                positionCol = 1;
                                GridCell bxcell = gridData.getCell(positionCol, positionRow);
                                bxcell.HorzAlign = (int)ALIGN.A_LEFT;
                                bxcell = CreateGridCell(bxcell, item);
                                gridData.setCell(bxcell);
                                break;
                            case 7:
                                positionRow = (gridData.RowCount - 1 - bxRowCount - yxRowCount) + x;
                                if (printCol > 2)
                                {
                                    positionCol = printCol % 2 == 0 ? (printCol / 2) : ((printCol + 1) / 2);
                                    GridCell bxmcell = gridData.getCell(positionCol, positionRow);
                                    bxmcell.HorzAlign = (int)ALIGN.A_CENTER;
                                    bxmcell = CreateGridCell(bxmcell, item);
                                    gridData.setCell(bxmcell);
                                }
                                else
                                {
                                    positionCol = 2;
                                    GridCell bxmcell = gridData.getCell(positionCol, positionRow);
                                    bxmcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    bxmcell.FontName = item.Font.Name;
                                    bxmcell.FontSize = item.Font.Size;
                                    bxmcell.RowHeight = SetRowHeight(item);
                                    string bxrStr = bxmcell.CellData;
                                    bxmcell.CellData = item.Expression + "                     " + bxrStr;
                                    gridData.setCell(bxmcell);
                                }
                                break;
                            case 8:
                                positionRow = (gridData.RowCount - 1 - bxRowCount - yxRowCount) + x;
                                positionCol = printCol;
                                if (printCol > 2)
                                {
                                    GridCell bxrcell = gridData.getCell(positionCol, positionRow);
                                    bxrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    bxrcell = CreateGridCell(bxrcell, item);
                                    gridData.setCell(bxrcell);
                                }
                                else
                                {
                                    GridCell bxrcell = gridData.getCell(positionCol, positionRow);
                                    bxrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    bxrcell.FontName = item.Font.Name;
                                    bxrcell.FontSize = item.Font.Size;
                                    bxrcell.RowHeight = SetRowHeight(item);
                                    string bxrStr = bxrcell.CellData;
                                    bxrcell.CellData = bxrStr + "                     " + item.Expression;
                                    gridData.setCell(bxrcell);
                                }
                                break;
                            //下部分
                            case 9:
                                // The last band starts after the third band's rows. With RowCount
                                // 20 and yxRowCount 2, the items go to rows 18 and 19.
                                positionRow = (gridData.RowCount - 1 - yxRowCount) + x;
                                positionCol = 1;
                                GridCell yxcell = gridData.getCell(positionCol, positionRow);
                                yxcell.HorzAlign = (int)ALIGN.A_LEFT;
                                yxcell = CreateGridCell(yxcell, item);
                                gridData.setCell(yxcell);
                                break;
                            case 10:
                                positionRow = (gridData.RowCount - 1 - yxRowCount) + x;
                                if (printCol > 2)
                                {
                                    positionCol = printCol % 2 == 0 ? (printCol / 2) : ((printCol + 1) / 2);
                                    GridCell yxmcell = gridData.getCell(positionCol, positionRow);
                                    yxmcell.HorzAlign = (int)ALIGN.A_CENTER;
                                    yxmcell = CreateGridCell(yxmcell, item);
                                    gridData.setCell(yxmcell);
                                }
                                else
                                {
                                    positionCol = 2;
                                    GridCell yxmcell = gridData.getCell(positionCol, positionRow);
                                    yxmcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    yxmcell.FontName = item.Font.Name;
                                    yxmcell.FontSize = item.Font.Size;
                                    yxmcell.RowHeight = SetRowHeight(item);
                                    string yxrStr = yxmcell.CellData;
                                    yxmcell.CellData = item.Expression + "                     " + yxrStr;
                                    gridData.setCell(yxmcell);
                                }
                                break;
                            case 11:
                                positionRow = (gridData.RowCount - 1 - yxRowCount) + x;
                                positionCol = printCol;
                                if (printCol > 2)
                                {
                                    GridCell yxrcell = gridData.getCell(positionCol, positionRow);
                                    yxrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    yxrcell = CreateGridCell(yxrcell, item);
                                    gridData.setCell(yxrcell);
                                }
                                else
                                {
                                    GridCell yxrcell = gridData.getCell(positionCol, positionRow);
                                    yxrcell.HorzAlign = (int)ALIGN.A_RIGHT;
                                    yxrcell.FontName = item.Font.Name;
                                    yxrcell.FontSize = item.Font.Size;
                                    yxrcell.RowHeight = SetRowHeight(item);
                                    string yxrStr = yxrcell.CellData;
                                    yxrcell.CellData = yxrStr + "                     " + item.Expression;
                                    gridData.setCell(yxrcell);
                                }
                                break;
                        }
                    }
                }
            }
        }



        /// <summary>
        ///     设置样式
        /// </summary>
        /// <param name="gridData">         筛尖的GridData </param>
        /// <param name="sRow">             上部分标签行数 </param>
        /// <param name="xRow">             下部分标签行数 </param>
        /// <param name="allCol">           打印的列数 </param>
        /// <returns> 设置样式后的GridData </returns>
        private GridData GridDataDeal(GridData gridData, int sRow, int xRow, int allCol)
        {
            //设置边框，标题（上部分）
            for (int i = 1; i <= sRow; i++)
            {
                // Every cell in upper label rows 1 to sRow, across columns 1 to allCol, gets top,
                // left and right edges; the row at index sRow is passed with true and keeps its
                // existing bottom edge.
                for (int j = 1; j <= allCol; j++)
                {
                    GridCell cell = gridData.getCell(j, i);
                    if (i == sRow)
                    {
                        cell = SetGridDataBsBorderStyle(cell, true);
                    }
                    else
                    {
                        cell = SetGridDataBsBorderStyle(cell, false);
                    }
                    gridData.setCell(cell);
                }
            }
            //设置备注行（表身下）
            for (int i = 1; i <= xRow; i++)
            {
                for (int j = 1; j <= allCol; j++)
                {
                    // i = 1 is the grid's last row and larger i move upward. The last row is
                    // passed with true and skips its top edge; the other lower label rows get all
                    // four edges.
                    GridCell cell = gridData.getCell(j, gridData.RowCount - i);
                    if (i == 1)
                    {
                        cell = SetGridDataBxBorderStyle(cell, true);
                    }
                    else
                    {
                        cell = SetGridDataBxBorderStyle(cell, false);
                    }
                    gridData.setCell(cell);
                }
            }
            return gridData;
        }

        /// <summary>
        ///     设置表身上部分单元格样式
        /// </summary>
        /// <param name="gridCell"> GridCell </param>
        /// <param name="flag">     是否是第一行 </param>
        /// <returns> GridCell </returns>
        private GridCell SetGridDataBsBorderStyle(GridCell gridCell, bool flag)
        {
            // Top, left and right edges are always set to style 1. The bottom edge is set only
            // when flag is false, so the cell passed with true keeps whatever bottom edge it had.
            gridCell.setTEdgeStyle(1);
            gridCell.setLEdgeStyle(1);
            gridCell.REdgeStyle = 1;
            if (!flag)
            {
                gridCell.BEdgeStyle = 1;
            }
            return gridCell;
        }

        /// <summary>
        ///     设置表身下单元格样式
        /// </summary>
        /// <param name="gridCell"> GridCell </param>
        /// <param name="flag">     是否是第一行 </param>
        /// <returns> GridCell </returns>
        private GridCell SetGridDataBxBorderStyle(GridCell gridCell, bool flag)
        {
            // Mirror of the upper-band rule: left, right and bottom edges are always set, and the
            // top edge only when flag is false.
            if (!flag)
            {
                gridCell.setTEdgeStyle(1);
            }
            gridCell.setLEdgeStyle(1);
            gridCell.REdgeStyle = 1;
            gridCell.BEdgeStyle = 1;
            return gridCell;
        }

        /// <summary>
        ///     解析固定表中的打印标签中的公式
        /// </summary>
        /// <param name="labelItems">       需要打印的LabelItems </param>
        /// <param name="masterKey">        主遍历环境 </param>
        /// <param name="dataAreaCode">     数据域编码 </param>
        /// <param name="taskId">           任务ID </param>
        /// <param name="formId">           固定表ID </param>
        /// <param name="rolContext">       角色上下文 </param>
        /// <returns> 解析公式后的LabelItem </returns>
        private LabelItems AnalyzelabelItemExpression(LabelItems labelItems, NameValueSet masterKey, string dataAreaCode, int taskId, int formId, IContext rolContext)
        {
            // Each label is scanned for {...} groups. # groups and {[sys_unittitle]} are replaced
            // at once. Any other group is syntax-checked and, if valid, added as an expression
            // column on one shared query. After the scan, that query runs once and the first
            // result row fills the formula groups.
            int itemCount = labelItems.size();
            if (itemCount > 0)
            {
                // Collects the text of every group that fails the syntax check, each wrapped in
                // braces again, for the error message and log entry below.
                String noPass = "";
                IFormulaSyntaxChecker checker = DefaultDataAccessProvider.NewFormulaSyntaxChecker(rolContext, taskId, formId);
                IDataQuery query = DefaultDataAccessProvider.NewDataQuery(rolContext);
                query.DataAreaCode = dataAreaCode;
                query.DefaultTaskId = taskId;
                query.MasterKeys = masterKey;
                // exChanged maps a query column sequence to the label index and exTexts maps it to
                // the formula text, so each result can later be put back into the right label.
                Dictionary<int, int> exChanged = new Dictionary<int, int>();
                Dictionary<int, string> exTexts = new Dictionary<int, string>();

                for (int i = 0; i < itemCount; i++)
                {
                    LabelItem labelItem = labelItems.get_Renamed(i);
                    string labelStr = labelItem.Expression;
                    // flag is the index of the current '{'. Once no further '{' is found, the
                    // do-while ends for this label.
                    int flag = labelStr.IndexOf('{');
                    do
                    {
                        if (flag >= 0)
                        {
                            // A '{' with no matching '}' after it stops scanning this label; the
                            // rest of its text is left as it is.
                            int seFlag = labelStr.IndexOf('}', flag);
                            if (seFlag < 0) break;
                            string t1 = labelStr.Substring(0, flag);
                            string otString = labelStr.Substring(seFlag + 1);
                            string exMes = labelStr.Substring(flag + 1, seFlag - flag - 1);

                            // Empty braces "{}" go to the # branch, where the switch matches
                            // nothing, so they stay unchanged.
                            if (exMes.Length > 0 && exMes[0] != '#')
                            {
                                // {[sys_unittitle]} is not treated as a formula; it is replaced by
                                // the caption of the current entity taken from the master keys.
                                if (exMes != "[sys_unittitle]")
                                {
                                    // The checker's message is thrown away; only pass or fail
                                    // decides whether the group is queried or reported.
                                    if (checker.CheckEvaluateSyntax(exMes, out string _))
                                    {
                                        // The same formula text used twice in one label gets two
                                        // sequences. Each later replaces the first remaining
                                        // occurrence, so both are filled in order.
                                        int sequence = query.AddExpressionColumn(exMes);
                                        exChanged[sequence] = i;
                                        exTexts[sequence] = exMes;
                                    }
                                    else
                                    {
                                        noPass = noPass + "{" + exMes + "}";
                                    }
                                }
                                else
                                {
                                    // The entity key value is looked up in the whole entity table,
                                    // with authority filtering off and across all date versions.
                                    // If no row matches, the placeholder is dropped and only the
                                    // surrounding text stays.
                                    string entityKey = DataInputCommon.GetEntityFieldKey(rolContext, taskId);
                                    string keyWord = masterKey[entityKey].ToString();
                                    IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(rolContext);
                                    EntityViewDefine entityView = GetDefaultEntityViewDefine(taskId, rolContext);
                                    entityQuery.MasterKeys = new NameValueSet();
                                    // A fresh empty master key set is used, so the lookup is not
                                    // limited by the report's own dimensions.
                                    entityQuery.LoadMode = EntityLoadMode.WholeTable;
                                    entityQuery.FilterRowByAuthority = false;
                                    entityQuery.EntityView = entityView;
                                    entityQuery.DataAreaCode = dataAreaCode;
                                    entityQuery.DefaultTaskId = taskId;
                                    entityQuery.QueryVersionDate = TableDefine.DateVersionForAll;
                                    using (IEntityTable table = entityQuery.ExecuteReader(rolContext))
                                    {
                                        IDataRow dataRow = table.FindByEntityKey(keyWord);
                                        if (dataRow != null)
                                        {
                                            labelItem.Expression = t1 + dataRow.RowCaption + otString;
                                        }
                                        else
                                        {
                                            labelItem.Expression = t1 + otString;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The form is queried again for each # group. A # name not listed
                                // below leaves the text unchanged.
                                IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                                FormDefine form = controller.QueryFormById(formId);
                                switch (exMes)
                                {
                                    case "#RPTMAINTITLE":
                                        labelItem.Expression = t1 + form.Title + otString;
                                        break;
                                    case "#RPTSUBTITLE":
                                        labelItem.Expression = t1 + form.SubTitle + otString;
                                        break;
                                    case "#REPORTNUM":
                                        labelItem.Expression = t1 + form.SerialNumber + otString;
                                        break;
                                    case "#RPTMONEYUNIT":
                                        String unit;
                                        // Unit source order: the user's unit conversion profile;
                                        // else the export's conversion unit title when the form's
                                        // unit allows conversion; else the form's own measure
                                        // unit.
                                        var profile = MeasureConvertProfileManager.QueryProfile(Context.GetRolContext(rolContext).UserID);
                                        var convertInfo = ExpCondition != null ? ExpCondition.MeasureConvertInfo : null;
                                        if (profile != null)
                                        {
                                            unit = profile.UnitTitle;
                                        }
                                        else if (convertInfo != null && form.MeasureUnit != null && AmountUnitManager.IsAllowableMeasureUnit(form.MeasureUnit))
                                        {
                                            unit = convertInfo.UnitTitle;
                                        }
                                        else
                                        {
                                            unit = form.MeasureUnit;
                                        }
                                        labelItem.Expression = t1 + unit + otString;
                                        break;
                                    default:
                                        break;
                                }
                            }

                            // After a replacement the search continues in the replaced expression,
                            // just past the inserted text, so later groups keep earlier values.
                            int next = seFlag + 1;
                            // Example: label "A{#RPTMAINTITLE}B{x}" with title "T" becomes
                            // "ATB{x}", and next = 6 - 4 = 2, so the search resumes at 'B' and
                            // finds {x}. When nothing is replaced (a formula group), next stays
                            // just past the original closing brace.
                            if (labelItem.Expression != labelStr)
                            {
                                next = labelItem.Expression.Length - otString.Length;
                                labelStr = labelItem.Expression;
                            }
                            flag = labelStr.IndexOf('{', next);
                        }
                    } while (flag >= 0);
                }

                // The query runs once for all labels. Only its first row is used; if it returns no
                // rows, the formula groups keep their brace text.
                using (IReadonlyTable valuTable = query.ExecuteReader(rolContext))
                {
                    if (valuTable.Count > 0)
                    {
                        // Every registered sequence is read as a string from this one row, so each
                        // formula gives a single value.
                        IDataRow dataRow = valuTable[0];
                        foreach (int sequence in exChanged.Keys)
                        {
                            int senIndex = exChanged[sequence];
                            LabelItem labelItemChanged = labelItems.get_Renamed(senIndex);
                            String lableStrChanged = labelItemChanged.Expression;
                            // Each formula value replaces the first remaining placeholder
                            // holding its own formula.
                            int tEn = lableStrChanged.IndexOf("{" + exTexts[sequence] + "}", StringComparison.Ordinal);
                            if (tEn >= 0)
                            {
                                // q1 is this placeholder's own closing brace, because a formula
                                // text never contains '}': the scan above always cut it at the
                                // first '}'.
                                int q1 = lableStrChanged.IndexOf('}', tEn);
                                string s1 = lableStrChanged.Substring(0, tEn);
                                string s2 = lableStrChanged.Substring(q1 + 1);
                                lableStrChanged = s1 + dataRow.GetAsString(sequence) + s2;
                            }

                            labelItemChanged.Expression = lableStrChanged;
                        }
                    }
                }

                // The labels with failing formulas keep their brace text. The error is kept in
                // ExpExceptionMessage and logged outside the current transaction instead of
                // stopping the export.
                if (!string.IsNullOrEmpty(noPass))
                {
                    ExpExceptionMessage = "导出表单的打印标签中包含的公式书写错误！\n“{}”为公式标识。如果该标签不是公式表达式，请在打印模板参数中将“{}”去掉！\n出错的标签：" + noPass;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.FastExportLabel, "打印标签公式解析", "用户(" + Context.GetRolContext(rolContext).UserName + ")打印标签公式解析出现异常，异常公式标签：" + noPass, Context.GetRolContext(rolContext).UserID, "Excel导出");
                    rolContext.LogOutsideTransaction(logInfo);
                }
            }

            return labelItems;
        }

        private EntityViewDefine GetDefaultEntityViewDefine(int taskid, IContext context)
        {
            // Returns the first master entity view of the task that exists and is not a period
            // entity, going through the task's master entities in order; returns null when none
            // qualifies.
            IRunTimeViewCtlWithAuthority tool = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            TaskDefine curTask = tool.QueryTaskDefine(taskid);
            IEntityViewRuntimeController eviewCtl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            // length is read once from MasterEntitiyCount, and the same index is used into
            // MasterEntitiesID.
            for (int i = 0, length = curTask.MasterEntitiyCount; i < length; i++)
            {
                EntityViewDefine curEntityView = eviewCtl.QueryEntityView(curTask.MasterEntitiesID[i]);
                if (curEntityView != null && !simpleAccess.IsPeriodEntity(curEntityView.TableID))
                {
                    return curEntityView;
                }
            }

            return null;
        }

        /// <summary>
        ///     设置GridCell
        /// </summary>
        /// <param name="gridCell">         需要设置的GridCell </param>
        /// <param name="labelItem">        当前标签项 </param>
        /// <returns> 处理好的GridCell </returns>
        private GridCell CreateGridCell(GridCell gridCell, LabelItem labelItem)
        {
            // Alignment is set by the caller before this call. Font, text and measured height are
            // copied from the label item.
            gridCell.FontName = labelItem.Font.Name;
            gridCell.FontSize = labelItem.Font.Size;
            gridCell.CellData = labelItem.Expression;
            gridCell.RowHeight = SetRowHeight(labelItem);
            return gridCell;
        }

        /// <summary>
        ///     获取当前单元格高度
        /// </summary>
        /// <param name="labelItem"> 当前标签项 </param>
        /// <returns> 当前单元格高度 </returns>
        private int SetRowHeight(LabelItem labelItem)
        {
            // If the label's size is found in the first list, the font is built with the value at
            // the same index in the second list (for example, size -24 becomes 18); otherwise the
            // size is used directly.
            ArrayList sizeArr = new ArrayList() {-56, -48, -35, -32, -29, -24, -21, -20, -19, -16, -14, -12, -10, -9, -7};
            ArrayList exSizeArr = new ArrayList() {42, 36, 26, 24, 22, 18, 16, 15, 14, 12, 11, 9, 8, 7, 5};
            int fontSize = labelItem.Font.Size;
            string fontName = labelItem.Font.Name;
            Font font = sizeArr.Contains(fontSize) ? new Font(fontName, Convert.ToInt32(exSizeArr[sizeArr.IndexOf(fontSize)])) : new Font(fontName, fontSize);
            // The height comes from GDI+ text measurement on a temporary 100x100 bitmap and is cut
            // to an int, so multi-line label text gets a taller row.
            Image fontImage = new Bitmap(100, 100);
            return (int)Graphics.FromImage(fontImage).MeasureString(labelItem.Expression, font).Height;
        }



        /// <summary>
        ///     当没有打印标签时设置默认的打印标签
        /// </summary>
        /// <param name="labelItems">       LabelItems </param>
        /// <returns> 添加了默认打印标签的LabelItems </returns>
        private LabelItems SetDefaultGridDataPrintLabel(LabelItems labelItems)
        {

            //第一行，表标题
            LabelItem ysmItem = new LabelItem();
            // Main title label at position 1, the top middle cell. It alone makes the upper band
            // one row tall.
            ysmItem.Name = "宋体";
            ysmItem.Font.Size = 20;
            ysmItem.Position = 1;
            ysmItem.Expression = "{#RPTMAINTITLE}";
            labelItems.add(ysmItem);

            //第三行，编制单位，时期
            LabelItem bsmItem = new LabelItem();
            bsmItem.Name = "宋体";
            bsmItem.Font.Size = 8;
            bsmItem.Position = 3;
            bsmItem.Expression = "编制单位：{[sys_unittitle]}";
            labelItems.add(bsmItem);

            // The three labels at positions 3, 4 and 5 each occur once, so together they need one
            // row in the second band. {时期} goes through the formula path, while the other two use
            // placeholders resolved directly.
            LabelItem bsr2Item = new LabelItem();
            bsr2Item.Name = "宋体";
            bsr2Item.Font.Size = 8;
            bsr2Item.Position = 4;
            bsr2Item.Expression = "{时期}";
            labelItems.add(bsr2Item);

            //第四行，货币单位
            LabelItem bsr4dewItem = new LabelItem();
            bsr4dewItem.Name = "宋体";
            bsr4dewItem.Font.Size = 8;
            bsr4dewItem.Position = 5;
            bsr4dewItem.Expression = "金额单位：{#RPTMONEYUNIT}";
            labelItems.add(bsr4dewItem);
            return labelItems;
        }

        /// <summary>
        ///     对传入的regions集合进行重新的排序: 浮动区域和列表区域放在前面, 固定区域放在列表, 浮动区域之后
        /// </summary>
        /// <returns> 排序后的区域集合IList </returns>
        private IList<DataRegionDefine> GetSortedDataRegiionDefine()
        {
            // Non-fixed regions keep their original relative order, and fixed regions are appended
            // after them. An empty list, not null, is returned when the form has no regions.
            List<DataRegionDefine> fixedRegions = new List<DataRegionDefine>();
            List<DataRegionDefine> floatRegions = new List<DataRegionDefine>();

            if (DataRegions != null && DataRegions.Count > 0)
            {
                foreach (DataRegionDefine dataRegionDefine in DataRegions)
                {
                    if (dataRegionDefine.RegionKind == DataRegionKind.FIX_REGION)
                    {
                        fixedRegions.Add(dataRegionDefine);
                    }
                    else
                    {
                        floatRegions.Add(dataRegionDefine);
                    }
                }

                // The combined list starts with list, row and detail regions and ends with fixed
                // regions.
                floatRegions.AddRange(fixedRegions);
            }

            return floatRegions;
        }

        protected IRunTimeViewController SyncDao
        {
            get
            {
                // Created on first access and reused after that.
                if (!ReferenceEquals(m_SyncDao, null))
                {
                    return m_SyncDao;
                }
                m_SyncDao = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                return m_SyncDao;
            }
        }

        /// <summary>
        ///     填充固定区域数据
        /// </summary>
        /// <param name="dataReg"> 数据区域 </param>
        protected virtual void FillGridDataSimple(DataRegionDefine dataReg)
        {
            // Maps data link ID to the result column of its caption lookup; GetTable fills it for
            // links that have a selector view.
            Dictionary<int, int> cptLookCol = new Dictionary<int, int>();

            IList<DataLinkDefine> dataLinkDefList = _runTimeViewControl.GetAllLinksInRegion(dataReg.ID);

            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(_rolContext);
            query.DataAreaCode = _dataAreaCode;
            query.DefaultTaskId = _taskId;
            // Multi-dimension restrictions for this region are applied before unit conversion and
            // master keys are set.
            if(_multiDimItems != null)
            {
                MultiDimHelper.UpdateDataQuery(query, _rolContext, dataReg.ID, _multiDimItems);
            }
            // Unit conversion applies only when the form's measure unit allows it. The divisor is
            // either given outright or derived from the target unit title against the form's unit,
            // and results are rounded to FractionDigits.
            if (ExpCondition != null && ExpCondition.MeasureConvertInfo != null)
            {
                FormDefine form = _runTimeViewControl.QueryFormById(_formId);
                if (form != null && AmountUnitManager.IsAllowableMeasureUnit(form.MeasureUnit))
                {
                    var measureConvert = ExpCondition.MeasureConvertInfo;
                    // ConvertByDivisor chooses between the explicit divisor and one looked up from
                    // the unit titles.
                    double divisor = measureConvert.ConvertByDivisor ? measureConvert.Divisor : AmountUnitManager.GetDivisorByTitle(measureConvert.UnitTitle, form.MeasureUnit);
                    AmountConversionInfo info = AmountConversionInfo.NewForRound(divisor, ExpCondition.MeasureConvertInfo.FractionDigits, ExpCondition.MeasureConvertInfo.UnitTitle);
                    query.AddAmountConversionInfo(info);
                }
            }
            // Every dimension in _entityKeys overwrites the key of the same name in the query's
            // master keys; other keys already present stay.
            NameValueSet masterKeys = query.MasterKeys;
            if (masterKeys == null)
            {
                masterKeys = new NameValueSet();
            }
            DimensionSet dimensions = _entityKeys.GetDimensions();
            for (int i = 0; i < dimensions.Count; i++)
            {
                masterKeys[dimensions[i]] = _entityKeys[dimensions[i]];
            }
            query.MasterKeys = masterKeys;

            // Fixed and detail regions read only the first result row, so each link shows a single
            // value.
            using (IReadonlyTable rTable = GetTable(query, dataLinkDefList, ref cptLookCol))
            {
                if (rTable == null || rTable.Count < 0)
                {
                    return;
                }

                // A link's colour is applied before the data is checked, so it is coloured even
                // when the query returns no rows.
                foreach (DataLinkDefine item in dataLinkDefList)
                {
                    if (ExpCondition != null)
                    {
                        if (ExpCondition.DataLinkColor.ContainsKey(item.ID.ToString()))
                        {
                            SetColorToCell(_gridData, item.PosX, item.PosY, ExpCondition.DataLinkColor[item.ID.ToString()].ToString());
                        }
                    }

                    // With zero result rows this stays empty, and the cell's text is cleared at
                    // the end of the iteration.
                    string strCellData = string.Empty;

                    GridCell cell = _gridData.getCell(item.PosX, item.PosY);
                    // Cells flagged EmptyCell are skipped only when data exists; with no rows they
                    // still get the type settings and the empty text.
                    if (rTable.Count != 0)
                    {
                        if (cell.EmptyCell)
                        {
                            continue;
                        }
                        int fieldId;
                        // A LinkExpression that is not a number leaves fieldId at 0.
                        int.TryParse(item.LinkExpression, out fieldId);
                        FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(fieldId);
                        HasData = true;
                        // Enum display: TITLE shows the code itself, TITLECDOE shows code,
                        // EnumSplit and caption, and other styles show the caption. If there is no
                        // lookup column or the result is empty, the code is shown. Example: code
                        // "01" with caption "X" under TITLECDOE gives "01" + EnumSplit + "X".
                        if (item.SelectorViewID > 0 && IsExportEnumTitle)
                        {
                            string code = rTable[0].GetAsString(item);
                            if (!string.IsNullOrEmpty(code))
                            {
                                int cptCol = 0;
                                cptLookCol.TryGetValue(item.ID, out cptCol);
                                if (cptCol > 0)
                                {
                                    string title = rTable[0].GetAsString(cptCol);
                                    switch (item.EnumStyle)
                                    {
                                        case DataLinkEnumStyle.LINK_STYLE_TITLE:
                                            title = code;
                                            break;
                                        case DataLinkEnumStyle.LINK_STYLE_TITLECDOE:
                                            title = code + CaltaFen.ROL.BLL.DataInputCommon.EnumSplit + title;
                                            break;
                                    }
                                    strCellData = title;
                                }

                                if (string.IsNullOrEmpty(strCellData))
                                {
                                    strCellData = code;
                                }
                            }
                        }
                        else
                        {
                            // Picture and file fields are exported as empty text, not as their
                            // stored value.
                            if (field != null && (field.Type == FieldType.FIELD_TYPE_PICTURE || field.Type == FieldType.FIELD_TYPE_FILE))
                            {
                                strCellData = string.Empty;
                            }
                            else
                            {
                                strCellData = rTable[0].GetAsString(item);
                            }
                        }
                    }
                    //如果该数据区域关联的指标是字符型的，则为单元格类型默认设置为文本单元格
                    if (int.TryParse(item.LinkExpression, out var fieldid))
                    {
                        // Formatting applies only to links bound to a positive field ID.
                        // Expression links keep the template cell's type.
                        if (fieldid > 0)
                        {
                            FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(fieldid);
                            // Only when the export asks for it is the cell type reset from the
                            // field type; otherwise the template's type stays and only currency
                            // details may change.
                            if (ExpCondition != null && ExpCondition.IsSetCellTypeByFieldType)
                            {
                                cell.DataType = GetCellTypeByFieldType(field.Type);
                            }
                            // Currency cells take their decimals from the conversion's
                            // FractionDigits when a conversion is set, else from the field.
                            // Precision is the field size, and thousands marks appear if either
                            // grouping flag is set.
                            if (cell.DataType == (int)CellType.Currency)
                            {
                                var ccell = cell.toCurrencyCell();
                                ccell.Decimal = (ExpCondition != null ? (ExpCondition.MeasureConvertInfo != null ? (int)ExpCondition.MeasureConvertInfo.FractionDigits : (int)field.FractionDigits) : (int)field.FractionDigits);
                                ccell.Precision = field.Size;
                                ccell.ThoundsMarks = (ExpCondition == null ? false : (ExpCondition.IsFloatGroup || ExpCondition.IsIntGroup));
                            }
                            _gridData.setCell(cell);
                        }
                    }
                    // The text is written after setCell, so the formatting above does not
                    // overwrite the value.
                    _gridData.setCellData(item.PosX, item.PosY, strCellData);
                }
            }
        }

        /// <summary>
        /// 根据精美报表的数据类型获取GridCell的类型
        /// </summary>
        /// <param name="type">表格显示属性</param>
        /// <returns>如果type为空返回0(常规)，否则根据display返回对应类型</returns>
        private static int GetCellTypeByFieldType(FieldType type)
        {
            // Decimal types map to Currency, float types to Number, integer to Int, character
            // types to Char, logic char to Boolean and file to Date; every other type gives
            // General.
            int retType = 0;
            switch (type)
            {
                case FieldType.FIELD_TYPE_FLOAT:
                    retType = (int)CellType.Number;
                    break;
                case FieldType.FIELD_TYPE_SMALL_FLOAT:
                    retType = (int)CellType.Number;
                    break;
                case FieldType.FIELD_TYPE_INTEGER:
                    retType = (int)CellType.Int;
                    break;
                case FieldType.FIELD_TYPE_BIG_DECIMAL:
                case FieldType.FIELD_TYPE_DECIMAL:
                    retType = (int)CellType.Currency;
                    break;
                case FieldType.FIELD_TYPE_LOGIC_CHAR:
                    retType = (int)CellType.Boolean;
                    break;
                case FieldType.FIELD_TYPE_CHAR:
                    retType = (int)CellType.Char;
                    break;
                case FieldType.FIELD_TYPE_VARCHAR:
                    retType = (int)CellType.Char;
                    break;
                case FieldType.FIELD_TYPE_LONG_CHAR:
                    retType = (int)CellType.Char;
                    break;
                case FieldType.FIELD_TYPE_FILE:
                    retType = (int)CellType.Date;
                    break;
                default:
                    retType = (int)CellType.General;
                    break;
            }

            return retType;
        }

        /// <summary>
        ///     将字符型颜色转换为整数型
        /// </summary>
        /// <param name="color">字符型色值</param>
        /// <returns>整数类型的颜色</returns>
        private int GetColor(string color)
        {
            // The colour string is turned into an int and then into the Bgr form given by ColorEx;
            // a zero result is then replaced as the existing comment notes.
            int intValue = SystemOptionConst.TColorToInt(color);
            ColorEx ex = ColorEx.GetColorExByGrid(intValue);
            intValue = ex.Bgr;
            if (intValue == 0) //当没设置颜色值的时候，返回绿色
            {
                int red = 0;
                int green = 65280;
                int blue = 0;
                intValue = (red | green | blue);
            }
            return intValue;
        }

        /// <summary>
        ///     设置单元格的背景颜色
        /// </summary>
        /// <param name="gridData">要设置的GridData</param>
        /// <param name="col">要设置单元格所处的列</param>
        /// <param name="row">要设置单元格所处的行</param>
        /// <param name="color">设置的颜色值</param>
        private void SetColorToCell(GridData gridData, int col, int row, string color)
        {
            // Link colours are applied only when the instance was built with isExpBackColor true.
            if (_isExpBackColor)
            {
                SetColorToGridData(gridData, col, row, color);
            }
        }

        private GridData SetColorToGridData(GridData gridData, int col, int row, string color)
        {
            // The back style is forced to solid unless it is already 1, so the colour shows
            // without changing a style that is already set.
            GridCell cell = gridData.getCellEx(col, row);
            cell.BackColor = GetColor(color);
            if (cell.BackStyle != 1)
            {
                //默认设置颜色为实线
                cell.BackStyle = (int)BackStyles.Solid;
            }
            gridData.setCell(cell);

            return gridData;
        }

        /// <summary>Gets 是否按小数分组</summary>
        protected bool _isFloatGroup;

        /// <summary>Gets 是否按整数分组</summary>
        protected bool _isIntGroup;

        private void GetIndividuation()
        {
        }

        /// <summary>
        ///     当添加的筛选条件没有数据时默认添加空行
        /// </summary>
        /// <param name="gridData">GridData</param>
        /// <param name="dataRegion">数据区域</param>
        /// <param name="rowOffset">grid的补偿</param>
        /// <returns> 添加的行数或列数</returns>
        private int AddDefaultRow(GridData gridData, DataRegionDefine dataRegion, int rowOffset)
        {
            // Used when no data is available. A float region with RowsInFloatRegion above 1 is
            // still copied to that many template copies, and the number of inserted rows or
            // columns is returned. Example: a 2-row list template with RowsInFloatRegion 3 gives
            // (3 - 1) * 2 = 4.
            if (dataRegion.RowsInFloatRegion > 1)
            {
                if (dataRegion.RegionKind == DataRegionKind.LIST)
                {
                    gridData.duplicateRows(dataRegion.RegionTop + rowOffset, dataRegion.RegionTop + rowOffset + (dataRegion.RegionBottom - dataRegion.RegionTop), dataRegion.RowsInFloatRegion - 1, dataRegion.RegionTop + rowOffset + 1);
                    return (dataRegion.RowsInFloatRegion - 1) * (dataRegion.RegionBottom - dataRegion.RegionTop + 1);
                }
                if (dataRegion.RegionKind == DataRegionKind.ROW)
                {
                    gridData.duplicateCols(dataRegion.RegionLeft + rowOffset, dataRegion.RegionLeft + rowOffset + (dataRegion.RegionRight - dataRegion.RegionLeft), dataRegion.RowsInFloatRegion - 1, dataRegion.RegionLeft + rowOffset + 1);
                    return (dataRegion.RowsInFloatRegion - 1) * (dataRegion.RegionRight - dataRegion.RegionLeft + 1);
                }
            }
            return 0;
        }

        /// <summary>
        ///     填充列表数据，分类汇总数据，根据浮动区域设置浮动区域，判断是否增加新行，如果增加则复制样式并返回处理过的gridDate
        /// </summary>
        /// <param name="dataReg">    列表区域 </param>
        /// <param name="rowOffset">  行偏移量 </param>
        /// <param name="floatRegSet"> 浮动区域 </param>
        /// <returns> 已填充负责列表区域数据的grid的数据 </returns>
        protected int FillGridDataList(DataRegionDefine dataReg, int rowOffset, FloatRegionSetting floatRegSet)
        {
            System.Collections.Generic.Dictionary<int,int> cptLookCol = new System.Collections.Generic.Dictionary<int,int>();

            System.Collections.Generic.IList<DataLinkDefine> dataLinkDefList = _runTimeViewControl.GetAllLinksInRegion(dataReg.ID);
            System.Collections.Generic.IList<DataLinkDefine> defineList = new System.Collections.Generic.List<DataLinkDefine>();
            // The running offset moves rows for list regions and columns for row regions; the
            // other axis stays at 0.
            int currRowOffset = dataReg.RegionKind == DataRegionKind.LIST ? rowOffset : 0;
            int currColOffset = dataReg.RegionKind == DataRegionKind.ROW ? rowOffset : 0;
            // Colours and cell types are applied to the template cells before duplication, so
            // every copied row or column inherits them.
            foreach (DataLinkDefine item in dataLinkDefList)
            {
                if (ExpCondition != null)
                {
                    if (ExpCondition.DataLinkColor.ContainsKey(item.ID.ToString()))
                    {
                        SetColorToCell(_gridData, item.PosX + currColOffset, item.PosY + currRowOffset, ExpCondition.DataLinkColor[item.ID.ToString()].ToString());
                    }
                }

                int fieldId;
                // Only numeric link expressions with a positive field ID get field-based cell
                // formatting.
                if (int.TryParse(item.LinkExpression, out fieldId))
                {
                    if(fieldId>0)
                    {
                        GridCell cell = _gridData.getCell(item.PosX + currColOffset, item.PosY + currRowOffset);
                        FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(fieldId);
                        if (ExpCondition != null && ExpCondition.IsSetCellTypeByFieldType)
                        {
                            cell.DataType = GetCellTypeByFieldType(field.Type);
                        }
                        // Currency formatting uses the same decimal, precision and thousands-mark
                        // rules as in fixed regions.
                        if (cell.DataType == (int)CellType.Currency)
                        {
                            var ccell = cell.toCurrencyCell();
                            ccell.Decimal = (ExpCondition != null ? (ExpCondition.MeasureConvertInfo != null ? (int)ExpCondition.MeasureConvertInfo.FractionDigits : (int)field.FractionDigits) : (int)field.FractionDigits);
                            ccell.Precision = field.Size;
                            ccell.ThoundsMarks = (ExpCondition == null ? false : (ExpCondition.IsFloatGroup || ExpCondition.IsIntGroup));
                        }
                        _gridData.setCell(cell);
                    }
                }
            }

            string gatherFields = string.Empty;
            // A float region setting copies its gather fields and gather setting onto the region
            // definition. ExpCondition.RegTotalSetDic is then replaced by a single entry for this
            // region, so total settings written for earlier regions are dropped.
            if (floatRegSet != null)
            {
                if (ExpCondition == null)
                {
                    ExpCondition = new ExportCondition();
                }
                gatherFields = floatRegSet.GatherFields;
                dataReg.GetherSetting = floatRegSet.GatherSetting;
                dataReg.GatherFields = gatherFields;

                TotalSetDef totalSetDef;
                // Throws when the region's default total settings cannot be built, naming the
                // region title in the message.
                if (!DataInputCommon.GetRegDefaultTotalInfo(dataReg, out totalSetDef))
                {
                    throw new Exception(string.Format("浮动区域【{0}】上的合计编码或合计级次配置错误！", dataReg.Title));
                }
                // 根据区域得到需要的合计信息
                totalSetDef.IsOnlySum = floatRegSet.IsOnlyDisplayGatherNumber;
                // The float setting's only-sum flag overrides whatever the default total settings
                // held.
                ExpCondition.RegTotalSetDic = new System.Collections.Generic.Dictionary<int, TotalSetDef> { { dataReg.ID, totalSetDef } };

                // 根据浮动区域复制过滤条件
                string filter = floatRegSet.FilterCondition;
                // A filter from the float setting is added for this region; the region's own
                // filter is used later only when this is empty.
                if (!string.IsNullOrEmpty(filter))
                {
                    FilterSetDef filterSetDef = new FilterSetDef { CurrentKey = filter };
                    ExpCondition.RegFilterSetDic.Add(dataReg.ID, filterSetDef);
                }
                // 根据浮动区域复制显示内容
                ExpCondition.RegDataContent.Clear();
                // RegDataContent now holds only this region's entry.
                ExpCondition.RegDataContent.Add(dataReg.ID, floatRegSet.IsOnlyDisplayGatherNumber ? DataContent.Total : DataContent.Total);
            }

            // With no export settings no query runs; the region only gets its default template
            // copies.
            if (ExpCondition == null)
            {
                return AddDefaultRow(_gridData, dataReg, rowOffset);
            }

            // 根据显示内容创建查询
            ICommonQuery query = null;
            DataContent dataContent;
            // Content defaults to Detail when the region has no entry. Detail uses a plain data
            // query, Total and DetaiAndTotal use a grouping query, and any other value leaves the
            // query null.
            if (!ExpCondition.RegDataContent.TryGetValue(dataReg.ID, out dataContent))
            {
                dataContent = DataContent.Detail;
            }
            switch (dataContent)
            {
                case DataContent.Detail:
                    query = DefaultDataAccessProvider.NewDataQuery(_rolContext);
                    break;
                case DataContent.Total:
                    query = DefaultDataAccessProvider.NewGroupingQuery(_rolContext);
                    break;
                case DataContent.DetaiAndTotal:
                    query = DefaultDataAccessProvider.NewGroupingQuery(_rolContext);
                    break;
            }
            // No query for the chosen content means no data; the region only gets default template
            // copies.
            if (query == null)
            {
                return AddDefaultRow(_gridData, dataReg, rowOffset);
            }
            query.DataAreaCode = _dataAreaCode;
            query.DefaultTaskId = _taskId;
            // Detail queries use the region's sort definitions. Otherwise, when the region has
            // total settings, rows are ordered ascending by each ';'-separated gather field; "A;B"
            // orders by A and then B.
            if (dataContent == DataContent.Detail && ExpCondition.SortDefines != null && ExpCondition.SortDefines.Count > 0)
            {
                IList<SortDefine> sortDefines = new List<SortDefine>();
                ExpCondition.SortDefines.TryGetValue(dataReg.ID, out sortDefines);
                if (sortDefines != null)
                {
                    foreach (SortDefine sortDefine in sortDefines)
                    {
                        query.AddOrderByItem(sortDefine.SortExpression, sortDefine.IsDescending);
                    }
                }
            }
            else
            {
                // This branch is also taken for Detail content when no sort definitions exist, so
                // a totalled region is still ordered by its gather fields.
                TotalSetDef regTotalSet;
                if (ExpCondition.RegTotalSetDic.TryGetValue(dataReg.ID, out regTotalSet))
                {
                    if (string.IsNullOrEmpty(gatherFields))
                    {
                        gatherFields = dataReg.GatherFields;
                    }
                    // Gather fields come from the float setting when one exists, otherwise from
                    // the region definition.
                    foreach (string gatherField in gatherFields.Split(';'))
                    {
                        query.AddOrderByItem(gatherField, false);
                    }
                }
            }
            // The row filter is the region's current key from RegFilterSetDic, else the region's
            // own FilterCondition. It is set only when RegFilterSetDic exists.
            if (ExpCondition.RegFilterSetDic != null)
            {
                FilterSetDef regFilterSet;
                ExpCondition.RegFilterSetDic.TryGetValue(dataReg.ID, out regFilterSet);
                string rowFilter = string.Empty;
                if (regFilterSet != null && !string.IsNullOrEmpty(regFilterSet.CurrentKey))
                {
                    rowFilter = regFilterSet.CurrentKey;
                }
                if (string.IsNullOrEmpty(rowFilter))
                {
                    rowFilter = dataReg.FilterCondition;
                }
                query.RowFilter = rowFilter;
            }
            // Multi-dimension restrictions are applied to whichever query was created.
            if (_multiDimItems != null)
            {
                MultiDimHelper.UpdateDataQuery((IDataQuery)query, _rolContext, dataReg.ID, _multiDimItems);
            }

            // Dimension values from _entityKeys overwrite the query's master keys of the same
            // name.
            NameValueSet masterKeys = query.MasterKeys;
            if (masterKeys == null)
            {
                masterKeys = new NameValueSet();
            }
            DimensionSet dimensions = _entityKeys.GetDimensions();
            for (int i = 0; i < dimensions.Count; i++)
            {
                masterKeys[dimensions[i]] = _entityKeys[dimensions[i]];
            }
            query.MasterKeys = masterKeys;

            // A non-null gQuery marks the grouped path. Row indexing, formula execution, colouring
            // and numbering below all branch on it.
            IGroupingQuery gQuery = query as IGroupingQuery;
            IReadonlyTable rTable = null;
            // Unit conversion is attached to whichever query type is in use, only when the form's
            // unit allows conversion.
            if (ExpCondition.MeasureConvertInfo != null)
            {
                FormDefine form = _runTimeViewControl.QueryFormById(_formId);
                if (form != null && AmountUnitManager.IsAllowableMeasureUnit(form.MeasureUnit))
                {
                    double divisor = 1;
                    // Divisor defaults to 1, then comes either from the explicit setting or from
                    // the unit titles.
                    if (ExpCondition.MeasureConvertInfo.ConvertByDivisor)
                    {
                        divisor = ExpCondition.MeasureConvertInfo.Divisor;
                    }
                    else
                    {
                        divisor = AmountUnitManager.GetDivisorByTitle(ExpCondition.MeasureConvertInfo.UnitTitle, form.MeasureUnit);
                    }
                    AmountConversionInfo info = AmountConversionInfo.NewForRound(divisor, ExpCondition.MeasureConvertInfo.FractionDigits, ExpCondition.MeasureConvertInfo.UnitTitle);
                    // The plain query and the grouping query each get the conversion through their
                    // own interface.
                    if (gQuery == null)
                    {
                        ((IDataQuery)query).AddAmountConversionInfo(info);
                    }
                    else
                    {
                        gQuery.AddAmountConversionInfo(info);
                    }
                }
            }

            // The detail path builds columns with GetTable. The grouped path lets
            // AddGroupingFields build the columns and fill defineList with the links to render.
            if (gQuery == null)
            {
                rTable = GetTable((IDataQuery)query, dataLinkDefList, ref cptLookCol);
            }
            else
            {
                gQuery.DataAreaCode = _dataAreaCode;
                gQuery.DefaultTaskId = _taskId;

                // Totalling info is filled only when the region's total settings mark it as
                // totalled.
                TotalingInfo totalInfo = new TotalingInfo();
                string floadGrade = null;
                TotalSetDef totalSetDef;
                if (ExpCondition.RegTotalSetDic.TryGetValue(dataReg.ID, out totalSetDef))
                {
                    if (totalSetDef != null && totalSetDef.IsTotal)
                    {
                        // Only-sum mode drops detail rows, so every returned row is a total row;
                        // otherwise detail and totals come back mixed.
                        if (totalSetDef.IsOnlySum)
                        {
                            gQuery.WantDetail = false;
                            totalInfo.OnlySum = "true";
                        }
                        else
                        {
                            gQuery.WantDetail = true;
                            totalInfo.OnlySum = "false";
                        }

                        // Level comes from the setting's FloadGrade, else from the region's
                        // GetherSetting; it is left unset when both are empty.
                        if (!string.IsNullOrEmpty(totalSetDef.FloadGrade))
                        {
                            floadGrade = totalSetDef.FloadGrade;
                        }
                        if (string.IsNullOrEmpty(floadGrade) && !string.IsNullOrEmpty(dataReg.GetherSetting))
                        {
                            floadGrade = dataReg.GetherSetting;
                        }
                        if (!string.IsNullOrEmpty(floadGrade))
                        {
                            totalInfo.Level = floadGrade;
                        }

                        // Total code comes from FloadTotalCode, else from the region's
                        // GatherFields.
                        if (!string.IsNullOrEmpty(totalSetDef.FloadTotalCode))
                        {
                            totalInfo.Total = totalSetDef.FloadTotalCode;
                        }
                        if (string.IsNullOrEmpty(totalInfo.Total) && !string.IsNullOrEmpty(dataReg.GatherFields))
                        {
                            totalInfo.Total = dataReg.GatherFields;
                        }
                    }

                    // Region total info is built from the settings and passed to the query only
                    // when it is not null.
                    DataRegTotalInfo regTotalInfo = DataInputCommon.GetDataRegTotalInfo(totalSetDef);
                    if (regTotalInfo != null)
                    {
                        gQuery.AddDataRegTotalInfo(regTotalInfo);
                    }
                }

                // Also fills cptLookCol with the caption lookup columns for the grouped result.
                rTable = DataInputCommon.AddGroupingFields(FieldDefs, _rolContext, _formId, _entityKeys, gQuery, dataLinkDefList, ref defineList, ref cptLookCol, totalInfo);
            }

            // An empty result falls back to the default template copies, the same as having no
            // query at all.
            if (rTable == null || rTable.Count < 1)
            {
                return AddDefaultRow(_gridData, dataReg, rowOffset);
            }

            int rowCount;
            // Grouped results are not rendered from row 0: rowCount is Count - 1 and the loop
            // below starts at index 1. Example: a grouped table of 6 rows renders 5.
            if (gQuery != null)
            {
                rowCount = rTable.Count - 1;
            }
            else
            {
                rowCount = rTable.Count;
            }
            // RowsInFloatRegion above 1 sets a minimum: 2 records with RowsInFloatRegion 5 still
            // give 5 copies, and the loop below writes only the copies that have records.
            if (dataReg.RowsInFloatRegion > 1)//通过浮动区域的设置
            {
                rowCount = dataReg.RowsInFloatRegion > rowCount ? dataReg.RowsInFloatRegion : rowCount;
            }
            // The first count recorded for a region is the one GetRegDataCount returns.
            if (!_regDataCounts.ContainsKey(dataReg.ID))
            {
                _regDataCounts.Add(dataReg.ID, rowCount);
            }


            // 共复制出 (rowCount - 1) * rowShift 行, 需要补偿这些行
            int offset = 0;
            // rowShift is the template's height (list region) or width (row region). Example:
            // template rows 4 to 5 with 7 records gives rowShift 2, 6 copies and an offset of 12.
            int rowShift = 1;

            // The template is copied rowCount - 1 times just after itself, so record i later lands
            // i - 1 template heights below the first copy.
            if (dataReg.RegionKind == DataRegionKind.LIST)
            {
                rowShift = dataReg.RegionBottom - dataReg.RegionTop + 1;

                _gridData.duplicateRows(dataReg.RegionTop + rowOffset,
                    dataReg.RegionTop + rowOffset + (rowShift - 1),
                    rowCount - 1,
                    dataReg.RegionTop + rowOffset + rowShift);

                // The returned offset is added to the running offset of every later region.
                offset = (rowCount - 1) * rowShift;
            }
            else
            {
                if (dataReg.RegionKind == DataRegionKind.ROW)
                {
                    rowShift = dataReg.RegionRight - dataReg.RegionLeft + 1;

                    _gridData.duplicateCols(dataReg.RegionLeft + rowOffset,
                        dataReg.RegionLeft + rowOffset + (rowShift - 1),
                        rowCount - 1,
                        dataReg.RegionLeft + rowOffset + rowShift);

                    offset = (rowCount - 1) * rowShift;
                }
                else
                {
                    // Regions that are neither list nor row regions get no copies and no values,
                    // and return 0.
                    return offset;
                }
            }

            // Index of the first result row to render: 0 for detail queries, 1 for grouped ones.
            int totalRowNub = 0;
            if (gQuery != null)
            {
                totalRowNub = 1;
            }

            DataRegTotalInfo totalInfos = new DataRegTotalInfo();
            // 需要特殊显示的指标,key:数据链接名称,value:数据链接ID
            Dictionary<string, int> specialFields = new Dictionary<string, int>();

            List<com.miletra.expression.nodes.Expression> needCalcExpr = new List<com.miletra.expression.nodes.Expression>();
            Dictionary<int, DataLinkDefine> fieldToDataLink = new Dictionary<int, DataLinkDefine>();
            TotalSetDef totalSet;
            // The form's field-to-link map is stored fresh for this region on every call, so the
            // lookup below finds an entry.
            ExpCondition.RegFieldToDataLink[dataReg.ID] = DataInputCommon.GetFieldToDataLinkInForm(_formId);
            if (gQuery != null && !ExpCondition.RegFieldToDataLink.TryGetValue(dataReg.ID, out fieldToDataLink))
            {
                throw new Exception("<br />导出时无法获取导出条件内指标与数据链接的对应关系！");
            }
            // Grouped, totalled regions also load their total info and the auto-calculated
            // formulas of the task's first formula scheme marked AutoExecute.
            if (gQuery != null && ExpCondition.RegTotalSetDic.ContainsKey(dataReg.ID))
            {
                if (ExpCondition.RegTotalSetDic.TryGetValue(dataReg.ID, out totalSet))
                {
                    totalInfos = DataInputCommon.GetDataRegTotalInfo(totalSet);
                }

                //获取该数据区域下设置的需要自动计算公式
                var ifms = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_rolContext).GetAllFormulaSchemeDefines(_taskId);
                // FirstOrDefault gives 0 when no scheme is marked AutoExecute, and then no
                // formulas are loaded.
                var schemeId = ifms.Where(scheme => scheme.AutoExecute).Select(scheme => scheme.ID).FirstOrDefault();
                if (schemeId > 0)
                {
                    needCalcExpr = gQuery.GetIncludingAutoCalcFormulas(_rolContext, _taskId, schemeId, _formId);
                }
            }

            // Running number written into order-link cells; only rows with GroupingFlag -1 take a
            // number, and it counts from 1.
            int seq = 1;

            // Shared helper for the enum code check and the title text of each row.
            DataInputCommon dataInputCommon = new DataInputCommon();
            for (int i = totalRowNub, n = rTable.Count; i < n; i++)
            {
                IDataRow row = rTable[i];

                bool isEnumCodeRight = true;

                HasData = true;

                int gradeLevel = 0; // 合计单元格级次

                bool isDoRunFormuas = false;

                // Grouped rows get an enum-code check. With detail wanted, only rows with
                // GroupingFlag of 0 or more run formulas and get total colours; in only-sum mode
                // every row runs formulas.
                if (gQuery != null)
                {
                    // 检查枚举指标中对应的常规六级编码的值域表中是否存在记录
                    isEnumCodeRight = dataInputCommon.IsEnumCodeExist(_rolContext,
                        row, fieldToDataLink, totalInfos);

                    // 对当前行进行编辑级次的判断
                    if (gQuery.WantDetail)
                    {
                        // GroupingFlag also serves as the level used by SetTotalCellColor.
                        gradeLevel = row.GroupingFlag;
                        if (gradeLevel >= 0)
                        {
                            isDoRunFormuas = true;
                        }
                    }
                    else if (!gQuery.WantDetail)
                    {
                        // In only-sum mode gradeLevel stays 0, so every row takes the colour for
                        // level 0.
                        isDoRunFormuas = true;
                    }
                }

                // Formulas run on the row before any value is read, so computed values appear in
                // the cells.
                if (isDoRunFormuas && needCalcExpr != null)
                {
                    row.RunFormulas(needCalcExpr);
                }

                IList<DataLinkDefine> dataLinkes = new List<DataLinkDefine>();
                // Grouped rows render the links that AddGroupingFields returned; detail rows use
                // the region's own links.
                if (gQuery != null)
                {
                    dataLinkes = defineList;
                }
                else
                {
                    dataLinkes = dataLinkDefList;
                }

                // Offsets advance by one template height or width for each rendered row after the
                // first. Example: a list region with rowShift 2 and rowOffset 0 writes the first
                // rendered row at +0, the next at +2, then +4.
                if (i > totalRowNub)
                {
                    currRowOffset += dataReg.RegionKind == DataRegionKind.LIST ?
                        rowShift : 0;

                    currColOffset += dataReg.RegionKind == DataRegionKind.ROW ?
                        rowShift : 0;
                }

                // Title links already written for this row; they are skipped later so their title
                // text is not overwritten by the link's own value.
                IList<DataLinkDefine> regExpLink = new List<DataLinkDefine>();
                foreach (DataLinkDefine item in dataLinkes)
                {
                    int currItemPosX = item.PosX + currColOffset;
                    int currItemPosY = item.PosY + currRowOffset;
                    GridCell cell = _gridData.getCell(currItemPosX, currItemPosY);

                    // Template cells flagged EmptyCell get no colour and no value.
                    if (cell.EmptyCell)
                    {
                        continue;
                    }
                    int fieldId;
                    int.TryParse(item.LinkExpression, out fieldId);
                    FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(fieldId);
                    bool isFieldScreening = !isEnumCodeRight && specialFields.ContainsValue(fieldId);

                    SetCodeNotExistColor(cell, isFieldScreening);

                    // Total rows are coloured by their level before their values are written.
                    if (isDoRunFormuas && gradeLevel >= 0)
                    {
                        SetTotalCellColor(cell, gradeLevel);
                    }

                    // This link's cell already holds a title text written for another link in this
                    // row, so it is left as it is.
                    if (regExpLink.Contains(item))
                    {
                        continue;
                    }
                    string strCellData = null;
                    // strCellData stays null when an enum link has an empty code, and that null is
                    // then written to the cell.
                    if (item.SelectorViewID > 0 && IsExportEnumTitle)
                    {
                        SetEnumValue(ref strCellData, row, item, cptLookCol);
                    }
                    else
                    {
                        if (field != null && (field.Type == FieldType.FIELD_TYPE_PICTURE || field.Type == FieldType.FIELD_TYPE_FILE))
                        {
                            strCellData = string.Empty;
                        }
                        else
                        {
                            strCellData = row.GetAsString(item);
                        }
                    }
                    // For formula rows a total field with upper values may get both strings
                    // adjusted by SetTotalCellData. temp2 becomes the cell value, and the title
                    // link gets an enum title built from both strings.
                    if (isDoRunFormuas)
                    {
                        int fieldidd;
                        int.TryParse(item.LinkExpression, out fieldidd);
                        FieldDefine defineitem = _dataDefineRuntimeCtl.QueryFieldDefine(fieldidd);
                        String temp = strCellData;
                        String temp2 = strCellData;
                        // Only fields listed in TotalFieldsUpVal are adjusted; others keep the
                        // plain row value in both strings.
                        if (defineitem != null && totalInfos.TotalFieldsUpVal.ContainsKey(defineitem.ID))
                        {
                            DataInputCommon.SetTotalCellData(row, ref temp, ref temp2, row.GroupingFlag, item, defineitem, totalInfos);
                        }
                        strCellData = temp2;
                        // A title link found for this item is written at the same row offset and
                        // then recorded so it is not overwritten later in this row.
                        DataLinkDefine expLinkitem = DataInputCommon.GetTitleExpLink(_formId,item, dataLinkes);
                        if (expLinkitem != null)
                        {
                            int exItemPosX = expLinkitem.PosX + currColOffset;
                            int exItemPosY = expLinkitem.PosY + currRowOffset;
                            string expLinkData = dataInputCommon.GetEnumTitle(_rolContext, item, temp, temp2);
                            _gridData.setCellData(exItemPosX, exItemPosY, expLinkData);
                            regExpLink.Add(expLinkitem);
                        }
                        if (isFieldScreening)
                        {
                            strCellData = string.Empty;
                        }
                    }

                    // Detail rows and grouped rows without formulas fill the title link from the
                    // cell value. Grouped rows prefix it with two spaces.
                    if (gQuery == null || !isDoRunFormuas)
                    {
                        DataLinkDefine expLinkitem = DataInputCommon.GetTitleExpLink(_formId, item, dataLinkes);
                        if (expLinkitem != null)
                        {
                            int exItemPosX = expLinkitem.PosX + currColOffset;
                            int exItemPosY = expLinkitem.PosY + currRowOffset;
                            string expLinkData = dataInputCommon.GetEnumTitle(_rolContext, item, strCellData, strCellData);
                            _gridData.setCellData(exItemPosX, exItemPosY, gQuery == null ? expLinkData : "  " + expLinkData);
                            regExpLink.Add(expLinkitem);
                        }
                    }

                    // In grouped output an order link shows the running number on rows with
                    // GroupingFlag -1 and stays empty on other rows.
                    if (gQuery != null && DataInputCommon.IsOrderDataLink(item))
                    {
                        strCellData = row.GroupingFlag == -1 ? (seq++).ToString() : null;
                    }

                    // Written for every non-empty cell, including null, which clears the template
                    // text in that copy.
                    _gridData.setCellData(currItemPosX, currItemPosY, strCellData);
                }

                // A grouped row that ran no formulas and wrote no title gets its indent link's
                // value prefixed with two spaces, if the value is not empty.
                if (gQuery != null && isDoRunFormuas == false && regExpLink.Count == 0)
                {
                    DataLinkDefine linkitem = DataInputCommon.GetIndentDataLink(dataReg.ID, dataLinkes);
                    if (linkitem != null)
                    {
                        int exItemPosX = linkitem.PosX + currColOffset;
                        int exItemPosY = linkitem.PosY + currRowOffset;
                        GridCell cell = _gridData.getCell(exItemPosX, exItemPosY);
                        if (cell != null)
                        {
                            if (!cell.EmptyCell)
                            {
                                string expLinkStr = row.GetAsString(linkitem);
                                if (!string.IsNullOrEmpty(expLinkStr))
                                {
                                    expLinkStr = "  " + expLinkStr;
                                    _gridData.setCellData(exItemPosX, exItemPosY, expLinkStr);
                                }
                            }
                        }
                    }
                }
            }

            // The result table is released here, after every row has been written.
            rTable.Dispose();
            return offset;
        }

        /// <summary>
        ///     设置合计单元格颜色
        /// </summary>
        /// <param name="cell">     设置颜色的单元格 </param>
        /// <param name="gradeLevel">级次 </param>
        private void SetTotalCellColor(GridCell cell, int gradeLevel)
        {
            // A level with no style entry leaves the cell colour unchanged. Otherwise the colour
            // is the 7 characters starting at the first '#' in the style string.
            string styleStr;
            DataInputConst.ExportStyle_TotalRow.TryGetValue(gradeLevel, out styleStr);
            if (!string.IsNullOrEmpty(styleStr))
            {
                // The extracted colour is converted to the Bgr value that the grid uses.
                string s = styleStr.Substring(styleStr.IndexOf('#'), 7);
                int color = SystemOptionConst.TColorToInt(s);
                ColorEx ex = ColorEx.GetColorExByGrid(color);
                cell.BackColor = ex.Bgr;
                _gridData.setCell(cell);
            }
        }

        /// <summary>
        ///     设置码表不存在单元格颜色
        /// </summary>
        /// <param name="cell">     设置颜色的单元格 </param>
        /// <param name="flag">     是否有合计字段 </param>
        private void SetCodeNotExistColor(GridCell cell, bool flag)
        {
            // Only cells passed with flag true are coloured; the colour comes from the 7
            // characters starting at '#' in the code-not-exist style.
            if (!flag)
            {
                return;
            }

            string styleStr = DataInputConst.Style_CodeNotExistRow;
            if (!string.IsNullOrEmpty(styleStr))
            {
                string s = styleStr.Substring(styleStr.IndexOf('#'), 7);
                int color = SystemOptionConst.TColorToInt(s);
                ColorEx ex = ColorEx.GetColorExByGrid(color);
                cell.BackColor = ex.Bgr;
                _gridData.setCell(cell);
            }
        }

        /// <summary>
        ///     对计算指标的单元格设置背景色的方法
        /// </summary>
        /// <param name="rTable">           IReadTable </param>
        /// <param name="dataLinkitem">     要设置的指标的数据链接 </param>
        /// <param name="cell">             当前单元格 </param>
        private void SetCalaCellColor(IReadonlyTable rTable, DataLinkDefine dataLinkitem, GridCell cell)
        {
            // Casts the table to IDataAssist to get the link's info. A link with info but no field
            // definition gets the row-number colour.
            DataLinkInfo info = ((IDataAssist)rTable).GetDataLinkInfo(dataLinkitem.ID);
            if (info != null)
            {
                if (info.FieldDefine == null)
                {
                    cell.BackColor = SystemOptionConst.TColorToInt(SystemOptionConst.Color_RowNumber);
                    _gridData.setCell(cell);
                }
            }
        }

        /// <summary>
        ///     解析枚举连接，给carText连接赋值，如果枚举连接对应的是辅助组，没有值，
        ///     如果显示内容为“标题”，给carText连接赋值传入的枚举连接的值
        ///     如果显示内容为“标题、代码”，给carText连接赋值传入的枚举连接的值+枚举连接对应的标题字段的值
        /// </summary>
        /// <param name="cellData">         要赋值的cellData </param>
        /// <param name="dataRow">          数据集 </param>
        /// <param name="dataLinkitem">     枚举连接 </param>
        /// <param name="captionLookupColumn"> 枚举连接对应的captionLookupCol字典 </param>
        private static void SetEnumValue(ref string cellData, IDataRow dataRow, DataLinkDefine dataLinkitem, System.Collections.Generic.Dictionary<int, int> captionLookupColumn)
        {
            // Same enum display rules as fixed regions, except TITLECDOE text comes from
            // GetEnumShowStr. An empty code leaves cellData as it was passed in.
            string code = dataRow.GetAsString(dataLinkitem);
            if (!string.IsNullOrEmpty(code))
            {
                int clcCol;
                // A link with no lookup column leaves clcCol at 0, so the caption step is skipped
                // and the code is used.
                captionLookupColumn.TryGetValue(dataLinkitem.ID, out clcCol);
                if (clcCol > 0)
                {
                    var title = dataRow.GetAsString(clcCol);
                    switch (dataLinkitem.EnumStyle)
                    {
                        case DataLinkEnumStyle.LINK_STYLE_TITLE:
                            title = code;
                            break;

                        case DataLinkEnumStyle.LINK_STYLE_TITLECDOE:
                            title = DataInputCommon.GetEnumShowStr(code, title);
                            break;
                        default:
                            break;
                    }

                    cellData = title;
                }

                // Falls back to the raw code when the caption step produced nothing.
                if (string.IsNullOrEmpty(cellData))
                {
                    cellData = code;
                }

            }
        }

        /// <summary>
        ///     获取数据集
        /// </summary>
        /// <param name="dataQuery">        数据查询对象 </param>
        /// <param name="dataLinkDefList">  需要返回的列集合 </param>
        /// <param name="captionLookupColumn">  返回枚举的标题列的索引ID及其对应的key </param>
        /// <returns> 可迭代数据集 </returns>
        private IDataTable GetTable(IDataQuery dataQuery, System.Collections.Generic.IList<DataLinkDefine> dataLinkDefList, ref System.Collections.Generic.Dictionary<int, int> captionLookupColumn)
        {
            // Every link becomes a query column. Links with a selector view, a numeric expression
            // and an existing field also get a caption lookup column, whose sequence is stored
            // under the link ID. The caller disposes the executed table.
            IDataDefinitionsRuntimeController dDDCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            int field;
            foreach (DataLinkDefine item in dataLinkDefList)
            {
                dataQuery.AddColumn(item);
                // Non-numeric expressions or a missing field skip the lookup column, and such
                // links later show their raw code.
                if (item.SelectorViewID > 0 && int.TryParse(item.LinkExpression, out field))
                {
                    FieldDefine fieldDef = dDDCtl.QueryFieldDefine(field);
                    if (fieldDef != null)
                    {
                        int seq = dataQuery.AddComplexCaptionLookupColumn(fieldDef, item.SelectorViewID);
                        captionLookupColumn.Add(item.ID, seq);
                    }
                }
            }
            // The query is executed with this instance's context; nothing is read here.
            IDataTable dtTable = dataQuery.ExecuteQuery(_rolContext);

            return dtTable;
        }

        #region
        /// <summary>添加固定表中所有涉及到的字段信息，缓存用，key=数据区域ID + &quot;_&quot; + 字段ID，value=字段定义对象</summary>
        protected Dictionary<string/* 数据区域ID + "_" + 字段ID */,FieldDefine > FieldDefs
        {
            get
            {

                // Built once across every region of the form, keyed by "regionId_fieldId"; for
                // example region 12 and field 305 give "12_305". A repeated key keeps the last
                // definition.
                if (this._fieldDefs == null)
                {
                    this._fieldDefs = new Dictionary<string,FieldDefine >();
                    Dictionary<int,FieldDefine > tmpFieldDefs;
                    foreach (DataRegionDefine dataReg in this.DataRegions)
                    {

                        tmpFieldDefs = this._runTimeViewControl.GetFieldsDictionaryByLinksInRegion(dataReg.ID);
                        // 组织数据
                        foreach (KeyValuePair<int,FieldDefine > item in tmpFieldDefs)
                        {
                            // Using the indexer means a duplicate key replaces the earlier entry
                            // instead of throwing.
                            this._fieldDefs[dataReg.ID.ToString() + "_" + item.Key.ToString()] = item.Value;
                        }
                    }
                }
                return this._fieldDefs;
            }
        }

        /// <summary>获取固定表精美报表数据</summary>
        protected void GetFromStyle()
        {
            // The form is queried only on the first call. A second GetGridData on the same
            // instance keeps working on the grid already built.
            if (this._formDef == null)
            {
                this._formDef = this.SyncDao.QueryFormById(this._formId);
                // The grid is loaded from the form's binary data only when that data is not empty;
                // otherwise _gridData is not assigned here.
                if (this._formDef.BinaryData != null && this._formDef.BinaryData.Length > 0)
                {
                    this._gridData = com.miletra.grid.GridData.bytesToGrid(this._formDef.BinaryData);
                }
            }
        }

        /// <summary>获取固定表的所有数据区域ID</summary>
        protected IList<DataRegionDefine> DataRegions
        {
            get
            {
                // Loaded once per instance; GetSortedDataRegiionDefine and FieldDefs both read
                // this cached list.
                if (this._dataRegions == null)
                {
                    this._dataRegions = this._runTimeViewControl.GetAllRegionsInForm(this._formId);
                }
                return this._dataRegions;
            }
        }
        #endregion

        private FormStyleRegionInfo FormStyleInfo
        {
            get
            {
                // Created on first use for this form and reused by every position lookup.
                if (_formStyleRegionInfo == null)
                {
                    _formStyleRegionInfo = new FormStyleRegionInfo(_formId);
                }
                return _formStyleRegionInfo;
            }
        }

        private void GetDataLinkPosition(DataLinkDefine dataLinkDefine, out int rowIndex, out int colIndex)
        {
            // The row moves down by the label rows inserted above. Then the recorded offsets of
            // the float regions that FormStyleInfo reports as before this link are added up, and
            // the kind of the last of them decides whether rows or columns move. Example: PosY 10,
            // 2 label rows, list offsets 4 and 6 give row 22.
            if (dataLinkDefine == null)
            {
                throw new ArgumentNullException("dataLinkDefine", "为空引用（null）。");
            }

            rowIndex = dataLinkDefine.PosY;
            colIndex = dataLinkDefine.PosX;

            // Only the upper label rows affect positions; rows appended below the data do not.
            rowIndex += _insertRowUp > 0 ? _insertRowUp : 0;

            // No earlier float region means only the label shift applies.
            var regs = FormStyleInfo.GetPrevFloatRegion(dataLinkDefine);

            if (regs.Count == 0)
            {
                return;
            }

            int offset = 0;
            // Regions with no recorded offset add nothing, so a region that was not expanded does
            // not move the link.
            foreach (var reg in regs)
            {
                int regOffset;
                if (_regOffsets.TryGetValue(reg.ID, out regOffset))
                {
                    offset += regOffset;
                }
            }

            // The last earlier region decides the axis: a list region moves rows; any other kind
            // moves columns.
            if (regs[regs.Count - 1].RegionKind == DataRegionKind.LIST)
            {
                rowIndex += offset;
            }
            else
            {
                colIndex += offset;
            }
        }


        private int GetRegDataCount(DataLinkDefine dataLinkDefine)
        {
            if (dataLinkDefine == null)
            {
                throw new ArgumentNullException("dataLinkDefine", "为空引用（null）。");
            }

            // Float regions return the record count stored during expansion. Without a stored
            // count, fixed regions count as 1 and every other kind as 0.
            var regId = dataLinkDefine.DataRegionID;

            int dataCount;
            // A count exists only for regions expanded from query results; regions that fell back
            // to default template copies have none.
            if (_regDataCounts.TryGetValue(regId, out dataCount))
            {
                return dataCount;
            }

            // The region definition is fetched only when no count was recorded.
            var reg = _runTimeViewControl.QueryDataRegionDefine(regId);

            // Fixed regions always hold a single value, so they report 1.
            if (reg.RegionKind != DataRegionKind.FIX_REGION)
            {
                return 0;
            }

            return 1;
        }

        #region IDataLinkInfo Members


        public void GetDataLinkBeginRowCol(DataLinkDefine dataLink, out int row, out int col)
        {
            // Gives the link's cell after label rows and earlier float regions have moved it;
            // valid only after GetGridData has run.
            GetDataLinkPosition(dataLink, out row, out col);
        }


        public int GetDataLinkTotalCount(DataLinkDefine dataLink)
        {
            // Gives how many records the link's region was expanded to, as recorded by
            // GetGridData.
            return GetRegDataCount(dataLink);
        }

        #endregion

    }
}
