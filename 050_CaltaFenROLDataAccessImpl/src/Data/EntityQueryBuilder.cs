/*
 * Builds a query that reads rows from one entity table through its entity view. BuildEntityQuery
 * wraps the table and view, combines the view's row filter and any authority column filter with
 * the caller's query, and falls back to the view's sort fields when no order is requested. It then
 * creates either a cache table or a normal result table, parses the query, and inserts extra key,
 * parent, caption and icon columns into the node list. It also rejects statistic formulas and
 * foreign dimensions. CreateQueryRegionExecutor later hands the wrapper saved by BuildEntityQuery
 * to the region executor it registers with the network.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.exec;
using com.miletra.expression.executors;
using com.miletra.expression.extend.packages;
using com.miletra.expression.kernel;
using com.miletra.expression.nodes;
using com.miletra.expression.nodes.value;
using com.miletra.expression.query;
using com.miletra.expression.resource;
using com.miletra.period;
using CaltaFen.Nep.Data;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.JavaLib;
using CaltaFen.Library;
using CaltaFen.Nep;
using CaltaFen.ScriptProvider;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
	/// <summary>
	/// EntityQueryBuilder是用于构建实体查询器的构建器，该类所创建出的数据访问器只能用于实体查询。
	/// 实体查询。
	/// </summary>
	public class EntityQueryBuilder : DataQueryBuilder
	{
		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="cache">构造数据访问器所需的元数据定义缓存</param>
		public EntityQueryBuilder(DefinitionsCache cache)
			: base(cache)
		{
		}

		/// <summary>
		/// When true, the caption and parent fields are replaced by their shadow version whenever
		/// the cache returns one.
		/// </summary>
		internal bool _useReferedVersion = false;
		/// <summary>
		/// Assigned in BuildEntityQuery and passed on to the EntityQueryExecRegion built in
		/// CreateQueryRegionExecutor.
		/// </summary>
		private EntityTableWrapper _entityWrapper = null;

		/// <summary>
		/// 创建执行单元，该方法实现了DataQueryBuilder的抽象方法。
		/// 从DataQueryBuilder类继承。
		/// </summary>
		/// <param name="network">执行单元的执行网络</param>
		/// <returns>创建的区域执行单元</returns>
		protected override FormulaExecRegion CreateQueryRegionExecutor(ExprExecNetwork network)
		{
			// The executor is registered under this region's key and gets its dimensions, then
			// receives all query fields before the details are collected from the shared
			// allocator.
			DataRegion region = QueryFields.GetExecRegion (null);
			EntityQueryExecRegion executor = new EntityQueryExecRegion(
				network.Context, network.MasterDimensions,
				region.Dimensions, this.Cache.DataDefinitions, _entityWrapper);
			network.AddRegionExecutor(region, executor);
			executor.QueryRegion.AddQueryFields(this.QueryFields);
			CollectQueryDetails(this.Cache.QueryAllocator, executor.QueryRegion);
			return executor;
		}

		/// <summary>
		/// Set only while building for the cache, when the parsed row filter contains a variable or
		/// context variable node.
		/// </summary>
		internal bool _rowFilterContainsVariable = false;

		/// <summary>
		/// 初始化构建器。
		/// </summary>
		/// <param name="context">数据访问上下文</param>
		/// <param name="queryInfo">查询信息</param>
		/// <param name="resultReadOnly">查询结果是否只读</param>
		/// <param name="isCaching">该查询是否用于缓存</param>
		public void BuildEntityQuery(IContext context, EntityQueryImpl queryInfo, bool resultReadOnly, bool isCaching)
		{
			_entityWrapper = new EntityTableWrapper();
			_entityWrapper.Initialize(context, queryInfo);

			// Authority filtering is considered only when some master key for the entity's
			// dimensions is null; an AuthorityOperations value of -1 turns it off entirely.
			bool hasAnyNull = queryInfo.MasterKeys.HasAnyNull(_entityWrapper.EntityTable.Dimensions);
			String rowFilter = _entityWrapper.EntityView.RowFilterExpr;
            IList sqlColValidValues = null;
			if (hasAnyNull) {
                //堆叠权限，获取行过滤条件
                int operations = queryInfo.AuthorityOperations;
                if (!operations.Equals(-1))
                {
                    String resKeyString = DataAuthority.GetRealEntityResKey(context, _entityWrapper.EntityView, DataAreaCode);
                    // If the resource key has no registered category, sqlColValidValues stays null
                    // and no authority filter is added.
                    com.miletra.authority.resources.ResourceCategory resKey = ((com.miletra.authority.resources.ResourceRegistry)com.miletra.authority.Integration.Default).getResourceCategory(resKeyString);
                    if (resKey != null) {
                        com.miletra.authority.AuthorityTicket ticket = context.GetRolContext().GetAuthorityTicket(resKeyString);
                        sqlColValidValues = DataAuthority.GetQueryFilterList(ticket, _entityWrapper.EntityTable.TableDefine, queryInfo.AuthorityOperations, queryInfo.QueryVersionDate,queryInfo.QueryVersionStartDate );
                    }
                }	
			}

			// The view's own filter is ANDed with the caller's filter, but a cached query must
			// carry no outside filter, because the cache is built from the view alone.
			if( !string.IsNullOrEmpty ( rowFilter ) )
			{
              //当查询使用缓存的方式构建的时候，QueryInfo中不能包含任何限制行的外部公式。
                if (isCaching && !string.IsNullOrEmpty(queryInfo.RowFilter))
                {
                    throw new IncorrectQueryException("实体缓存不能设置外部过滤条件");
                }
				queryInfo.RowFilter = EntityTableWrapper.AndCondition(queryInfo.RowFilter, rowFilter);
			}

			// For each decoded sort field, the code first tries the entity table's search fields
			// and then the cache's field lookup. Fields that cannot be resolved are skipped.
			// Resolved fields are also added as columns if missing, so that the ordered value is
			// loaded.
			if( queryInfo._orderByFields.Count == 0 )
			{	// 查询信息未要求排序，使用排序方案中设置的排序字段
                List<String> sortFields;
                List<bool> pattern;
                if( SortFieldsParser.DecodeSortFields(
					_entityWrapper.EntityView.SortFieldsList, out sortFields, out pattern ))
#region [增加外部排序字段处理逻辑]
				{
					for (int i = 0, iEnd = sortFields.Count; i < iEnd; i++) {
						FieldDefine fd;
						if ( ! _entityWrapper.EntityTable.ParseSearchField( sortFields[i],
							out fd) ) {
							fd = Cache.ExtractFieldDefine ( sortFields[i],
								_entityWrapper.EntityTable.TableDefine.TaskId,
								_entityWrapper.EntityKeyField.TableName );
						}
						if ( fd != null ) {
							if( queryInfo._columnObjects.IndexOf ( fd ) < 0 )
								queryInfo._columnObjects.Add( fd );
							queryInfo._orderByFields.Add( fd );
							// pattern is read in step with sortFields and holds each field's
							// descending flag.
							queryInfo._orderByIsDescending.Add(pattern[i]);
						}
					}
				}
#endregion
			}

			// Both table kinds are sized by the column count, which now already includes any sort
			// fields added above.
			if(isCaching){
                _table = new EntityCacheTable(context, queryInfo.MasterKeys, queryInfo._columnObjects.Count);
			}else{
				_table = new EntityTableImpl( context, queryInfo.MasterKeys, queryInfo._columnObjects.Count, resultReadOnly);
			}
			_table.Versions = this.Versions;
			((EntityTableBase)_table).LoadMode = queryInfo.LoadMode;
            ((EntityTableBase)_table).FilterRowByAuthority = hasAnyNull && !queryInfo.AuthorityOperations.Equals(-1);
      // Runs before the variable check and InitEntityFields, both of which read _rowFilterNode and
      // the node list.
      ParseQuery( context, queryInfo );
#region [对需要缓存的实体视图过滤条件进行约束检查]
            if (isCaching && _rowFilterNode != null)
            {
                if (_rowFilterNode.FindNode(typeof(com.miletra.expression.nodes.VariableDataNode)) != null || _rowFilterNode.FindNode(typeof(com.miletra.expression.nodes.ContextVariableDataNode))!=null)
                {//不能以包含变量 /@变量/ 的形式 过滤实体视图数据以便进行实体缓存
                    // The offending filter node is stored on the view itself so that its variable
                    // use is recorded there.
                    _entityWrapper.EntityView.RowFilterContainsVariable = _rowFilterNode;
                    _rowFilterContainsVariable = true;
                }
            }
#endregion
			InitEntityFields( queryInfo.LoadEntityCss );
			if( ContainsStatisticData )
				throw new IncorrectQueryException("实体查询不支持统计公式");
			BuildFieldsRelation( context, false );
			QueryFields.CheckConsistency( _table.MasterDimensions );
			// Every dimension of the query's execution region must belong to the entity table,
			// otherwise the query is rejected.
			if ( ! _entityWrapper.EntityTable.Dimensions.ContainsAll(
					QueryFields.GetExecRegion (null).Dimensions ) )
				throw new IncorrectQueryException("实体查询不能包含实体以外的维度");
			ConvertCheckErrorFilterList( context, queryInfo._checkErrorFilterFormulas,
				queryInfo._checkErrorFilterRowKeys );
            //首先增加堆叠权限的行过滤条件
            if (sqlColValidValues != null)
            {
                // The authority values restrict the entity key column, whose index
                // InitEntityFields has just set.
                QueryField field = DefinitionsCache.ExtractQueryField(_queryNodes[_entityWrapper._entityKeyFieldIndex], false);
                _colValueFilters.AddSqlColFilterValues(field, sqlColValidValues);
            }
            releaseParsingInfo();
		}

		/// <summary>
		/// Reuses an existing column when the field is already loaded without a dimension
		/// restriction or period modifier. Otherwise it inserts a new node at insertIndex. For
		/// example, with insertIndex 5, it returns 5, leaves insertIndex at 6 and raises
		/// appendCount by one.
		/// </summary>
		protected int InitExtraField( FieldDefine fieldDefine,
			ref int insertIndex, ref int appendCount )
		{
			int index = _table.FieldsInfo.IndexOf( fieldDefine );
			if ( index >= 0 ) {
				QueryField qField = DefinitionsCache.ExtractQueryField(_queryNodes[index], false);
				if ( qField != null && ( qField.DimensionRestriction == null )
						&& ( qField.PeriodModifier == null ) )
					return index;
			}

			DynamicDataNode fieldNode = Cache.CreateFieldDefineNode( fieldDefine, null, null );
			fieldNode.AllocAllQueryFields( Cache.QueryAllocator );
			_queryNodes.Insert( insertIndex, fieldNode );
			appendCount++;
			return insertIndex++;
		}

		/// <summary>
		/// Fields of the entity table itself go through InitExtraField. For a field of another
		/// table, the entity field that refers to that table's single key is loaded, with the
		/// wanted field as its related node. The method returns -1 when there is no single key or
		/// no referring field.
		/// </summary>
		protected int InitExtraLookupField( FieldDefine fieldDefine,
			ref int insertIndex, ref int appendCount )
		{
			TableRunInfo tableInfo = Cache.DataDefinitions.GetTableInfo( fieldDefine.TableName );
			if ( tableInfo == _entityWrapper.EntityTable )
				return InitExtraField ( fieldDefine, ref insertIndex, ref appendCount );

			FieldDefine keyField = null;
			if ( tableInfo.SingleKeyField != null ) {
				int keyID = tableInfo.SingleKeyField.ID;
				foreach ( FieldDefine field in _entityWrapper.EntityTable.Fields ) {
					if ( field.ReferField == keyID ) {
						keyField = field;
						break;
					}
				}
			}
			if ( keyField == null )
				return -1;
			DynamicDataNode fieldNode = Cache.CreateFieldDefineNode( keyField, null, null);
			fieldNode.RelatedNode = Cache.CreateFieldDefineNode( fieldDefine, null, null);
			fieldNode.AllocAllQueryFields( Cache.QueryAllocator );
			_queryNodes.Insert( insertIndex, fieldNode );
			appendCount++;
			return insertIndex++;
		}

		/// <summary>
		/// 查找作为标题字段的定义模型
		/// </summary>
		/// <param name="captionFieldId">标题字段定义的ID</param>
		/// <returns>找到的作为标题字段的定义模型，如果在缓存中未找到，返回null</returns>
		private FieldDefine FindReferedCaptionField( int captionFieldId )
		{
			// The base field is kept when no shadow version exists.
			FieldDefine capField = Cache.DataDefinitions.GetField( captionFieldId );
			if ( this._useReferedVersion ) {
				FieldDefine referField = Cache.GetFieldShadowVersion(capField);
				if (referField != null)
					capField = referField;
			}
			return capField;
		}

		/// <summary>
		/// 构建由多个标题字段拼接而成的公式节点
		/// </summary>
		/// <param name="fieldIDs">标题字段定义的ID的数组</param>
		/// <returns>StringValueNodeConcat的对象</returns>
		protected override StringValueNodeConcat BuildCaptionFields( int[] fieldIDs )
		{
			// Each caption ID is resolved through FindReferedCaptionField, so the shadow-version
			// rule also applies to multi-field captions.
			Node[] argNodes = new Node[ fieldIDs.Length ];
			for ( int i = 0, iEnd = argNodes.Length; i < iEnd; i++ ) {
				FieldDefine capField = FindReferedCaptionField( fieldIDs[i] );
				argNodes[i] = Cache.CreateFieldDefineNode( capField );
			}
			return new StringValueNodeConcat(argNodes);
		}

		private FieldDefine FindReferedParentField()
		{
			FieldDefine parentField = Cache.DataDefinitions.GetField( this._entityWrapper.EntityView.ParentPointerFieldID );
			if ( this._useReferedVersion ) {
				FieldDefine referField = Cache.GetFieldShadowVersion(parentField);
				if (referField != null)
					parentField = referField;
			}
			return parentField;
		}

		/// <summary>
		/// Extra columns are inserted in front of the order-by nodes, one slot earlier when a row
		/// filter node exists. Indexes at or beyond oldEndIndex therefore mark newly inserted
		/// columns, while smaller ones point at columns the query already had.
		/// </summary>
		protected void InitEntityFields( bool loadEntityCss )
		{
			int appendCount = 0;
			int insertIndex = _orderByIndex - ( ( _rowFilterNode != null ) ? 1 : 0 );
			int oldEndIndex = insertIndex;
			
			if ( _entityWrapper.EntityTable.RowIDField != null ) {
				_entityWrapper._recidFieldIndex = 
					InitExtraField( this._entityWrapper.EntityTable.RowIDField,
						ref insertIndex, ref appendCount );
			}
			else {
				_entityWrapper._recidFieldIndex = -1;
			}
			int i = 0;
			// _bizKeyFieldIndexes is filled in DimFields order, and the second loop below relies
			// on that same order.
			foreach ( FieldDefine fieldDefine in _entityWrapper.EntityTable.DimFields ) {
				_entityWrapper._bizKeyFieldIndexes[i++] =
					InitExtraField( fieldDefine, ref insertIndex, ref appendCount );
			}
			_entityWrapper._parentFieldIndex = -1;
			if ( _entityWrapper.EntityView.ParentPointerFieldID > 0 ) {
				FieldDefine parentField = 
					FindReferedParentField();
				_entityWrapper._parentFieldIndex = 
					InitExtraField( parentField, ref insertIndex, ref appendCount);
			}
			// A single caption field is loaded as is; several are joined into one string
			// concatenation node.
			if ( _entityWrapper.EntityView.CaptionFieldCount == 1 ) {
				FieldDefine capField = 
					FindReferedCaptionField( _entityWrapper.EntityView.CaptionFieldsID[0] );
				_entityWrapper._captionFieldIndex = 
					InitExtraField( capField, ref insertIndex, ref appendCount);
			}
			else {
				StringValueNodeConcat capFieldNode =
					BuildCaptionFields( _entityWrapper.EntityView.CaptionFieldsID );
				capFieldNode.AllocAllQueryFields( Cache.QueryAllocator );
				_queryNodes.Insert( insertIndex, capFieldNode );
				appendCount++;
				_entityWrapper._captionFieldIndex = insertIndex++;
			}
			_entityWrapper._entityKeyFieldIndex = -1;
			// The entity key points at the row ID column when the key field is that same object,
			// and otherwise at the first business key column.
			if ( _entityWrapper.EntityKeyField != null ) {
				if ( _entityWrapper.EntityTable.RowIDField != null 
						&& Object.ReferenceEquals( _entityWrapper.EntityKeyField,
						_entityWrapper.EntityTable.RowIDField) ) {
					_entityWrapper._entityKeyFieldIndex = _entityWrapper._recidFieldIndex;
				}
				else {
					_entityWrapper._entityKeyFieldIndex = _entityWrapper._bizKeyFieldIndexes[0];
				}
			}
			_entityWrapper._cssFieldIndex = -1;
			_entityWrapper._bblxFieldIndex = -1;
			// The icon column is loaded only on request and when the view names an icon field. The
			// type column is looked up as BBLX and then DWLX. Either index stays -1 when no lookup
			// path is found.
			if ( loadEntityCss && _entityWrapper.EntityView.IconId > 0) {
				FieldDefine cssField = Cache.DataDefinitions.GetField(_entityWrapper.EntityView.IconId);
				this._entityWrapper._cssFieldIndex =
					InitExtraLookupField( cssField, ref insertIndex, ref appendCount );
				FieldDefine bblxField = _entityWrapper.EntityTable.FindByColumnName ( "BBLX" );
				if ( bblxField == null )
					bblxField = _entityWrapper.EntityTable.FindByColumnName ( "DWLX" );
				if ( bblxField != null )
					_entityWrapper._bblxFieldIndex =
						InitExtraLookupField( bblxField, ref insertIndex, ref appendCount );
			}
			
			// The order-by start moves past all inserted columns. For example, with _orderByIndex
			// 8, a row filter and three extras, insertion starts at 7 and _orderByIndex becomes
			// 11.
			_table._fieldsInfo.AppendFields( appendCount );
			if ( _orderByIndex >= oldEndIndex )
				_orderByIndex += appendCount;
			
			// Only newly inserted columns need a field definition set up; reused columns already
			// have one.
			if ( _entityWrapper._recidFieldIndex >= oldEndIndex )
				_table._fieldsInfo.SetupField( _entityWrapper._recidFieldIndex, _entityWrapper.EntityTable.RowIDField );
			i = 0;
			foreach ( FieldDefine fieldDefine in _entityWrapper.EntityTable.DimFields ) {
				if ( _entityWrapper._bizKeyFieldIndexes[i] >= oldEndIndex ) {
					_table._fieldsInfo.SetupField( _entityWrapper._bizKeyFieldIndexes[i],
						fieldDefine );
				}
				i++;
			}
			if ( _entityWrapper._parentFieldIndex >= oldEndIndex ) {
				FieldDefine parentField = FindReferedParentField();
				_table._fieldsInfo.SetupField( _entityWrapper._parentFieldIndex,
					parentField );
			}
			if ( _entityWrapper.EntityView.CaptionFieldCount == 1 ) {
				if ( _entityWrapper._captionFieldIndex >= oldEndIndex ) {
					FieldDefine capField = Cache.DataDefinitions.GetField( _entityWrapper.EntityView.CaptionFieldsID[0] );
					_table._fieldsInfo.SetupField( _entityWrapper._captionFieldIndex,
						capField );
				}
			}
			else {
				// A concatenated caption is always a new node, so it is set up with the string
				// type without an index check.
				_table._fieldsInfo.SetupField( _entityWrapper._captionFieldIndex,
					FieldType.FIELD_TYPE_STRING );
			}
			if ( _entityWrapper._cssFieldIndex >= oldEndIndex ) {
				FieldDefine cssField = Cache.DataDefinitions.GetField(_entityWrapper.EntityView.IconId);
				_table._fieldsInfo.SetupField( _entityWrapper._cssFieldIndex,
					cssField );
			}
			if ( _entityWrapper._bblxFieldIndex >= oldEndIndex ) {
				FieldDefine bblxField = _entityWrapper.EntityTable.FindByColumnName ( "BBLX" );
				if ( bblxField == null )
					bblxField = _entityWrapper.EntityTable.FindByColumnName ( "DWLX" );
				_table._fieldsInfo.SetupField( _entityWrapper._bblxFieldIndex,
					bblxField );
			}
		}

		#region 表达式函数通用公共方法和属性

		/// <summary>
		/// Valid only after BuildEntityQuery has created the wrapper.
		/// </summary>
		internal EntityViewDefine GetEntityView()
		{
			return this._entityWrapper.EntityView;
		}

		#endregion 表达式函数通用公共方法和属性
	}
}
