using System;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 取得主体数据 Eval(sSubject, fdExpr[, iTime[, iDim...]])
    /// </summary>
	public class EvalNode : FunctionNode
	{
        /// <summary>
        /// 参数相关优化
        /// </summary>
        private QueryField _simpleValueField;
        /// <summary>
        /// 实体缓存帮助者
        /// </summary>
        private NodeEntityCacheHelper _entityCacheHelper;
        /// <summary>
        /// 数据列索引，-1：未定义，&gt;0 索引值
        /// </summary>
        private int _valueFieldIndex = -1;

		/// <summary>
		/// The node is built first; InitNode decides whether the cached-entity shortcut can be used
		/// for this call.
		/// </summary>
		public EvalNode(Token token, Function function)
			: base(token, function)
		{
		}

		public override void InitNode(GlobalParser globalParser)
		{
			// Only a plain dynamic data node as the value expression qualifies for the shortcut;
			// anything else always goes through the query path in GetResult.
			DynamicDataNode ddn = parameters[1] as DynamicDataNode;
			// 仅在非case语句中支持直接性能优化。
			if (ddn != null) {
				_simpleValueField = ddn.QueryField;
				// 取数字段(非时期维度字段)
				if (_simpleValueField != null) {
					// A field with a period modifier or dimension restriction cannot be read from
					// a single entity row, so the shortcut is dropped.
					if (_simpleValueField.PeriodModifier != null || _simpleValueField.DimensionRestriction != null) {
						_simpleValueField = null;
					}
				}
				if (_simpleValueField != null) {
					if (ddn.StatisticInfo != null || ddn.RelatedNode != null) {
						_simpleValueField = null;
					}
				}
				// Fields flagged IsLj are also excluded and fall back to the query path.
				if (_simpleValueField != null && _simpleValueField.IsLj) {
					_simpleValueField = null;
				}
				// 根据主体全名查找缓存
				if (_simpleValueField != null) {
					// The helper is created only when every check passed; a null helper is what
					// GetResult tests to skip the cache.
					_entityCacheHelper = new NodeEntityCacheHelper(_simpleValueField.TableName);
				}
			}
		}

        /// <summary>Determines the type of the expression result value of the node</summary>
        /// <returns>Type type of the result value, one of the constant values of DataType ClassUtil</returns>
        /// <since>Carrier2004</since>
        /// <seealso cref="ExprExecContext"/>
        public override int GetResultType()
        {
            Node keyNode = parameters[1];
            return keyNode.GetResultType();
        }

        /// <summary>Use calcContext using the nodes (abstract) expression execution result</summary>
        /// <param name="expExecContext">Computation-context instance, data provider</param>
        /// <returns>AbstractData/// expression execution of the implementation value</returns>
        /// <exception cref="ExpressionException">Cut for performance considerations, can be used to mark the calculation error RuntimeException instead</exception>
        /// <since>Carrier2004</since>
        public override AbstractData GetResult(ExprExecContext expExecContext)
        {
            ROLExecContext globalCtx = ((ROLExecContext)(expExecContext.GlobalContext));
            IContext context = globalCtx.Context;
            DefinitionsCache cache = ROLDataUtils.GetDefinitionsCache(context);
            Node keyNode = parameters[0];
            Node exprNode = parameters[1];
            AbstractData keyData = keyNode.GetResult(expExecContext);
            // 通过(临时)实体主表缓存取值
            if (_entityCacheHelper != null) {
                EntityCache cache2 = _entityCacheHelper.GetCache(expExecContext);
                if (cache2 != null) {
                    // 查找值定义
                    if (_valueFieldIndex < 0) {
                        FieldDefine fieldDef = cache.DataDefinitions.GetFieldByColumnName(_simpleValueField.TableName, _simpleValueField.FieldName);
                        _valueFieldIndex = cache2.EntityTable.FieldsInfo.IndexOf(fieldDef);
                        if (_valueFieldIndex < 0) {
                            // If the field is not among the cached table's columns, the cache path
                            // is disabled for this node from then on and the query path is used.
                            _entityCacheHelper = null;
                        }
                    }
                    // 直接取值
                    if (_valueFieldIndex >= 0) {
                        IDataRow row = cache2.EntityTable.FindByEntityKey(keyData.AsObject);
                        // String keys that miss an exact match get a second, approximate lookup
                        // through FindNearly.
                        if ((row == null) && (keyData.dataType == DataType.STRING)) {
                            string str = keyData.AsString;
                            if (str != null) {
                                row = cache2.EntityTable.FindNearly(keyData.AsString);
                            }
                        }
                        if (row == null) {
                            // A missing entity yields a typed null of the field's data type rather
                            // than falling through to a query.
                            return AbstractData.getNullValue(_simpleValueField.DataType);
                        }
                        return row.GetValue(_valueFieldIndex);
                    }
                }
            }
            // 查数
            DimensionSet es = exprNode.QueryFields.GetDataRegion().Dimensions;
            // The key is bound to the first dimension of the data region, skipping the period
            // dimension "时期" when another dimension follows it.
            string dim = es[0];
            if (dim == "时期" && es.Count > 1) {
                dim = es[1];
            }
            // The current dimension values are copied so that overriding the key dimension does
            // not change the caller's context.
            NameValueSet dims = new NameValueSet(expExecContext.CurrentDimValues);
            dims[dim] = keyData.AsObject;
            InternalQuery query = new InternalQuery(cache);
            query.AddQueryField(exprNode);
            query.BuildQuery(context, dims, null, true, false);
            return query.ExecuteScalar(context, dims);
        }

        /// <summary>Used by the optimizer nodes, enabling the node to test the method under the current context cannot calculate a value</summary>
        /// <returns>Boolean If true, the node contains dynamic data, calculation context may only change the value of evaluation results. For example, a query node dynamic data, must return true</returns>
        public override bool ContainsDynamicData
        {
            get
            {
                // Always dynamic, because the result depends on the key and on the current
                // dimension values.
                return true;
            }
        }

        /// <summary>Used by the optimizer nodes, enabling the node to return the number of child nodes</summary>
        /// <returns>Number of Child Node</returns>
        public override int ChildCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>Used by the optimizer nodes index to obtain the specified child node</summary>
        /// <param name="index">Sets of subscript, integer value, range 0-ChildCount</param>
        /// <returns>Specify subscript child node object</returns>
        public override Node GetChild(int index)
        {
            return parameters[index];
        }

        /// <summary>
        /// 取得主体上的值
        /// </summary>
        /// <param name="exprExecContext">计算上下文，带全局环境变量。</param>
        /// <param name="keyData">主体键值数据。</param>
        /// <param name="valueField">值查询字段数据子。</param>
        /// <returns>值数据或 null</returns>
        public static object GetLookupValue(ExprExecContext exprExecContext, object keyData, QueryField valueField)
        {
            // Same lookup as the cached branch of GetResult, but with no fallback query: it
            // returns null when the field is not cached or the key is not found.
            DefinitionsCache cache = ROLDataUtils.GetDefinitionsCache(((ROLExecContext)(exprExecContext.GlobalContext)).Context);
            NodeEntityCacheHelper entityCacheHelper = new NodeEntityCacheHelper(valueField.TableName);

            // 通过(临时)实体主表缓存取值
            EntityCache cache2 = entityCacheHelper.GetCache(exprExecContext);

            FieldDefine fieldDef = cache.DataDefinitions.GetFieldByColumnName(valueField.TableName, valueField.FieldName);
            // cache2 is dereferenced without a null check, so callers need a table whose entity
            // cache is available.
            int valueFieldIndex = cache2.EntityTable.FieldsInfo.IndexOf(fieldDef);
            if (valueFieldIndex < 0) {
                return null;
            }
            IDataRow row = cache2.EntityTable.FindByEntityKey(keyData);
            if ((row == null) && (keyData is string)) {
                row = cache2.EntityTable.FindNearly((string)keyData);
            }

            if (row == null) {
                return null;
            }
            return row.GetValue(valueFieldIndex).AsObject;
        }
    }
}
