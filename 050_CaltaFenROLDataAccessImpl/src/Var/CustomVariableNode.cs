/*
 * Expression node for a custom variable. Reads and assignments go through the custom variable
 * manager of the ROL context, looked up by VarCode each time. SQL generation writes the current
 * value inline as a constant. A read-only variable refuses assignment, fails assignTest and
 * reports no dynamic data. Reading a variable that is missing, or still holds its type's null
 * value, throws CustomVariableException.
 */
using System.Web;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using com.miletra.expression.var;

namespace CaltaFen.ROL.DataAccess.Impl.Var
{
	public class CustomVariableNode : VariableDataNode
	{
		/// <summary>
		/// Null value of the variable's type, made once at construction. GetValue compares against
		/// it to detect an unassigned variable.
		/// </summary>
		AbstractData _abstractNullValue;

		public CustomVariableNode(Variable variable)
			: base(variable)
		{
			_abstractNullValue = AbstractData.getNullValue(variable.VarValue.dataType);
		}

		public override AbstractData GetResult(ExprExecContext expExecContext)
		{
			// The global context must be a ROLExecContext, or this cast throws.
			ROLExecContext ntsExecContext = (ROLExecContext)expExecContext.GlobalContext;

				IContext context = ntsExecContext.Context;

				return this.GetValue(context);

		
		}

		public override bool assignTest()
		{
			return !_variable.IsReadOnly;
		}

		public override bool ContainsDynamicData
		{
			get
			{
				return !_variable.IsReadOnly;
			}
		}

		public override void assignData(ExprExecContext expExecContext, AbstractData newValue)
		{
			if (_variable.IsReadOnly)
			{
				throw new ExpressionException("只读变量【" + _variable.VarName + "】不允许赋值");
			}
			ROLExecContext ntsExecContext = (ROLExecContext)expExecContext.GlobalContext;

			IContext context = ntsExecContext.Context;

			// The value is stored on the variable that the context's manager finds by VarCode, not
			// on the _variable captured at construction.
			CaltaFen.Framework.ROLContext rolCtx = Context.GetRolContext(context);
			CustomVariableManager variblemgr = (CustomVariableManager)rolCtx.CustomVariables;
			Variable variablType = variblemgr.find(VarCode);
			if (variablType == null)
			{
				throw new CustomVariableException("自定义变量不存在", VarCode);
			}

			variablType.VarValue=newValue;
		}

		AbstractData GetValue(IContext context)
		{
			CaltaFen.Framework.ROLContext rolCtx = Context.GetRolContext(context);
			CustomVariableManager variblemgr = (CustomVariableManager)rolCtx.CustomVariables;
			Variable variablType = variblemgr.find(VarCode);
			if (variablType == null)
			{
				throw new CustomVariableException("自定义变量不存在", VarCode);
			}
			// A value equal to the stored null value counts as never assigned.
			if (variablType.VarValue == _abstractNullValue)
			{
				throw new CustomVariableException("没有给变量赋值", VarCode);
			}
			return variablType.VarValue;
		}

		/// <summary>
		/// No execution context is passed in here, so the value is read through
		/// AppUtils.CurrentContext. The IS NULL variant writes the same constant.
		/// </summary>
		public override void generateSQLExpression(int databaseType, System.Text.StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
		{
			StaticDataNode.WriteSQLConstValue(databaseType, sqlBuffer, GetValue((IContext)AppUtils.CurrentContext));
		}
		public override void generateSQLIsNull(int databaseType, System.Text.StringBuilder sqlBuffer, bool fixNvlCalcNull)
		{
			StaticDataNode.WriteSQLConstValue(databaseType, sqlBuffer, GetValue((IContext)AppUtils.CurrentContext));
		}
	}
}
