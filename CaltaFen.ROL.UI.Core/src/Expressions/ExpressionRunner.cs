/*
 * Turns an expression string into actions and runs them in order. Split breaks the text into
 * single expressions, the provider turns each one into an action, and Run drives each action
 * through Action, Finish and an optional stop check. An exception is reported to the failing
 * action and then rethrown, so the remaining expressions do not run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Core.Action;

namespace CaltaFen.ROL.UI.Expressions
{
    /// <summary>
    /// 执行表达式串：逐条交给动作提供器生成动作并执行。
    /// 表达式之间以分号或换行分隔；整串为 JSON 数组时，数组的每个元素是一条表达式。
    /// </summary>
    public static class ExpressionRunner
    {
        /// <summary>执行表达式串。</summary>
        /// <param name="expressions">表达式串</param>
        /// <param name="provider">动作提供器</param>
        /// <param name="context">上下文</param>
        public static void Run(String expressions, IActionProvider provider, IContext context)
        {
            foreach (var expression in Split(expressions))
            {
                var action = provider.NewAction(expression);
                // A null action means the provider chose to skip this expression.
                if (action == null) continue;
                try
                {
                    action.Action(context);
                }
                catch (Exception ex)
                {
                    action.Error(context, ex);
                    // Finish is never called for an action that threw.
                    throw;
                }
                action.Finish(context);
                // Example: if the second of three actions has a NextBetween whose Continue returns
                // false, that action gets Termination and the third never runs.
                if (action.NextBetween != null && !action.NextBetween.Continue(context))
                {
                    action.Termination(context);
                    return;
                }
            }
        }

        /// <summary>
        /// 拆分表达式串。引号内与括号内的分隔符不拆分。
        /// </summary>
        public static List<String> Split(String expressions)
        {
            var result = new List<String>();
            if (String.IsNullOrEmpty(expressions)) return result;
            var text = expressions.Trim();
            var separators = ";\r\n";
            // Example: ["a.Load","b.Save"] is split on commas only and yields "a.Load" and
            // "b.Save" with their quote characters kept, while a.Load; b.Save is split on the
            // semicolon.
            if (text.Length >= 2 && text[0] == '[' && text[text.Length - 1] == ']')
            {
                text = text.Substring(1, text.Length - 2);
                separators = ",";
            }

            var current = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                // Inside quotes every character is kept, and a backslash also keeps the character
                // after it, so an escaped quote does not end the string.
                if (quote != '\0')
                {
                    current.Append(c);
                    if (c == '\\' && i + 1 < text.Length)
                    {
                        current.Append(text[++i]);
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }
                    continue;
                }
                if (c == '"' || c == '\'')
                {
                    quote = c;
                }
                else if (c == '{' || c == '[' || c == '(')
                {
                    depth++;
                }
                else if (c == '}' || c == ']' || c == ')')
                {
                    // All bracket kinds share one depth counter, so separators inside (...), [...]
                    // or {...} stay in the current expression; for example, c.d(1;2) stays whole.
                    depth--;
                }
                else if (depth == 0 && separators.IndexOf(c) >= 0)
                {
                    Add(result, current);
                    continue;
                }
                current.Append(c);
            }
            // Flushes the last piece; Add drops empty pieces, such as the one between ";;".
            Add(result, current);
            return result;
        }

        private static void Add(List<String> result, StringBuilder current)
        {
            var item = current.ToString().Trim();
            if (item.Length > 0) result.Add(item);
            current.Length = 0;
        }
    }
}
