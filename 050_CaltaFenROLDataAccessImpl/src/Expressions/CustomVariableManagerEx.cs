/*
 * Manages the values of formula custom variables held in a VariableManager. InitCustomVariables
 * loads a task's variable definitions from the design or runtime controller and passes them to the
 * manager, giving initial values only to NONE and FIXED variables. SetVariablesValues first
 * refreshes the context's variables from runtime definitions, then applies the supplied values.
 * Variables not supplied go back to their initial value unless their init type is USER_DIFFERENCE.
 * ReleaseVariableValues re-initialises with reset. GetVarCodesForSetting collects the variable
 * codes used by schemes and forms and keeps only the codes of USER_DIFFERENCE variables.
 */
using System.Collections.Generic;

using com.miletra.expression.var;

using CaltaFen.ROL.DataAccess.Impl.Var;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.Nep;
using Context = CaltaFen.Nep.Context;
using System;
using CaltaFen.ROL.DataAccess.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Expressions
{
	/// <summary>
	/// 自定义变量的管理工具类(解析对象的变量对象)
	/// </summary>
	class CustomVariableManagerEx
	{
		/// <summary>
		/// 初始化自定义变量
		/// </summary>
		/// <param name="variableManager">自定义变量容器</param>
		/// <param name="taskId">任务ID</param>
		/// <param name="isDesign">是否设计态</param>
		/// <exception cref="ArgumentException">variableManager参数无效</exception>
		public static void InitCustomVariables(VariableManager variableManager, int taskId, bool isDesign)
		{
			// Passes isReset as false.
			InitCustomVariables(variableManager, taskId, isDesign, false);
		}

		/// <summary>
		/// 初始化自定义变量
		/// </summary>
		/// <param name="variableManager">自定义变量容器</param>
		/// <param name="taskId">任务ID</param>
		/// <param name="isDesign">是否设计态</param>
		/// <param name="isReset">
		/// 是否强制重置  不管当前变量有没有值 用变量定义的初始值重置
		/// 我们只允许已经定义的变量  重置初始值  所以isReset时  不存在任务定义变量  我们清空变量
		/// </param>
		/// <exception cref="ArgumentException">variableManager参数无效</exception>
		public static void InitCustomVariables(VariableManager variableManager, int taskId, bool isDesign, bool isReset)
		{
			var customVariableManager = variableManager as CustomVariableManager;
			if (customVariableManager == null)
			{
				throw new ArgumentException("VariableManager类型不正确。");
			}

			ICollection<FormulaVarDefine> customVars;
			if (isDesign)
			{
				// Design and runtime read from different controllers; this choice is the only
				// difference between them.
				customVars = FormulaVarManagerFactory.NewInstance().GetDesignController().GetVarByTask(taskId);
			}
			else
			{
				customVars = FormulaVarManagerFactory.NewInstance().GetRuntimeController().GetVarByTask(taskId);
			}

			// With no definitions the method returns without touching the manager, even when
			// isReset is true.
			if (customVars == null) { return; }

			var variables = new List<Variable>(customVars.Count);
			Variable var;
			foreach (var varDefine in customVars)
			{
				var = new Variable(varDefine.VarCode, varDefine.Datatypes, varDefine.Title, false);
				// Only NONE and FIXED variables get the defined initial value. Variables of any
				// other init type, such as USER_DIFFERENCE, are created without one.
				switch (varDefine.InitType)
				{
					case VarInitType.NONE:
					case VarInitType.FIXED:
						var.VarValue = varDefine.InitAbstractVal;
						break;
					default:
						break;
				}
				variables.Add(var);
			}
			customVariableManager.InitAllCustomVariables(variables, isReset);
		}

		/// <summary>
		/// 获取可自定义设置参数的变量列表
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="taskId">任务ID</param>
		/// <param name="formulaSchemeIds">任务所包含的【接受公式方案】Ids</param>
		/// <param name="formIds">任务所包含的报表Ids</param>
		/// <remarks>这里的逻辑和公式编辑界面提供的【获取可自定义设置参数的变量列表】保持一致</remarks>
		public static HashSet<string> GetVarCodesForSetting(IContext context, int taskId, List<int> formulaSchemeIds, List<int> formIds)
		{
			HashSet<string> varCodeSet = new HashSet<string>();
			var dataAssist = DefaultDataAccessProvider.NewDataAssist(context);

			ICollection<string> varCodes;
			// Every scheme is paired with every form, and the codes are merged into one set. Empty
			// lists give an empty result.
			foreach (int schemeId in formulaSchemeIds)
			{
				foreach (int formId in formIds)
				{
					varCodes = dataAssist.GetVarCodesInFormScheme(taskId, schemeId, formId, true);
					if (varCodes != null)
					{
						foreach (string varCode in varCodes)
						{
							if (!varCodeSet.Contains(varCode))
							{
								varCodeSet.Add(varCode);
							}
						}
					}
				}
			}
			if (varCodeSet.Count > 0)
			{
				// Codes are always checked with the runtime controller, and only USER_DIFFERENCE
				// variables are kept.
				IFormulaVarRuntimeController varRuntimeController = FormulaVarManagerFactory.NewInstance().GetRuntimeController();
				HashSet<string> formulaSettingVarCodeSet = new HashSet<string>();
				foreach (String varCode in varCodeSet)
				{
					FormulaVarDefine var = varRuntimeController.GetVar(varCode, taskId);
					if (var != null && var.InitType == VarInitType.USER_DIFFERENCE)
					{
						formulaSettingVarCodeSet.Add(varCode);
					}
				}
				return formulaSettingVarCodeSet;
			}
			else
			{
				return new HashSet<string>();
			}
		}

		/// <summary>
		/// 设置自定义变量的值
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="taskId">任务ID</param>
		/// <param name="varValues">自定义变量值存放的Map - 变量名, 变量值</param>
		/// <exception cref="ROLDataException">没有找到变量时抛出异常</exception>
		public static void SetVariablesValues(IContext context, int taskId, Dictionary<string, string> varValues)
		{
			// A null or empty map does nothing.
			if (varValues == null || varValues.Count == 0) { return; }

			List<CustomerFormulaVar> customerFormulaVars = new List<CustomerFormulaVar>(varValues.Count);
			IFormulaVarRuntimeController vcontroller = FormulaVarManagerFactory.NewInstance().GetRuntimeController();
			FormulaVarDefine define;
			CustomerFormulaVar customerVar;

			foreach (var var in varValues)
			{
				// An unknown code throws before any value is applied, so a map with one bad entry
				// changes nothing.
				define = vcontroller.GetVar(var.Key, taskId);
				if (define == null)
				{
					throw new ROLDataException(string.Format("公式变量【{0}】不存在。", var.Key));
				}
				customerVar = new CustomerFormulaVar(define);
				customerVar.Value = var.Value;
				customerFormulaVars.Add(customerVar);
			}
			SetVariablesValues(context, taskId, customerFormulaVars);
		}

		/// <summary>
		/// 设置自定义变量的值CustomerFormulaVar对象
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="taskId">任务ID</param>
		/// <param name="customerFormulaVars">自定义变量值集合</param>
		/// <exception cref="ROLDataException">没有找到变量时抛出异常</exception>
		public static void SetVariablesValues(IContext context, int taskId, ICollection<CustomerFormulaVar> customerFormulaVars)
		{
			if (customerFormulaVars == null || customerFormulaVars.Count == 0) { return; }
			List<CustomerFormulaVar> customerVars = new List<CustomerFormulaVar>(customerFormulaVars);
			var formulaVarQueryController = FormulaVarManagerFactory.NewInstance().GetRuntimeController();

			//查询所有变量合并变量自身参数设置(优化性能)
			var variableManager = Context.GetRolContext(context).CustomVariables;
			// The context's variables are refreshed from runtime definitions, without reset,
			// before values are applied.
			InitCustomVariables(variableManager, taskId, false);

			Dictionary<string, CustomerFormulaVar> customerVarMap = new Dictionary<string, CustomerFormulaVar>(customerVars.Count);
			foreach (CustomerFormulaVar customerVar in customerVars)
			{
				// Keys are upper-cased so matching ignores case. Two entries that differ only in
				// case make Add throw ArgumentException.
				customerVarMap.Add(customerVar.VarCode.ToUpper(), customerVar);
			}
			CustomerFormulaVar tempVar;
			string varCode;
			FormulaVarDefine formulaVar;
			//以变量自身属性的设置为准
			foreach (Variable customVar in variableManager)
			{
				// Only variables already in the manager are visited; supplied codes with no
				// matching variable are ignored.
				varCode = customVar.VarName.ToUpper();
				if (customerVarMap.TryGetValue(varCode, out tempVar))
				{
					customVar.VarValue = tempVar.AbstractValue;
				}
				else
				{
					formulaVar = formulaVarQueryController.GetVar(varCode, taskId);
					// A variable that was not supplied returns to its initial value, unless it is
					// USER_DIFFERENCE, in which case it keeps its current value.
					if (formulaVar != null && formulaVar.InitType != VarInitType.USER_DIFFERENCE)
					{
						customVar.VarValue = formulaVar.InitAbstractVal;
					}
				}
			}
		}


		/// <summary>
		/// 重置自定义变量，即所有变量都设置为默认值
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="taskId">任务ID</param>
		public static void ReleaseVariableValues(IContext context, int taskId)
		{
			var variableManager = Context.GetRolContext(context).CustomVariables;
			// isReset is true here, so the variables are re-initialised from their definitions
			// regardless of their current values.
			InitCustomVariables(variableManager, taskId, false, true);
		}
	}
}
