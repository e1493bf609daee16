/*
 * Implements UNITEXIST, which reports whether a unit code exists in the master entity view of the
 * current task. UnitExist declares the single UnitCode parameter and creates a private node for
 * each call. The node evaluates the argument on every GetResult, gets the entity data manager from
 * the context's function caches, and returns true when FindByKey finds a record.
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
	///  <para>函数声明参见<see cref="UnitExistFunctionDeclaration"/>。</para>
	///  <seealso cref="UnitExistFunctionDeclaration"/>
	/// </summary>
	internal sealed class UnitExist : Function, FunctionNodeCreator
	{
		#region Constructor

		internal UnitExist()
			: base("UNITEXIST", "判断单位是否存在", "其它函数")
		{
			Description = "判断指定的单位是否存在";
			appendParameter("UnitCode", "单位主代码", 0);
		}

		#endregion

		public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
		{
			// Each parsed call gets its own node holding that call's parameter list.
			return new UnitExistNode(token, function, parameters);
		}

		private sealed class UnitExistNode : FunctionNode
		{
			internal UnitExistNode(Token token, Function function, NodeList parameters)
			    : base(token, function)
			{
				this.parameters = parameters;
			}

            public override int GetResultType()
            {
                return DataType.BOOLEAN;
            }

            public override AbstractData GetResult(ExprExecContext exprExecContext)
		    {
			    // The unit code is evaluated on every call, so it may come from dynamic data
			    // rather than a constant.
			    var unitCode = parameters[0].GetResult(exprExecContext).AsString;

			    var context = (ROLExecContext)exprExecContext.GlobalContext;
			    var rolContext = context.Context;
			    var funcDataCaches = context.FuncDataCaches;

			    IEntityDataManager entityDataManager = funcDataCaches.GetEntityDataManager();
			    // The lookup always uses the master entity view of the context's task.
			    EntityViewDefine masterEntityViewDefine = ROLDataUtils.GetMasterEntityViewDefine(rolContext, context.TaskId);
			    // Existence means only that FindByKey returned a non-null object; no other
			    // property of the entity is checked.
			    bool result = entityDataManager.FindByKey(rolContext, masterEntityViewDefine, unitCode) != null;
			    return new BoolData(result);
		    }
		}
	}
}
