/*
 * Serves expression variables from a set loaded up front, keyed by upper-cased name so that
 * lookups ignore case. InitAllCustomVariables fills the inherited _variables map, and find and
 * findItem read from it. Adding, removing or creating variables one at a time throws
 * NotSupportedException. The designer subclass adds nothing, and CustomVariableException builds a
 * message that includes the variable name.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.var;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.DataAccess.Impl.Var
{
    /// <summary>
    /// 自定义表达式变量管理器。
    /// </summary>
    public class CustomVariableManager : VariableManager
    {
        #region 构造&初始化
        /// <summary>
        /// 初始化自定义变量集合<br/>
        /// 重复的变量以第一个遇到的为准。
        /// </summary>
        /// <param name="variablesInTask">任务内需要的自定义变量集合</param>
        /// <remarks>
        /// 调度/运行引擎：3.6.4变量初始化缓存，搜索和赋值；2016.12.6，格式标准化；
        /// -来自独立公式计算CustomVariableManager.initCustomVariables方法
        /// </remarks>
        public void InitAllCustomVariables(ICollection<Variable> variablesInTask)
        {
            // Passing false keeps any variable already cached under the same name.
            this.InitAllCustomVariables(variablesInTask, false);
        }

        /// <summary>
        /// 初始化自定义变量集合（支持强制刷新已缓存的变量）
        /// </summary>
        /// <param name="variablesInTask">任务内需要的自定义变量集合</param>
        /// <param name="isReplace">是否强制刷新已缓存的变量，true表示强制刷新</param>
        /// <remarks>
        /// 调度/运行引擎：3.6.4变量初始化缓存，搜索和赋值；2016.12.6，格式标准化；
        /// -来自独立公式计算CustomVariableManager.initCustomVariables方法
        /// </remarks>
        public void InitAllCustomVariables(ICollection<Variable> variablesInTask, bool isReplace)
        {
            // Null or empty input leaves the map unchanged.
            if (variablesInTask == null || variablesInTask.Count == 0)
                return;

            string varNameInUpper;
            foreach (Variable v in variablesInTask)
            {
                varNameInUpper = v.VarName.ToUpper();
                // With isReplace false, names ABC and abc in one call both map to key ABC and the
                // first seen is kept; with true, the last one seen wins.
                if ((this._variables.ContainsKey(varNameInUpper) == false) || isReplace)
                { //变量不存在或强制刷新
                    _variables[varNameInUpper] = v;
                }
            }
        }
        #endregion

        #region VariableManager成员
        public override void add(Variable variable)
        {
            throw new NotSupportedException("不支持此方法。");
        }

        public override Variable remove(string varName)
        {
            throw new NotSupportedException("不支持此方法。");
        }

        public override Variable find(string varName)
        {
            // The name is upper-cased the same way as on loading, so keys match; an unknown name
            // leaves var null, which is returned.
            varName = varName.ToUpper();
            Variable var;
            _variables.TryGetValue(varName, out var);
            return var;
        }

        public override Variable findOrCreate(string varName)
        {
            throw new NotSupportedException("不支持此方法。");
        }

        public override DynamicDataNode findItem(Int32 taskTag, String groupName, String itemName, String defaultGroupName)
        {
            Variable var;
            // Only an unqualified name, with task tag 0 and no group, is looked up;
            // defaultGroupName is ignored, and each hit is wrapped in a new CustomVariableNode.
            if ((taskTag == 0) && (groupName == null) &&
                _variables.TryGetValue(itemName.ToUpper(), out var))
            {
                return new CustomVariableNode(var);
            }
            else
            {
                return null;
            }
        }

        #endregion
    }

    /// <summary>
    /// 设计器用自定义表达式变量存取器。
    /// </summary>
    public class DesignCustomVariableManager : CustomVariableManager
    {
    }

    /// <summary>
    /// 自定义表达式变量异常
    /// </summary>
    public class CustomVariableException : System.ApplicationException
    {
        public CustomVariableException(string msg, string varCode)
            : base(string.Format("{0},变量名:【{1}】。", msg, varCode)) { }

        public CustomVariableException(string msg, string varCode, System.Exception inner)
            : base(string.Format("{0},变量名:【{1}】。", msg, varCode), inner) { }
    }
}
