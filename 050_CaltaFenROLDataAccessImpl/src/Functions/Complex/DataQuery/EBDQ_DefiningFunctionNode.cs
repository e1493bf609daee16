/*
 * Base node for the defining functions: it keeps the upper-cased query name, which also serves as
 * its execute identifier. It reports no children and evaluates to the void value, leaving the work
 * to DoVisit.
 */
using System;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.token;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery
{
	/// <summary>
	/// @since 1.7.1
	/// </summary>
	internal abstract class EBDQ_DefiningFunctionNode : EBDA_FunctionNode
	{
		protected readonly string _queryName;

		protected EBDQ_DefiningFunctionNode(Token token,
			EBDQ_DefiningFunction definingFunction, NodeList parameters)
			: base(token, definingFunction, parameters)
		{
			_queryName = GetArgumentX(0);
		}

		internal String QueryName
		{
			get
			{
				return _queryName;
			}
		}

		/// <summary>
		/// With zero children, the arguments are not exposed as child nodes.
		/// </summary>
		public override int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public override void releaseParsingInfo()
		{
			// Nothing
		}

		public override string GetExecuteIdentifier()
		{
			return _queryName;
		}

		public override int GetResultType()
		{
			// 目前未使用，所以设置为任意值
			return ROLDataType.ANY;
		}

		public override AbstractData GetResult(ExprExecContext context)
		{
			return VoidData.VOID;
		}

		/// <summary>
		/// Each subclass calls the visitor method that matches its own kind.
		/// </summary>
		internal abstract void DoVisit(IEBDQDefiningFuncVisitor visitor);
	}
}
