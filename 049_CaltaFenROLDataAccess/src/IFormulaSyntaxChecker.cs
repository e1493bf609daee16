/*
 * Every check returns a bool and reports the problem through an out parameter, as either a message
 * string or an Exception. The formId overloads check an expression in the context of one form.
 * GetParserExpression returns the parsed Expression node.
 */
using System;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 公式语法检查器：检查各类公式表达式的语法，出错时给出错误信息
    /// </summary>
    public interface IFormulaSyntaxChecker
    {
        bool CheckBalanceSyntax(string expression, string adjustItems, out string errorMsg);

        bool CheckBalanceSyntax(string expression, string adjustItems, out Exception error);

        bool CheckCalculateSyntax(string expression, out string errorMsg);

        bool CheckCalculateSyntax(string expression, out Exception error);

        bool CheckCheckSyntax(string expression, string dataItems, out string errorMsg);

        bool CheckCheckSyntax(string expression, string dataItems, out Exception error);

        /// <summary>
        /// Condition checks have only the string-message form, with or without a formId.
        /// </summary>
        bool CheckConditionSyntax(string expression, out string errorMsg);

        bool CheckEvaluateSyntax(string expression, out string errorMsg);

        bool CheckEvaluateSyntax(string expression, out Exception error);

        /// <summary>
        /// The anal variants take an analTaskId and report only through an Exception.
        /// </summary>
        bool CheckAnalFilterSyntax(string expression, int analTaskId, out Exception exception);

        bool CheckAnalFetchSyntax(string expression, int analTaskId, out Exception exception);

        /// <summary>
        /// All formId overloads report errors as message strings only.
        /// </summary>
        bool CheckBalanceSyntax(int formId, string expression, string adjustItems, out string errorMsg);

        bool CheckCalculateSyntax(int formId, string expression, out string errorMsg);

        bool CheckCheckSyntax(int formId, string expression, string dataItems, out string errorMsg);

        bool CheckConditionSyntax(int formId, string expression, out string errorMsg);

        bool CheckEvaluateSyntax(int formId, string expression, out string errorMsg);

        /// <summary>
        /// Returns the parsed node tree instead of a pass or fail result.
        /// </summary>
        Expression GetParserExpression(string expression);

        Expression GetParserExpression(int formId, string expression);
    }
}
