using System;
using System.Collections;

namespace com.miletra.dna.workflow.define
{
	/// <summary>
	/// 时间事件发生的策略
	/// </summary>
    public sealed class TimeEventStrategy
    {
        /// <summary>
        /// Sealed type-safe enum pattern, because C# enums (and Java 1.4- enums) are evil.
        /// </summary>
        /// <remarks>
        /// <p>
        /// Per Josh Bloch, 'Practically all programs use enums by declaring int-based enum 
        /// constants', which compile into int values in the class file.
        /// The numerical values end up hardcoded into the class files, which are version
        /// sensitive and become brittle.
        /// Instead, use this idiom, which is robust.
        /// </p>
        /// </remarks>
        public sealed class EnumValues
        {
            /// <summary>
            /// 周期策略
            /// </summary>
            public const int CYCLE = 1;
            /// <summary>
            /// An internal constructor keeps code outside this assembly from creating instances.
            /// Only the constants are for outside use.
            /// </summary>
            internal EnumValues()
            {
            }
        }
		
		/// <summary>
		/// 周期策略
		/// </summary>
        public static readonly TimeEventStrategy CYCLE = new TimeEventStrategy(EnumValues.CYCLE, "CYCLE");
		
		private int value_Renamed;
		private string title;
		
		private TimeEventStrategy(int value_Renamed, string title)
		{
			this.value_Renamed = value_Renamed;
			this.title = title;
		}
		
		/// <summary>
		/// Keyed by Title, so lookups are by name and case-sensitive. Static field initializers run
		/// in textual order before the static constructor, so CYCLE already exists when it is
		/// registered here.
		/// </summary>
		private static Hashtable finder = new Hashtable();
		static TimeEventStrategy()
		{
			finder[CYCLE.title] = CYCLE;
		}
		
		/// <summary>策略值  </summary>
        public int Value
        {
            get
            {
                return value_Renamed;
            }
        }

		/// <summary>策略名称 </summary>
        public string Title
        {
            get
            {
                return title;
            }
        }
        /// <summary>
        /// 重载 ToString()方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ("Value : " + value_Renamed + " ; Title : " + title);
        }

        /// <summary>
        /// 根据策略名称查找时间事件策略
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public static TimeEventStrategy findByTitle(String title)
        {
            // Returns null for an unknown title. A null title makes the Hashtable indexer throw
            // ArgumentNullException.
            return (TimeEventStrategy)finder[title];
        }
    }
}
