/*
 * Base for the data-query defining functions: it fixes their group, marks them as assignments, and
 * seals node creation so that every defining node is registered with the engine.
 */
using System;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal abstract class EBDQ_DefiningFunction : EBDA_Function
	{
		internal const String GroupName = "数据查询";

		protected abstract EBDQ_DefiningFunctionNode CreateDefiningFunctionNode(Token token,
			NodeList parameters);

		protected EBDQ_DefiningFunction(String name, String title)
			: base(name, title, GroupName)
		{
			// Nothing
		}

		public override bool IsAssign()
		{
			return true;
		}

		protected sealed override EBDA_FunctionNode CreateFunctionNode(Token token,
			NodeList parameters, IEBDA_Engine engine)
		{
			EBDQ_DefiningFunctionNode node = CreateDefiningFunctionNode(token, parameters);
			
			// Registration happens at parse time, before the node is returned to the caller.
			engine.Add_DQ_DefiningFunctionNode(node);
			
			return node;
		}
	}
}
