/*
 * Defines a closed set of target-data handling methods (Append, Replace, Plus). Each is a
 * singleton carrying a display name and an EMethod value, and a name lookup that ignores case is
 * used when parsing function arguments.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Enums
{
    internal abstract class Method
    {
        internal static readonly Method Append = new AppendMethod();
        internal static readonly Method Replace = new ReplaceMethod();
        internal static readonly Method Plus = new PlusMethod();

        /// <summary>
        /// Keys are upper-cased names. The static constructor fills this table after the three
        /// singletons exist, because static field initializers run first, in textual order.
        /// </summary>
        private static readonly Dictionary<string, Method> _forParsing = new Dictionary<string, Method>();

        static Method()
        {
            _forParsing.Add(Append.Name.ToUpper(), Append);
            _forParsing.Add(Replace.Name.ToUpper(), Replace);
            _forParsing.Add(Plus.Name.ToUpper(), Plus);
        }

        /// <summary>
        /// The private constructor keeps the set closed, since only the nested classes can derive
        /// from Method.
        /// </summary>
        private Method() { }

        internal abstract String Name { get; }
        internal abstract EMethod Value { get; }

        /// <summary>
        /// Upper-cases the input before the lookup, so "plus" and "PLUS" both give Plus. An unknown
        /// name returns false and leaves method null. A null value throws from ToUpper.
        /// </summary>
        internal static Boolean TryValueOf(String value, out Method method)
        {
            return _forParsing.TryGetValue(value.ToUpper(), out method);
        }

        private class AppendMethod : Method
        {
            internal override String Name
            {
                get { return "Append"; }
            }

            internal override EMethod Value
            {
                get { return EMethod.Append; }
            }
        }

        private class ReplaceMethod : Method
        {
            internal override String Name
            {
                get { return "Replace"; }
            }

            internal override EMethod Value
            {
                get { return EMethod.Replace; }
            }
        }

        private class PlusMethod : Method
        {
            internal override String Name
            {
                get { return "Plus"; }
            }

            internal override EMethod Value
            {
                get { return EMethod.Plus; }
            }
        }
    }
}
