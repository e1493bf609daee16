/*
 * Defines the DQ_AddFields data-query function, which takes a query name followed by any number of
 * column expressions. Its node captures each expression's raw token text and result type in
 * parallel arrays and passes itself to a visitor through OnAddFields. Unlike DQ_AddField, it names
 * no columns and adds no checks beyond those of the base classes.
 */
using System;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// <b>DQ_AddFields</b>函数类：定义与实现名为“DQ_AddFields”的函数<br/>
	/// 语法：DQ_AddFields(&lt;查询的名称&gt;, &lt;列表达式&gt;[, &lt;列表达式&gt;]...)<br/>
	/// 返回值：无<br/>
	/// 说明：<br/>
	/// 参数<br/>
	/// &lt;查询的名称&gt;：已通过DefineDataQuery函数定义的查询的名称；<br/>
	/// &lt;列表达式&gt;：不能为空<br/>
	/// 计算方式<br/>
	/// 同时添加多个列<br/>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_AddFields : EBDQ_DefiningFunction
	{
		internal DQ_AddFields()
			: base("DQ_AddFields", "添加多个查询列")
		{
			Description = "添加多个查询列";

			appendParameter("QueryName", "查询的名称", ROLDataType.TEXT, false, true, null);
			appendParameter("FieldExpression", "列表达式", ROLDataType.ANY);

			// Lets the function accept any number of column expressions after the query name.
			IsInfiniteParameter = true;
		}

		protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token,
			NodeList parameters)
		{
			return new DQ_AddFieldsNode(token, this, parameters);
		}
	}

	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_AddFieldsNode : EBDQ_DefiningFunctionNode
	{
		#region Fields

		private readonly string[] _fieldExpressions;
		private readonly int[] _fieldTypes;

		#endregion

		#region Constructors


		internal DQ_AddFieldsNode(Token token,
			EBDQ_DefiningFunction definingFunction, NodeList parameters)
			: base(token, definingFunction, parameters)
		{
			// Entry i of both arrays comes from parameter i + 1, because parameter 0 is the query
			// name; a call with only the query name gives empty arrays.
			String[] fieldExpressions = new String[parameters.Count - 1];
			int[] fieldTypes = new int[fieldExpressions.Length];

			for (int i = 0, size = fieldExpressions.Length; i < size; i++)
			{
				int parameterIndex = i + 1;
				fieldExpressions[i] = parameters[parameterIndex].Token.data;
				fieldTypes[i] = parameters[parameterIndex].GetResultType();
			}

			_fieldExpressions = fieldExpressions;
			_fieldTypes = fieldTypes;
		}

		#endregion

		#region Public Properties

		internal string[] FieldExpressions
		{
			get
			{
				// Both properties return copies, so callers cannot change the arrays the node
				// holds.
				return (String[])_fieldExpressions.Clone();
			}
		}


		internal int[] FieldTypes
		{
			get
			{
				return (Int32[])_fieldTypes.Clone();
			}
		}

		#endregion

		#region Overrides

		internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
		{
			visitor.OnAddFields(this);
		}

		#endregion
	}
}
