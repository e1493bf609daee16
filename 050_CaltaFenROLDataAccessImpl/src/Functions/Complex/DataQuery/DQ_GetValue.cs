/*
 * Defines the DQ_GetValue data-query function and its node, which read one column value from the
 * result of a query defined earlier. The query name, column name and row identifiers are fixed
 * when the node is built. The column type is looked up in the engine's query definition at that
 * same moment. At evaluation, the node asks the query manager in the function data caches for the
 * query result and lets that result pick the value.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// <b>DQ_GetValue</b>函数类：定义与实现名为“DQ_GetValue”的函数<br/>
	/// 语法：DQ_GetValue(&lt;查询的名称&gt;, &lt;列的名称&gt;[, &lt;行的标识信息&gt;]...)<br/>
	/// 返回值：该行该列的值<br/>
	/// 说明：<br/>
	/// 参数<br/>
	/// &lt;查询的名称&gt;：已通过DefineDataQuery函数定义的查询的名称；<br/>
	/// &lt;列的名称&gt;：已定义的列的名称，定义方式参看DQ_AddField函数的说明；<br/>
	/// &lt;行的标识信息&gt;：当已设置实体查询开关才能使用，可省略；<br/>
	/// <b>存在实体列时</b>，<b>可以为空或为实体数据中的分类关键字列的值或主关键字列的值</b>；<br/>
	/// 不存在实体列时，不能为空
	/// 计算方式<br/>
	/// 取查询结果<br/>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_GetValue : EBDA_Function
	{
		internal DQ_GetValue()
			: base("DQ_GetValue", "取查询结果", "数据查询")
		{
			Description = "取查询结果";

			appendParameter("QueryName", "查询的名称", ROLDataType.TEXT, false, true, null);
			appendParameter("FieldName", "列的名称", ROLDataType.TEXT, false, true, null);
			appendParameter("RowIdInfos", "行的标识信息", ROLDataType.ANY, true, false, null);

			IsInfiniteParameter = true;
		}

		public override bool IsAssign()
		{
			return true;
		}

		protected override EBDA_FunctionNode CreateFunctionNode(Token token,
			NodeList parameters, IEBDA_Engine engine)
		{
			return new DQ_GetValueNode(token, this, parameters, engine);
		}

		/// <summary>
		/// Direct calls are refused: evaluation goes only through DQ_GetValueNode.GetResult, and
		/// the result type comes from the node.
		/// </summary>
		public override AbstractData callFunction(ExprExecContext context,
			NodeList parameters)
		{
			throw new NotSupportedException("只能由对应的函数节点对象来调用");
		}

		public override int judgeResultType(NodeList parameters)
		{
			throw new NotSupportedException("只能由对应的函数节点对象来调用");
		}
	}

	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_GetValueNode : EBDA_FunctionNode
	{
		private readonly string _queryName;
		private readonly string _fieldName;
		private readonly AbstractData[] _rowIdInfos;
		private readonly int _fieldType;
		private readonly IEBDA_Engine _engine;

		internal DQ_GetValueNode(Token token, EBDA_Function function,
			NodeList parameters, IEBDA_Engine engine)
			: base(token, function, parameters)
		{
			_queryName = GetArgumentX(0);
			_fieldName = GetArgumentX(1);
			// The query and the column must already be defined in the engine when this node is
			// built, because the column type is resolved here.
			_fieldType = engine.GetDataQueryDefine(_queryName).GetFieldType(_fieldName);
			_engine = engine;

			AbstractData[] objs = new AbstractData[parameters.Count - 2];

			for (int i = 0, size = objs.Length; i < size; i++)
			{
				int argIndex = i + 2;
				Node argNode = parameters[argIndex];
				// Row identifiers are evaluated once, without an execution context, so they stay
				// the same for every execution; an omitted argument becomes the object null value.
				objs[i] = argNode is VoidNode ? ObjectData.NULL
					: argNode.GetResult(null);
			}

			_rowIdInfos = objs;
		}

		internal String FieldName
		{
			get
			{
				return _fieldName;
			}
		}

		internal AbstractData[] RowIdInfos
		{
			get
			{
				return _rowIdInfos;
			}
		}

		public override int GetResultType()
		{
			return _fieldType;
		}

		public override string GetExecuteIdentifier()
		{
			return _queryName;
		}

		/// <exception cref="ExpressionException" />
		public override AbstractData GetResult(ExprExecContext context)
		{
			ROLExecContext rolContext
				= (ROLExecContext)(context.GlobalContext);
			IEBDQ_QueryManager queryManager
				= (rolContext.FuncDataCaches.GetEBDQQueryManager());

			// A context whose caches provide no query manager cannot serve this function.
			if (queryManager == null)
			{
				throw new NotSupportedException("无法识别的上下文对象：" + rolContext);
			}

			// The definition is fetched from the engine on each evaluation instead of being stored
			// in the node.
			DataQueryDefine definition = _engine.GetDataQueryDefine(_queryName);

			IDataQueryResult queryResult
				= queryManager.GetDataQueryResult(context, definition);

			return queryResult.GetValue(
				rolContext,
				_fieldName,
				_fieldType,
				_rowIdInfos
			);
		}
	}
}
