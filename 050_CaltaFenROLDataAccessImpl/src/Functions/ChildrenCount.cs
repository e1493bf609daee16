/*
 * Implements the ChildrenCount expression function, which returns how many direct children the
 * entity data manager lists for a unit code in the master entity view of the current task. The
 * node reads its argument as text and asks the manager for the children in one call that also
 * reports whether the code was found.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
	internal sealed class ChildrenCount : Function, FunctionNodeCreator
	{
		#region Function

		internal ChildrenCount()
			: base("CHILDRENCOUNT", "取直接下级单位的数目", "其它函数")
		{
			Description = "取指定单位的直接下级单位的数目";
			appendParameter("UnitCode", "单位主代码", ROLDataType.ANY);
		}

		public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
		{
			return new ChildrenCountNode(token, function, parameters);
		}

		#endregion

		#region ChildrenCountNode

		private sealed class ChildrenCountNode : FunctionNode
		{
			internal ChildrenCountNode(Token token, Function function, NodeList parameters)
				: base(token, function)
			{
				this.parameters = parameters;
			}

			public override int GetResultType()
			{
				return ROLDataType.INTEGER;
			}

			public override AbstractData GetResult(ExprExecContext exprExecContext)
			{
				// 1. 解析参数
				string unitCode = parameters[0].GetResult(exprExecContext).AsString;

				// 2. 操作
				ROLExecContext rolExecContext
					= (ROLExecContext)(exprExecContext.GlobalContext);
				IContext context
					= (rolExecContext.Context);
				DataCachesForFuncs funcDataCaches
					= (rolExecContext.FuncDataCaches);
				IEntityDataManager entityDataManager
					= funcDataCaches.GetEntityDataManager();
				EntityViewDefine masterId
					= ROLDataUtils.GetMasterEntityViewDefine(context,
						(rolExecContext.TaskId));

				bool found;
				// Count is read before found is examined, so GetChildren must return a collection
				// even for an unknown code.
				int result = entityDataManager.GetChildren(context, masterId, unitCode,
					out found).Count;

				// An unknown unit code yields the integer null value rather than 0, while a known
				// unit without children yields 0.
				if (!found)
				{
					return IntData.NULL;
				}

				return new IntData(result);
			}
		}

		#endregion
	}
}
