/*
 * Implements UNITCOUNT, which counts the child units of a given unit code down to a requested
 * level within the current task's master entity view. UnitCount declares the unit code and the
 * integer level and creates one UnitCountNode per call. On each evaluation the node reads both
 * arguments afresh, returns -1 for a negative level, and otherwise asks the entity data manager
 * from the function caches for the child codes and returns how many there are.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Functions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.Definitions;
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
	/// <summary>
	///  <para>统计指定单位所属的下级单位的数量</para>
	///  <para>函数声明参见<see cref="UnitCountFunctionDeclaration"/></para>
	///  <seealso cref="UnitCountFunctionDeclaration"/>
	/// </summary>
	internal sealed class UnitCount : Function, FunctionNodeCreator
	{
		#region Constructor

		public UnitCount() : base("UNITCOUNT", "单位数量", "其它函数")
		{
			Description = "统计指定的单位的指定下级级次的单位数量";
			appendParameter("UnitCode", "单位主代码", 0);
			appendParameter("ChildrenLevel", "下级级次", DataType.INTEGER);
		}

		#endregion

		public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
		{
			// The parameters are handed straight to the node's constructor, which stores them in
			// the inherited parameters field.
			return new UnitCountNode(token, function, parameters);
		}

		private sealed class UnitCountNode : FunctionNode
		{
			public UnitCountNode(Token token, Function function, NodeList parameters)
				: base(token, function)
			{
				this.parameters = parameters;
			}

            public override int GetResultType()
            {
                return DataType.INTEGER;
            }

		    public override AbstractData GetResult(ExprExecContext exprExecContext)
            {
			    var unitCode = parameters[0].GetResult(exprExecContext).AsString;
			    int childrenLevel = parameters[1].GetResult(exprExecContext).AsInt;
			    // A negative level short-circuits before any lookup, so a level of -2 yields -1
			    // instead of an error.
			    if (childrenLevel < 0)
			    {
				    return new IntData(-1);
			    }

			    var context = (ROLExecContext)exprExecContext.GlobalContext;
			    var rolContext = context.Context;
			    var funcDataCaches = context.FuncDataCaches;

			    IEntityDataManager entityDataManager = funcDataCaches.GetEntityDataManager();

			    // Children are looked up in the master entity view of the context's task, not in a
			    // view chosen by the caller.
			    EntityViewDefine masterEntityViewDefine = ROLDataUtils.GetMasterEntityViewDefine(rolContext, context.TaskId);

			    bool emptyUnit;  // 并没有用到
			    var unitList = entityDataManager.GetChildCodes(rolContext, masterEntityViewDefine, unitCode, childrenLevel, out emptyUnit);

			    // The result is only the number of returned child codes, so a unit without
			    // children at that level gives 0.
			    return new IntData(unitList.Count);
		    }
		}
	}
}
