/*
 * Wraps one entity view's data table and loads its rows in three ways: all rows, only root rows of
 * a parent-pointer hierarchy, or the children of one key. Initialize must run first; it picks the
 * key field and the optional parent field from the compiled definitions. SetSql keeps the first
 * SQL parts it receives, and each open method rebuilds its query from those saved parts by adding
 * its own condition. Child loads bind one extra parameter after the master-dimension parameters
 * and merge their rows into the existing DataTable.
 */
using System;
using System.Data;

using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.query;
using dc = CaltaFen.ROL.DataAccess.Impl.Definitions.DefinitionsCache;
using di = CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
	public class EntityTableWrapper : DataTableWrapper
	{
		public EntityTableWrapper()
		{
		}

		public void Initialize(CaltaFen.Nep.IContext context, IEntityQuery entityQuery)
		{
			// The explicit cast throws InvalidCastException if the context's compiled cache is not
			// this cache type.
			dc defCache = (dc)CaltaFen.Nep.Context.GetRolContext(context).Instance.CompiledCache;
			this.DataDefinitions = defCache.DataDefinitions;
			this.EntityView = entityQuery.EntityView;
			this.LoadMode = entityQuery.LoadMode;

			this.EntityTable = this.DataDefinitions.GetTableInfo(this.DataDefinitions.GetTable(this.EntityView.TableID));
			this._bizKeyFieldIndexes = new int[this.EntityTable.DimFields.Count];
			// Only a positive pointer ID turns on the hierarchy; otherwise ParentField stays null
			// and the root and child loads cannot use it.
			if (EntityView.ParentPointerFieldID > 0)
			{
				di.FieldDefine pointerField = this.DataDefinitions.GetField(this.EntityView.ParentPointerFieldID);
				var fieldbuilder = new Expressions.FieldDefineNodeBuilder(defCache, pointerField);
				this.ParentField = defCache.QueryAllocator.AllocField(fieldbuilder);

				di.FieldDefine parentReferField = this.DataDefinitions.FindField(pointerField.ReferField);
				// The pointer must reference the table's row ID or its single key field, compared
				// by reference, because only these find exactly one record. Any other target, or a
				// target that cannot be found, throws.
				if (parentReferField == null || !object.ReferenceEquals(parentReferField, this.EntityTable.RowIDField) && !object.ReferenceEquals(parentReferField, this.EntityTable.SingleKeyField))
				{
					throw new ArgumentException("父节点指针设置无效，必须指向能唯一定位记录的指标");
				}
				this.EntityKeyField = parentReferField;
				this._entityKeyQueryField = defCache.QueryAllocator.AllocField(new Expressions.FieldDefineNodeBuilder(defCache, parentReferField));
			}
			else
			{
				// With no parent pointer, the single business key is preferred and the physical
				// row ID is the fallback.
				if (this.EntityTable.SingleKeyField != null)
				{
					this.EntityKeyField = this.EntityTable.SingleKeyField;
				}
				else
				{
					this.EntityKeyField = this.EntityTable.RowIDField;
				}
			}
		}

		public CaltaFen.ROL.DataAccess.Impl.Definitions.DataDefinitionsCache DataDefinitions
		{
			get;
			private set;
		}

		public CaltaFen.ROL.Definitions.EntityViewDefine EntityView
		{
			get;
			private set;
		}

		internal CaltaFen.ROL.DataAccess.Impl.Definitions.TableRunInfo EntityTable
		{
			get;
			private set;
		}

		/// <summary>
		/// 关键字字段
		/// 如果有父节点指针，则为指针所指向的非业务主键，否则为单一业务主键，再否则为物理主键
		/// </summary>
		public CaltaFen.ROL.Definitions.FieldDefine EntityKeyField
		{
			get;
			private set;
		}

		public QueryField ParentField
		{
			get;
			private set;
		}

		/// <summary>
		/// 加载模式
		/// </summary>
		public EntityLoadMode LoadMode
		{
			get;
			set;
		}

		/// <summary>
		/// Holds the base SQL parts. The open methods reuse them so that added conditions never
		/// build on each other.
		/// </summary>
		private string _selectFields;
		private string _fromJoinsTables;
		private string _whereCondition;
		private string _orderbyFields;
		private string _groupByClause;
		private Boolean _isChildQuery;
		private ArgumentItem _parentArgument;
		private QueryField _entityKeyQueryField;

		internal int _recidFieldIndex;
		internal int[] _bizKeyFieldIndexes;
		internal int _captionFieldIndex;

		internal int _entityKeyFieldIndex;
		internal int _parentFieldIndex;
		internal int _cssFieldIndex;
		internal int _bblxFieldIndex;

		internal override void SetSql(Boolean forUpdateOnly, string selectFields, string fromJoinsTables, string whereCondition, string orderbyFields, string groupBy)
		{
			this._isChildQuery = false;
			base.SetSql(forUpdateOnly, selectFields, fromJoinsTables, whereCondition, orderbyFields, groupBy);
			// Only the first call stores the parts. Later calls carry derived conditions and must
			// not replace the base ones.
			if (this._selectFields == null)
			{
				this._selectFields = selectFields;
				this._fromJoinsTables = fromJoinsTables;
				this._whereCondition = whereCondition;
				this._orderbyFields = orderbyFields;
				this._groupByClause = groupBy;
			}
		}

		public void OpenAllQuery(CaltaFen.Nep.DA.IDao dao, com.miletra.expression.common.INameValueProvider masterDimensionValues)
		{
			DataTable changes = null;
			if (this.DataTable != null)
			{
				// Pending edits are read before the reload and merged back afterwards, so a full
				// reload keeps unsaved changes.
				changes = this.DataTable.GetChanges();
			}
			//查询所有
			SetSql(this._selectFields, this._fromJoinsTables, this._whereCondition, this._orderbyFields, this._groupByClause);
			OpenDataTable(dao, masterDimensionValues);
			if (changes != null)
			{
				this.DataTable.Merge(changes);
			}
		}

		public void OpenRootQuery(CaltaFen.Nep.DA.IDao dao, com.miletra.expression.common.INameValueProvider masterDimensionValues)
		{
			string root_condition = this._whereCondition;
			if (this.ParentField != null)
			{
				// The subquery gets "where" only when a base condition exists.
				string decollator = (string.IsNullOrEmpty(root_condition) == true) ? "" : "where";
				// For key alias T, field ID, from-clause X and condition c, this gives "(select
				// distinct T.ID from X where c)". A row is a root if its parent is null or is not
				// among those keys, so a row whose parent is filtered out also counts as a root.
				string all_parent = string.Format("(select distinct {0}.{1} from {2} {3} {4})",
						this._entityKeyQueryField.Table.Alias, this._entityKeyQueryField.FieldName,
						this._fromJoinsTables, decollator, root_condition);
				string findRoot = string.Format("({0}.{1} is null or {0}.{1} not in {2})",
						this.ParentField.Table.Alias, this.ParentField.FieldName, all_parent);

				root_condition = AndCondition(root_condition, findRoot);
			}
			SetSql(this._selectFields, this._fromJoinsTables, root_condition, this._orderbyFields, this._groupByClause);
			OpenDataTable(dao, masterDimensionValues);
		}

		public void OpenChildQuery(CaltaFen.Nep.DA.IDao dao, com.miletra.expression.common.INameValueProvider masterDimensionValues, object entityKey)
		{
			string child_condition = this._whereCondition;
			// The child SQL and parameter are built once and reused for later keys until SetSql
			// clears the flag.
			if (this._isChildQuery == false)
			{
				if (this._parentArgument == null)
				{
					this._parentArgument = new ArgumentItem();
					this._parentArgument.DataType = this.EntityKeyField.Type;
					// The index follows the master arguments; with three of them the name is "P3".
					this._parentArgument.Index = this._masterArguments.Count;
					this._parentArgument.Name = "P" + this._parentArgument.Index;
				}

				// Needs ParentField, so this works only after Initialize found a parent pointer.
				string findChild = string.Format("({0}.{1} = :{2})",
						this.ParentField.Table.Alias, this.ParentField.FieldName, this._parentArgument.Name);

				child_condition = AndCondition(child_condition, findChild);
				//查找子集
				SetSql(this._selectFields, this._fromJoinsTables, child_condition, this._orderbyFields, this._groupByClause);
				this._isChildQuery = true;
			}
			IDaParameter[] curParams = CreateParameters(dao, masterDimensionValues);
			int c = curParams.Length;
			// The parameters are the current master-dimension ones plus the parent key value in
			// the last slot.
			IDaParameter[] childParams = new IDaParameter[c + 1];
			Array.Copy(curParams, childParams, c);
			childParams[c] = dao.CreateParameter(this._parentArgument.Name, ROLConvert.ToDbType(this._parentArgument.DataType), entityKey);

			DataSet ds = dao.ExecuteDataSet(this._sqlString, childParams);
			DataTable dt = ds.Tables[0];
			// The row enumerator covers only the rows just fetched, not the whole merged table.
			this._loopRows = dt.Rows.GetEnumerator();

			// Merges into the existing DataTable, so an earlier open must have created it.
			this.DataTable.Merge(dt);
		}

		/// <summary>
		/// For example, "a=1" and "b=2" give "(a=1) and (b=2)". If one side is null or empty, the
		/// other is returned unchanged.
		/// </summary>
		public static string AndCondition(string condition1, string condition2)
		{
			if (string.IsNullOrEmpty(condition1))
				return condition2;
			else if (string.IsNullOrEmpty(condition2))
				return condition1;
			else
				return string.Format("({0}) and ({1})", condition1, condition2);
		}
	}
}
