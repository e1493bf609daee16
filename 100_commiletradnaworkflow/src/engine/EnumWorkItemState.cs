/*
 * Defines the nine work item states as singleton objects, each pairing an integer code from 0
 * through 8 with no gaps with a display title that ToString returns. The static constructor
 * indexes each instance by its code, so findByValue can turn a stored code back into the shared
 * object; unlike the process states, there is no lookup by name.
 */
using System.Collections.Generic;

namespace com.miletra.dna.workflow.engine
{
	/// <summary>
	/// 活动状态
	/// </summary>
	public sealed class EnumWorkItemState
	{
		private int value_Renamed;
		public int Value { get { return value_Renamed; } }
		
		private string title;

		/// <summary>
		/// This map is declared before the state instances but filled only in the static
		/// constructor, which runs after all static field initializers; Add throws if two states
		/// ever share a code.
		/// </summary>
		private static Dictionary<int,EnumWorkItemState> finder = new Dictionary<int,EnumWorkItemState>();

		private EnumWorkItemState(int value_Renamed, string title)
		{
			this.value_Renamed = value_Renamed;
			this.title = title;
		}

		public override string ToString()
		{
			return title;
		}

		/// <summary>
		/// 状态未知 此状态表示活动项被意外终止，需要管理员重新修正数据
		/// </summary>
		public static readonly EnumWorkItemState UNKNOWN = new EnumWorkItemState(0, "未知");

		/// <summary>
		/// 初始化完成状态，只有处理于此状态的活动项才可以被活动事务发现，并进入下一个状态(激活状态)
		/// </summary>
		public static readonly EnumWorkItemState INACTIVE = new EnumWorkItemState(1, "未激活");

		/// <summary>
		/// 激活状态
		/// </summary>
		public static readonly EnumWorkItemState ACTIVE = new EnumWorkItemState(2, "激活");

		/// <summary>
		/// 被挂起的状态，活动处处理完进入此状态，等待管理员后续确认进行处理
		/// </summary>
		public static readonly EnumWorkItemState SUSPENDED = new EnumWorkItemState(3, "挂起");

		/// <summary>
		/// 处理完成状态
		/// </summary>
		public static readonly EnumWorkItemState COMPLETE = new EnumWorkItemState(4, "完成");

		/// <summary>
		/// 回退状态 当进行了回退操作后，活动项进入此状态，等待会退后的活动事务进行处理
		/// </summary>
		public static readonly EnumWorkItemState SENDBACK = new EnumWorkItemState(5, "回退");

		/// <summary>
		/// 忽略状态 当活动项处理状态确认不影响整体流程，即可转入此状态
		/// </summary>
		public static readonly EnumWorkItemState IGNORE = new EnumWorkItemState(6, "忽略");

		/// <summary>
		/// 错误状态 由于活动项的激活或其它方式失败，将进入次状态，需要管理员进行处理
		/// </summary>
		public static readonly EnumWorkItemState ERROR = new EnumWorkItemState(7, "错误");

        /// <summary>
        /// 中断状态 当活动项处理前，检查出流程参与者发生变化时 ，直接进入中断状态
        /// </summary>
        public static readonly EnumWorkItemState BREAKOF = new EnumWorkItemState(8, "中断");

		/// <summary>
		/// Compile-time copies of the instance codes, usable where a constant is required, such as
		/// case labels; each must match the code given to the instance of the same name.
		/// </summary>
		public sealed class EnumValues
		{
			public const int UNKNOWN = 0;
			public const int INACTIVE = 1;
			public const int ACTIVE = 2;
			public const int SUSPENDED = 3;
			public const int COMPLETE = 4;
			public const int SENDBACK = 5;
			public const int IGNORE = 6;
			public const int ERROR = 7;
            public const int BREAKOF = 8;

			internal EnumValues()
			{
			}
		}

		/// <summary>
		/// Returns null for any code outside 0 to 8 rather than throwing, so callers must check the
		/// result before use.
		/// </summary>
		public static EnumWorkItemState findByValue(int value_Renamed)
		{
            EnumWorkItemState result;
            if (!finder.TryGetValue(value_Renamed, out result))
				result = null;
			return result;
		}

		static EnumWorkItemState()
		{
            finder.Add(UNKNOWN.value_Renamed, UNKNOWN);
            finder.Add(INACTIVE.value_Renamed, INACTIVE);
            finder.Add(ACTIVE.value_Renamed, ACTIVE);
            finder.Add(SUSPENDED.value_Renamed, SUSPENDED);
            finder.Add(COMPLETE.value_Renamed, COMPLETE);
            finder.Add(SENDBACK.value_Renamed, SENDBACK);
            finder.Add(IGNORE.value_Renamed, IGNORE);
            finder.Add(ERROR.value_Renamed, ERROR);
		    finder.Add(BREAKOF.value_Renamed, BREAKOF);
		}
	}
}
