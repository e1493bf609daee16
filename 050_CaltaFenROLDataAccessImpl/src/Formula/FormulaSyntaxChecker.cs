/*
 * Checks the syntax of balance, calculation, check, condition and evaluation formulas, and of
 * analysis-task filter and fetch formulas, by parsing them and reporting any parse exception
 * instead of throwing. The constructor builds one parser for a task, registers environment and
 * custom variables on it and remembers the form code. Every check sets the parser's
 * DefaultGroupName first, to that stored code or, in the formId overloads, to that form's code,
 * because the shared parser keeps whatever the previous call left. Analysis checks build a fresh
 * parser per call.
 */
using System;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.@var;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// 公式语法检查器，ROL特有实现（考虑任务类型）
    /// 
    /// 该类型所有方法在多个线程间不安全，因为其中引用了一个共用的DefinitionsCache。
    /// </summary>
    sealed class FormulaSyntaxChecker : IFormulaSyntaxChecker
    {
        /// <summary>
        /// Requires a ROL context whose compiled cache is a DefinitionsCache; the cast throws
        /// otherwise.
        /// </summary>
        internal FormulaSyntaxChecker(IContext context, int taskId, int formId)
        {
            ROLContext roleContext = CaltaFen.Nep.Context.GetRolContext(context);
            DefinitionsCache cache = (DefinitionsCache)roleContext.Instance.CompiledCache;

            Parser parser = cache.CreateFormulaParserEBDA(taskId, false);
            VariableManager envVars = roleContext.EnvVariables;
            VariableManager customVars = roleContext.CustomVariables;

            // 初始化自定义变量及环境变量（如果是月度任务的话要初始化额外的）
            CustomVariableManagerEx.InitCustomVariables(customVars, taskId, false);
            parser.registerPriorityDataFinder(envVars);
            parser.registerPriorityDataFinder(customVars);
            // For month tasks, extra month variables are initialised on the envVars instance
            // registered just above.
            if (cache.IsMonthTask(taskId))
            {
                EnvironmentVariables.InitMonthVariables(envVars);
            }

            _cache = cache;
            _parser = parser;

            // Only a positive formId of an existing form sets _formCode; otherwise it stays null
            // and the form-less checks parse with no default group.
            if (formId > 0)
            {
                FormDefine form = cache.ViewDefinitions.FindForm(formId);
                if (form != null)
                    _formCode = form.Code;
            }
        }

        #region IFormulaSyntaxChecker 成员

        /// <summary>
        /// Balance checks call parseCheckExpression with adjustItems as the item list, the same
        /// call CheckCheckSyntax makes; on failure only the exception message is returned.
        /// </summary>
        public bool CheckBalanceSyntax(string expression, string adjustItems, out string errorMsg)
        {
            // Set on every call because the parser is shared: an earlier formId overload may have
            // left another form's code in DefaultGroupName.
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCheckExpression(expression, adjustItems);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Same as the overload above, but hands back the whole exception so its type and stack are
        /// kept.
        /// </summary>
        public bool CheckBalanceSyntax(string expression, string adjustItems, out Exception error)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCheckExpression(expression, adjustItems);
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// Calculation formulas go through parseCalcExpression; success returns true with a null
        /// message.
        /// </summary>
        public bool CheckCalculateSyntax(string expression, out string errorMsg)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCalcExpression(expression);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Exception-returning form of the calculation check above.
        /// </summary>
        public bool CheckCalculateSyntax(string expression, out Exception error)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCalcExpression(expression);
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// Check formulas are parsed with dataItems as the item list.
        /// </summary>
        public bool CheckCheckSyntax(string expression, string dataItems, out string errorMsg)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCheckExpression(expression, dataItems);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Exception-returning form of the check-formula check above.
        /// </summary>
        public bool CheckCheckSyntax(string expression, string dataItems, out Exception error)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCheckExpression(expression, dataItems);
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// Condition formulas use parseCondExpression; this checker offers only message-returning
        /// overloads for them.
        /// </summary>
        public bool CheckConditionSyntax(string expression, out string errorMsg)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCondExpression(expression);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Evaluation formulas use parseEvalExpression.
        /// </summary>
        public bool CheckEvaluateSyntax(string expression, out string errorMsg)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseEvalExpression(expression);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Exception-returning form of the evaluation check above.
        /// </summary>
        public bool CheckEvaluateSyntax(string expression, out Exception error)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseEvalExpression(expression);
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// Analysis filters are parsed as condition expressions with a parser built for the
        /// analysis task and its source task, not the shared parser, so DefaultGroupName plays no
        /// part.
        /// </summary>
        public bool CheckAnalFilterSyntax(string expression, int analTaskId, out Exception exception)
        {
            TaskDefine taskDefine = _cache.ViewDefinitions.FindTask(analTaskId);

            // Unlike parse errors, an unknown task or a task without UseAnal throws
            // ArgumentException rather than returning false; for analTaskId 12 the first message
            // reads 任务【12】不存在。
            if (taskDefine == null)
            {
                throw new ArgumentException(string.Format("任务【{0}】不存在。", analTaskId) );
            }

            if (!taskDefine.UseAnal)
            {
                throw new ArgumentException(string.Format("任务【{0}】不是分析任务。", analTaskId));
            }

            // The analysis task names its source task, and the parser is built from both ids.
            int originTaskId = taskDefine.AnalSoureTaskId;
            Parser parser = _cache.CreateAnalParser(analTaskId, originTaskId);
            try
            {
                parser.parseCondExpression(expression);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Fetch formulas for an analysis task are parsed as calculation expressions, with the same
        /// task checks and per-call parser as CheckAnalFilterSyntax.
        /// </summary>
        public bool CheckAnalFetchSyntax(string expression, int analTaskId, out Exception exception)
        {
            TaskDefine taskDefine = _cache.ViewDefinitions.FindTask(analTaskId);

            if (taskDefine == null)
            {
                throw new ArgumentException(string.Format("任务【{0}】不存在。", analTaskId));
            }

            if (!taskDefine.UseAnal)
            {
                throw new ArgumentException(string.Format("任务【{0}】不是分析任务。", analTaskId));
            }

            int originTaskId = taskDefine.AnalSoureTaskId;
            Parser parser = _cache.CreateAnalParser(analTaskId, originTaskId);
            try
            {
                parser.parseCalcExpression(expression);
                exception = null;
                return true;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// The formId overloads resolve the group name per call: a positive formId sets that form's
        /// code, or null when no form is found, and 0 or less clears it. The value then stays on
        /// the shared parser until the next call changes it.
        /// </summary>
        public bool CheckBalanceSyntax(int formId, string expression, string adjustItems, out string errorMsg)
        {
            // Only an alias of the shared field; no separate parser is created.
            Parser parser = _parser;
            if (formId > 0)
            {
                FormDefine formDefine = _cache.ViewDefinitions.FindForm(formId);
                // A positive formId with no matching form clears the name rather than falling back
                // to _formCode.
                parser.DefaultGroupName = formDefine != null ? formDefine.Code : null;
            }
            else
            {
                // Cleared explicitly, since otherwise the name from the previous call would stay.
                parser.DefaultGroupName = null;
            }

            try
            {
                parser.parseCheckExpression(expression, adjustItems);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Calculation check with a per-call form, via parseCalcExpression.
        /// </summary>
        public bool CheckCalculateSyntax(int formId, string expression, out string errorMsg)
        {
            Parser parser = _parser;
            if (formId > 0)
            {
                FormDefine formDefine = _cache.ViewDefinitions.FindForm(formId);
                parser.DefaultGroupName = formDefine != null ? formDefine.Code : null;
            }
            else
            {
                parser.DefaultGroupName = null;
            }

            try
            {
                parser.parseCalcExpression(expression);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Check-formula check with a per-call form, passing dataItems.
        /// </summary>
        public bool CheckCheckSyntax(int formId, string expression, string dataItems, out string errorMsg)
        {
            Parser parser = _parser;
            if (formId > 0)
            {
                FormDefine formDefine = _cache.ViewDefinitions.FindForm(formId);
                parser.DefaultGroupName = formDefine != null ? formDefine.Code : null;
            }
            else
            {
                parser.DefaultGroupName = null;
            }

            try
            {
                parser.parseCheckExpression(expression, dataItems);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Condition check with a per-call form, via parseCondExpression.
        /// </summary>
        public bool CheckConditionSyntax(int formId, string expression, out string errorMsg)
        {
            Parser parser = _parser;
            if (formId > 0)
            {
                FormDefine formDefine = _cache.ViewDefinitions.FindForm(formId);
                parser.DefaultGroupName = formDefine != null ? formDefine.Code : null;
            }
            else
            {
                parser.DefaultGroupName = null;
            }

            try
            {
                parser.parseCondExpression(expression);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Evaluation check with a per-call form, via parseEvalExpression.
        /// </summary>
        public bool CheckEvaluateSyntax(int formId, string expression, out string errorMsg)
        {
            Parser parser = _parser;
            if (formId > 0)
            {
                FormDefine formDefine = _cache.ViewDefinitions.FindForm(formId);
                parser.DefaultGroupName = formDefine != null ? formDefine.Code : null;
            }
            else
            {
                parser.DefaultGroupName = null;
            }

            try
            {
                parser.parseEvalExpression(expression);
                errorMsg = null;
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the parsed Expression, or null when parsing throws, so callers cannot tell why
        /// it failed.
        /// </summary>
        public Expression GetParserExpression(string expression)
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                Expression express = _parser.parseExpression(expression);
                return express;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same group-name resolution as the other formId overloads, then parseExpression; any
        /// exception gives null.
        /// </summary>
        public Expression GetParserExpression(int formId, string expression)
        {
            Parser parser = _parser;
            if (formId > 0)
            {
                FormDefine formDefine = _cache.ViewDefinitions.FindForm(formId);
                parser.DefaultGroupName = formDefine != null ? formDefine.Code : null;
            }
            else
            {
                parser.DefaultGroupName = null;
            }

            try
            {
                Expression express = parser.parseExpression(expression);
                return express;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Held for the checker's lifetime. The parser and its DefaultGroupName are shared by all
        /// calls, so one instance should not serve concurrent checks.
        /// </summary>
        readonly DefinitionsCache _cache;
        readonly Parser _parser;
        readonly string _formCode;
    }
}
