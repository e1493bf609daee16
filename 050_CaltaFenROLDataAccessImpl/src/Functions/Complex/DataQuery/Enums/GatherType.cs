/*
 * Implements gather types as a class-based enum of six items: Avg, Count, Max, Min, Sum and
 * ReCalculate. Each item has an English Name, a Chinese Title and a mapping to a FieldGatherType.
 * The static constructor fills a dictionary with upper-cased names and titles, which
 * ValueOf(string) and TryValueOf use to parse text. ValueOf(EGatherType) and the Instance
 * extension map the plain enum to the same static instances. DQ_SetFieldGatherTypeNode uses
 * TryValueOf on its third argument, and ToFieldGatherType translates a chosen item for the
 * definitions layer.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums
{
    internal abstract class GatherType : IEnumItem
    {
        #region items

        private class EI_Avg : GatherType
        {
            private EI_Avg()
                : base(EGatherType.Avg)
            {
            }

            public override string Name
            {
                get { return "Avg"; }
            }

            public override string Title
            {
                get { return "平均值"; }
            }

            /// <summary>
            /// Avg maps to MEAN. Each other item maps to the member spelled like its name in upper
            /// case, for example Count to COUNT.
            /// </summary>
            internal override FieldGatherType ToFieldGatherType()
            {
                return FieldGatherType.MEAN;
            }

            internal static readonly EI_Avg Instance = new EI_Avg();
        }

        private class EI_Count : GatherType
        {
            private EI_Count()
                : base(EGatherType.Count)
            {
            }

            public override string Name
            {
                get { return "Count"; }
            }

            public override string Title
            {
                get { return "计数"; }
            }

            internal override FieldGatherType ToFieldGatherType()
            {
                return FieldGatherType.COUNT;
            }

            internal static readonly EI_Count Instance = new EI_Count();
        }

        private class EI_Max : GatherType
        {
            private EI_Max()
                : base(EGatherType.Max)
            {
            }

            public override string Name
            {
                get { return "Max"; }
            }

            public override string Title
            {
                get { return "最大值"; }
            }

            internal override FieldGatherType ToFieldGatherType()
            {
                return FieldGatherType.MAX;
            }

            internal static readonly EI_Max Instance = new EI_Max();
        }

        private class EI_Min : GatherType
        {
            private EI_Min()
                : base(EGatherType.Avg)
            {
            }

            public override string Name
            {
                get { return "Min"; }
            }

            public override string Title
            {
                get { return "最小值"; }
            }

            internal override FieldGatherType ToFieldGatherType()
            {
                return FieldGatherType.MIN;
            }

            internal static readonly EI_Min Instance = new EI_Min();
        }

        private class EI_Sum : GatherType
        {
            private EI_Sum()
                : base(EGatherType.Sum)
            {
            }

            public override string Name
            {
                get { return "Sum"; }
            }

            public override string Title
            {
                get { return "求和"; }
            }

            internal override FieldGatherType ToFieldGatherType()
            {
                return FieldGatherType.SUM;
            }

            internal static readonly EI_Sum Instance = new EI_Sum();
        }
        private class EI_ReCalculate : GatherType 
        {
		    public EI_ReCalculate():base(EGatherType.ReCalculate) { 
		    }
		    public override String Name {
			    get
                {
				    return "ReCalculate";
			    }
		    }
		    public override String Title {
			    get {
                    return "重新计算";
			    }
		    }

            internal override FieldGatherType ToFieldGatherType()
            {
                return FieldGatherType.RECALCULATE;
            }
           internal static readonly EI_ReCalculate Instance = new EI_ReCalculate();
        }
	    #endregion


        /// <summary>
        /// These fields are initialized before the static constructor body runs, which needs them
        /// to be set because it reads their Name and Title.
        /// </summary>
        internal static readonly GatherType Avg = EI_Avg.Instance;
        internal static readonly GatherType Count = EI_Count.Instance;
        internal static readonly GatherType Max = EI_Max.Instance;
        internal static readonly GatherType Min = EI_Min.Instance;
        internal static readonly GatherType Sum = EI_Sum.Instance;
        internal static readonly GatherType ReCalculate = EI_ReCalculate.Instance;

        /// <summary>
        /// Keys are the six upper-cased names plus the six Chinese titles. Adding a duplicate key
        /// would throw during type initialization.
        /// </summary>
        private static readonly Dictionary<string, GatherType> _forParsing;

        protected readonly EGatherType _value;

        static GatherType()
        {
            _forParsing = new Dictionary<string, GatherType>();
            _forParsing.Add(Avg.Name.ToUpper(), Avg);
            _forParsing.Add(Count.Name.ToUpper(), Count);
            _forParsing.Add(Max.Name.ToUpper(), Max);
            _forParsing.Add(Min.Name.ToUpper(), Min);
            _forParsing.Add(Sum.Name.ToUpper(), Sum);
            _forParsing.Add(ReCalculate.Name.ToUpper(), ReCalculate);
            // Titles are stored without ToUpper. That still matches upper-cased input, because
            // upper-casing does not alter these Chinese characters.
            _forParsing.Add(Avg.Title, Avg);
            _forParsing.Add(Count.Title, Count);
            _forParsing.Add(Max.Title, Max);
            _forParsing.Add(Min.Title, Min);
            _forParsing.Add(Sum.Title, Sum);
            _forParsing.Add(ReCalculate.Title, ReCalculate);
        }

        internal static GatherType ValueOf(string value)
        {
            GatherType item;
            // "avg" becomes "AVG" and returns Avg, and "平均值" is unchanged by upper-casing and also
            // returns Avg. Null input throws before the lookup.
            if (_forParsing.TryGetValue(value.ToUpper(), out item))
            {
                return item;
            }
            throw new ArgumentException("无法识别的聚集类型：" + value);
        }

        internal static bool TryValueOf(string value, out GatherType gatherType)
        {
            // On failure, gatherType is left null. DQ_SetFieldGatherTypeNode relies on the false
            // result to raise its own error.
            return _forParsing.TryGetValue(value.ToUpper(), out gatherType);
        }

        internal static GatherType ValueOf(EGatherType value)
        {
            // Each named member returns its static instance. Any other value falls through to the
            // ArgumentException.
            switch (value)
            {
                case EGatherType.Avg:
                    return Avg;
                case EGatherType.Count:
                    return Count;
                case EGatherType.Max:
                    return Max;
                case EGatherType.Min:
                    return Min;
                case EGatherType.Sum:
                    return Sum;
                case EGatherType.ReCalculate:
                    return ReCalculate;
            }
            throw new ArgumentException("无法识别的聚集类型枚举项：" + value);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="value"></param>
        protected GatherType(EGatherType value)
        {
            _value = value;
        }

        public abstract string Name { get; }

        public abstract string Title { get; }

        /// <summary>
        /// Each item returns one fixed FieldGatherType, and no two items here return the same
        /// member.
        /// </summary>
        internal abstract FieldGatherType ToFieldGatherType();
    }

    internal static class GatherTypeExtensions
    {
        /// <summary>
        /// Lets an EGatherType be converted as value.Instance(), with the same exceptions as
        /// ValueOf.
        /// </summary>
        internal static GatherType Instance(this EGatherType gatherType)
        {
            return GatherType.ValueOf(gatherType);
        }
    }
}
