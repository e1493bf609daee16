/*
 * Base node for the complex functions, offering an evaluated and a literal way to read arguments
 * and a readable text form.
 */
using System;
using System.Text;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex
{
	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal abstract class EBDA_FunctionNode : FunctionNode
	{
		protected EBDA_FunctionNode(Token token, EBDA_Function function, NodeList parameters)
			: base(token, function)
		{
			Parameters = parameters;
		}

		/// <exception cref="ExpressionException" />
		/// <exception cref="FormatException" />
		protected string GetArgumentX(int argIndex)
		{
			Node node = parameters[argIndex];

			if (((NodeContainer)node).ContainsDynamicData)
			{
				throw new ExpressionException(node.Token, "相应参数中不应包含动态数据（指标、坐标等）");
			}

			// The argument is evaluated without an execution context, which is why dynamic data is
			// rejected first. The text is then upper-cased, so identifiers written in different
			// case become the same.
			return node.GetResult(null).AsString.ToUpper();
		}

		protected string GetArgumentLiteral(int argIndex)
		{
			// Returns the argument's raw token text, unevaluated and with its case kept.
			return parameters[argIndex].Token.data;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(64);
			sb.Append(Function.name);
			sb.Append('(');

			NodeList pamameters = this.parameters;

			int size = pamameters.Count;

			for (int i = 0; i < size; i++)
			{
				sb.Append(GetArgumentLiteral(i));
				sb.Append(", ");
			}

			// Removes the trailing comma and space, so arguments A and B give NAME(A, B), and no
			// arguments give NAME().
			if (size > 0)
			{
				sb.Length -= 2;
			}

			sb.Append(')');

			return sb.ToString();
		}
	}
}
