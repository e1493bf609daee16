/*
 * Implements the two summarizing methods, RollUp and Cube, as a class-based enum. Each item maps
 * to the data-access SummarizingMethod member of the same name. The static constructor fills a
 * dictionary of upper-cased names that parses text, while ValueOf(ESummarizingMethod) and the
 * Instance extension map the plain enum to the same static instances. DQ_SetSummarizingMethodNode
 * parses its argument through TryValueOf. The class shares its simple name with the data-access
 * type, so that type is written fully qualified here.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums
{
    internal abstract class SummarizingMethod : IEnumItem
    {
        #region items

        private class EI_RollUp : SummarizingMethod
        {
            private EI_RollUp()
                : base(ESummarizingMethod.RollUp)
            {
            }

            public override string Name
            {
                get { return "RollUp"; }
            }

            public override string Title
            {
                // Title equals Name for both items, and only names are indexed, so no alternative
                // spelling is recognized.
                get { return "RollUp"; }
            }

            /// <summary>
            /// The fully qualified name is required because inside this class SummarizingMethod
            /// refers to the class itself.
            /// </summary>
            internal override CaltaFen.ROL.DataAccess.SummarizingMethod ToDataAccessSummarizingMethod()
            {
                return CaltaFen.ROL.DataAccess.SummarizingMethod.RollUp;
            }

            internal static readonly EI_RollUp Instance = new EI_RollUp();
        }

        private class EI_Cube : SummarizingMethod
        {
            private EI_Cube()
                : base(ESummarizingMethod.Cube)
            {
            }

            public override string Name
            {
                get { return "Cube"; }
            }

            public override string Title
            {
                get { return "Cube"; }
            }

            internal override CaltaFen.ROL.DataAccess.SummarizingMethod ToDataAccessSummarizingMethod()
            {
                return CaltaFen.ROL.DataAccess.SummarizingMethod.Cube;
            }

            internal static readonly EI_Cube Instance = new EI_Cube();
        }

        #endregion

        internal static readonly SummarizingMethod RollUp = EI_RollUp.Instance;
        internal static readonly SummarizingMethod Cube = EI_Cube.Instance;

        private static readonly Dictionary<string, SummarizingMethod> _forParsing;

        protected readonly ESummarizingMethod _value;

        static SummarizingMethod()
        {
            _forParsing = new Dictionary<string, SummarizingMethod>();
            // The dictionary holds two keys, "ROLLUP" and "CUBE".
            _forParsing.Add(RollUp.Name.ToUpper(), RollUp);
            _forParsing.Add(Cube.Name.ToUpper(), Cube);
        }

        internal static SummarizingMethod ValueOf(string value)
        {
            SummarizingMethod item;
            // "cube" is upper-cased to "CUBE" and returns Cube. Null input throws before the
            // lookup, and unknown text raises ArgumentException.
            if (_forParsing.TryGetValue(value.ToUpper(), out item))
            {
                return item;
            }
            throw new ArgumentException("无法识别的合计方法：" + value);
        }

        internal static bool TryValueOf(string value, out SummarizingMethod summarizingMethod)
        {
            // Returns false and leaves summarizingMethod null on no match, which
            // DQ_SetSummarizingMethodNode turns into an ExpressionException.
            return _forParsing.TryGetValue(value.ToUpper(), out summarizingMethod);
        }

        internal static SummarizingMethod ValueOf(ESummarizingMethod value)
        {
            // Both named members return their static instance. Any other value reaches the
            // ArgumentException.
            switch (value)
            {
                case ESummarizingMethod.RollUp:
                    return RollUp;
                case ESummarizingMethod.Cube:
                    return Cube;
            }
            throw new ArgumentException("无法识别的合计方法枚举值：" + value);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="value"></param>
        protected SummarizingMethod(ESummarizingMethod value)
        {
            _value = value;
        }

        public abstract string Name { get; }

        public abstract string Title { get; }

        internal abstract CaltaFen.ROL.DataAccess.SummarizingMethod ToDataAccessSummarizingMethod();
    }

    internal static class SummarizingMethodExtensions
    {
        /// <summary>
        /// Lets an ESummarizingMethod be converted as value.Instance(), delegating to ValueOf.
        /// </summary>
        internal static SummarizingMethod Instance(this ESummarizingMethod summarizingMethod)
        {
            return SummarizingMethod.ValueOf(summarizingMethod);
        }
    }
}
