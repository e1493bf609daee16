namespace com.miletra.dna.workflow.define
{
	using System;
	using System.Collections;
	
	/// <summary> 节点出度类型
	/// <para/> 条件满足时，多出度的节点必须到达的出度类型.
	/// 
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
    public sealed class NodeRadiationType
    {

        // 返回类型的值列表
        /// <summary> 返回类型的值列表</summary>
        /// <returns> 类型的值列表
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public int Value
        {
            get
            {
                return value_Renamed;
            }
        }

        // 返回类型的标题列表
        /// <summary> 返回类型的标题列表</summary>
        /// <returns> 类型的标题列表
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public String Title
        {
            get
            {
                return title;
            }
        }

        // 类型列表
        public sealed class EnumValues
        {
            /// <summary>
            /// These constants mirror the instance values 1 and 2 and must stay equal to them.
            /// </summary>
            internal EnumValues()
            {
            }

            //<summary> 与分支</summary>
            public const int AND = 1;

            //<summary> 或分支</summary>
            public const int OR = 2;
        }

        // 与分支
        /// <summary>
        /// 与分支
        /// </summary>
        public static readonly NodeRadiationType AND = new NodeRadiationType(1, "AND");

        // 或分支
        /// <summary>
        /// 或分支
        /// </summary>
        public static readonly NodeRadiationType OR = new NodeRadiationType(2, "OR");

        // 节点出度的分支值
        private int value_Renamed;

        // 节点出度的标题
        private String title;

        // 标题查询Hashtable
        private static Hashtable finder;

        // Init finder hashmap
        static NodeRadiationType()
        {
            // Static field initializers have already run, so AND and OR are non-null here. The
            // titles repeat NodeAggregationType's, but the tables are separate, so each lookup
            // returns only this type's instances.
            NodeRadiationType[] values = new NodeRadiationType[] { AND, OR };
            finder = new Hashtable(values.Length + 1);
            for (int i = 0; i < values.Length; i++)
            {
                finder[values[i].title] = values[i];
            }
        }

        // 构造
        private NodeRadiationType(int value_Renamed, String title)
        {
            this.value_Renamed = value_Renamed;
            this.title = title;
        }

        /// <summary> 返回字符串</summary>
        /// <returns> 描述信息
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public override String ToString()
        {
            // Example: AND prints "Value : 1 ; Title : AND".
            return "Value : " + value_Renamed + " ; Title : " + title;
        }

        /// <summary> 标题查询</summary>
        /// <param name="title">关联标题
        /// </param>
        /// <returns> 关联类型
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public static NodeRadiationType findByTitle(String title)
        {
            // An unknown title such as "and" in lower case returns null, and a null title throws
            // ArgumentNullException.
            return (NodeRadiationType)finder[title];
        }
    }
}
