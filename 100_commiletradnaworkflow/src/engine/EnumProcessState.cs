/*
 * Defines a closed set of process states as singleton objects, each carrying a name, an integer
 * code and a display title that ToString returns. The static constructor indexes every instance by
 * code and by name, so findByValue and valueOf turn stored codes or names back into the same
 * shared objects, which can then be compared by reference. EnumValues repeats the codes as
 * compile-time constants.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.dna.workflow.engine
{
	/// <summary>
	/// Summary description for EnumProcessState.
	/// </summary>
	public sealed class EnumProcessState
	{
		private string name_Renamed_Field;
		public string name() { return name_Renamed_Field; }
		private int value_Renamed;
		public int Value { get { return value_Renamed; } }
		private string title;
		private EnumProcessState(string name, int value_Renamed, string title)
		{
			name_Renamed_Field = name;
			this.value_Renamed = value_Renamed;
			this.title = title;
		}

		/**
		 * 未知的状态
		 * 流程处理过中程序发生了异常
		 * 需要管理员进行修正数据为正常状态
		 */
		public static readonly EnumProcessState UNKNOWN = new EnumProcessState("UNKNOWN", 0, "未知");

		/**
		 * 已完成初始化的状态
		 * 这个状态下等待激活事务进行处理
		 * 这个状态是流程被创建后和有异常事务的流程出现的状态
		 */
		public static readonly EnumProcessState INITIATED = new EnumProcessState("INITIATED", 1, "就绪");

		/**
		 * 激活状态
		 * 激活的流程将产生活动工作工作项
		 * 工作项将分配给参与者
		 */
		public static readonly EnumProcessState ACTIVE = new EnumProcessState("ACTIVE", 3, "激活");

		/**
		 * 挂起活动
		 * 被强行挂起的流程等待管理员进行处理
		 * 进入此状态将不能自动恢复
		 */
		public static readonly EnumProcessState SUSPENDED = new EnumProcessState("SUSPENDED", 4, "挂起");

		/**
		 * 完成状态
		 * 流程执行已经完成
		 */
		public static readonly EnumProcessState COMPLETED = new EnumProcessState("COMPLETED", 5, "完成");

		/**
		 * 终止状态
		 * 流程被强行终止
		 */
		public static readonly EnumProcessState TERMINIATED = new EnumProcessState("TERMINIATED", 6, "终止");

		/// <summary>
		/// These constants must stay equal to the codes passed to the matching instances above; no
		/// state uses code 2, so findByValue(2) returns null.
		/// </summary>
		public sealed class EnumValues
		{
			public const int UNKNOWN = 0;
			public const int INITIATED = 1;
			public const int ACTIVE = 3;
			public const int SUSPENDED = 4;
			public const int COMPLETED = 5;
			public const int TERMINIATED = 6;

			internal EnumValues()
			{
			}
		}

		/// <summary>
		/// Both maps are filled only by the static constructor; static field initializers run first
		/// in textual order, so the instances and these empty maps already exist when it runs.
		/// </summary>
		private static Dictionary<int,EnumProcessState> finder = new Dictionary<int,EnumProcessState>();
		private static Dictionary<String, EnumProcessState> finderByName = new Dictionary<String, EnumProcessState>();

		/// <summary>
		/// Returns null instead of throwing for a code with no state, for example 2 or 7.
		/// </summary>
		public static EnumProcessState findByValue(int value_Renamed)
		{
			EnumProcessState result;
			if(!finder.TryGetValue(value_Renamed, out result))
				result = null;
			return result;
		}
		
		public override string ToString()
		{
			return title;
		}

		static EnumProcessState()
		{
			finder.Add(UNKNOWN.value_Renamed, UNKNOWN);
			finder.Add(INITIATED.value_Renamed, INITIATED);
			finder.Add(ACTIVE.value_Renamed, ACTIVE);
			finder.Add(SUSPENDED.value_Renamed, SUSPENDED);
			finder.Add(COMPLETED.value_Renamed, COMPLETED);
			finder.Add(TERMINIATED.value_Renamed, TERMINIATED);

            finderByName[UNKNOWN.name_Renamed_Field] = UNKNOWN;
            finderByName[INITIATED.name_Renamed_Field] = INITIATED;
            finderByName[ACTIVE.name_Renamed_Field] = ACTIVE;
            finderByName[SUSPENDED.name_Renamed_Field] = SUSPENDED;
            finderByName[COMPLETED.name_Renamed_Field] = COMPLETED;
            finderByName[TERMINIATED.name_Renamed_Field] = TERMINIATED;

		}

        /// <summary>
        /// Lookup is exact and case-sensitive: "ACTIVE" returns the ACTIVE instance, while "active"
        /// or "Active" ends in an ArgumentException naming the rejected text.
        /// </summary>
        public static EnumProcessState valueOf(string name)
        {
            EnumProcessState state;
            if (finderByName.TryGetValue(name, out state))
                return state;
            if (name == null)
                throw new NullReferenceException("Name is null");
            throw new ArgumentException("No enum const com.miletra.dna.workflow.engine.EnumProcessState." + name);
        }
	}
}
