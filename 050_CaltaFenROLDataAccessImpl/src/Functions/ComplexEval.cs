/*
 * Implements the ComplexEval function. A key expression yields one or more keys split on a
 * separator character; the value expression is then evaluated for each key, and the non-empty
 * results are joined into one text. At parse time, the function object checks that the value
 * expression covers exactly one dimension, optionally together with 时期. At evaluation, the node
 * takes one of two routes. It uses an entity-cache lookup when InitNode found the value expression
 * to be a plain field. Otherwise it runs one internal query per key, with the key placed in that
 * dimension. A key for which no value is found contributes its own text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
	/// <summary>
	/// <b>ComplexEval</b>函数类：定义与实现名为“ComplexEval”的函数，用于通过键表达式的值（可能为多个值）依次求得表达式式的值。<br/>
	/// 语法：ComplexEval(&lt;键表达式&gt;, &lt;值表达式&gt;[, &lt;复合分隔符&gt;])<br/>
	/// 返回值：依次求得表达式式的值（文本数据类型）<br/>
	/// 说明：<br/>
	/// 参数<br/>
	/// &lt;键表达式&gt;：若键结果有多个值，则使用分隔符分隔，且不能包含纬度成员（结果类型数据）<br/>
	/// &lt;值表达式&gt;：不能包含行列纬度成员（文本、数字、日期数据类型）<br/>
	/// &lt;复合分隔符&gt;：对多个值的进行分割的字符，可选参数（文本数据类型），缺知值为“;”<br/>
	/// 计算方式<br/>
	/// 通过键表达式的多个值，依次求值表达式，并通过分割字符凭借而成的文本类型的值<br/>
	/// </summary>
	internal class ComplexEval : Function, FunctionNodeCreator
	{
		/// <summary>
		/// @since 4.0.1
		/// </summary>
		private readonly QueryAllocator _queryAllocator;

		/// <summary>
		/// @since 4.0.1
		/// </summary>
		/// <param name="queryAllocator">不允许为null</param>
		public ComplexEval(QueryAllocator queryAllocator)
			: base("COMPLEXEVAL", "求表达式的值（多值复合）", "其它函数")
		{
			// Used to allocate the value expression's query fields each time a node is created.
			_queryAllocator = queryAllocator;

			Description = "取指定复合值的含义，复合值由多个键数据依据使用分隔符分隔";
			appendParameter("KeyExpression", "键表达式", ROLDataType.ANY);
			appendParameter("ValueExpression", "值表达式", ROLDataType.ANY);
			appendParameter("Separator", "复合分隔符", ROLDataType.TEXT,
				true, false, ';'.ToString());
		}

		/// <summary>
		/// Both direct entry points are refused; evaluation goes only through ComplexEvalNode.
		/// </summary>
		public override int judgeResultType(NodeList parameters)
		{
			throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
		}

		public override AbstractData callFunction(ExprExecContext context,
			NodeList parameters)
		{
			throw new InvalidOperationException("函数不被支持，或者使用方式不正确");
		}

		public override bool canConvertToSQL(int databaseType, NodeList parameters)
		{
			return false;
		}

		public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
		{
			// Query fields must be allocated before the data region can be read.
			Node valueNode = parameters[1];
			((NodeContainer)valueNode).AllocAllQueryFields(_queryAllocator);

			DimensionSet dimensionSet = ((NodeContainer)valueNode).QueryFields.GetDataRegion()
				.Dimensions;

			// Example: dimensions {时期, X} expect 2 and pass, {X} expects 1 and passes, and {X, Y}
			// expects 1 and fails.
			int expectedCount = 1;

			if (dimensionSet.Contains("时期"))
			{
				expectedCount++;
			}

			if (dimensionSet.Count != expectedCount)
			{
				throw new ExpressionException("求值函数值表达式数据范围无效");
			}

			return new ComplexEvalNode(token, function) { Parameters = parameters };
		}
	}

	/// <summary>
	/// @since 4.0.1
	/// </summary>
	internal class ComplexEvalNode : FunctionNode
	{
		#region Fields

		/// <summary>
		/// InitNode sets this only when the value expression is a single plain field; null sends
		/// evaluation to the query route.
		/// </summary>
		private QueryField _simpleValueField;
		private NodeEntityCacheHelper _entityCacheHelper;
		/// <summary>
		/// Column index of that field in the entity table. It is resolved on first use and reused
		/// by later evaluations; -1 means not yet resolved.
		/// </summary>
		private int _valueFieldIndex = -1;

		#endregion

		#region Constructors

		public ComplexEvalNode(Token token, Function function)
			: base(token, function)
		{
		}

		#endregion

		#region Overrides

		public override void InitNode(GlobalParser globalParser)
		{
			DynamicDataNode node = parameters[1] as DynamicDataNode;
			if (node != null)
			{
				_simpleValueField = node.QueryField;
			}

			if (_simpleValueField != null)
			{
				// Any period modifier, dimension restriction, statistic info, related node or IsLj
				// flag rules out the cache route and leaves the field null.
				if (_simpleValueField.PeriodModifier != null
					|| _simpleValueField.DimensionRestriction != null)
				{
					_simpleValueField = null;
				}
			}

			if (_simpleValueField != null)
			{
				if (node.StatisticInfo != null || node.RelatedNode != null)
				{
					_simpleValueField = null;
				}
			}

			if (_simpleValueField != null && _simpleValueField.IsLj)
			{
				_simpleValueField = null;
			}

			if (_simpleValueField != null)
			{
				_entityCacheHelper = new NodeEntityCacheHelper(_simpleValueField.TableName);
			}
		}

		public override int GetResultType()
		{
			return ROLDataType.TEXT;
		}

		/// <exception cref="ExpressionException" />
		public override AbstractData GetResult(ExprExecContext expExecContext)
		{
			Node keyNode = parameters[0];
			AbstractData keyData = keyNode.GetResult(expExecContext);
			AbstractData separatorData = parameters[2].GetResult(expExecContext);
			// A void separator argument means ';'. Only the first character splits, while the
			// whole text joins: ', ' splits on ',' and joins with ', ', and an empty separator
			// splits on ';' and joins with nothing.
			string separator = object.ReferenceEquals(separatorData, VoidData.VOID) ? ';'.ToString(): separatorData.AsString;
			// Keys are split on the separator character; it is also used to join the results.
			List<AbstractData> keys = SplitKeyData(keyData,
				string.IsNullOrEmpty(separator) ? ';' : separator[0]);

			// No keys at all, from null key data or from text made only of separators, yields the
			// text null value.
			if (keys.Count == 0)
			{
				return AbstractData.getNullValue(ROLDataType.TEXT);
			}

			StringBuilder resultBuilder = new StringBuilder();

			bool matched = false;

			ROLExecContext rolExecContext
				= (ROLExecContext)(expExecContext.GlobalContext);
			CaltaFen.Nep.IContext context
				= (rolExecContext.Context);

			DefinitionsCache definitionsCache
				= ROLDataUtils.GetDefinitionsCache(context);

			string valueString = null;

			if (_entityCacheHelper != null)
			{
				EntityCache entityCache = _entityCacheHelper.GetCache(expExecContext);

				if (entityCache != null)
				{
					// Resolved once. If the field is missing from the entity table, the cache
					// route is switched off for later calls, and this call falls through to the
					// query route.
					if (_valueFieldIndex < 0)
					{
						FieldDefine fieldDefine
							= definitionsCache.DataDefinitions.GetFieldByColumnName(_simpleValueField.TableName,
								_simpleValueField.FieldName);

						_valueFieldIndex = entityCache.EntityTable.FieldsInfo
							.IndexOf(fieldDefine);

						if (_valueFieldIndex < 0)
						{
							_entityCacheHelper = null;
						}
					}

					if (_valueFieldIndex >= 0)
					{
						foreach (AbstractData key in keys)
						{
							valueString = key.AsString;

							// Empty keys are skipped entirely.
							if (!string.IsNullOrEmpty(valueString))
							{
								IDataRow dataRow = entityCache.EntityTable.FindByEntityKey(key.AsObject);

								// An exact key lookup comes first; text keys then get a FindNearly
								// lookup.
								if (dataRow == null
									&& key.dataType == ROLDataType.TEXT)
								{
									dataRow = entityCache.EntityTable
										.FindNearly(key.AsString);
								}

								// When no row is found, valueString still holds the key's own
								// text, so an unmatched key appears in the result as itself.
								if (dataRow != null)
								{
									valueString = dataRow.GetValue(_valueFieldIndex).AsString;
								}

								if (!string.IsNullOrEmpty(valueString))
								{
									// The separator goes only between appended values: with keys
									// A;B where B maps to an empty value, the result is just A's
									// value.
									if (matched)
									{
										resultBuilder.Append(separator);
									}
									else
									{
										matched = true;
									}

									resultBuilder.Append(valueString);
								}
							}
						}

						return new StringData(resultBuilder.ToString());
					}
				}
			}

			{
				Node valueNode = parameters[1];
				DimensionSet dimensionSet
					= ((NodeContainer)valueNode).QueryFields.GetDataRegion()
						.Dimensions;
				// The key dimension is the first one, unless that is 时期 and a second one exists.
				string keyDimensionName = dimensionSet[0];

				if (keyDimensionName == "时期")
				{
					if (dimensionSet.Count > 1)
					{
						keyDimensionName = dimensionSet[1];
					}
				}

				// A copy of the current dimension values; each key overwrites only the key
				// dimension.
				NameValueSet valuesForQuery
					= new NameValueSet(expExecContext.CurrentDimValues);

				InternalQuery query = null;

				IReadonlyTable table;

				foreach (AbstractData key in keys)
				{
					valueString = key.AsString;
					valuesForQuery[keyDimensionName] = key.AsObject;

					// A new query is built and run for every key.
					query = new InternalQuery(definitionsCache);
					query.AddQueryField(valueNode);
					query.BuildQuery(context, valuesForQuery, null, true, false);

					table = query.RunQuery(context, valuesForQuery);
					try
					{
						// Only the first column of the first row counts; an empty table leaves the
						// key's own text in valueString.
						if (table.Count != 0)
						{
							valueString = table[0].GetValue(0).AsString;
						}
					}
					finally
					{
						if (table != null)
						{
							table.Dispose();
						}
					}

					if (!string.IsNullOrEmpty(valueString))
					{
						if (matched)
						{
							resultBuilder.Append(separator);
						}
						else
						{
							matched = true;
						}

						resultBuilder.Append(valueString);
					}
				}
			}

			return AbstractData.valueOf(resultBuilder.ToString());
		}

		public override bool ContainsDynamicData
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Only the key expression is exposed as a child, and GetChild accepts index 0 alone.
		/// </summary>
		public override int ChildCount
		{
			get
			{
				return 1;
			}
		}

		public override Node GetChild(int index)
		{
			if (index != 0)
			{
				throw new IndexOutOfRangeException();
			}

			return parameters[index];
		}

		#endregion

		#region Private Methods

		///<summary>分割字符串</summary>
		///<param name="keyData">含分割字符的字符串</param>
		///<param name="separator">分割符</param>
		///<returns>分割后的字符数组</returns>
		private static List<AbstractData> SplitKeyData(AbstractData keyData, char separator)
		{
			List<AbstractData> result = new List<AbstractData>();

			// A null key gives an empty list, which the caller turns into a text null.
			if (keyData.isNull)
			{
				return result;
			}

			string[] keyStrings
				= keyData.AsString.Split(new char[] { separator },
					StringSplitOptions.RemoveEmptyEntries);

			// A single piece keeps the original data and its type, so a numeric key is not turned
			// into text. Several pieces become text values, so A;;B gives A and B.
			if (keyStrings.Length == 1)
			{
				result.Add(keyData);
				return result;
			}

			foreach (string keyPart in keyStrings)
			{
				result.Add(AbstractData.valueOf(keyPart));
			}

			return result;
		}

		#endregion
	}
}
