/*
 * Computes, for the ChildLevel expression function, how many levels separate a given unit code
 * from the current value of the master dimension. The function object declares one parameter and
 * builds a ChildLevelNode for each call site. The node evaluates the argument, and GetChildLevel
 * then loads rows of the task's master entity view through the entity data manager held in the
 * function data caches. It first walks the current value's parent path and then the unit's parent
 * path. The result is positive when the unit lies above the current value, negative when it lies
 * below, and 0 when the two are equal or unrelated.
 */
using com.miletra.expression;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.token;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
	/// <summary>
	/// <b>ChildLevel</b>函数类：定义与实现名为“ChildLevel”的函数，用于根据主控维度当前值来计算特定单位相对于主控维度当前值的下级级次。<br/>
	/// 语法：ChildLevel(&lt;单位主代码&gt;)<br/>
	/// 返回值：指定单位相对于主控维度当前值的下级级次，若指定单位的主代码不存在（空值除外），则返回缺省值<br/>
	/// 说明：<br/>
	/// 参数<br/>
	/// &lt;单位主代码&gt;，可取任意值<br/>
	/// 计算方式<br/>
	/// 假设主控维度当前值（所在父链）为A1、A2、……、Am、X，指定单位为Bm包括Bk、……、B2、B1，则满足Xk=Bm，（其中 k=0~m）时，返回级次为k-m
	/// </summary>
	internal sealed class ChildLevel : Function, FunctionNodeCreator
	{
		#region Function

		internal ChildLevel()
			: base("CHILDLEVEL", "计算当前单位为指定单位的下级级次", "其它函数")
		{
			Description = "计算当前单位为指定单位的下级级次";
			appendParameter("UnitCode", "单位主代码", ROLDataType.ANY);
		}

		/// <summary>
		/// @since version 1.7.1
		/// </summary>
		public FunctionNode createFunctionNode(Token token, Function function, NodeList parameters)
		{
			return new ChildLevelNode(token, function, parameters);
		}

		#endregion

		#region ChildLevelNode

		/// <summary>
		/// @since version 1.7.1
		/// </summary>
		private sealed class ChildLevelNode : FunctionNode
		{
			internal ChildLevelNode(Token token, Function function, NodeList parameters)
				: base(token, function)
			{
				this.parameters = parameters;
			}

			public override int GetResultType()
			{
				return ROLDataType.INTEGER;
			}

			/// <exception cref="ExpressionException" />
			public override AbstractData GetResult(ExprExecContext exprExecContext)
			{
				// 1. 解析参数
				object unitCode = parameters[0].GetResult(exprExecContext).AsObject;

				// A null argument short-circuits to the integer null value without touching any
				// entity data.
				if (unitCode == null)
				{
					return IntData.NULL;
				}

				// 2. 进行计算
				bool found;
				IntData result = new IntData(GetChildLevel(exprExecContext, unitCode, out found));

				// found is false only when the unit code has no row in the master entity view, and
				// that case yields null instead of the 0 that GetChildLevel returned.
				if (!found)
				{
					return IntData.NULL;
				}

				return result;
			}

			/// <exception cref="ROLDataException" />
			private static int GetChildLevel(ExprExecContext exprExecContext, object unitCode, out bool found)
			{
				// 0. 解析上下文信息
				ROLExecContext rolExecContext = ((ROLExecContext)(exprExecContext.GlobalContext));
				IContext context = (rolExecContext.Context);
				string masterDimName =
					ROLDataUtils.GetMasterDimName((rolExecContext.Context), (rolExecContext.TaskId));

				object masterCurrentValue = (exprExecContext.CurrentDimValues)[masterDimName];
				DataCachesForFuncs funcDataCaches
					= (rolExecContext.FuncDataCaches);
				IEntityDataManager entityDataManager
					= funcDataCaches.GetEntityDataManager();
				EntityViewDefine masterId =
					ROLDataUtils.GetMasterEntityViewDefine(context, (rolExecContext.TaskId));

				// 1. 获取主控维度当前值所对应的数据行
				IDataRow masterRow = entityDataManager.FindByKey(context, masterId,
					masterCurrentValue);

				// The current master value must resolve to a row; if it does not, evaluation fails
				// with an exception instead of returning null.
				if (masterRow == null)
				{
					throw new ROLDataException("未找到主控维度当前值所对应的数据行");
				}

				// 2. 判断indDataRow是否是untiCode的下级
				//	1) 取indDataRow的所有父链
				string[] allParents = masterRow.ParentsEntityKeyDataPath;
				found = true;

				// 2) 遍历父链的中间值，判断是否存在相等的
				int level = 0;

				// Walking from the end of the path, each step adds one: with a path of [A1, A2,
				// A3], unit A3 gives 1 and A1 gives 3. A match needs Equals to hold between the
				// argument and the path entry.
				for (int i = allParents.Length - 1; i >= 0; i--)
				{
					level++;
					if (Equals(unitCode, allParents[i]))
					{
						return level;
					}
				}

				// This check runs only after the upward walk; equality with the current value
				// gives level 0.
				if (Equals(unitCode, masterCurrentValue))
				{
					return 0;
				}

				// 3. 获取下级单位所对应的记录
				IDataRow unitRow = entityDataManager.FindByKey(context, masterId, unitCode);
				// An unknown unit code is the only case reported as not found.
				if (unitRow == null)
				{
					found = false;
					return 0;
				}

				//	1) 取指定单位的所有父链
				level = 0;
				// The second pass looks for the current value above the unit, so the count runs
				// negative from the end of the unit's own path: with unit path [X, B2, B1] and
				// current value X, the result is -3.
				allParents = unitRow.ParentsEntityKeyDataPath;

				// 2) 遍历父链的中间值，判断是否存在相等的
				for (int i = allParents.Length - 1; i >= 0; i--)
				{
					level--;
					if (Equals(masterCurrentValue, allParents[i]))
					{
						return level;
					}
				}

				// When the unit exists but neither path contains the other, found stays true and
				// the level is 0.
				return 0;
			}
		}

		#endregion
	}
}
