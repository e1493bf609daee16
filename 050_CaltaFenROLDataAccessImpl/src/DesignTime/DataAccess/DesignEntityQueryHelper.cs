/*
 * Builds and runs a single-table SQL query over a design-time entity table, records which result
 * column holds each field, and then wraps the returned DataSet in a DesignEntityTable. The
 * constructor captures the view definition, table run info, definitions cache and optional master
 * keys, and derives the key, dimension and version fields from them. BuildEntityDataSet must run
 * first: it collects the columns, builds the SELECT, FROM, WHERE and ORDER BY text, executes it,
 * and creates the expression context. The column-index properties and CalculateLevelCodeField all
 * depend on that state. Dispose releases the DataSet and clears the column maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess
{
	/// <summary>
	/// 设计时间使用。
	/// 辅助进行实体查询。
	/// </summary>
	internal class DesignEntityQueryHelper : IDisposable
	{
		/// <summary>
		/// Column names in column-index order; entry i is the FieldName of _colFieldDefines[i],
		/// because GetColumnName returns FieldName.
		/// </summary>
		private List<string> _colNames = new List<string>();
		/// <summary>
		/// Field definitions in column-index order, kept parallel to _colNames so that the SELECT
		/// list and FieldInfos line up with the result columns.
		/// </summary>
		private List<FieldDefine> _colFieldDefines = new List<FieldDefine>();
		/// <summary>
		/// Maps a field ID to its result column index; an index always equals the dictionary count
		/// at insertion, so indices run 0..ColumnCount-1 with no gaps.
		/// </summary>
		private readonly Dictionary<int, int> _fieldsToColumnIndexDic = new Dictionary<int, int>();

		/// <summary>
		/// Sentinel returned by the index lookups and properties when a field is absent or has not
		/// been collected as a column.
		/// </summary>
		private const int InvalidColumnIndex = -1;

		/// <summary>
		/// Prepended to stored table names to form the physical table queried at design time, e.g.
		/// "ORG" becomes "DES_ORG".
		/// </summary>
		private const string DesigningTablePrefix = "DES_";

		/// <summary>
		/// Source of field definitions, writability checks and formula parsers; the constructor
		/// rejects null, so it is always set.
		/// </summary>
		private readonly DesignDefinitionsProvider _cache;

		/// <summary>
		/// 构造方法。
		/// 构造包含标识、视图对应的定义、存储表对应的定义信息的权限查询对象帮助类。
		/// </summary>
		/// <param name="entityViewDefine">实体视图定义</param>
		/// <param name="entityTableRunInfo">实体主存储表运行时间对应信息。</param>
		/// <param name="cache">设计时间上下文框架使用的缓存</param>
		/// <param name="masterKeys">主键值，可以给NULL</param>
		/// <param name="taskId">构造公式执行器以便使用函数的解析的时候使用任务Id</param>
		/// <param name="dataAreaCode">数据域标识，如果临时表编码改为使用10位之后，临时表的格式为DataAreaCode + 20位数字，默认为null</param>
		/// <param name="isReadOnly">查询结果是否只读</param>
		public DesignEntityQueryHelper(EntityViewDefine entityViewDefine, TableRunInfo entityTableRunInfo, DesignDefinitionsProvider cache, NameValueSet masterKeys, int taskId, string dataAreaCode, bool isReadOnly)
		{
			// The three definition arguments are required, while masterKeys and dataAreaCode may
			// be null.
			if (entityViewDefine == null)
				throw new ArgumentNullException("entityViewDefine");
			if (entityTableRunInfo == null)
				throw new ArgumentNullException("entityTableRunInfo");
			if (cache == null)
				throw new ArgumentNullException("cache");
			// Order matters here: EntityTableRunInfo and _cache must be set before GetBblxField,
			// InitEntityKeyField and InitRowDimension, because all three read them.
			this.TaskId = taskId;
			this.DataAreaCode = dataAreaCode;
			this._masteKeys = masterKeys;
			this.EntityViewDefine = entityViewDefine;
			this._cache = cache;
			EntityTableRunInfo = entityTableRunInfo;
			// Computed once and stored in a readonly field; it is null when the table has neither
			// candidate column.
			_bblxField = GetBblxField();
			InitEntityKeyField();
			RowDimensions = InitRowDimension(masterKeys);
			this._isResultReadOnly = isReadOnly;
			_fieldIdToFieldCalExpr = new Dictionary<FieldDefine, Expression>();
			// The version fields are located by their fixed names only for tables that support
			// dated versions; otherwise both properties stay null.
			if (IsSupportDatedVersion)
			{
				foreach (FieldDefine fieldDefine in EntityTableRunInfo.Fields)
				{
					if (fieldDefine.FieldName == "SYS_VER_BEGIN")
						BeginVersionFieldDefine = fieldDefine;
					else if (fieldDefine.FieldName == "SYS_VER_END")
						EndVersionFieldDefine = fieldDefine;
				}
			}
		}

		/// <summary>
		/// 是否存在结果集，也许已经被清除
		/// </summary>
		internal IDesignEntityTable EntityTable
		{
			// Returns null until a query has produced exactly one table, and again after Dispose
			// clears EntityDataSet.
			get { return IsExcuteQuery ? _entityTable : null; }
		}

		private IDesignEntityTable _entityTable;

		internal bool IsExcuteQuery
		{
			// The query is treated as executed only when a DataSet is present and holds exactly
			// one table, which BuildEntityDataSet enforces before storing it.
			get { return EntityDataSet != null && EntityDataSet.Tables.Count == 1; }
		}

		/// <summary>
		/// 获取或设置实体视图定义。
		/// 此属性不能为null。
		/// </summary>
		internal EntityViewDefine EntityViewDefine { get; private set; }

		/// <summary>
		/// 获取或设置主实体运行时对应信息。
		/// </summary>
		internal TableRunInfo EntityTableRunInfo { get; private set; }

		/// <summary>
		/// 查询结果集是否是只读的。
		/// </summary>
		/// <value>
		/// true - 表示查询的结果都是只读
		/// false - 表示查询的结果都是可编辑的
		/// </value>
		public bool IsResultReadOnly
		{
			get { return _isResultReadOnly; }
		}

		internal NameValueSet MasterKeys
		{
			get { return _masteKeys; }
		}

		/// <summary>
		/// TaskId，是单个请求里面查询的任务。
		/// </summary>
		/// <value>TaskId</value>
		internal int TaskId { get; private set; }

		/// <summary>
		/// Field whose column is named BBLX, or DWLX as a fallback; it is added as a query column
		/// when present.
		/// </summary>
		private readonly FieldDefine _bblxField;

		internal string DataAreaCode { get; private set; }

		private readonly bool _isResultReadOnly;

		private readonly NameValueSet _masteKeys;

		/// <summary>
		/// Dimensions that identify a row inside the result: the table's dimensions minus those
		/// fixed by the master keys. IsRowKeysValidataInEntityTable compares against this set.
		/// </summary>
		internal readonly DimensionSet RowDimensions;

		/// <summary>
		/// Created by BuildEntityDataSet with one slot per collected column, holding each column's
		/// field and its read, insert and update access.
		/// </summary>
		internal FieldsInfoImpl FieldInfos;

		/// <summary>
		/// Calculation expressions parsed for requested fields that have a Calculation formula,
		/// keyed by field definition; CalculateLevelCodeField evaluates them.
		/// </summary>
		private readonly Dictionary<FieldDefine, Expression> _fieldIdToFieldCalExpr;

		/// <summary>
		/// Row currently being calculated; CalculateLevelCodeField sets it before evaluating, and
		/// this helper is the local context of _exprExecContext.
		/// </summary>
		internal DesignEntityRow _currentCalRow = null;

		//废弃单例形式
		private ExprExecContext _exprExecContext;

		#region Private Method

		/// <summary>
		/// Chooses the field that uniquely identifies an entity row. When a parent pointer is
		/// configured, the field it refers to must be the row ID field or the single key field,
		/// compared by reference; otherwise an ArgumentException is thrown. Without a parent
		/// pointer, the single key field is used, falling back to the row ID field.
		/// </summary>
		private void InitEntityKeyField()
		{
			// 主表实体主键以记录标识为准
			if (EntityViewDefine.ParentPointerFieldID > 0)
			{
				// GetField is used for the parent pointer itself and FindField for its target; a
				// target that is not found leads to the ArgumentException below.
				FieldDefine parent = _cache.DataDefinitionProvider.GetField(EntityViewDefine.ParentPointerFieldID);
				FieldDefine field = _cache.DataDefinitionProvider.FindField(parent.ReferField);
				if (field == null || !(ReferenceEquals(field, RowField) || ReferenceEquals(field, EntityTableRunInfo.SingleKeyField)))
				{
					throw new ArgumentException("父节点指针设置无效，必须指向能唯一定位记录的指标");
				}
				EntityKeyField = field;
			}
			else
				EntityKeyField = EntityTableRunInfo.SingleKeyField ?? EntityTableRunInfo.RowIDField;
		}

		/// <summary>
		/// Builds the row dimensions. With no master keys, every table dimension is kept, by
		/// combining an empty set with the table's set. With master keys, only dimensions not
		/// covered by them are kept, e.g. table {A,B,C} with keys on {A} gives {B,C}.
		/// </summary>
		private DimensionSet InitRowDimension(INameValueProvider masterKeys)
		{
			DimensionSet tableDimensions = EntityTableRunInfo.Dimensions;
			DimensionCollection coll = new DimensionCollection();

			if (masterKeys == null)
			{
				DimensionSet dims = DimensionSet.ValueOf(coll);

				dims = dims.Combine(tableDimensions);
				return dims;
			}
			else
			{
                // Iteration follows the table's dimension order, so the resulting collection keeps
                // that order.
                for (int i = 0, iCount = tableDimensions.Count; i < iCount; i++)
				{
					if (!masterKeys.Dimensions.Contains(tableDimensions[i]))
					{
						coll.Add(tableDimensions[i]);
					}
				}
				return DimensionSet.ValueOf(coll);
			}
		}

		/// <summary>
		/// Looks up by column name: BBLX is tried first, then DWLX; the result is null when neither
		/// exists.
		/// </summary>
		private FieldDefine GetBblxField()
		{
			FieldDefine fieldDef;

			fieldDef = EntityTableRunInfo.FindByColumnName("BBLX");
			if (fieldDef == null)
				fieldDef = EntityTableRunInfo.FindByColumnName("DWLX");

			return fieldDef;
		}

		/// <summary>
		/// 按指标Id添加查询列。
		/// 指标不存在时返回-1。
		/// </summary>
		/// <param name="fieldId">指标Id</param>
		/// <returns>列的序号</returns>
		private int AddColumn(int fieldId)
		{
			// IDs at or below zero are rejected with an exception, while a positive ID unknown to
			// the definitions yields InvalidColumnIndex rather than an error.
			if (fieldId <= 0)
				throw new ArgumentException("指标Id不合法", "fieldId");
			FieldDefine fieldDefine = _cache.DataDefinitionProvider.FindField(fieldId);
			if (fieldDefine == null)
				return InvalidColumnIndex;
			return AddColumn(fieldDefine);
		}

		/// <summary>
		/// 添加查询列，已经添加过的指标直接返回其列的序号。
		/// </summary>
		/// <param name="fieldDefine">指标定义</param>
		/// <returns>列的序号</returns>
		private int AddColumn(FieldDefine fieldDefine)
		{
			if (fieldDefine == null)
				throw new ArgumentNullException("fieldDefine");
			// Only fields stored in the entity's own table can be columns, because the generated
			// SQL selects from that table alone.
			if (fieldDefine.OwnerTableID != EntityTableRunInfo.TableDefine.ID)
				throw new IncorrectQueryException(string.Format("不支持连表查询，指标所在存储表ID{0}与实体表ID{1}不同", fieldDefine.OwnerTableID, EntityTableRunInfo.TableDefine.ID));
			int columnIndex;
			// A field already collected keeps its first index, so adding the same field from
			// several roles (dimension, key, caption) creates one column.
			if (_fieldsToColumnIndexDic.TryGetValue(fieldDefine.ID, out columnIndex))
				return columnIndex;
			// The next index is the current count, e.g. after fields 7 and 12 at 0 and 1, a new
			// field 3 gets index 2.
			columnIndex = _fieldsToColumnIndexDic.Count;
			_fieldsToColumnIndexDic.Add(fieldDefine.ID, columnIndex);
			_colNames.Add(GetColumnName(fieldDefine));
			_colFieldDefines.Add(fieldDefine);
			return columnIndex;
		}

		/// <summary>
		/// Registers a collected field in FieldsInfoImpl with its read, insert and update flags;
		/// fields without a column are skipped.
		/// </summary>
		private void AddFieldToFieldsInfos(FieldDefine fieldDefine, FieldsInfoImpl fieldsInfo)
		{
			int columnIndex;
			if (TryGetColumnIndex(fieldDefine, out columnIndex))
			{
				fieldsInfo.SetupField(columnIndex, fieldDefine);
				bool canRead = IsFieldCanRead(fieldDefine);
				bool canInsert = IsFieldWritable(fieldDefine, true);
				bool canUpdate = IsFieldWritable(fieldDefine, false);
				fieldsInfo.SetAccess(columnIndex, canRead, canInsert, canUpdate);
			}
		}

		#endregion

		#region Internal and Public Method

		/// <summary>
		/// Treats -1, and any index at or beyond the number of collected columns, as invalid.
		/// </summary>
		internal bool IsColumnIndexInvalid(int columnIndex)
		{
			return columnIndex == InvalidColumnIndex || !(columnIndex < this._fieldsToColumnIndexDic.Count);
		}

		/// <summary>
		/// 已经收集的列的数目。
		/// </summary>
		internal int ColumnCount
		{
			get
			{
				return this._fieldsToColumnIndexDic.Count;
			}
		}

		/// <summary>
		/// 获取指定指标对应的列名。
		/// 一般情况下，这个和fieldDefine.ColName的值是一样的。
		/// </summary>
		/// <param name="fieldDefine"></param>
		/// <returns></returns>
		internal string GetColumnName(FieldDefine fieldDefine)
		{
			if (string.IsNullOrEmpty(fieldDefine.FieldName))
				throw new ArgumentException("fieldDefine.FieldName为空字符串或者空");
			return fieldDefine.FieldName;
		}

		internal IList<string> ColNames
		{
			get
			{
				// Wrapped read-only, so callers cannot add names without going through AddColumn.
				return this._colNames.AsReadOnly();
			}
		}

		internal IList<FieldDefine> ColFieldDefines
		{
			get
			{
				// Returns the list itself, in column-index order, parallel to ColNames.
				return _colFieldDefines;
			}
		}
		/// <summary>
		/// 试图获取指定指标对应的列的序号。
		/// 如果不存在，返回false。
		/// </summary>
		/// <param name="fieldDefine"></param>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
		internal bool TryGetColumnIndex(FieldDefine fieldDefine, out int columnIndex)
		{
			// The out value is preset to -1, so callers see InvalidColumnIndex whenever the lookup
			// fails, including for a null field.
			columnIndex = InvalidColumnIndex;
			if (fieldDefine == null)
				return false;
			return _fieldsToColumnIndexDic.TryGetValue(fieldDefine.ID, out columnIndex);
		}

		/// <summary>
		/// 试图获取指定指标Id对应的列的序号。
		/// 如果不存在，返回false。
		/// </summary>
		/// <param name="fieldId"></param>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
		internal bool TryGetColumnIndex(int fieldId, out int columnIndex)
		{
			columnIndex = InvalidColumnIndex;
			if (fieldId <= 0)
				return false;
			return _fieldsToColumnIndexDic.TryGetValue(fieldId, out columnIndex);
		}

		/// <summary>
		/// 查询的结果集。
		/// </summary>
		public DataSet EntityDataSet { get; private set; }
		private DataTable EntityDataTable
		{
			get
			{
				// Requires a completed query; it reads the first table, the only one
				// BuildEntityDataSet accepts.
				return EntityDataSet.Tables[0];
			}
		}

		/// <summary>
		/// 查询结果集的行数目。
		/// </summary>
		/// <returns></returns>
		public int RowCounts
		{
			// Reads the row count from EntityDataTable, so it needs EntityDataSet to be set.
			get { return this.EntityDataTable.Rows.Count; }
		}

		/// <summary>
		/// 实体查询是否支持版本。
		/// </summary>
		public bool IsSupportDatedVersion
		{
			get
			{
				return EntityTableRunInfo.TableDefine.SupportDatedVersion;
			}
		}

		/// <summary>
		/// 此实体支持版本的时候，“起始可见版本”指标的定义。
		/// </summary>
		public FieldDefine BeginVersionFieldDefine { get; private set; }

		/// <summary>
		/// 此实体支持版本的时候，“起始可见版本”指标在实体查询结果集中的的列的序号。
		/// 其他情况下值为-1。
		/// </summary>
		public int BeginVersionIndex
		{
			get
			{
				// Asking for a version column on an unversioned entity is an error, not a -1
				// result; -1 means versioned but the column was not collected.
				if (!this.IsSupportDatedVersion)
					throw new IncorrectQueryException(string.Format("实体{0}不支持版本", EntityViewDefine.ID));
				int ret = InvalidColumnIndex;
				if (TryGetColumnIndex(this.BeginVersionFieldDefine, out ret))
					return ret;
				return InvalidColumnIndex;
			}
		}

		/// <summary>
		/// 此实体支持版本的时候，“结束可见版本”指标在实体查询结果集中的的列的序号。
		/// </summary>
		public int EndVersionIndex
		{
			get
			{
				if (!this.IsSupportDatedVersion)
					throw new IncorrectQueryException(string.Format("实体{0}不支持版本", EntityViewDefine.ID));
				int ret = InvalidColumnIndex;
				if (TryGetColumnIndex(this.EndVersionFieldDefine, out ret))
					return ret;
				return InvalidColumnIndex;
			}
		}

		/// <summary>
		/// 此实体支持版本的时候，“结束可见版本”指标的定义。
		/// </summary>
		public FieldDefine EndVersionFieldDefine { get; private set; }

		/// <summary>
		/// 单位类型实体字段的列的序号。
		/// </summary>
		public int BblxFieldColumnIndex
		{
			get
			{
				// Returns -1 both when the table has no BBLX/DWLX field and when that field was
				// not collected.
				if (BblxFieldDefine == null)
					return InvalidColumnIndex;
				int ret = InvalidColumnIndex;
				if (TryGetColumnIndex(this.BblxFieldDefine, out ret))
					return ret;
				return InvalidColumnIndex;
			}
		}

		/// <summary>
		/// 单位类型实体字段的定义。
		/// </summary>
		public FieldDefine BblxFieldDefine
		{
			get
			{
				return this._bblxField;
			}
		}

		/// <summary>
		/// 实体定义的实体视图的“父节点指针”指标的Id。
		/// </summary>
		public int ParentFieldId
		{
			get
			{
				return EntityViewDefine.ParentPointerFieldID;
			}
		}

		/// <summary>
		/// 实体定义的实体视图的“父节点指针”指标的定义。
		/// </summary>
		public FieldDefine ParentFieldDefine
		{
			get
			{
				if (ParentFieldId <= 0)
					return null;
				return this._cache.DataDefinitionProvider.FindField(ParentFieldId);
			}
		}

		/// <summary>
		/// 实体定义的实体视图的“父节点指针”指标
		/// 在实体查询的结果集中的列的序号。
		/// </summary>
		public int ParentFieldColumnIndex
		{
			get
			{
				if (ParentFieldId <= 0)
					return InvalidColumnIndex;
				int ret = InvalidColumnIndex;
				if (TryGetColumnIndex(ParentFieldId, out ret))
					return ret;
				return InvalidColumnIndex;
			}
		}

		/// <summary>
		/// 实体定义的实体视图的“父编码指标”指标的Id。
		/// </summary>
		public int ParentPrefixCodeFieldId
		{
			get
			{
				return EntityViewDefine.ParentPrefixCodeFieldID;
			}
		}

		/// <summary>
		/// 实体定义的实体视图的“父编码指标”指标
		/// 在实体查询的结果集中的列的序号。
		/// </summary>
		public int ParentPrefixCodeFieldColumnIndex
		{
			get
			{
				if (ParentPrefixCodeFieldId <= 0)
					return InvalidColumnIndex;
				int captionIndex = InvalidColumnIndex;
				if (TryGetColumnIndex(this.ParentPrefixCodeFieldId, out captionIndex))
					return captionIndex;
				return InvalidColumnIndex;
			}
		}

		/// <summary>
		/// 实体定义的实体视图的“显示标题指标”指标们的Id列表。
		/// </summary>
		public int[] CaptionFieldsId
		{
			get
			{
				return EntityViewDefine.CaptionFieldsID;
			}
		}

		/// <summary>
		/// 实体定义的实体视图的“显示标题指标”指标
		/// 在实体查询的结果集中的列的序号列表，列表中列的序号的顺序
		/// 和定义中的显示标题指标的顺文
		/// （也就是说，列表中第0个元素是 EfStructDefine.CaptionFieldsID[0]指标的序号)
		/// 。
		/// </summary>
		public int[] CaptionFieldsColumnIndex
		{
			get
			{
				// Null is returned for a view with no caption fields, distinct from an array of -1
				// entries.
				if (CaptionFieldsId == null || CaptionFieldsId.Length == 0)
					return null;
				var captionFieldsCount = CaptionFieldsId.Length;
				var indices = new int[captionFieldsCount];
				// The output keeps caption order, e.g. IDs [5, 9] with 5 at column 2 and 9 not
				// collected give [2, -1]; an ID at or below zero throws instead.
				for (int i = 0; i < captionFieldsCount; i++)
				{
					//CaptionFieldsId元素应该不存在0这个值，否则抛出异常
					if (CaptionFieldsId[i] <= 0)
						throw new ROLDataException(string.Format("实体CaptionField列表不合法，此列表存在，但其{0}值为{1}", i, CaptionFieldsId[i]));
					int captionIndex;
					if (TryGetColumnIndex(CaptionFieldsId[i], out captionIndex))
						indices[i] = captionIndex;
					else
						indices[i] = InvalidColumnIndex;
				}
				return indices;
			}
		}

		/// <summary>
		/// 记录标识指标的定义。
		/// </summary>
		public FieldDefine RowField
		{
			get
			{
				return EntityTableRunInfo.RowIDField;
			}

		}

		/// <summary>
		/// “记录标识”指标在株洲查询的结果集中的列的序号。
		/// </summary>
		public int RowFieldColumnIndex
		{
			get
			{
				if (RowField == null)
					return InvalidColumnIndex;
				int ret = InvalidColumnIndex;
				if (TryGetColumnIndex(this.RowField, out ret))
					return ret;
				return InvalidColumnIndex;
			}
		}

		/// <summary>
		/// 获取实体数据行唯一的Key
		/// 主表实体主键以记录标识为准
		/// </summary>
		public FieldDefine EntityKeyField { get; private set; }

		/// <summary>
		/// 实体数据行唯一的Key列在数据表的索引
		/// </summary>
		public int EntityKeyFieldColumnIndex
		{
			get
			{
				// EntityKeyField is fixed in the constructor, but its index exists only after
				// BuildEntityDataSet has added it as a column.
				if (EntityKeyField == null)
					return InvalidColumnIndex;
				int ret = InvalidColumnIndex;
				if (TryGetColumnIndex(this.EntityKeyField, out ret))
					return ret;
				return InvalidColumnIndex;
			}

		}

		/// <summary>
		/// 查询指定实体数据特性定义的指标列
		/// 如无指标列则创建查询记录标识列
		/// 目前不支持连标查询
		/// </summary>
		/// <param name="context"></param>
		/// <param name="fieldDefinesInColumn"></param>
		/// <param name="orderByFields"></param>
		/// <param name="orderByIsDescending"></param>
		/// <param name="orderDic"></param>
		/// <param name="rowExpr"></param>
		public void BuildEntityDataSet(IContext context, ArrayList fieldDefinesInColumn, List<FieldDefine> orderByFields, List<bool> orderByIsDescending, Dictionary<string, bool> orderDic, string rowExpr)
		{
			// 初始化数据集
			if (fieldDefinesInColumn != null && fieldDefinesInColumn.Count != 0)
			{
				// Caller-requested fields get the lowest column indices, in the given order; those
				// with a Calculation formula also have their expression parsed here.
				foreach (FieldDefine fieldDefine in fieldDefinesInColumn)
				{
					AddColumn(fieldDefine);
					AddFieldToFieldExpression(fieldDefine);
				}
			}

			// Dimension columns are always selected, so each row's dimension values are available
			// alongside the requested fields.
			if (EntityTableRunInfo.DimFields != null && EntityTableRunInfo.DimFields.Count > 0)
			{
				foreach (FieldDefine dimensionField in EntityTableRunInfo.DimFields)
				{
					AddColumn(dimensionField);
				}
			}

			// After the requested and dimension fields come the fixed roles: row ID, version
			// range, entity key, parent pointer, parent prefix code, captions and BBLX. Repeats
			// reuse earlier indices.
			if (RowField != null)
			{
				AddColumn(RowField);
			}

			// Both version fields are added whenever versioning is on; AddColumn throws
			// ArgumentNullException if the table lacks SYS_VER_BEGIN or SYS_VER_END.
			if (IsSupportDatedVersion)
			{
				AddColumn(this.BeginVersionFieldDefine);
				AddColumn(this.EndVersionFieldDefine);
			}
			// An unknown caption or prefix-code ID is skipped by AddColumn(int), but a parent
			// pointer or key field from another table throws IncorrectQueryException.
			if (EntityKeyField != null)
				AddColumn(this.EntityKeyField);
			if (ParentFieldDefine != null)
				AddColumn(this.ParentFieldDefine);
			if (ParentPrefixCodeFieldId > 0)
				AddColumn(this.ParentPrefixCodeFieldId);
			if (CaptionFieldsId != null && CaptionFieldsId.Length > 0)
			{
				foreach (int captionFieldId in CaptionFieldsId)
				{
					AddColumn(captionFieldId);
				}
			}
			FieldDefine bblxFieldDefine = BblxFieldDefine;
			if (bblxFieldDefine != null)
			{
				AddColumn(bblxFieldDefine);
			}

			// The query cannot be built with an empty select list.
			if (_colNames == null || _colNames.Count == 0)
				throw new IncorrectQueryException("实体{0}没有任何可以查询的列，请调用IDesignEntityTable.AddColumn");

			// Access information is built only after all columns are collected, so its slot count
			// equals the final column count.
			FieldInfos = new FieldsInfoImpl(_colFieldDefines.Count);
			foreach (var fieldDefine in _colFieldDefines)
			{
				AddFieldToFieldsInfos(fieldDefine, FieldInfos);
			}

			StringBuilder builder = new StringBuilder(512);
			//指定列
			StringBuilder selectBuilder = new StringBuilder(256);
			selectBuilder.Append(DataBaseInfo.GetInstance(context).SelectInSql);
			// Each column is written as FieldName, the alias keyword, then the column name, with
			// the separator between items but not after the last.
			for (int i = 0, j = this._colNames.Count; i < j; i++)
			{
				selectBuilder.Append(_colFieldDefines[i].FieldName)
					.Append(DataBaseInfo.GetInstance(context).SelectAsInSql)
					.Append(_colNames[i]);
				if (i != j - 1)
				{
					selectBuilder.Append(DataBaseInfo.GetInstance(context).SelectSperInSql);
				}
			}

			//构造在数据域里面的表达式解析器
			Parser  parser = _cache.CreateFormulaParserEBDA(TaskId, true);

			// The physical table is the DES_-prefixed name of the entity's storage table.
			string tableName = GetEntityViewTableNameInDataBase(EntityTableRunInfo.TableDefine.TableName);
			// Aliases come from tables referenced by the caller's row expression and the view's
			// filter expression. When any exist, the entity table is also listed, as "t" unless an
			// expression already aliased it.
			var tableAlias = GetTableAlias(tableName, parser, rowExpr, EntityViewDefine.RowFilterExpr);

			StringBuilder fromBuilder = new StringBuilder(32);
			fromBuilder.Append(DataBaseInfo.GetInstance(context).FromInSql);
			// Each entry is written as "name alias ," and one character is then trimmed, e.g.
			// "DES_A t ,DES_B b ," becomes "DES_A t ,DES_B b ".
			if (tableAlias.Count > 0)
			{
				foreach (var item in tableAlias)
				{
					fromBuilder.Append(item.Key).Append(" ").Append(item.Value).Append(" ,");
				}
				// Only the final comma is removed here; the space before it stays.
				fromBuilder.Length -= ",".Length;
			}
			else
			{
				fromBuilder.Append(" ").Append(tableName).Append(" ");
			}

			string fromSql = fromBuilder.ToString();

			//设置where
			StringBuilder whereBuilder = new StringBuilder(64);
			List<string> whereConditions = new List<string>(4);

			//如果存在主键行标识，则加上
			IDaParameter[] masterKeyParameters = null;
			// Master keys add a parameterized condition only when at least one key value is
			// non-null.
			if (MasterKeys != null && !MasterKeys.IsAllNull())
			{
				string masterKeyCondition;
				masterKeyParameters = GetWhereParameterByMasterKeys(context, MasterKeys, EntityTableRunInfo, out masterKeyCondition);
				whereConditions.Add(masterKeyCondition);
			}
			//表达式形式的数据过滤
			GetWhereSqlByFilterExpression(whereBuilder, whereConditions, parser, rowExpr, context);

			// The caller's expression is applied first, then the view's own filter; the conditions
			// are joined with AND, so rows must satisfy both.
			GetWhereSqlByFilterExpression(whereBuilder, whereConditions, parser, EntityViewDefine.RowFilterExpr, context);

			// The WHERE keyword is emitted only when some condition exists, leaving whereSql empty
			// otherwise.
			if (whereConditions.Count > 0)
			{
				whereBuilder.Append(DataBaseInfo.GetInstance(context).WhereInSql).Append(string.Join(DataBaseInfo.GetInstance(context).WhereAndInSql, whereConditions.ToArray()));
			}

			string whereSql = whereBuilder.ToString();
			//构造OederBy

			//排序字段
			string sortFields = EntityViewDefine.SortFieldsList;
			// The view's sort fields are appended after any caller-supplied order fields, so
			// caller ordering takes precedence.
			if (!string.IsNullOrEmpty(sortFields))
			{
				//解析字符串到sortFields
				List<string> fields;
				List<bool> fieldsDescending;

				// A sort string that fails to decode contributes no ordering.
				if (SortFieldsParser.DecodeSortFields(sortFields, out fields, out fieldsDescending))
				{
					// A TaskId of 0 falls back to the task ID stored on the table definition when
					// resolving sort field names.
					int runTimeId = TaskId == 0 ? EntityTableRunInfo.TableDefine.TaskId : TaskId;
					for (int i = 0, j = fields.Count; i < j; ++i)
					{
						FieldDefine fieldDefine;
						// A name is first matched against the entity table's fields, then resolved
						// through the cache; names that resolve to nothing are skipped.
						if (!EntityTableRunInfo.ParseSearchField(fields[i], out fieldDefine))
						{
							fieldDefine = _cache.ExtractFieldDefine(fields[i], runTimeId, EntityTableRunInfo.TableDefine.TableName);
						}
						if (fieldDefine != null)
							AddOrderByItem(fieldDefine, fieldsDescending[i], orderByFields, orderByIsDescending, orderDic);
					}
				}
			}

			StringBuilder orderBuilder = new StringBuilder();
			// Every order field must belong to the view's table; the comma appended after each
			// item is trimmed afterwards by its exact length.
			if (orderByFields.Count > 0)
			{
				orderBuilder.Append(DataBaseInfo.GetInstance(context).OrderBySql);
				for (int i = 0; i < orderByFields.Count; i++)
				{
					if (orderByFields[i].OwnerTableID != this.EntityViewDefine.TableID)
						throw new NotSupportedException(string.Format("不支持连表查询，指标{0}对应的存储表ID与实体视图ID不一致", orderByFields[i].ID));
					// 不能用泛色的指标名，如果多个表有相同的指标名，会发生排序引用不确定性错误
					orderBuilder.Append(orderByFields[i].FieldName.ToUpper()).Append(" ").Append(orderByIsDescending[i] ? DataBaseInfo.GetInstance(context).OrderByDesc : DataBaseInfo.GetInstance(context).OrderByAsc);
					orderBuilder.Append(DataBaseInfo.GetInstance(context).CommaInSql);
				}
				orderBuilder.Length -= DataBaseInfo.GetInstance(context).CommaInSql.Length;
			}

			builder.Append(selectBuilder).Append(" ").Append(fromSql).Append(" ").Append(whereSql).Append(" ").Append(orderBuilder);
			try
			{
				DataSet ds = null;
				// The command form with parameters is used only when master-key parameters exist.
				if (masterKeyParameters == null)
					ds = context.Dao.ExecuteDataSet(builder.ToString());
				else
					using (IDaCommand command = context.Dao.CreateCommand(builder.ToString(), masterKeyParameters))
						ds = context.Dao.ExecuteDataSet(command);

				// This check runs inside the try, so the count error also reaches the caller as an
				// IncorrectQueryException carrying the SQL.
				if (ds.Tables.Count != 1)
				{
					throw new ArgumentException(string.Format("查询结果中的表的个数不正确，应该为1，而实际值为{0}", ds.Tables.Count));
				}

				// EntityDataSet must be assigned before the result wrapper and table are created,
				// because IsExcuteQuery and EntityDataTable read it.
				this.EntityDataSet = ds;
				DesignEntityResultAfterQuery result = new DesignEntityResultAfterQuery(this);
				DesignEntityTable entityTable = new DesignEntityTable(context, _cache, result);
				// The expression context is created here with this helper as its local context,
				// which is why CalculateLevelCodeField fails before the first query.
				_exprExecContext = new ExprExecContext(new ROLExecContext(context));
				_exprExecContext.LocalContext = this;

				// All rows are initialised before _entityTable is assigned; if this throws,
				// EntityTable keeps its earlier value.
				entityTable.InitAllIDataRows();//适应公式改为解析形式

				this._entityTable = entityTable;
			}
			catch (Exception ex)
			{
				// Any failure, from SQL execution or table setup, is rethrown as
				// IncorrectQueryException whose message is the full SQL text.
				throw new IncorrectQueryException(builder.ToString(), ex);
			}

		}

		/// <summary>
		/// 获取表的别名集
		/// </summary>
		/// <param name="tableName">表名</param>
		/// <param name="parser">表达式解析器</param>
		/// <param name="rowExpr">表达式1</param>
		/// <param name="rowFilterExpr">表达式2</param>
		/// <returns>返回表名和别名的集</returns>
		private Dictionary<string, string> GetTableAlias(string tableName, Parser parser, string rowExpr, string rowFilterExpr)
		{
			// With neither expression present, an empty map is returned, and the FROM clause then
			// uses the bare table name.
			if (string.IsNullOrEmpty(rowExpr) && string.IsNullOrEmpty(rowFilterExpr))
			{
				return new Dictionary<string, string>(0);
			}
			Dictionary<string, string> dic = null;
			if (!string.IsNullOrEmpty(rowExpr))
			{
				dic = GetExpressionAlias(tableName, parser, rowExpr);
			}

			Dictionary<string, string> dicTemp = null;
			if (!string.IsNullOrEmpty(rowFilterExpr))
			{
				dicTemp = GetExpressionAlias(tableName, parser, rowFilterExpr);
			}

			//合并dic和dicTemp
			if (dic != null && dicTemp != null)
			{
				// On a table name present in both maps, the alias from rowExpr wins.
				foreach (var item in dicTemp)
				{
					if (!dic.ContainsKey(item.Key))
					{
						dic.Add(item.Key, item.Value);
					}
				}
			}
			else if (dicTemp != null)
			{
				dic = dicTemp;
			}
			if (dic == null)
			{
				dic = new Dictionary<string, string>(1);
			}
			// The entity table is added under the fixed alias "t" only when no expression already
			// supplied an alias for it.
			if (!dic.ContainsKey(tableName))
			{
				dic.Add(tableName, "t");
			}
			return dic;
		}

		/// <summary>
		/// 获取表达式中的字段别名
		/// </summary>
		/// <param name="tableName">表名</param>
		/// <param name="parser">表达式解析器</param>
		/// <param name="rowExpr">表达式</param>
		/// <returns>返回字段别名</returns>
		private Dictionary<string, string> GetExpressionAlias(string tableName, Parser parser, string rowExpr)
		{
			// Parsing the expression yields the fields it queries. Each field's table maps to its
			// DES_ name, and the first alias seen for a table is kept.
			Expression expr = parser.parseExpression(rowExpr);

			Dictionary<string, string> dic = new Dictionary<string, string>(2);
			if (expr.QueryFields != null && expr.QueryFields.Count > 0)
			{
				foreach (var item in expr.QueryFields)
				{
					string name = GetEntityViewTableNameInDataBase(item.Table.TableName);
					string alias = item.Table.Alias;
					if (!dic.ContainsKey(name))
						dic.Add(name, alias);
				}
			}
			return dic;
		}

		/// <summary>
		/// Adds one ORDER BY item, keyed by FieldName. A repeat with the same direction is ignored;
		/// a repeat with the other direction throws IncorrectQueryException.
		/// </summary>
		internal static void AddOrderByItem(FieldDefine fieldDefine, bool descending, List<FieldDefine> orderByFields, List<bool> orderByIsDescending, Dictionary<string, bool> orderDic)
		{
			if (fieldDefine == null)
				throw new ArgumentNullException("fieldDefine");
			if (string.IsNullOrEmpty(fieldDefine.FieldName))
				throw new ArgumentException(string.Format("指标{0}对应的列名为空", fieldDefine.ID));
			bool isDesc;
			if (orderDic.TryGetValue(fieldDefine.FieldName, out isDesc))
			{
				if (isDesc != descending)
					throw new IncorrectQueryException(string.Format("此指标{0}的排序方式被设置了多次，并且每次设置的排序方式不一样", fieldDefine.ID));
			}
			else
			{
				orderByFields.Add(fieldDefine);
				orderByIsDescending.Add(descending);
				orderDic.Add(fieldDefine.FieldName, descending);
			}
		}

		/// <summary>
		/// 根据过滤表达式来获取where条件
		/// </summary>
		/// <param name="conditionSql">存储sql</param>
		/// <param name="conditions">存储条件的集合</param>
		/// <param name="parser">表达式解析器</param>
		/// <param name="rowFilterExpr">过滤表达式</param>
		/// <param name="context">数据上下文</param>
		private static void GetWhereSqlByFilterExpression(StringBuilder conditionSql, List<string> conditions, Parser parser, string rowFilterExpr, IContext context)
		{
			if (!string.IsNullOrEmpty(rowFilterExpr))
			{
				// An expression that cannot be converted to SQL for the current database
				// contributes no condition.
				Expression filterexpr = parser.parseCondExpression(rowFilterExpr);
				if (filterexpr.canConvertToSQL(DataBaseInfo.GetInstance(context).CurrentSupportedDataBase))
					filterexpr.generateSQLExpression(DataBaseInfo.GetInstance(context).CurrentSupportedDataBase, conditionSql, true, false);
			}
			// The shared builder is copied into the list only if SQL was produced, then reset so
			// the next call starts empty.
			if (conditionSql.Length != 0)
			{
				conditions.Add(conditionSql.ToString());
			}
			conditionSql.Length = 0;
		}

		/// <summary>
		/// Builds "F1=&lt;prefix&gt;F1" terms joined by the AND keyword, one per master-key
		/// dimension. Each term's field is the table's field for that dimension, and its parameter
		/// takes the positional key value masterKeys[i] with a DbType derived from the field type.
		/// </summary>
		private IDaParameter[] GetWhereParameterByMasterKeys(IContext context, INameValueProvider masterKeys, TableRunInfo entityTableRunInfo, out string masterSql)
		{
			// The array is sized by the key count while the loops run over the dimension count.
			IDaParameter[] pp = new IDaParameter[masterKeys.Count];
			DimensionSet dimensions = masterKeys.Dimensions;
			FieldDefine[] dimFields = new FieldDefine[dimensions.Count];
			for (int i = 0, j = dimensions.Count; i < j; i++)
			{
				dimFields[i] = entityTableRunInfo.GetDimensionField(dimensions[i]);
			}
			StringBuilder builder = new StringBuilder(64);
			IDao dao = context.Dao;
			{
				for (int i = 0, j = dimensions.Count; i < j; i++)
				{
					FieldDefine fieldDefine = dimFields[i];
					pp[i] = dao.CreateParameter(fieldDefine.FieldName, ROLConvert.ToDbType(fieldDefine.Type), masterKeys[i]);
					// The parameter is named after the field, so the placeholder text and the
					// created parameter share the FieldName.
					builder.Append(fieldDefine.FieldName).Append("=").Append(DataBaseInfo.GetInstance(context).ParameterPrefix).Append(fieldDefine.FieldName);
					if (i < j - 1)
						builder.Append(DataBaseInfo.GetInstance(context).WhereAndInSql);
				}
			}
			masterSql = builder.ToString();

			return pp;
		}

		/// <summary>
		/// Always returns true, so every collected column is readable.
		/// </summary>
		private bool IsFieldCanRead(FieldDefine fieldDefine)
		{
			return true;
		}

		/// <summary>
		/// Insert and update access are asked for separately, which gives the two write flags in
		/// FieldsInfoImpl.
		/// </summary>
		private bool IsFieldWritable(FieldDefine fieldDefine, bool isInsert)
		{
			return _cache.DataDefinitionProvider.IsFieldWritable(fieldDefine, isInsert);
		}

		/// <summary>
		/// 设计时间的实体数据放在以"DES_"开头的临时表里面
		/// </summary>
		/// <param name="tableName"></param>
		/// <returns></returns>
		private string GetEntityViewTableNameInDataBase(string tableName)
		{
			return DesigningTablePrefix + tableName;
		}

		public string GetEntityViewTableNameInDataBase()
		{
			return GetEntityViewTableNameInDataBase(EntityTableRunInfo.TableDefine.TableName);
		}

		/// <summary>
		/// Row keys fit this result only when their dimension set equals RowDimensions; null is
		/// rejected.
		/// </summary>
		public bool IsRowKeysValidataInEntityTable(DimValueSet rowKeys)
		{
			if (rowKeys == null)
				return false;
			return rowKeys.Dimensions.Equals(RowDimensions);
		}

		/// <summary>
		/// EntityDataSet is cleared before disposal, so IsExcuteQuery and EntityTable report no
		/// result afterwards; the column maps are emptied too, so every index lookup fails.
		/// </summary>
		public void Dispose()
		{
			if (EntityDataSet != null)
			{
				DataSet dt = EntityDataSet;
				EntityDataSet = null;
				dt.Dispose();
			}
			_colFieldDefines.Clear();
			_colNames.Clear();
			_fieldsToColumnIndexDic.Clear();
		}

		#endregion

		/// <summary>
		/// Evaluates every stored calculation expression against entityRow and returns each field's
		/// AbstractData result. It requires BuildEntityDataSet to have run, and an empty map is
		/// returned when no requested field has a Calculation.
		/// </summary>
		internal Dictionary<FieldDefine, object> CalculateLevelCodeField(DesignEntityRow entityRow)
		{
			//复用执行器无法并发
			if (_exprExecContext == null)
				throw new NullReferenceException("_exprExecContext为空，无法进行公式计算");
			_currentCalRow = entityRow;
			Dictionary<FieldDefine, object> result = new Dictionary<FieldDefine, object>(_fieldIdToFieldCalExpr.Count);
			foreach (KeyValuePair<FieldDefine, Expression> item in _fieldIdToFieldCalExpr)
			{
				Expression expression = item.Value;
				FieldDefine key = item.Key;
				// The expressions read through _exprExecContext, whose local context is this
				// helper, so _currentCalRow must be set before this loop.
				AbstractData calValue = expression.GetResult(_exprExecContext);
				result.Add(key, calValue);
			}
			return result;
		}

		#region 动态公式添加方法
		private void AddFieldToFieldExpression(FieldDefine fieldDefine)
		{
			// Fields without a Calculation formula get no expression and are left out of
			// CalculateLevelCodeField's result.
			if (string.IsNullOrEmpty(fieldDefine.Calculation))
				return;

			AddLevelCodeExprToFieldExpression(fieldDefine);
		}

		private void AddLevelCodeExprToFieldExpression(FieldDefine fieldDefine)
		{
			string expr = fieldDefine.Calculation;
			//该parser和正常的parser分开存储，调用者不会release它
			com.miletra.expression.parsing.Parser parser = _cache.CreateFormulaParser(this.TaskId, false);
			// Each field can be registered once: Dictionary.Add throws ArgumentException if the
			// same FieldDefine is added again.
			Expression expression = parser.parseEvalExpression(expr);
			_fieldIdToFieldCalExpr.Add(fieldDefine, expression);
		}

		#endregion
	}
}
