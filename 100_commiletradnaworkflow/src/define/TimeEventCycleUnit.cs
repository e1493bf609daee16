/*
 * Defines six time units, MINUTE through SEASON, as singleton objects with an integer code and a
 * title. The static constructor creates them and indexes them by title in a Hashtable, and
 * findByTitle maps stored text back to the shared instance. There is no lookup by code.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;
	
	/// <summary> 时段周期单位</summary>
	public sealed class TimeEventCycleUnit
    {
        public int Value => value_Renamed;

        public string Title => title;

        /// <summary> 分钟
		/// </summary>
		public static readonly TimeEventCycleUnit MINUTE;
		/// <summary> 小时
		/// </summary>
		public static readonly TimeEventCycleUnit HOUR;
		/// <summary> 天
		/// </summary>
		public static readonly TimeEventCycleUnit DAY;
		/// <summary> 周
		/// </summary>
		public static readonly TimeEventCycleUnit WEEK;
		/// <summary> 月
		/// </summary>
		public static readonly TimeEventCycleUnit MONTH;
		/// <summary> 季
		/// </summary>
		public static readonly TimeEventCycleUnit SEASON;
		
		/// <summary>
		/// Codes are not in size order: HOUR through SEASON are 1 to 5 and MINUTE is 6, so
		/// comparing Value does not rank the units by length.
		/// </summary>
		public sealed class EnumValues{
			public const int MINUTE = 6;
			public const int HOUR = 1;
			public const int DAY = 2;
			public const int WEEK = 3;
			public const int MONTH = 4;
			public const int SEASON = 5;

			internal EnumValues()
			{
			}
		}

		private int value_Renamed;
		
		private System.String title;
		
		// 索引器
		private static System.Collections.Hashtable finder;
		
		/// <summary> 构造方法</summary>
		/// <param name="value_Renamed">枚举值
		/// </param>
		/// <param name="title">枚举标题
		/// </param>
		private TimeEventCycleUnit(int value_Renamed, System.String title)
		{
			this.value_Renamed = value_Renamed;
			this.title = title;
		}
		
		/// <summary> 输出描述信息</summary>
		public override System.String ToString()
		{
            return "Value : " + value_Renamed + " ; Title : " + title;
		}
		
		/// <summary> 通过指定的标题获取指定的枚举常量</summary>
		public static TimeEventCycleUnit findByTitle(System.String title)
		{
			// Case-sensitive: findByTitle("MINUTE") returns the instance with Value 6, "minute" or
			// an unknown title return null, and null throws ArgumentNullException.
			return (TimeEventCycleUnit) finder[title];
		}
		static TimeEventCycleUnit()
		{
			MINUTE = new TimeEventCycleUnit(EnumValues.MINUTE, "MINUTE");
			HOUR = new TimeEventCycleUnit(EnumValues.HOUR, "HOUR");
			DAY = new TimeEventCycleUnit(EnumValues.DAY, "DAY");
			WEEK = new TimeEventCycleUnit(EnumValues.WEEK, "WEEK");
			MONTH = new TimeEventCycleUnit(EnumValues.MONTH, "MONTH");
			SEASON = new TimeEventCycleUnit(EnumValues.SEASON, "SEASON");
			
			// Filled only after all six instances exist, since each entry reads an instance's
			// title.
			finder = new System.Collections.Hashtable();
			finder[MINUTE.title] = MINUTE;
			finder[HOUR.title] = HOUR;
			finder[DAY.title] = DAY;
			finder[WEEK.title] = WEEK;
			finder[MONTH.title] = MONTH;
			finder[SEASON.title] = SEASON;
		}
	}
}
