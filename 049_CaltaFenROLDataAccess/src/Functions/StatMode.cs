/*
 * Models the five statistic modes (average, count, maximum, minimum and sum) as a closed set of
 * singleton objects. Each mode is a private nested sealed subclass with one instance. Each one
 * carries an English name, a Chinese title and its EStatMode value, and dispatches to its own
 * method on an IStatModeVisitor. The static constructor indexes every name and title for Parse and
 * TryParse, while ValueOf and the Instance extension map an enum value to its singleton. Because
 * each mode has exactly one instance, modes can be compared by reference.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Functions
{
    /// <summary>统计方式。</summary>
    public abstract class StatMode
    {
        /// <summary>平均值（根据需要该值可能指 SUM/COUNT ）。</summary>
        public static readonly StatMode Avg = EI_Avg.Instance;

        /// <summary>计数。</summary>
        public static readonly StatMode Count = EI_Count.Instance;

        /// <summary>最大值。</summary>
        public static readonly StatMode Max = EI_Max.Instance;

        /// <summary>最小值。</summary>
        public static readonly StatMode Min = EI_Min.Instance;

        /// <summary>求和。</summary>
        public static readonly StatMode Sum = EI_Sum.Instance;

        /// <summary>名字/标题到统计方式实例的字典。</summary>
        private static readonly Dictionary<string, StatMode> _forParsing;

        /// <summary>获取该统计方式的英文名（与 <see cref="EStatMode"/> 项的名字一致）。</summary>
        public abstract string Name { get; }

        /// <summary>获取该统计方式的中文标题。</summary>
        public abstract string Title { get; }

        /// <summary>派发访问者。</summary>
        public abstract T DoVisit<T>(IStatModeVisitor<T> visitor);

        /// <summary>
        /// Static field initialisers run before this body, so Avg through Sum are already set when
        /// the table is built. Keys are upper-cased, and Chinese titles pass through ToUpper
        /// unchanged. Dictionary.Add throws on a duplicate key, so no two modes may share a name or
        /// title once upper-cased.
        /// </summary>
        static StatMode()
        {
            _forParsing = new Dictionary<string, StatMode>();
            _forParsing.Add(Avg.Name.ToUpper(), Avg);
            _forParsing.Add(Count.Name.ToUpper(), Count);
            _forParsing.Add(Max.Name.ToUpper(), Max);
            _forParsing.Add(Min.Name.ToUpper(), Min);
            _forParsing.Add(Sum.Name.ToUpper(), Sum);
            // Titles go into the same table as names, so both 'SUM' and '求和' resolve to Sum.
            _forParsing.Add(Avg.Title.ToUpper(), Avg);
            _forParsing.Add(Count.Title.ToUpper(), Count);
            _forParsing.Add(Max.Title.ToUpper(), Max);
            _forParsing.Add(Min.Title.ToUpper(), Min);
            _forParsing.Add(Sum.Title.ToUpper(), Sum);
        }

        /// <summary>
        /// The constructor is private, so only the nested classes here can derive from StatMode,
        /// which keeps the set closed to these five.
        /// </summary>
        private StatMode(EStatMode value)
        {
            _value = value;
        }

        /// <summary>获取该统计方式所映射的枚举项。</summary>
        public EStatMode Value
        {
            get { return _value; }
        }

        /// <summary>
        /// 解析获取在文本中用来表示统计方式的实例。
        /// 未识别时抛出 <see cref="ArgumentException"/>。
        /// </summary>
        /// <param name="value">文本中包含的内容。</param>
        /// <param name="className">要在异常消息中使用的类型名称。</param>
        /// <returns><paramref name="value"/> 中的统计方式所对应的实例。</returns>
        public static StatMode Parse(string value, string className)
        {
            StatMode result;
            // The input is looked up as given while the keys were stored upper-cased, so 'AVG'
            // matches and 'Avg' does not. A null value makes the dictionary throw
            // ArgumentNullException.
            if (_forParsing.TryGetValue(value, out result))
            {
                return result;
            }

            // className only shapes the message; for example, className 'X' and value 'y' give
            // 无法识别的X：y.
            throw new ArgumentException(string.Format("无法识别的{0}：{1}", className, value));
        }

        /// <summary>
        /// 尝试解析获取在文本中用来表示统计方式的实例。
        /// 解析失败时会并不抛出异常并返回 <c>false</c>，用 <paramref name="statMode"/> 返回 <c>null</c>。
        /// </summary>
        /// <param name="value">文本中包含的内容。</param>
        /// <param name="statMode">文本中用来表示统计方式的实例。</param>
        /// <returns><paramref name="value"/> 是否指代有效的统计方式。</returns>
        public static bool TryParse(string value, out StatMode statMode)
        {
            // Follows the same case rule as Parse; on failure statMode is null and no exception is
            // raised.
            return _forParsing.TryGetValue(value, out statMode);
        }

        /// <summary>获取指定映射项所成统计方式的实例。未识别时抛异常。</summary>
        /// <param name="value">映射项。</param>
        /// <param name="className">类名，用于异常消息。</param>
        /// <returns><paramref name="value"/> 所指映射项所对应的实例。</returns>
        public static StatMode ValueOf(EStatMode value, string className)
        {
            // Maps each enum member to its singleton; any other value, such as an undefined number
            // cast to EStatMode, throws ArgumentException.
            switch (value)
            {
                case EStatMode.Avg:
                    return Avg;
                case EStatMode.Count:
                    return Count;
                case EStatMode.Max:
                    return Max;
                case EStatMode.Min:
                    return Min;
                case EStatMode.Sum:
                    return Sum;
                default:
                    throw new ArgumentException(string.Format("无法识别的{0}枚举项：{1}", className, value));
            }
        }

        /// <summary>平均值（根据需要该值可能指 SUM/COUNT ）。</summary>
        private sealed class EI_Avg : StatMode
        {
            /// <summary>该类的唯一实例。</summary>
            internal static readonly EI_Avg Instance = new EI_Avg();

            /// <summary>
            /// The private constructor plus the static Instance field make this the only EI_Avg
            /// object.
            /// </summary>
            private EI_Avg()
                : base(EStatMode.Avg)
            {
                // 空
            }

            /// <summary>获取该实例的英文名。</summary>
            public override string Name
            {
                // Must equal the EStatMode member name, since the Name contract ties the two
                // together.
                get { return "Avg"; }
            }

            /// <summary>获取该实例的标题（用于显示）。</summary>
            public override string Title
            {
                get { return "平均值"; }
            }

            /// <summary>访问该实例对应的方法。</summary>
            public override T DoVisit<T>(IStatModeVisitor<T> visitor)
            {
                // Double dispatch: the visitor's DoAvg result is returned, so callers handle each
                // mode without a type test.
                return visitor.DoAvg();
            }
        }

        /// <summary>计数。</summary>
        private sealed class EI_Count : StatMode
        {
            /// <summary>该类的唯一实例。</summary>
            internal static readonly EI_Count Instance = new EI_Count();

            /// <summary>
            /// Only the static Instance field can create this object, so one EI_Count exists.
            /// </summary>
            private EI_Count()
                : base(EStatMode.Count)
            {
                // 空
            }

            /// <summary>获取该实例的英文名。</summary>
            public override string Name
            {
                get { return "Count"; }
            }

            /// <summary>获取该实例的标题（用于显示）。</summary>
            public override string Title
            {
                get { return "计数"; }
            }

            /// <summary>访问该实例对应的方法。</summary>
            public override T DoVisit<T>(IStatModeVisitor<T> visitor)
            {
                // Dispatches to DoCount, the visitor method for this mode.
                return visitor.DoCount();
            }
        }

        /// <summary>最大值。</summary>
        private sealed class EI_Max : StatMode
        {
            /// <summary>该类的唯一实例。</summary>
            internal static readonly EI_Max Instance = new EI_Max();

            private EI_Max()
                : base(EStatMode.Max)
            {
                // 空
            }

            /// <summary>获取该实例的英文名。</summary>
            public override string Name
            {
                get { return "Max"; }
            }

            /// <summary>获取该实例的标题（用于显示）。</summary>
            public override string Title
            {
                get { return "最大值"; }
            }

            /// <summary>访问该实例对应的方法。</summary>
            public override T DoVisit<T>(IStatModeVisitor<T> visitor)
            {
                // Dispatches to DoMax, the visitor method for this mode.
                return visitor.DoMax();
            }
        }

        /// <summary>最小值。</summary>
        private sealed class EI_Min : StatMode
        {
            /// <summary>该类的唯一实例。</summary>
            internal static readonly EI_Min Instance = new EI_Min();

            private EI_Min()
                : base(EStatMode.Min)
            {
                // 空
            }

            /// <summary>获取该实例的英文名。</summary>
            public override string Name
            {
                get { return "Min"; }
            }

            /// <summary>获取该实例的标题（用于显示）。</summary>
            public override string Title
            {
                get { return "最小值"; }
            }

            /// <summary>访问该实例对应的方法。</summary>
            public override T DoVisit<T>(IStatModeVisitor<T> visitor)
            {
                // Dispatches to DoMin, the visitor method for this mode.
                return visitor.DoMin();
            }
        }

        /// <summary>求和。</summary>
        private sealed class EI_Sum : StatMode
        {
            /// <summary>该类的唯一实例。</summary>
            internal static readonly EI_Sum Instance = new EI_Sum();

            private EI_Sum()
                : base(EStatMode.Sum)
            {
                // 空
            }

            /// <summary>获取该实例的英文名。</summary>
            public override string Name
            {
                get { return "Sum"; }
            }

            /// <summary>获取该实例的标题（用于显示）。</summary>
            public override string Title
            {
                get { return "求和"; }
            }

            /// <summary>访问该实例对应的方法。</summary>
            public override T DoVisit<T>(IStatModeVisitor<T> visitor)
            {
                // Dispatches to DoSum, the visitor method for this mode.
                return visitor.DoSum();
            }
        }

        /// <summary>统计方式访问者。</summary>
        public interface IStatModeVisitor<T>
    {
            /// <summary>
            /// One method per mode, so a new mode needs a method here as well as a nested class
            /// above.
            /// </summary>
            T DoAvg();
            T DoCount();
            T DoMax();
            T DoMin();
            T DoSum();
        }

        /// <summary>统计方式的值。</summary>
        protected readonly EStatMode _value;
    }

    /// <summary>
    /// Lets callers write value.Instance(className) on an EStatMode.
    /// </summary>
    static class StatModeExtensions
    {
        internal static StatMode Instance(this EStatMode statMode, string className)
        {
            // Delegates to ValueOf, so unknown values throw the same ArgumentException.
            return StatMode.ValueOf(statMode, className);
        }
    }
}
