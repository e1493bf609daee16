/*
 * Defines the DQ_SetEntityScope data-query function, whose node records an entity and an entity
 * scope for a query and passes them on through the visitor's OnSetEntityScope. Both values come
 * from constant arguments and are upper-cased before use. The scope text must parse as an
 * EntityScope when the node is built.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// <b>DQ_SetEntityScope</b>函数类：定义与实现名为“DQ_SetEntityScope”的函数<br/>
	/// 语法：DQ_SetEntityScope(&lt;查询的名称&gt;, &lt;实体&gt;, &lt;实体范围&gt;)<br/>
	/// 返回值：无<br/>
	/// 说明：<br/>
	/// 参数<br/>
	/// &lt;查询的名称&gt;：已通过DefineDataQuery函数定义的查询的名称；<br/>
	/// &lt;实体&gt;：已配置的实体；<br/>
	/// &lt;实体范围&gt;：
	/// <code><i>FromSubTotals</i>：从明细汇总；<br/></code>
	/// <code><i>FromCurrent</i>：沿用当前</code>
	/// 计算方式<br/>
	/// 设置查询的实体范围，当设置了实体后，在数据查询范围中添加实体数据，进行实体汇总；如实体没有维度对应关系时，按照全部汇总
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_SetEntityScope : EBDQ_DefiningFunction
	{
		internal DQ_SetEntityScope()
			: base("DQ_SetEntityScope", "设置查询的实体范围")
		{
			Description = "设置查询的实体范围";
			appendParameter("QueryName", "查询的名称", ROLDataType.TEXT, false, true, null);
			appendParameter("Entity", "实体", ROLDataType.TEXT);
			appendParameter("Scope", "实体范围", ROLDataType.TEXT, false, true, null);
		}

		protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token,
			NodeList parameters)
		{
			return new DQ_SetEntityScopeNode(token, this, parameters);
		}
	}

	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DQ_SetEntityScopeNode : EBDQ_DefiningFunctionNode
	{
		#region Fields

		private readonly String _entity;
		private readonly EntityScope _scope;

		#endregion

		#region Constructors

		internal DQ_SetEntityScopeNode(Token token,
			EBDQ_DefiningFunction definingFunction, NodeList parameters)
			: base(token, definingFunction, parameters)
		{
			// The entity name is upper-cased in the same way as the query name.
			_entity = GetArgumentX(1);

			// Parsing uses the upper-cased text; any text that TryValueOf rejects raises an error
			// pointing at the scope argument's token.
			if (!EntityScope.TryValueOf(GetArgumentX(2), out _scope))
			{
				throw new ExpressionException(parameters[2].Token,
					"无法识别的实体范围：" + GetArgumentX(2));
			}
		}

		#endregion

		#region Public Properties

		internal string Entity
		{
			get
			{
				return _entity;
			}
		}

		internal EntityScope Scope
		{
			get
			{
				return _scope;
			}
		}

		#endregion

		#region Overrides

		internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
		{
			visitor.OnSetEntityScope(this);
		}

		/// <summary>
		/// Equality and hashing consider only the entity, so two nodes for the same entity compare
		/// equal whatever their scopes or queries.
		/// </summary>
		public override bool Equals(Object obj)
		{
			if (this == obj)
			{
				return true;
			}

			DQ_SetEntityScopeNode other = obj as DQ_SetEntityScopeNode;
			return other != null && String.Equals(_entity, other._entity);
		}

		public override int GetHashCode()
		{
			return _entity.GetHashCode();
		}

		#endregion
	}
}
