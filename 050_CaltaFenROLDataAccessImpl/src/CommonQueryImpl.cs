/*
 * Collects everything a common query needs before it runs: its columns, ordering items, dimension
 * and column filter value lists, check-error filters, master keys and a version date range. A
 * query builder reads these through the internal fields. Every column overload stores one
 * descriptor object in a single ArrayList and returns its position, so column numbers follow the
 * order of the calls. The descriptor kinds are FieldDefine, DataLinkRunInfo, DataLinkDefine,
 * expression string, LookupColumnInfo, CustomSqlColumn and SortNoInfo. CheckAndComplete must run
 * before execution: it creates MasterKeys if needed, settles the version key and derives the
 * version dates. QueryTableAlias and GetAllRelatedFields walk the stored descriptors afterwards to
 * find a column's table alias or the fields the query touches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.miletra.expression.@var;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.period;
using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// 通用查询的实现。
    /// </summary>
    public class CommonQueryImpl : ICommonQuery
    {
        // 表达式相关
        public readonly DefinitionsCache DefinitionsCache = null;

        /// <summary>
        /// Holds descriptors of mixed types. The index that ArrayList.Add returns is the column
        /// number used by column filters, per-column group names, CustomSqlColumn.BelongColumn and
        /// the subclass's gather types.
        /// </summary>
        internal readonly ArrayList _columnObjects = new ArrayList();
        /// <summary>
        /// Kept parallel with _orderByIsDescending: every add and clear touches both lists, so the
        /// flag at index i belongs to the item at index i.
        /// </summary>
        internal readonly ArrayList _orderByFields = new ArrayList(1);
        internal readonly List<bool> _orderByIsDescending = new List<bool>(1);

        /// <summary>
        /// Keyed by dimension name. Setting the same dimension again replaces the earlier list.
        /// </summary>
        internal readonly Dictionary<string, IList> _dimFilterValues = new Dictionary<string, IList>();
        /// <summary>
        /// Keyed by column index. The index is not checked against the number of columns.
        /// </summary>
        internal readonly Dictionary<int, IList> _colFilterValues = new Dictionary<int, IList>();
        /// <summary>
        /// Both check-error lists are replaced as passed by SetCheckErrorFilterList, including with
        /// null.
        /// </summary>
        internal List<int> _checkErrorFilterFormulas = new List<int>();
        internal List<string> _checkErrorFilterRowKeys = new List<string>();

        /// <summary>
        /// Created lazily by the two-argument AddExpressionColumn. While it is null, no column has
        /// its own group name.
        /// </summary>
        private Dictionary<int, string> _defaultGroupNamesForColmunExpress = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonQueryImpl"/> class.
        /// </summary>
        /// <param name="definitionsCache">The definitions cache.</param>
        public CommonQueryImpl(DefinitionsCache definitionsCache)
        {
            // Both dates start at the invalid marker, so CheckAndComplete can tell that the caller
            // did not set them.
            DefinitionsCache = definitionsCache;
            QueryVersionDate = TableDefine.DateVersionInvalidValue;
            QueryVersionStartDate = TableDefine.DateVersionInvalidValue;
        }

        /// <summary>
        /// 数据过滤公式,设置时需转换为字符串，遵循表达式语法。
        /// </summary>
        /// <value>The row filter.</value>
        public string RowFilter
        {
            get;
            set;
        }

        #region 实现 ICommonQuery 接口 ///////////////////////////////

        /// <summary>
        /// 获取或设定创建查询表达式解析器时默认使用的任务ID。
        /// </summary>
        /// <value>The default task id.</value>
        public int DefaultTaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设定创建查询表达式解析器时默认用的全局数据分组名称。
        /// </summary>
        /// <value>The name of the default group.</value>
        public string DefaultGroupName
        {
            get;
            set;
        }

        /// <summary>
        /// 添加一个查询列。设计信息中数据链接定义的支持附带时点维度和维度限制的查询条件。
        /// </summary>
        /// <param name="fieldDefineCode">用于查询的指标。</param>
        /// <returns>列序号</returns>
        public int AddColumn(string fieldDefineCode)
        {
            var field = DefinitionsCache.DataDefinitions.GetFieldByCode(fieldDefineCode);
            return AddColumn(field);
        }

        /// <summary>
        /// 添加一个查询列。设计信息中数据链接定义的支持附带时点维度和维度限制的查询条件。
        /// </summary>
        /// <param name="fieldDefine">用于查询的指标。</param>
        /// <returns>列序号</returns>
        public int AddColumn(FieldDefine fieldDefine)
        {
            // ArrayList.Add returns the index of the new item, which becomes the column number.
            return _columnObjects.Add(fieldDefine);
        }

        /// <summary>
        /// 添加一个多维数据字段的查询列。
        /// </summary>
        /// <param name="fieldDefineCode">用于查询的指标。</param>
        /// <param name="periodModifier">临时时点维度，为 null 不起作用。</param>
        /// <param name="dimensionRestriction">临时维度限制，为 null 不起作用。</param>
        /// <returns></returns>
        public int AddColumn(string fieldDefineCode, PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            var field = DefinitionsCache.DataDefinitions.GetFieldByCode(fieldDefineCode);
            return AddColumn(field, periodModifier, dimensionRestriction);
        }

        /// <summary>
        /// 添加一个多维数据字段的查询列。
        /// </summary>
        /// <param name="fieldDefine">用于查询的指标。</param>
        /// <param name="periodModifier">临时时点维度，为 null 不起作用。</param>
        /// <param name="dimensionRestriction">临时维度限制，为 null 不起作用。</param>
        /// <returns></returns>
        public int AddColumn(FieldDefine fieldDefine, PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            // 处理为空的情况
            if (periodModifier != null && periodModifier.IsEmpty)
                periodModifier = null;
            // A restriction whose values are all null counts as absent. An empty period modifier
            // likewise becomes null above, so a call with both empty stores a plain FieldDefine.
            if (dimensionRestriction != null && dimensionRestriction.IsAllNull())
                dimensionRestriction = null;

            // 根据参数使用不同的实现方式
            if (periodModifier == null && dimensionRestriction == null) {
                // With nothing extra, the column is stored exactly as the one-argument overload
                // would store it.
                return AddColumn(fieldDefine);
            }

            // 维度临时限制有值
            var addon = new DataLinkRunInfo();
            addon.FieldDefine = fieldDefine;
            addon.PeriodModifier = periodModifier;
            addon.DimensionRestriction = dimensionRestriction;
            return _columnObjects.Add(addon);
        }

        /// <summary>
        /// 添加一个拥有特定数据链接的设计指标列。
        /// </summary>
        /// <param name="dataLink">用于设计指标的数据链接。</param>
        /// <returns></returns>
        public int AddColumn(DataLinkDefine dataLink)
        {
            return _columnObjects.Add(dataLink);
        }

        /// <summary>
        /// 添加一个计算表达式列。
        /// </summary>
        /// <returns>序号。</returns>
        public int AddExpressionColumn(string expression)
        {
            // Stored as a raw string and parsed only when used. Its string type is what
            // QueryTableAlias and GetAllRelatedFields check for to treat it as an expression.
            return _columnObjects.Add(expression);
        }

        /// <summary>
        /// Adds the expression column.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <returns></returns>
        public int AddExpressionColumn(string expression, string groupName)
        {
            int colIndex = _columnObjects.Add(expression);

            if (_defaultGroupNamesForColmunExpress == null)
            {
                _defaultGroupNamesForColmunExpress = new Dictionary<int, string>();
            }

            // Each call adds a new column, so every entry is keyed by a fresh index.
            // QueryTableAlias uses this name in place of DefaultGroupName when parsing the
            // expression.
            _defaultGroupNamesForColmunExpress[colIndex] = groupName;

            return colIndex;
        }

        /// <summary>
        /// 添加 查值列。
        /// </summary>
        /// <param name="keyFieldDefine">做为索引的主键指标。</param>
        /// <param name="valueFieldDefine">带查询值的列。</param>
        /// <returns></returns>
        public int AddLookupColumn(FieldDefine keyFieldDefine, FieldDefine valueFieldDefine)
        {
            // A value lookup sets ValueField and leaves EntityViewID at its default.
            var colInfo = new LookupColumnInfo()
            {
                KeyInfo = keyFieldDefine,
                ValueField = valueFieldDefine
            };

            return _columnObjects.Add(colInfo);
        }

        /// <summary>
        /// 添加 查值列。
        /// </summary>
        /// <param name="keyDataLink">做为索引的数据链接。</param>
        /// <param name="valueFieldDefine">带查询值的列。</param>
        /// <returns></returns>
        public int AddLookupColumn(DataLinkDefine keyDataLink, FieldDefine valueFieldDefine)
        {
            var colInfo = new LookupColumnInfo()
            {
                KeyInfo = keyDataLink,
                ValueField = valueFieldDefine
            };

            return _columnObjects.Add(colInfo);
        }

        /// <summary>
        /// 添加 名称查值列。
        /// </summary>
        /// <param name="keyFieldDefine">做为索引的主键指标。</param>
        /// <param name="entityViewID">查值返回的视图实体ID。</param>
        /// <returns></returns>
        public int AddCaptionLookupColumn(FieldDefine keyFieldDefine, int entityViewID)
        {
            // A caption lookup sets EntityViewID instead of ValueField. GetAllRelatedFields adds
            // the key field only in this form, when EntityViewID > 0 and the key is a FieldDefine.
            var colInfo = new LookupColumnInfo()
            {
                KeyInfo = keyFieldDefine,
                EntityViewID = entityViewID
            };

            return _columnObjects.Add(colInfo);
        }

        /// <summary>
        /// 添加 名称查值列。
        /// </summary>
        /// <param name="keyDataLink">做为索引的数据链接。</param>
        /// <param name="entityViewID">查值返回的视图实体ID。</param>
        /// <returns></returns>
        public int AddCaptionLookupColumn(DataLinkDefine keyDataLink, int entityViewID)
        {
            var colInfo = new LookupColumnInfo()
            {
                KeyInfo = keyDataLink,
                EntityViewID = entityViewID
            };

            return _columnObjects.Add(colInfo);
        }

        /// <summary>
        /// 从复合指标数据返回名称，适用于多选指标。
        /// </summary>
        /// <param name="keyFieldDefine">做为索引的主键指标。为空则返回空字符串。</param>
        /// <param name="entityViewId">查值返回的视图实体ID</param>
        /// <returns></returns>
        public int AddComplexCaptionLookupColumn(FieldDefine keyFieldDefine, int entityViewId)
        {
            // Single-select fields use the plain caption lookup; only multi-select fields are
            // turned into an expression.
            if (keyFieldDefine.AllowMultSelect == false)
                return AddCaptionLookupColumn(keyFieldDefine, entityViewId);

            // 使用表达式函数实现
            EntityViewDefine entView = DefinitionsCache.DataDefinitions.EntityViewController.QueryEntityView(entityViewId);
            // The view must exist and define at least one caption field, otherwise the query is
            // rejected.
            if (entView == null)
                throw new IncorrectQueryException(string.Format("实体视图{0}不存在", entityViewId));
            if (entView.CaptionFieldCount <= 0)
                throw new IncorrectQueryException(string.Format("实体视图{0}未定义名称字段", entView.Title));

            var table = DefinitionsCache.DataDefinitions.GetTable(entView.TableID);

            StringBuilder expr = new StringBuilder(32);
            // For a key field F in table T, an entity table E and a view titled V, this yields
            // CAPTION(T[F],"E", "V"), added as an expression column without a group name.
            expr.AppendFormat("CAPTION({0}[{1}],\"{2}\", \"{3}\")",
                keyFieldDefine.TableName,
                keyFieldDefine.FieldName,
                table.TableName,
                entView.Title);
            return AddExpressionColumn(expr.ToString());
        }

        /// <summary>
        /// 添加一个自定义 SQL 表达式列。
        /// </summary>
        /// <param name="sqlExpr">SQL表达式，如“MID(\&quot;XXX\&quot;,1,3)”。</param>
        /// <param name="dataType">表达式的数据类型；当后面的数据过滤器使用 SQL 数据类型、且 DataTypeSimpleCompatibility 设为 false 时，这里返回的值将起作用；否则给成 String 即可。</param>
        /// <param name="belongColumn">与附带的列序号，从该列获取数据过滤、排序的相关信息。</param>
        /// <returns></returns>
        public int AddCustomSqlColumn(string sqlExpr, FieldType dataType, int belongColumn)
        {
            // The owner must be an already added column, so a custom SQL column cannot belong to
            // itself or to a column added after it.
            if (belongColumn < 0 || belongColumn >= _columnObjects.Count)
                throw new IndexOutOfRangeException("附属的列序号无效");
            var addon = new CustomSqlColumn();
            addon.SqlExpr = sqlExpr;
            addon.DataType = dataType;
            addon.BelongColumn = belongColumn;
            return _columnObjects.Add(addon);
        }


        /// <summary>
        /// 获取查询语句中指定列所在的表别名。
        /// </summary>
        /// <param name="context">当前已 Context。</param>
        /// <param name="belongColumn">列序号。</param>
        /// <returns></returns>
        public string QueryTableAlias(IContext context, int belongColumn)
        {
            // 获取解析器
            Parser parser = DefinitionsCache.CreateFormulaParserEBDA(this.DefaultTaskId, false);
            parser.DefaultGroupName = DefaultGroupName;

            // 准备环境变量
            VariableManager variableManager = Nep.Context.GetRolContext(context).EnvVariables;
            VariableManager customVariables = Nep.Context.GetRolContext(context).CustomVariables;
            parser.registerPriorityDataFinder(variableManager);
            parser.registerPriorityDataFinder(customVariables);

            CustomVariableManagerEx.InitCustomVariables(customVariables, DefaultTaskId, false);
            // Month variables are initialised only for tasks the cache reports as month tasks.
            if (DefinitionsCache.IsMonthTask(this.DefaultTaskId))
            {
                EnvironmentVariables.InitMonthVariables(variableManager);
            }
            if (PriorityDataParser != null)
            {
                parser.registerPriorityDataFinder(PriorityDataParser);
            }

            // 根据表达式构建数据节点
            var colInfo = _columnObjects[belongColumn];
            bool basicField = false;
            // The builder handles the simple descriptor kinds and sets basicField. A null node
            // means the descriptor must be parsed as an expression.
            Node node = DataQueryBuilder.BuildSimpleNode(DefinitionsCache, colInfo, true, ref basicField);
            if (node == null && colInfo is string)
            {
                string groupName;
                // A column's own group name overrides the DefaultGroupName that was set on the
                // parser above.
                if (TryGetColmunDefaultGroupName(belongColumn, out groupName))
                {
                    parser.DefaultGroupName = groupName;
                }

                node = parser.parseEvalExpression((string)colInfo);
            }

            // Only formula nodes need query fields allocated. A basic field node already refers to
            // its query field.
            if (node != null && !basicField) // 如果是公式则分配查询字段
            {
                // 自动为公式节点分配查询字段
                node.AllocAllQueryFields(DefinitionsCache.QueryAllocator);
            }

            // 获取所在表别名
            DynamicDataNode ddNode = node as DynamicDataNode;
            // The alias can only come from a single dynamic data node. Any other result, including
            // no node, yields null.
            if (ddNode == null)
            {
                return null;
            }

            QueryField queryField = ddNode.QueryField;
            if (queryField != null)
            {
                return queryField.Table.Alias;
            }
            else
            {
                return null;
            }
        }

        #region 添加排序号列

        /// <summary>
        /// 添加一个排序号列。
        /// </summary>
        public int AddSortNoItem(FieldDefine fieldDefine, bool descending, int sortType)
        {
            // Stored as a column, not as an order-by item, so it takes a column number like any
            // other column.
            var addon = new SortNoInfo();
            addon.SortField = fieldDefine;
            addon.Descending = descending;
            addon.SortType = sortType;
            return _columnObjects.Add(addon);
        }

        #endregion

        #region 添加排序指标项

        /// <summary>
        /// 增加一个排序字段。
        /// </summary>
        /// <param name="fieldDefine">指标。</param>
        /// <param name="descending">如果是否降序，设为 True。</param>
        public void AddOrderByItem(FieldDefine fieldDefine, bool descending)
        {
            // Field and flag are appended together so the two lists stay the same length.
            _orderByFields.Add(fieldDefine);
            _orderByIsDescending.Add(descending);
        }

        /// <summary>
        /// 增加一个排序字段。
        /// </summary>
        /// <param name="dataLink">数据链接。</param>
        /// <param name="descending">如果是否降序，设为 True。</param>
        public void AddOrderByItem(DataLinkDefine dataLink, bool descending)
        {
            _orderByFields.Add(dataLink);
            _orderByIsDescending.Add(descending);
        }

        /// <summary>
        /// 增加一个排序字段。
        /// </summary>
        /// <param name="expression">排序表达式。</param>
        /// <param name="descending">如果是否降序，设为 True。</param>
        public void AddOrderByItem(string expression, bool descending)
        {
            _orderByFields.Add(expression);
            _orderByIsDescending.Add(descending);
        }

        /// <summary>
        /// 清除已添加的排序项。
        /// </summary>
        public void ClearOrderByItems()
        {
            // Cleared together for the same reason they are appended together.
            _orderByFields.Clear();
            _orderByIsDescending.Clear();
        }

        #endregion

        /// <summary>
        /// 获取或设置用于查询的主键值。必须根据任务施设给定了主键维度的取值；不需要时可以设为 null。
        /// </summary>
        /// <value>The master keys.</value>
        public NameValueSet MasterKeys
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets the priority data parser.
        /// </summary>
        /// <value>The priority data parser.</value>
        public DynamicDataFinder PriorityDataParser
        {
            get; set;
        }

        /// <summary>
        ///设置指定维度可用的过滤值列表，只有当值在列表中时才显示，且对显示顺序进行控制。
        /// </summary>
        /// <param name="dimension">维度名称；仅可为“单位”、“单位类型”、“指标”或“版本”。</param>
        /// <param name="filteredValues">允许显示的值列表，必要时用“其他”表示所有其他未明确指出的值。</param>
        public void SetDimensionFilterValueList(string dimension, List<int> filteredValues)
        {
            // Stored as IList, so readers of _dimFilterValues can find either int or string lists
            // under a key.
            this._dimFilterValues[dimension] = filteredValues;
        }

        /// <summary>
        /// 设置指定维度可用的过滤值列表，只有当值在列表中时才显示，且对显示顺序进行控制。
        /// </summary>
        /// <param name="dimension">维度名称；仅可为“单位”、“单位类型”、“指标”或“版本”。</param>
        /// <param name="filteredValues">允许显示的值列表，必要时用“其他”表示所有其他未明确指出的值。</param>
        public void SetDimensionFilterValueList(string dimension, List<string> filteredValues)
        {
            this._dimFilterValues[dimension] = filteredValues;
        }

        /// <summary>
        /// 设置指定列可用的过滤值列表，只有当值在列表中时才显示，且对显示顺序进行控制。
        /// </summary>
        /// <param name="colIndex">列序号。</param>
        /// <param name="filteredValues">允许显示的值列表，必要时用“其他”表示所有其他未明确指出的值。</param>
        public void SetColumnFilterValueList(int colIndex, List<int> filteredValues)
        {
            // The latest call for a column wins, whichever element type it uses.
            this._colFilterValues[colIndex] = filteredValues;
        }

        /// <summary>
        /// 设置指定列可用的过滤值列表，只有当值在列表中时才显示，且对显示顺序进行控制。
        /// </summary>
        /// <param name="colIndex">列序号。</param>
        /// <param name="filteredValues">允许显示的值列表，必要时用“其他”表示所有其他未明确指出的值。</param>
        public void SetColumnFilterValueList(int colIndex, List<string> filteredValues)
        {
            this._colFilterValues[colIndex] = filteredValues;
        }

        /// <summary>
        /// Sets the check error filter list.
        /// </summary>
        /// <param name="formulaIds">The formula ids.</param>
        /// <param name="rowKeyDataList">The row key data list.</param>
        public void SetCheckErrorFilterList(List<int> formulaIds, List<string> rowKeyDataList)
        {
            _checkErrorFilterFormulas = formulaIds;
            _checkErrorFilterRowKeys = rowKeyDataList;
        }

        /// <summary>
        /// 指标数据区域代码。
        /// </summary>
        /// <value>The data area code.</value>
        public string DataAreaCode
        {
            get; set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [design time data].
        /// </summary>
        /// <value><c>true</c> if [design time data]; otherwise, <c>false</c>.</value>
        public bool DesignTimeData
        {
            get; set;
        }

        /// <summary>
        /// Whatever this property controls happens outside this class; nothing here reads it.
        /// </summary>
        public bool WriteDictionary
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置数据版本号，为空则表示任意。
        /// </summary>
        /// <value>The query version date.</value>
        public DateTime QueryVersionDate
        {
            get; set;
        }

        /// <summary>
        /// 获取或设置数据版本号，为空则表示任意。
        /// </summary>
        /// <value>The query version start date.</value>
        public DateTime QueryVersionStartDate
        {
            get; set;
        }

        #endregion //////////////////////////////////////////////

        #region 实现的自定义方法///////////////////

        /// <summary>
        /// Returns false when no group names were ever recorded or when this column has none.
        /// </summary>
        internal bool TryGetColmunDefaultGroupName(int colIndex, out string defaultFormName)
        {
            if (_defaultGroupNamesForColmunExpress == null)
            {
                defaultFormName = null;
                return false;
            }
            return _defaultGroupNamesForColmunExpress.TryGetValue(colIndex, out defaultFormName);
        }

        /// <summary>Checks the version.</summary>
        private void CheckVersion()
        {
            // Requires MasterKeys to be non-null, which CheckAndComplete ensures before calling.
            object tdVersion = this.MasterKeys["版本"];
            IList dimDefines = null;
            this._dimFilterValues.TryGetValue("版本", out dimDefines);
            // The default version is filled in only when no version key, no version filter list
            // and no Versions collection has been given.
            if (tdVersion == null && dimDefines == null && this.Versions == null)
            {
                this.MasterKeys["版本"] = DataVersion.DefaultVersion.VersionId;
            }
            // A specific version collection takes over from a single version key, so the key is
            // cleared. AllVersions, like null, leaves the key untouched.
            if (this.Versions != null && this.Versions != VersionCollection.AllVersions)
            {
                DimensionSet dims = this.MasterKeys.GetDimensions();
                if (dims.Contains("版本"))
                {
                    this.MasterKeys["版本"] = null;
                }
            }
        }

        /// <summary>Checks the and complete.</summary>
        public void CheckAndComplete()
        {
            // Created here because CheckVersion and CheckPeriodDuration both index MasterKeys.
            if (this.MasterKeys == null)
            {
                this.MasterKeys = new NameValueSet();
            }
            if (DataVersion.IsSupportDataVersion)
            {
                this.CheckVersion();
            }
            // Runs first so the task period dates can replace the invalid marker. The block below
            // then only runs when QueryVersionDate is still unset.
            this.CheckPeriodDuration();
            if (this.QueryVersionDate == TableDefine.DateVersionInvalidValue)
            {
                // With no period, the range is set to the all-versions marker and
                // QueryVersionStartDate is left as it is. Otherwise the period's latest and first
                // dates bound the range.
                string period = (string)this.MasterKeys["时期"];
                if (string.IsNullOrEmpty(period))
                {
                    this.QueryVersionDate = TableDefine.DateVersionForAll;
                    return;
                }
                PeriodWrapper pw = new PeriodWrapper(period);
                this.QueryVersionDate = pw.GetLastestDate();
                this.QueryVersionStartDate = pw.GetFirstDate();
            }
        }

        /// <summary>Checks the period duration.</summary>
        private void CheckPeriodDuration()
        {
            // A start date below the allowed minimum is reset to the invalid marker.
            if (this.QueryVersionStartDate < TableDefine.DateVersionMinValue)
            {
                this.QueryVersionStartDate = TableDefine.DateVersionInvalidValue;
            }
            // Only runs for a positive task id whose end date lies outside [DateVersionMinValue,
            // DateVersionMaxValue]. It gives up silently when there is no period or no duration
            // definition.
            if (this.DefaultTaskId > 0 && (this.QueryVersionDate < TableDefine.DateVersionMinValue || this.QueryVersionDate > TableDefine.DateVersionMaxValue))
            {
                string period = (string)this.MasterKeys["时期"];
                if (string.IsNullOrEmpty(period))
                {
                    return;
                }
                TaskPeriodDurDefine taskPeriodDur = this.DefinitionsCache.ViewDefinitions.ViewController.GetTaskPeriodDurDefine(this.DefaultTaskId, period);
                if (taskPeriodDur == null)
                {
                    return;
                }
                // Each bound is copied only if it falls in the allowed range. An out-of-range end
                // date leaves QueryVersionDate unchanged, so the period fallback in
                // CheckAndComplete still applies.
                if (TableDefine.DateVersionMinValue <= taskPeriodDur.StartDate && taskPeriodDur.StartDate <= TableDefine.DateVersionMaxValue)
                {
                    this.QueryVersionStartDate = taskPeriodDur.StartDate;
                }
                if (TableDefine.DateVersionMinValue <= taskPeriodDur.EndDate && taskPeriodDur.EndDate <= TableDefine.DateVersionMaxValue)
                {
                    this.QueryVersionDate = taskPeriodDur.EndDate;
                }
            }
        }
        #endregion///////////////////////////////////////


        /// <summary>
        /// 获取查询所涉及的自动计算公式。只有数据查询（明细与分组）对应数据域的公式，由其覆盖实现。
        /// </summary>
        public virtual List<Expression> GetIncludingAutoCalcFormulas(IContext context, int taskId, int schemeId, int formId)
        {
            throw new NotSupportedException("该查询不支持获取自动计算公式");
        }

        /// <summary>
        /// 获取数据相关的详细指标列表。
        /// </summary>
        /// <returns></returns>
        public virtual List<FieldDefine> GetAllRelatedFields()
        {
            // The result may contain duplicates: the same field can come from several columns and
            // from RowFilter.
            List<FieldDefine> fields = new List<FieldDefine>();
            //设置表的关键字段
            var task = this.DefinitionsCache.ViewDefinitions.GetTask(this.DefaultTaskId);
            var viewIds = task.MasterEntitiesID;
            // Placeholders stand in when no master entity supplies a key. Across several entities
            // of one kind, the last one processed wins.
            FieldDefine periodField = new FieldDefine();
            FieldDefine organizationField = new FieldDefine();

            for (int i = 0; i < viewIds.Length; i++)
            {
                FieldDefine bizKeyField = null;
                var view = this.DefinitionsCache.DataDefinitions.EntityViewController.QueryEntityView(viewIds[i]);

                // A period entity supplies the period key field; any other master entity supplies
                // the organization key field. In both cases it is the table's first business key
                // field.
                if (this.DefinitionsCache.DataDefinitions.IsPeriodEntity(view.TableID))
                {
                    TableDefine period = this.DefinitionsCache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                    if (period.BizKeyFieldCount > 0)
                    {
                        bizKeyField = this.DefinitionsCache.DataDefinitions.DataController.QueryFieldDefine(period.BizKeyFieldsID[0]);
                        periodField = bizKeyField;
                    }
                }
                else
                {
                    TableDefine table = this.DefinitionsCache.DataDefinitions.DataController.QueryTableDefine(view.TableID);
                    if (table.BizKeyFieldCount > 0)
                    {
                        bizKeyField = this.DefinitionsCache.DataDefinitions.DataController.QueryFieldDefine(table.BizKeyFieldsID[0]);
                        organizationField = bizKeyField;
                    }
                }
            }
            var organizationName = this.DefinitionsCache.DataDefinitions.GetDimensionName(organizationField);
            var periodName = this.DefinitionsCache.DataDefinitions.GetDimensionName(periodField);
            //根据左侧表达式设置取值指标
            for (int i = 0; i < _columnObjects.Count; i++)
            {
                var colInfo = _columnObjects[i];
                // Matches the exact runtime type name, so a subclass of a listed type falls to
                // default. DataLinkRunInfo, DataLinkDefine and CustomSqlColumn columns are
                // skipped.
                switch (colInfo.GetType().Name)
                {
                    case "FieldDefine":
                        var fieldDefine = (FieldDefine)colInfo;                      
                        fields.Add(fieldDefine);
                        break;
                    case "String":
                        var formula = colInfo.ToString();
                        // An expression that is exactly a master key reference is skipped. For a
                        // period field with table P and code Y, the formula "P[Y]" adds nothing.
                        if ((periodField.TableName + "[" + periodField.Code + "]") == formula || (organizationField.TableName + "[" + organizationField.Code + "]") == formula)
                        {
                            continue;
                        }
                        var expFields = this.DefinitionsCache.GetRelatedFields(formula, this.DefaultTaskId);
                        if (expFields.Count > 0)
                        {
                            var tableId = expFields[0].OwnerTableID;
                            var table = this.DefinitionsCache.DataDefinitions.GetTable(tableId);
                            // An expression whose fields all come from one table with more than
                            // two business key fields is skipped as a whole.
                            if (expFields.Select(s => s.OwnerTableID).Distinct().Count() == 1 && table.BizKeyFieldCount > 2)
                            {
                                continue;
                            }

                            var refFields = new List<int>();
                            foreach (var expField in expFields)
                            {
                                // For key fields that refer to another table, the caption fields
                                // of that table's default entity view are collected for exclusion.
                                if (expField.ReferField > 0)
                                {
                                    var refField = DefinitionsCache.DataDefinitions.DataController.QueryFieldDefine(expField.ReferField);
                                    var view = DefinitionsCache.DataDefinitions.EntityViewController.GetDefaultEntityViewByTable(refField.OwnerTableID);

                                    if (DefinitionsCache.DataDefinitions.IsKeyField(expField))
                                    {
                                        for (var j = 0; j < view.CaptionFieldCount; j++)
                                        {
                                            var fieldId = view.CaptionFieldsID[j];
                                            refFields.Add(fieldId);
                                        }
                                    }
                                }
                            }
                            // Adds the expression's fields except those whose ID is one of the
                            // collected caption field IDs.
                            fields.AddRange(expFields.Where(s => refFields.Contains(s.ID) != true));

                        }
                        break;
                    case "LookupColumnInfo":
                        var lookupInfo = (LookupColumnInfo)colInfo;
                        if (lookupInfo.KeyInfo is FieldDefine && lookupInfo.EntityViewID > 0)
                        {
                            fields.Add((FieldDefine)lookupInfo.KeyInfo);
                        }
                        break;
                    case "SortNoInfo":
                        var sortInfo = (SortNoInfo)colInfo;
                        fields.Add(sortInfo.SortField);
                        break;
                    default:
                        continue;
                }
            }
            // Fields referenced by the row filter are added last.
            if (!string.IsNullOrEmpty(RowFilter))
            {
                var relateFields = this.DefinitionsCache.GetRelatedFields(RowFilter, DefaultTaskId);
                fields.AddRange(relateFields);
            }
            return fields;
        }
        /// <summary>
        /// Read by CheckVersion. Null allows the version key to be defaulted; any collection other
        /// than AllVersions clears the version key.
        /// </summary>
        public VersionCollection Versions { get; set; }
    }
}
