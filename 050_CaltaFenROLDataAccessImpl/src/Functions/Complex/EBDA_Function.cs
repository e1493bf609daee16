/*
 * Base for the complex functions whose nodes are built with an engine at hand. The public creator
 * checks its inputs and then defers to the subclass's protected CreateFunctionNode.
 */
using System;
using com.miletra.expression;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex
{
	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal abstract class EBDA_Function : Function, IEBDA_FunctionNodeCreator
	{
		protected abstract EBDA_FunctionNode CreateFunctionNode(Token token,
			NodeList parameters, IEBDA_Engine engine);
		
		/// <summary>
		/// A null or empty group falls back to the complex-function group name.
		/// </summary>
		protected EBDA_Function(String name, String title, String group)
			: base(name, title, String.IsNullOrEmpty(group) ? "复杂函数" : group)
		{
			// Nothing
		}

		public EBDA_FunctionNode CreateFunctionNode(Token token,
			Function function, NodeList parameters, IEBDA_Engine engine)
		{
			// The function passed in must be this very instance; otherwise creation fails with
			// ArgumentException.
			if (this != function)
			{
				throw new ArgumentException("函数对象不匹配", "function");
			}

			// The first argument, the query identifier, must not contain variables.
			if (((NodeContainer)(parameters[0])).ContainsDynamicData)
			{
				throw new ExpressionException(parameters[0].Token,
					"查询标识不能包含变量");
			}

			return CreateFunctionNode(token, parameters, engine);
		}
	}
}
