/*
 * Checks the syntax of formula text at design time by handing it to one parser built for a task,
 * and turns any exception from the parser into a false result, with the message or the exception
 * in an out parameter. The constructor builds that parser, fills the custom variables for the
 * task, registers the environment and custom variable managers on it, adds month variables for
 * month tasks, and records the code of the given form. Every check first sets the parser's
 * DefaultGroupName, either to the stored form code or to the code of a form passed in, because all
 * checks share the one parser and the last value set stays on it. The analysis-task checks instead
 * build a separate parser on each call from the analysis task and its source task.
 */
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;
using System;
using AssemblyException = System.ArgumentException;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.FormulaParser
{
    public class DesignFormulaSyntaxChecker : IFormulaSyntaxChecker
    {
        /// <summary>
        /// Design-time definitions source that supplies the shared parser, the analysis parsers,
        /// the month-task test, and the form and task lookups used by every check.
        /// </summary>
        private readonly DesignDefinitionsProvider _cache;
        /// <summary>
        /// Single parser used by all checks except the analysis ones; each call overwrites its
        /// DefaultGroupName, so every method sets that value before parsing.
        /// </summary>
        private readonly Parser _parser;
        /// <summary>
        /// Form code used as the default group by the checks that take no formId.
        /// </summary>
        private readonly string _formCode;

        internal DesignFormulaSyntaxChecker(
            IContext context , int taskId , int formId ,
            DesignDefinitionsProvider providerCache )
        {
            _cache = providerCache ;
            ROLContext rolContext = Context.GetRolContext(context);
            // The order matters: the parser is created first, then the custom variables are
            // initialised for this task, then both variable managers are registered on the parser,
            // environment manager first.
            _parser = _cache.CreateFormulaParserEBDA(taskId, false);
            com.miletra.expression.var.VariableManager envVariables = rolContext.EnvVariables;
            com.miletra.expression.var.VariableManager customVariables = rolContext.CustomVariables;
            CustomVariableManagerEx.InitCustomVariables(customVariables, taskId, true);
            _parser.registerPriorityDataFinder(envVariables);
            _parser.registerPriorityDataFinder(customVariables);
            // Month variables are added to the environment manager only when the task is a month
            // task, so other tasks check formulas without them.
            if (_cache.IsMonthTask(taskId))
            {
                EnvironmentVariables.InitMonthVariables(envVariables);
            }
            // A formId of zero or less, or an id whose form is not found, leaves _formCode null,
            // and the checks without a formId then parse with no default group.
            if (formId > 0) // 指定表样对象
            {
                FormDefine formDefine = _cache.ViewDefinitionProvider.FindForm(formId);
                if (formDefine != null)
                {
                    _formCode = formDefine.Code;
                }
            }
        }

        #region ###############   通用文本表达式   ####################

        /// <summary>
        /// 验证平衡公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的平衡公式</param>
        /// <param name="adjustItems">平衡公式中触发调整的指标，多个指标用分号(";")隔开</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckBalanceSyntax( string expression , string adjustItems , out string errorMsg )
        {
            // This resets the group to the constructor's form code, which undoes any form set on
            // the shared parser by the formId overloads. Balance formulas go through the same
            // check-expression parse as CheckCheckSyntax, with the semicolon-separated adjust
            // items as the second argument. Any exception, not only a syntax error, yields false
            // together with its message.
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
        /// 验证平衡公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的平衡公式</param>
        /// <param name="adjustItems">平衡公式中触发调整的指标，多个指标用分号(";")隔开</param>
        /// <param name="error">错误，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckBalanceSyntax( string expression , string adjustItems , out Exception error )
        {
            // This is the same parse as the string overload, but it hands back the caught
            // exception itself, so callers keep its type and details.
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
        /// 验证计算公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的计算公式</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckCalculateSyntax( string expression , out string errorMsg )
        {
            // Calculation formulas use parseCalcExpression; a parse that returns without throwing
            // counts as valid, and its result is discarded.
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCalcExpression(expression);
                errorMsg = null;
                return true;
            }
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证计算公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的计算公式</param>
        /// <param name="error">错误，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckCalculateSyntax( string expression , out Exception error )
        {
            // This is the same calculation parse, but it reports the exception object instead of
            // its message.
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCalcExpression(expression);
                error = null;
                return true;
            }
            catch ( Exception ex )
            {
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// 验证勾稽公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的勾稽公式</param>
        /// <param name="dataItems">勾稽分析影响项</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckCheckSyntax( string expression , string dataItems , out string errorMsg )
        {
            // The body is identical to CheckBalanceSyntax: the data items take the place of the
            // adjust items in the same parse call.
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCheckExpression(expression, dataItems);
                errorMsg = null;
                return true;
            }
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证勾稽公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的勾稽公式</param>
        /// <param name="dataItems">勾稽分析影响项</param>
        /// <param name="error">错误，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckCheckSyntax( string expression , string dataItems , out Exception error )
        {
            // This is the same check-expression parse, but it returns the exception object.
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCheckExpression(expression, dataItems);
                error = null;
                return true;
            }
            catch ( Exception ex )
            {
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// 验证判断型公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的判断型公式</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckConditionSyntax( string expression , out string errorMsg )
        {
            // Condition formulas use parseCondExpression, the same parse that GetParserExpression
            // and CheckAnalFilterSyntax use.
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseCondExpression(expression);
                errorMsg = null;
                return true;
            }
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证赋值公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的赋值公式</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckEvaluateSyntax( string expression , out string errorMsg )
        {
            // Assignment formulas use parseEvalExpression; the exception overload below runs the
            // same parse.
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseEvalExpression(expression);
                errorMsg = null;
                return true;
            }
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证赋值公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="expression">被验证的赋值公式</param>
        /// <param name="error">错误，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckEvaluateSyntax( string expression , out Exception error )
        {
            _parser.DefaultGroupName = _formCode;
            try
            {
                _parser.parseEvalExpression(expression);
                error = null;
                return true;
            }
            catch ( Exception ex )
            {
                error = ex;
                return false;
            }
        }
        #endregion ###########   通用语法检查的结束  #############

        #region #############  分析任务语法检查  ##################

        /// <summary>
        /// This checks a filter for an analysis task. A missing task, or one whose UseAnal is
        /// false, is thrown as ArgumentException through the alias instead of being reported
        /// through the out parameter, so only parse failures return false. The filter is parsed as
        /// a condition.
        /// </summary>
        public bool CheckAnalFilterSyntax( string expression , int analTaskId , out Exception exception )
        {
            TaskDefine taskDefine = _cache.ViewDefinitionProvider.QueryTaskDefine(analTaskId);
            if ( taskDefine == null )
            {
                throw new AssemblyException(string.Format("任务【{0}】不存在。" , analTaskId));
            }
            if ( !taskDefine.UseAnal )
            {
                throw new AssemblyException(string.Format("任务【{0}】不是分析任务。" , analTaskId));
            }
            // The source task id comes from the analysis task's definition. Together with the
            // analysis task id, it picks the parser that CreateAnalParser builds for this call
            // alone, so the shared _parser's state is left untouched.
            int analSoureTaskId = taskDefine.AnalSoureTaskId;

            Parser parser = _cache.CreateAnalParser(analTaskId, analSoureTaskId);
            // The group name still comes from the constructor's form, not from the analysis task.
            parser.DefaultGroupName = _formCode;
            try
            {
                parser.parseCondExpression(expression);
                exception = null;
                return true;
            }
            catch ( Exception ex )
            {
                exception = ex;
                return false;
            }
        }

        /// <summary>
        /// Task validation is the same as in CheckAnalFilterSyntax, but the fetch expression is
        /// parsed as a calculation formula instead of a condition.
        /// </summary>
        public bool CheckAnalFetchSyntax( string expression , int analTaskId , out Exception exception )
        {
            TaskDefine taskDefine = _cache.ViewDefinitionProvider.QueryTaskDefine(analTaskId);
            if ( taskDefine == null )
            {
                throw new AssemblyException(string.Format("任务【{0}】不存在。" , analTaskId));
            }
            if ( !taskDefine.UseAnal )
            {
                throw new AssemblyException(string.Format("任务【{0}】不是分析任务。" , analTaskId));
            }
            int analSoureTaskId = taskDefine.AnalSoureTaskId;

            Parser parser = _cache.CreateAnalParser(analTaskId, analSoureTaskId);
            parser.DefaultGroupName = _formCode;
            try
            {
                parser.parseCalcExpression(expression);
                exception = null;
                return true;
            }
            catch ( Exception ex )
            {
                exception = ex;
                return false;
            }
        }
        #endregion ##########   分析语法检查  ##############
        #region ###############   指定上下文的文本表达式   ####################

        /// <summary>
        /// 验证平衡公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="formId">指定表样对象</param>
        /// <param name="expression">被验证的平衡公式</param>
        /// <param name="adjustItems">平衡公式中触发调整的指标，多个指标用分号(";")隔开</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckBalanceSyntax( int formId , string expression , string adjustItems , out string errorMsg )
        {
            // These formId overloads work on the shared parser, so the group name set here stays
            // on it after the call until another check sets it again.
            Parser parser = _parser;
            // For example, formId 5 with a form found parses with that form's code. formId 5 with
            // no form, or formId 0, parses with a null group name, not with the constructor's form
            // code.
            if ( formId > 0 ) // 指定表样对象
            {
                FormDefine formDefine = _cache.ViewDefinitionProvider.FindForm(formId);
                parser.DefaultGroupName = formDefine == null ? null : formDefine.Code;
            }
            else
            {
                parser.DefaultGroupName = null;
            }
            try
            {
                parser.parseCheckExpression(expression, adjustItems);
                errorMsg = null;
                return true;
            }
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证计算公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="formId">指定表样对象</param>
        /// <param name="expression">被验证的计算公式</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckCalculateSyntax( int formId , string expression , out string errorMsg )
        {
            // This uses the same group selection as the balance overload, then parses with
            // parseCalcExpression.
            Parser parser = _parser;
            if ( formId > 0 ) // 指定表样对象
            {
                FormDefine formDefine = _cache.ViewDefinitionProvider.FindForm(formId);
                parser.DefaultGroupName = formDefine == null ? null : formDefine.Code;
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
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证勾稽公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="formId">指定表样对象</param>
        /// <param name="expression">被验证的勾稽公式</param>
        /// <param name="dataItems">分析影响项</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckCheckSyntax( int formId , string expression , string dataItems , out string errorMsg )
        {
            // The group selection is as above; the data items go to the same check-expression
            // parse that the balance overload uses.
            Parser parser = _parser;
            if ( formId > 0 ) // 指定表样对象
            {
                FormDefine formDefine = _cache.ViewDefinitionProvider.FindForm(formId);
                parser.DefaultGroupName = formDefine == null ? null : formDefine.Code;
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
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证判断型公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="formId">指定表样对象</param>
        /// <param name="expression">被验证的判断型公式</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckConditionSyntax( int formId , string expression , out string errorMsg )
        {
            // The group selection is as above, then the text is parsed as a condition formula.
            Parser parser = _parser;
            if ( formId > 0 ) // 指定表样对象
            {
                FormDefine formDefine = _cache.ViewDefinitionProvider.FindForm(formId);
                parser.DefaultGroupName = formDefine == null ? null : formDefine.Code;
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
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 验证赋值公式的语法的正确性<br />
        /// 关键字可以全角或半角输入，但不区分大小写
        /// </summary>
        /// <param name="formId">指定表样对象</param>
        /// <param name="expression">被验证的赋值公式</param>
        /// <param name="errorMsg">错误消息，已经定位</param>
        /// <returns>true:验证通过;false:被验证的表达式存在语法不正确</returns>
        public bool CheckEvaluateSyntax( int formId , string expression , out string errorMsg )
        {
            // The group selection is as above, then the text is parsed as an assignment formula.
            Parser parser = _parser;
            if ( formId > 0 ) // 指定表样对象
            {
                FormDefine formDefine = _cache.ViewDefinitionProvider.FindForm(formId);
                parser.DefaultGroupName = formDefine == null ? null : formDefine.Code;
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
            catch ( Exception ex )
            {
                errorMsg = ex.Message;
                return false;
            }
        }
        #endregion ###########   指定上下文的语法检查的结束  #############

        #region #########   获取解析的表达式对象   ##############

        public Expression GetParserExpression( string expression )
        {
            // The text is parsed as a condition formula with the constructor's form as the group.
            // Any parse failure returns null instead of an error, so the caller gets no message
            // about the cause.
            _parser.DefaultGroupName = _formCode;
            try
            {
                Expression expr = _parser.parseCondExpression(expression); // 不用核对此公式返回值类型
                return expr;
            }
            catch ( Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// This is the same as the overload above, but the group comes from formId under the same
        /// null rules as the other formId overloads.
        /// </summary>
        public Expression GetParserExpression( int formId , string expression )
        {
            Parser parser = _parser;
            if ( formId > 0 ) // 指定表样对象
            {
                FormDefine formDefine = _cache.ViewDefinitionProvider.FindForm(formId);
                parser.DefaultGroupName = formDefine == null ? null : formDefine.Code;
            }
            else
            {
                parser.DefaultGroupName = null;
            }
            try
            {
                Expression expr = parser.parseCondExpression(expression); // 不用核对此公式返回值类型
                return expr;
            }
            catch ( Exception )
            {
                return null;
            }
        }
        #endregion ######    #######################
    }
}
