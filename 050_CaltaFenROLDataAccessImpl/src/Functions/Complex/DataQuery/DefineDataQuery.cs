/*
 * Defines the DefineDataQuery function, which declares a data query by name. Its node holds
 * nothing beyond the query name kept by the base class. Creating the node registers it with the
 * engine, and visiting it calls OnDefineDataQuery.
 */
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// <b>DefineDataQuery</b>函数类：定义与实现名为“DefineDataQuery”的函数<br/>
	/// 语法：DefineDataQuery(&lt;查询的名称&gt;)<br/>
	/// 返回值：无<br/>
	/// 说明：<br/>
	/// 参数<br/>
	/// &lt;查询的名称&gt;：不为<b>空文本</b>，在一个计算单元内不能<b>重复</b><br/>
	/// 计算方式<br/>
	/// 定义一个数据查询<br/>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DefineDataQuery : EBDQ_DefiningFunction
	{
		internal DefineDataQuery()
			: base("DefineDataQuery", "定义数据查询")
		{
			Description = "定义数据查询";
			appendParameter("QueryName", "查询的名称", ROLDataType.TEXT, false, true, null);
		}

		protected override EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token, NodeList parameters)
		{
			return new DefineDataQueryNode(token, this, parameters);
		}
	}

	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal sealed class DefineDataQueryNode : EBDQ_DefiningFunctionNode
	{
		internal DefineDataQueryNode(Token token,
			EBDQ_DefiningFunction definingFunction, NodeList parameters)
			: base(token, definingFunction, parameters)
		{
			// Nothing
		}

		/// <summary>
		/// The visitor receives the node itself and can read its QueryName.
		/// </summary>
		internal override void DoVisit(IEBDQDefiningFuncVisitor visitor)
		{
			visitor.OnDefineDataQuery(this);
		}
	}
}
