/*
 * Builds the run-time lookup data for one table definition. The constructor indexes every field by
 * column name and by upper-cased title and code. BuildTableInfo later checks the row-ID, period
 * and business-key fields against the definitions cache and derives a dimension name for each key.
 * Validation failures are stored in ErrorMessage instead of being thrown, and Dimensions raises
 * the stored message when it is read. IsKeyField, GetDimensionName, GetDimensionField and
 * TryGetDimensionField read dictionaries that only BuildTableInfo creates, so BuildTableInfo has
 * to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.period;
using com.miletra.util;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions.Expression;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{

	/// <summary>
	/// 资料定义的编译信息。描述任务的补充附加信息。
	/// </summary>
	public class TaskLinkInfo
	{
		/// <summary>
		/// 当前指标联动到的任务ID
		/// </summary>
		public int LinkTaskId;

		/// <summary>
		/// 当前指标联动任务时使用的偏移时期
		/// </summary>
		public PeriodModifier LinkPeriodModifier;

		/// <summary>
		/// 当前任务联动时通过特定指标翻译维度
		/// </summary>
		public FieldDefine LinkTranslateField;

		/// <summary>
		/// 当前指标联动任务时使用的签出维度
		/// </summary>
		public string LinkTranslateDimension;
	}

	/// <summary>
	/// 设计器环境下，仅能作实时运行环境下访问数据链接信息时的缓存包装类
	/// </summary>
	public class DessignTimeFormCache : FormCacheBase
	{
		public DessignTimeFormCache(IDesignTimeViewController controller, FormDefine formDefine, BuildSimpleDataLink buildSimpleDataLink)
			: base(formDefine, controller.GetAllLinksInForm(formDefine.ID))
		{
			//需要额外检查数据链接状态，用以允许单表致型解释
			foreach (DataLinkDefine dataLink in _dataLinks)
			{
				// The delegate is applied to each link before the link's RuntimeInfo is cast to
				// DataLinkRunInfo. A link's field is registered for parsing only when the info has
				// a field, no period modifier, and RemoveSignValue returns null for its
				// restriction.
				buildSimpleDataLink(dataLink);
				DataLinkRunInfo info = (DataLinkRunInfo)dataLink.RuntimeInfo;
				if (info.FieldDefine != null)
				{
					NameValueSet simpleKeys = LaterBindingDimension.RemoveSignValue(info.DimensionRestriction);
					if (info.PeriodModifier == null && simpleKeys == null)
					{
						AddToParseSearch(info.FieldDefine);
					}
				}
			}
		}
	}

	public class TableRunInfo
	{
		/// <summary>
		/// 构造表的运行时刻信息。可以**换 TableDefine。
		/// </summary>
		/// <param name="tableDefine"></param>
		/// <param name="tableFields"></param>
		public TableRunInfo(TableDefine tableDefine, ICollection<FieldDefine> tableFields)
		{
			this.TableDefine = tableDefine;
			// Both key lists are sized to the business-key count and stay empty until
			// BuildTableInfo fills them.
			_dimFields = new List<FieldDefine>(tableDefine.BizKeyFieldCount);
			_authDeriveFields = new List<FieldDefine>(tableDefine.BizKeyFieldCount);
			// Capacities leave headroom. With 9 fields the column map starts at 9*4/3 = 12, and
			// the parse map, which holds both titles and codes, starts at 18.
			_colNameSearch = new Dictionary<string, FieldDefine>(tableFields.Count * 4 / 3);
			_parseSearch = new Dictionary<string, FieldDefine>(tableFields.Count * 2);
			foreach (FieldDefine field in tableFields)
			{
				// Each field is stamped with the owning table's physical name, so the passed field
				// objects are changed in place.
				field.TableName = tableDefine.TableName;

				string searchKey = field.FieldName;
				// An empty or repeated column name is replaced by a synthetic one and written back
				// into FieldName, so every field still gets a unique column key. For example, if
				// three columns are already indexed, the clashing field becomes f__3. Only a
				// non-temporary field records the error.
				if (string.IsNullOrEmpty(searchKey) || _colNameSearch.ContainsKey(searchKey))
				{
					if (!field.Temporary)
					{
						ErrorMessage = string.Format(ErrorMsgFormatWhenFieldNoFieldName, TableDefine.Code);
					}
					searchKey = "f__" + _colNameSearch.Count;
					field.FieldName = searchKey;
				}
				_colNameSearch.Add(searchKey, field);
				
				// Titles go in first. When two different fields share a title, AddToParseSearch
				// leaves a null entry that marks the title as ambiguous.
				AddToParseSearch(field.Title, field);

			}

			// This pass runs after all titles are in, and its assignment is unconditional. A field
			// code therefore replaces any title entry with the same upper-cased text, including a
			// null ambiguity marker, and a later field with the same code replaces an earlier one.
			foreach (FieldDefine field in tableFields)
			{
				string title = field.Code.ToUpper();
				_parseSearch[title] = field;
			}
		}

		protected string ErrorMsgFormatWhenFieldNoFieldName = "表{0}发布错误，列名为空或重复";

		protected virtual string GetMsgWhenTableNoTableName(string tableCode)
		{
			return string.Format("表{0}没有发布", TableDefine.Code);
		}


		/// <summary>
		/// 使用指定的名称搜索指标。此处的搜索会将指标的代码和标题全部作为关键字加入搜索，系统在构造时保证其成功。
		/// </summary>
		/// <param name="fieldSign">要搜索的指标名称，此处的搜索不区分大小写</param>
		/// <param name="fieldDefine">出参，返回搜索到的值。</param>
		/// <returns>true，如果搜索成功，且搜索结果明确;
		/// false，如果搜索失败或不唯一（搜索失败和搜索不唯一都返回null）</returns>
		public bool ParseSearchField(string fieldSign, out FieldDefine fieldDefine)
		{
			// A true result can still return null in fieldDefine when the title matched more than
			// one field. Keys are stored in upper case, so the sign is converted before the lookup.
			return _parseSearch.TryGetValue(fieldSign.ToUpper(), out fieldDefine);
		}

		#region 对外开放属性
		/// <summary>
		/// 获取表的运行时刻信息
		/// </summary>
		public TableDefine TableDefine
		{
			get;
			internal set;
		}

		/// <summary>
		/// 获取表的错误信息。在未编译表的时候，返回null
		/// </summary>
		public String ErrorMessage
		{
			get;
			internal set;
		}

		/// <summary>
		/// 获取一个可枚举的字段列表。
		/// </summary>
		public ICollection<FieldDefine> Fields
		{
			get
			{
				// Returns the live value view of the column map, so it includes fields renamed to
				// f__n by the constructor.
				return _colNameSearch.Values;
			}
		}

		/// <summary>
		/// 获取一个可枚举的逻辑主键字段列表。保证枚举顺序为逻辑主键的定义序。
		/// </summary>
		public ICollection<FieldDefine> DimFields
		{
			get
			{
				return _dimFields;
			}
		}

		/// <summary>
		/// 获取一个可枚举的权限判定用的逻辑主键字段列表。
		/// </summary>
		public ICollection<FieldDefine> AuthDeriveFields
		{
			get
			{
				return _authDeriveFields;
			}
		}

		/// <summary>
		/// 获取行标识指标。该指标如果存在，必在DimFields中。
		/// </summary>
		public FieldDefine RowIDField
		{
			get;
			protected set;
		}

		/// <summary>
		/// 获取一个唯一的逻辑主键指标。仅在表的逻辑主键是单一维度的情况下，该值才可能不为空，其他情况下该值必为空。
		/// 	use this field is faster than search DimFields with key(0)
		/// </summary>
		public FieldDefine SingleKeyField
		{
			get;
			protected set;
		}

		/// <summary>
		/// 获取保存时期的指标结构。该指标如果存在，必在DimFields中。
		/// </summary>
		public FieldDefine PeriodField
		{
			get;
			protected set;
		}

		/// <summary>
		/// 获取排序指标。该指标如果存在，必在DimFields中。当维度表中存在此字段，则表中的记录将以指向的排序指标的枚举序为指标的排序
		/// </summary>
		public FieldDefine OrderField
		{
			get;
			protected set;
		}

		/// <summary>
		/// 获取一个可枚举的逻辑主键维度列表
		/// </summary>
		public DimensionSet Dimensions
		{
			get
			{
				// A table that failed in the constructor or in BuildTableInfo raises its stored
				// message here instead of returning an incomplete set.
				if (ErrorMessage != null)
				{
					throw new ROLDataException(ErrorMessage);
				}
				return _dimensions;
			}
		}

		/// <summary>
		/// 获取该表的所有维度列（以及表时期指标）的数据类型
		/// </summary>
		public Dictionary<string, int> DimensionDataTypes
		{
			get;
			protected set;
		}

		/// <summary>
		/// 检查指标是否是表的主键，即该指标为表的逻辑主键指标
		/// </summary>
		/// <param name="fieldDefine"></param>
		/// <returns></returns>
		public bool IsKeyField(FieldDefine fieldDefine)
		{
			// BuildTableInfo creates this map only after the table-name, row-ID and period checks
			// pass, so it must have run that far before this call.
			return _fieldDimensionNames.ContainsKey(fieldDefine.FieldName);
		}
		#endregion

		#region 内部开放接口
		/// <summary>
		/// 使用指标名字获取指标指定的维度名称
		/// </summary>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		public string GetDimensionName(string fieldName)
		{
			string result;
			// TryGetValue leaves result null for a field name that is not a key, so unknown names
			// return null instead of throwing.
			_fieldDimensionNames.TryGetValue(fieldName, out result);
			return result;
		}

		/// <summary>
		/// 从维度名称获取维度指标
		/// </summary>
		/// <param name="dimension"></param>
		/// <returns></returns>
		public FieldDefine GetDimensionField(string dimension)
		{
			// The indexer throws KeyNotFoundException for an unknown dimension name;
			// TryGetDimensionField is the form that does not throw.
			return _dimensionSearch[dimension];
		}

		public bool TryGetDimensionField(string demension, out FieldDefine fieldDefine)
		{
			return _dimensionSearch.TryGetValue(demension, out fieldDefine);
		}

		/// <summary>
		/// 根据列名，查找指标
		/// </summary>
		/// <param name="colName"></param>
		/// <returns></returns>
		public FieldDefine FindByColumnName(string colName)
		{
			FieldDefine defRetn;
			// Returns null rather than throwing when no column has that name. Names match with the
			// dictionary's default case-sensitive comparison.
			_colNameSearch.TryGetValue(colName, out defRetn);
			return defRetn;
		}
		#endregion

		#region 表爬取信息
		//在实时数据库下，存储了表的列名到指标的映射关系
		//			   表的维度名到指标的映射关系
		protected List<FieldDefine> _dimFields;
		protected List<FieldDefine> _authDeriveFields;
		private Dictionary<string, FieldDefine> _colNameSearch;
		protected Dictionary<string, FieldDefine> _dimensionSearch;

		/// <summary>
		/// Maps upper-cased titles and codes to fields. A null value marks a title shared by
		/// several fields.
		/// </summary>
		private Dictionary<string, FieldDefine> _parseSearch;

		protected DimensionSet _dimensions;
		/// <summary>
		/// Maps a key field's column name to its dimension name, including any __n suffix added for
		/// a repeated name.
		/// </summary>
		protected Dictionary<string, string> _fieldDimensionNames;


		/// <summary>
		/// 构造 TableInfo 信息。
		/// </summary>
		/// <param name="dataScheme">上下文环境信息</param>
		internal void BuildTableInfo(DataDefinitionsCache dataScheme)
		{
			// Checks run in a fixed order and stop at the first failure, leaving ErrorMessage set
			// and the later run info unset. The order is table name, row-ID field, period field,
			// then each key field.
			if (string.IsNullOrEmpty(TableDefine.TableName))
			{
				ErrorMessage = GetMsgWhenTableNoTableName(TableDefine.Code);
				return;
			}

			//获取ID指标
			if (TableDefine.RowIDFieldID > 0)
			{
				RowIDField = dataScheme.FindField(TableDefine.RowIDFieldID);
				// The row-ID field must exist, belong to this table, and be a stored character or
				// integer field.
				if (RowIDField == null || RowIDField.OwnerTableID != TableDefine.ID)
				{
					ErrorMessage = string.Format("表{0}行标识指标设置无效{1}", TableDefine.Code, TableDefine.RowIDFieldID);
					return;
				}
				if (RowIDField.Temporary
					|| (RowIDField.Type != FieldType.FIELD_TYPE_CHARACTER
						&& RowIDField.Type != FieldType.FIELD_TYPE_INTEGER))
				{
					ErrorMessage = string.Format("表{0}行标识指标类型无效或被设置成计算指标", TableDefine.Code);
					return;
				}
			}

			if (TableDefine.PeriodFieldID > 0)
			{
				PeriodField = dataScheme.FindField(TableDefine.PeriodFieldID);
				if (PeriodField == null || PeriodField.OwnerTableID != TableDefine.ID)
				{
					ErrorMessage = string.Format("表{0}时期指标设置无效{1}", TableDefine.Code, TableDefine.PeriodFieldID);
					return;
				}
				if (PeriodField.Temporary || PeriodField.Type != FieldType.FIELD_TYPE_CHARACTER)
				{
					ErrorMessage = string.Format("表{0}时期指标类型无效或被设置成计算指标", TableDefine.Code);
					return;
				}
			}

			//构造并检查BizKey类型
			int[] bizKeyFieldIds = TableDefine.BizKeyFieldsID;
			// For a dimension table with several business keys and a row-ID field, the row-ID
			// field alone becomes the key and RowIDField is cleared. For example, keys {11, 12}
			// with row ID 15 compile as the single key {15}.
			if (bizKeyFieldIds.Length > 1 && TableDefine.RowIDFieldID > 0
				&& TableDefine.Kind == TableKind.DIM_TABLE)
			{
				//维度表当仅包含一个整型主键和一个自动标识的时候，按单主键处理
				RowIDField = null;
				bizKeyFieldIds = new int[] { TableDefine.RowIDFieldID };
			}

			string[] dimSearchKeys = null;
			// DimensionList supplies dimension names by position, upper-cased and split on
			// semicolons. With "UNIT;;YEAR", the second key gets an empty entry and falls back to
			// the definitions cache.
			if (!string.IsNullOrEmpty(TableDefine.DimensionList))
			{
				dimSearchKeys = TableDefine.DimensionList.ToUpper().Split(
					new string[] { ";" }, StringSplitOptions.None);
			}

			NameSet dimNames = new NameSet(bizKeyFieldIds.Length);
			DimensionDataTypes = new Dictionary<string, int>(bizKeyFieldIds.Length);
			_fieldDimensionNames = new Dictionary<string, string>(bizKeyFieldIds.Length);
			_dimensionSearch = new Dictionary<string, FieldDefine>(bizKeyFieldIds.Length);
			for (int i = 0, iCount = bizKeyFieldIds.Length; i < iCount; ++i)
			{
				FieldDefine field = dataScheme.GetField(bizKeyFieldIds[i]);
				if (field.Temporary)
				{
					ErrorMessage = string.Format("表{0}主键指标{1}不能为计算指标", TableDefine.Code, bizKeyFieldIds[i]);
					return;
				}
				if (field.Type != FieldType.FIELD_TYPE_INTEGER
					&& field.Type != FieldType.FIELD_TYPE_CHARACTER
					&& field.Type != FieldType.FIELD_TYPE_DOUBLE
                    && field.Type != FieldType.FIELD_TYPE_GUID
					&& field.Type != FieldType.FIELD_TYPE_DATE)
				{
					ErrorMessage = string.Format("表{0}主键指标{1}的数据类型不能设为主键", TableDefine.Code, bizKeyFieldIds[i]);
					return;
				}

				// Every accepted key goes into both lists. A key whose dimension name repeats an
				// earlier one is removed from the authority list below, so AuthDeriveFields keeps
				// only the first field for each repeated name.
				_dimFields.Add(field);
				_authDeriveFields.Add(field);
				if (field.ValueType == FieldValueType.FIELD_VALUE_TYPE_ORDER)
				{
					// If several keys have the order value type, the last one wins.
					OrderField = field;
				}
				bool _nameIsError = false;
				string dimName = null;
				if (dimSearchKeys != null && dimSearchKeys.Length > i)
				{
					dimName = dimSearchKeys[i];
				}

				if (string.IsNullOrEmpty(dimName))
				{
					dimName = dataScheme.GetDimensionName(field, out _nameIsError);
				}

				// When the cache reports an error, the returned name is itself the error text, and
				// it is stored as ErrorMessage.
				if (_nameIsError)
				{
					//不可能发生的条件，传参即放弃
					ErrorMessage = dimName;
					return;
				}

				// A repeated dimension name gets the first free __n suffix. Two keys both named
				// UNIT compile as UNIT and UNIT__1, and a third becomes UNIT__2.
				if (dimNames.Contains(dimName))
				{
					_authDeriveFields.Remove(field);
					int dimNameIndex = 1;
					string dimNameAppend;
					do
					{
						dimNameAppend = string.Format("{0}__{1}", dimName, dimNameIndex++);
					}
					while (dimNames.Contains(dimNameAppend));
					dimName = dimNameAppend;
				}
				dimNames.Add(dimName);

				DimensionDataTypes.Add(dimName, ROLConvert.ToExprssionType(field.Type));
				_fieldDimensionNames.Add(field.FieldName, dimName);
				_dimensionSearch.Add(dimName, field);
			}
			// SingleKeyField is set only when exactly one key compiled.
			if (_dimFields.Count == 1)
			{
				SingleKeyField = _dimFields[0];
			}
			_dimensions = DimensionSet.ValueOf(dimNames);
			// This reads the field directly, so an ErrorMessage set by the constructor does not
			// throw here.
			if (_dimensions.Count == 0)
			{
				ErrorMessage = string.Format("表{0}没有定义逻辑主键", TableDefine.Code);
				return;
			}
			// The period field must also be one of the business keys. This check does not return,
			// but it is already the last step.
			if (PeriodField != null && _dimFields.IndexOf(PeriodField) < 0)
			{
				ErrorMessage = string.Format("表{0}时期指标没有设置为逻辑主键", TableDefine.Code);
			}
		}

		/// <summary>
		/// Empty keys are ignored and keys are upper-cased. The first field for a key is stored; a
		/// different field with the same key turns the entry into null, and a null entry stays null
		/// for any later field.
		/// </summary>
		private void AddToParseSearch(string searchKey, FieldDefine searchValue)
		{
			if (string.IsNullOrEmpty(searchKey))
			{
				return;
			}
			searchKey = searchKey.ToUpper();
			FieldDefine exisits;
			if (!_parseSearch.TryGetValue(searchKey, out exisits))
			{
				_parseSearch[searchKey] = searchValue;
			}
			else if (exisits != null && !ReferenceEquals(exisits, searchValue))
			{
				_parseSearch[searchKey] = null;
			}
		}

		/// <summary>
		/// 创建新的行标识。
		/// <remarks>
		///  如果行标识指标类型是整型，返回值是OrderGenerator的修订值，
		///  否则返回一个GUID值。
		/// </remarks>
		/// </summary>
		/// <returns></returns>
		public object NewRowID()
		{
			// RowIDField must be set, because its Type is read directly. Character fields of size
			// 32 or more get a 32-digit hex GUID string, sizes 10 to 31 get
			// OrderGenerator.NewStringOrder, and smaller sizes get null. GUID fields get a new
			// Guid, and blob fields of size 16 or more get OrderGenerator.NewOrder. Every other
			// type, integer included, returns null.
			switch (RowIDField.Type)
			{
				case FieldType.FIELD_TYPE_CHARACTER:
					int fieldSize = RowIDField.Size;
					if (fieldSize >= 32)
					{
						return Guid.NewGuid().ToString("N");
					}
					else if (fieldSize >= 10)
					{
						return OrderGenerator.NewStringOrder();
					}
					break;
				case FieldType.FIELD_TYPE_GUID:
					return Guid.NewGuid();
				case FieldType.FIELD_TYPE_BLOB:
					if (RowIDField.Size >= 16)
					{
						return OrderGenerator.NewOrder();
					}
					break;
				default:
					break;
			}
			return null;
		}
		#endregion
 
	}
}
