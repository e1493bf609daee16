/*
 * Defines the fixed set of nine workflow node kinds as singleton objects, each pairing an integer
 * code with an upper-case title. The static constructor creates the instances and then fills two
 * lookup tables, one keyed by title and one by code. findByTitle and findByValue use them to turn
 * stored text or numbers back into the same shared instance. Because the constructor is private,
 * each kind exists once, and callers such as Nodes.StartNode compare kinds with ==.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;
	
	/// <summary> 节点类型
	/// 
	/// </summary>
	public sealed class NodeType
    {
		public int Value => value_Renamed;
        public string Title => title;
        /// <summary> 起始节点
		/// </summary>
		public static readonly NodeType START;
		/// <summary> 终止节点
		/// </summary>
		public static readonly NodeType FINISH;
		/// <summary> 自动节点
		/// </summary>
		public static readonly NodeType AUTOMATIC;
		/// <summary> 手动节点
		/// </summary>
		public static readonly NodeType MANUAL;
		/// <summary> 本地子流程节点
		/// </summary>
		public static readonly NodeType SUBFLOW;
		/// <summary> 远程子流程节点
		/// </summary>
		public static readonly NodeType REMOTESUBFLOW;
		/// <summary> 演算节点
		/// </summary>
		public static readonly NodeType ROUTE;
		/// <summary> 分支节点
		/// </summary>
		public static readonly NodeType SPLIT;
		/// <summary> 分支合并节点
		/// </summary>
		public static readonly NodeType JOIN;
		
		/// <summary>
		/// Compile-time copies of the codes, so callers can switch on Value with case labels; they
		/// must stay in step with the instances built in the static constructor.
		/// </summary>
		public sealed class EnumValues
		{
			public const int START = 1;
			public const int FINISH = 2;
			public const int AUTOMATIC = 3;
			public const int MANUAL = 4;
			public const int SUBFLOW = 5;
			public const int REMOTESUBFLOW = 6;
			public const int ROUTE = 7;
			public const int SPLIT = 8;
			public const int JOIN = 9;

			internal EnumValues()
			{
			}
		}

		private int value_Renamed;
		
		private System.String title;
		
		// 索引器
		private static System.Collections.Generic.Dictionary<string, NodeType> titleFinder;
        private static System.Collections.Generic.Dictionary<int, NodeType> valueFinder;
		
		/// <summary> 构造方法</summary>
		/// <param name="value">枚举值
		/// </param>
		/// <param name="title">枚举标题
		/// </param>
		private NodeType(int value, System.String title)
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
		public static NodeType findByTitle(System.String title)
		{
			NodeType retValue;
			// Lookup is case-sensitive through the default string comparer, so "ROUTE" yields
			// ROUTE but "route" yields null; a null title throws ArgumentNullException from the
			// dictionary.
			if (!titleFinder.TryGetValue(title, out retValue))
				retValue = null;
			return retValue;
		}
		
		/// <summary> 通过指定的枚举值获取指定的枚举常量</summary>
		public static NodeType findByValue(int value_Renamed)
		{
            NodeType retValue;
            // For example 7 returns ROUTE, while 0 or 10 return null, since only codes 1 to 9 are
            // registered.
            if (!valueFinder.TryGetValue(value_Renamed, out retValue))
                retValue = null;
            return retValue;
		}
		static NodeType()
		{
			// Instances are created first because the lookup tables below read their title and
			// value fields.
			START = new NodeType(EnumValues.START, "START");
			FINISH = new NodeType(EnumValues.FINISH, "FINISH");
			AUTOMATIC = new NodeType(EnumValues.AUTOMATIC, "AUTOMATIC");
			MANUAL = new NodeType(EnumValues.MANUAL, "MANUAL");
			SUBFLOW = new NodeType(EnumValues.SUBFLOW, "SUBFLOW");
			REMOTESUBFLOW = new NodeType(EnumValues.REMOTESUBFLOW, "REMOTESUBFLOW");
			ROUTE = new NodeType(EnumValues.ROUTE, "ROUTE");
			SPLIT = new NodeType(EnumValues.SPLIT, "SPLIT");
			JOIN = new NodeType(EnumValues.JOIN, "JOIN");
			
			titleFinder = new System.Collections.Generic.Dictionary<string,NodeType>();
			titleFinder[START.title] = START;
			titleFinder[FINISH.title] = FINISH;
			titleFinder[AUTOMATIC.title] = AUTOMATIC;
			titleFinder[MANUAL.title] = MANUAL;
			titleFinder[SUBFLOW.title] = SUBFLOW;
			titleFinder[REMOTESUBFLOW.title] = REMOTESUBFLOW;
			titleFinder[ROUTE.title] = ROUTE;
			titleFinder[SPLIT.title] = SPLIT;
			titleFinder[JOIN.title] = JOIN;
			
			// Codes are registered with Add, so two kinds sharing a code would throw during type
			// initialization; the title table above uses the indexer and would keep only the last
			// entry for a repeated title.
			valueFinder = new System.Collections.Generic.Dictionary<int, NodeType>();
            
            valueFinder.Add(START.value_Renamed, START);
            valueFinder.Add(FINISH.value_Renamed, FINISH);
            valueFinder.Add(AUTOMATIC.value_Renamed, AUTOMATIC);
            valueFinder.Add(MANUAL.value_Renamed, MANUAL);
            valueFinder.Add(SUBFLOW.value_Renamed, SUBFLOW);
            valueFinder.Add(REMOTESUBFLOW.value_Renamed, REMOTESUBFLOW);
            valueFinder.Add(ROUTE.value_Renamed, ROUTE);
            valueFinder.Add(SPLIT.value_Renamed, SPLIT);
            valueFinder.Add(JOIN.value_Renamed, JOIN);
		}
	}
}
