/*
 * Registry of the functions and operators available to the parser. Functions are keyed by name
 * without regard to case, and a later registration replaces an earlier one. Operators keep their
 * registration order, and a replacement takes the old entry's slot. Clone copies both tables, so
 * one syntax can be extended without changing another that shares the same function and operator
 * objects.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.functions;
using com.miletra.expression.operators;

namespace com.miletra.expression.parsing
{
    /// <summary>
    /// 解析器可用的函数表，函数名不区分大小写；以及解析器接受的运算符表（按登记顺序）。
    /// </summary>
    public class ExpressionSyntax
    {
        /// <summary>
        /// The OrdinalIgnoreCase comparer makes SUM and sum the same key for lookup, replacement
        /// and removal.
        /// </summary>
        private readonly Dictionary<string, Function> _functions = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);

        private readonly List<Operator> _operators = new List<Operator>();

        /// <summary>注册函数，同名的函数被替换</summary>
        public void registerFunction(Function function)
        {
            // The indexer overwrites silently, so re-registering a name swaps the function in
            // place.
            _functions[function.Name] = function;
        }

        public bool UnregisterFunction(string name)
        {
            return _functions.Remove(name);
        }

        public bool UnregisterFunction(Function function)
        {
            return _functions.Remove(function.Name);
        }

        /// <summary>按名称找函数，没有时为 null</summary>
        public Function findFunction(string name)
        {
            Function f;
            // TryGetValue leaves f null on a miss, so no exception is thrown for an unknown name.
            _functions.TryGetValue(name, out f);
            return f;
        }

        /// <summary>把所有函数加入 functions（按名称排序）</summary>
        public void listFunctions(List<Function> functions)
        {
            List<Function> all = new List<Function>(_functions.Values);
            // Dictionary order is not meaningful, so the list is sorted by name, ignoring case.
            // The result is appended to the caller's list, and existing entries are kept.
            all.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
            functions.AddRange(all);
        }

        /// <summary>登记运算符，同写法的运算符被替换</summary>
        public void registerOperator(Operator oper)
        {
            // Names are matched without regard to case, as for functions. A replacement keeps the
            // old slot, so the order of the other operators stays the same.
            int index = _operators.FindIndex(o => string.Equals(o.Name, oper.Name, StringComparison.OrdinalIgnoreCase));
            if (index >= 0)
                _operators[index] = oper;
            else
                _operators.Add(oper);
        }

        /// <summary>把所有运算符按登记顺序加入 operators</summary>
        public void listOperators(List<Operator> operators)
        {
            operators.AddRange(_operators);
        }

        /// <summary>复制一份函数表与运算符表</summary>
        public ExpressionSyntax Clone()
        {
            ExpressionSyntax copy = new ExpressionSyntax();
            // The tables are new, but the Function and Operator objects are the same references.
            // Registering or removing on the copy does not affect the original.
            foreach (KeyValuePair<string, Function> pair in _functions)
                copy._functions.Add(pair.Key, pair.Value);
            copy._operators.AddRange(_operators);
            return copy;
        }
    }
}
