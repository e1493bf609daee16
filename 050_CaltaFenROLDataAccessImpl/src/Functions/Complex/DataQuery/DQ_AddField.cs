/*
 * Defines the DQ_AddField data-query function, whose node records one column for a query: its
 * name, its expression text and its result type. Validation happens when the node is created: the
 * column name must be constant and must not start with a digit. Evaluating the node produces no
 * value; the visitor dispatch to OnAddField is what hands the column on.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// <b>DQ_AddField</b>函数类：定义与实现名为“DQ_AddField”的函数<br/>
	/// 语法：DQ_AddField(&lt;查询的名称&gt;, &lt;列的名称&gt;, &lt;列表达式&gt;)<br/>
	/// 返回值：无<br/>
	/// 说明：<br/>
	/// 参数<br/>
	/// &lt;查询的名称&gt;：已通过DefineDataQuery函数定义的查询的名称；<br/>
	/// &lt;列的名称&gt;：列的名称不能重名，首字符不能是空文本也不能是数字；<br/>
	/// &lt;列表达式&gt;：不能为空<br/>
	/// 计算方式<br/>
	/// 向创建的数据查询中添加新的查询列<br/>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_AddField : EBDQ_DefiningFunction
	{
		internal DQ_AddField()
			: base("DQ_AddField", "添加查询列")
		{
			Description = "添加查询列";

			appendParameter("QueryName", "查询的名称", ROLDataType.TEXT, false, true, null);
			appendParameter("FieldName", "列的名称", ROLDataType.TEXT, false, true, null);
			appendParameter("FieldExpression", "列表达式", ROLDataType.ANY);
		}

		/// <exception cref="ExpressionException" />
		protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token,
					NodeList parameters)
		{
			// Rejecting dynamic data at this point reports the error on the column name's own
			// token.
			if (((NodeContainer)(parameters[1])).ContainsDynamicData)
			{
				throw new ExpressionException(parameters[1].Token,
					"查询列标识不能包含变量");
			}

			// Only the first character of the argument's raw token text is checked, so 2A is
			// rejected while A2 is accepted.
			char firstChar = parameters[1].Token.data[0];
			if (firstChar >= '0' && firstChar <= '9')
			{
				throw new ExpressionException(parameters[1].Token,
					"查询列标识首字符不能是数字");
			}

			return new DQ_AddFieldNode(token, this, parameters);
		}
	}

	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_AddFieldNode : EBDQ_DefiningFunctionNode
	{
		#region Fields

		private readonly string _fieldName;
		private readonly string _fieldExpression;
		private readonly int _fieldType;

		#endregion

		#region Constructors

		internal DQ_AddFieldNode(Token token,
			EBDQ_DefiningFunction definingFunction, NodeList parameters)
			: base(token, definingFunction, parameters)
		{
			// GetArgumentX upper-cases the name, so Amount and AMOUNT name the same column.
			_fieldName = GetArgumentX(1);
			// The expression is kept as raw token text and is not evaluated here.
			_fieldExpression = GetArgumentLiteral(2);
			// The expression node's result type is captured once, at parse time.
			_fieldType = parameters[2].GetResultType();
		}

		#endregion

		#region Public Properties

		internal String FieldName
		{
			get
			{
				return _fieldName;
			}
		}

		internal String FieldExpression
		{
			get
			{
				return _fieldExpression;
			}
		}

		internal int FieldType
		{
			get
			{
				return _fieldType;
			}
		}

		#endregion

		#region Overrides

		internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
		{
			visitor.OnAddField(this);
		}

		/// <summary>
		/// Equality and hashing use only the column name, so two nodes that add the same name
		/// compare equal even when their queries or expressions differ.
		/// </summary>
		public override bool Equals(Object obj)
		{
			if (this == obj)
			{
				return true;
			}

			DQ_AddFieldNode other = obj as DQ_AddFieldNode;
			return other != null && String.Equals(_fieldName, other._fieldName);
		}

		public override int GetHashCode()
		{
			return _fieldName.GetHashCode();
		}

		#endregion
	}
}
