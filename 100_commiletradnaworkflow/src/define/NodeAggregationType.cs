namespace com.miletra.dna.workflow.define
{
	using System;
	using System.Collections;
	
	/// <summary> 节点入度类型
	/// <para/>
	/// 条件满足时，多入度的节点达到的入度类型.
	/// 
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
    public sealed class NodeAggregationType
    {

        // 返回类型值列表
        /// <summary> 返回类型值列表</summary>
        /// <returns> 类型值列表
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public int Value
        {
            get
            {
                return value_Renamed;
            }
        }

        // 返回类型标题列表
        /// <summary> 返回类型标题列表</summary>
        /// <returns> 类型标题列表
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

            //<summary> 与集中</summary>
            public const int AND = 1;

            //<summary> 或集中</summary>
            public const int OR = 2;
        }

        // 与集中
        /// <summary>
        /// 与集中
        /// </summary>
        public static readonly NodeAggregationType AND = new NodeAggregationType(1, "AND");

        // 或集中
        /// <summary>
        /// 或集中
        /// </summary>
        public static readonly NodeAggregationType OR = new NodeAggregationType(2, "OR");

        // 节点入度的值
        private int value_Renamed;

        // 节点入度的标题
        private String title;

        // 值类型Hashtable
        private static Hashtable finder;

        // Init finder
        static NodeAggregationType()
        {
            // Static field initializers have already run, so AND and OR are non-null here. The
            // titles repeat NodeRadiationType's, but the tables are separate, so each type's
            // findByTitle returns only its own instances.
            NodeAggregationType[] values = new NodeAggregationType[] { AND, OR };
            finder = new Hashtable(values.Length + 1);
            for (int i = 0; i < values.Length; i++)
            {
                finder[values[i].title] = values[i];
            }
        }

        // 构造
        private NodeAggregationType(int value_Renamed, String title)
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
            // Example: OR prints "Value : 2 ; Title : OR".
            return "Value : " + value_Renamed + " ; Title : " + title;
        }

        /// <summary> 标题查询</summary>
        /// <param name="title">关联标题
        /// </param>
        /// <returns> 关联类型
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public static NodeAggregationType findByTitle(String title)
        {
            // An unknown title returns null, and a null title throws ArgumentNullException.
            return (NodeAggregationType)finder[title];
        }
    }
}
