/*
 * Defines the two participant modes, INCLUDE and EXCLUDE, as singleton objects with an integer
 * code and a title. The static constructor creates both and indexes them by title in a Hashtable,
 * so findByTitle can map stored text back to the shared instance. Unlike NodeType, there is no
 * lookup by code.
 */
namespace com.miletra.dna.workflow.define {
	using System;
	using System.Collections;

	/// <summary> 
	/// 参与者包含方式
	/// 
	/// 依据此枚举值的不同，该参与者标记是取反还是不取反，即包含或排除关系
	/// 
	/// </summary>
	/// <seealso cref="Participant">
	/// </seealso>
	public sealed class ParticipantMode
    {
        public int Value => value_Renamed;

        public string Title => title;

        /// <summary> 包含方式标记，标记该参与者包含任务通知中的指定用户
        /// 
        /// </summary>
        /// <seealso cref="EXCLUDE">
        /// </seealso>
        public static readonly ParticipantMode INCLUDE;

		/// <summary> 排除方式标记，标记该参与者排除任务通知中的指定用户
		/// 
		/// </summary>
		/// <seealso cref="INCLUDE">
		/// </seealso>
		public static readonly ParticipantMode EXCLUDE;

        public sealed class EnumValues
        {
            public const int INCLUDE = 1;
            public const int EXCLUDE = 2;

            internal EnumValues()
            {
            }
        }

        private int value_Renamed;

        private string title;

        //索引所有的ParticipantMode中的实例
        private static Hashtable finder;
		
		/// <summary> 构造方法</summary>
		/// <param name="value">枚举值
		/// </param>
		/// <param name="title">枚举标题
		/// </param>
		private ParticipantMode(int value, System.String title)
		{
			this.value_Renamed = value;
			this.title = title;
		}
		
		/// <summary> 输出描述信息</summary>
		public override System.String ToString()
		{
            return "Value : " + value_Renamed + " ; Title : " + title;
		}
		
		/// <summary> 通过指定的标题获取指定的枚举常量</summary>
		public static ParticipantMode findByTitle(System.String title)
		{
			// The Hashtable indexer returns null for an unknown title, so findByTitle("include")
			// yields null because matching is case-sensitive; a null title throws
			// ArgumentNullException.
			return (ParticipantMode) finder[title];
		}
		static ParticipantMode()
		{
			// Instances come first because the table below reads their titles.
			INCLUDE = new ParticipantMode(EnumValues.INCLUDE, "INCLUDE");
			EXCLUDE = new ParticipantMode(EnumValues.EXCLUDE, "EXCLUDE");
			
			finder = new System.Collections.Hashtable();
			finder[INCLUDE.title] = INCLUDE;
			finder[EXCLUDE.title] = EXCLUDE;
		}
	}
}
