namespace com.miletra.dna.workflow.define
{
	using System;
	using System.Collections;
	
	/// <summary> 流程间的参数映射类型枚举
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
    public sealed class MapType
    {

        // 获取映射类型的值列表
        /// <summary> 获取映射类型的值列表</summary>
        /// <returns> 映射类型的值列表
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public int Value
        {
            get
            {
                return value_Renamed;
            }
        }

        /// <summary> 获取映射类型的标题列表</summary>
        /// <returns> 映射类型的标题列表
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public String Title
        {
            get
            {
                return title;
            }
        }

        /// <summary>
        /// These constants mirror the instance values 1 to 3 and must stay equal to them.
        /// </summary>
        public sealed class EnumValues
        {
            internal EnumValues()
            {
            }

            //类型值

            /// <summary>IN</summary>
            public const int IN = 1;

            /// <summary>OUT</summary>
            public const int OUT = 2;

            /// <summary>INOUT</summary>
            public const int INOUT = 3;
        }

        /// <summary>
        /// 流入
        /// </summary>
        public static readonly MapType IN = new MapType(1, "IN");
        /// <summary>
        /// 流出
        /// </summary>
        public static readonly MapType OUT = new MapType(2, "OUT");
        /// <summary>
        /// 流入流出  
        /// </summary>
        public static readonly MapType INOUT = new MapType(3, "INOUT");

        // 类型
        private int value_Renamed;

        // 标题
        private String title;

        // Hashtable
        private static Hashtable finder;

        // Init hashmap
        static MapType()
        {
            // Static field initializers have already run, so IN, OUT and INOUT are non-null here.
            // Lookup keys are their titles, which are case-sensitive.
            MapType[] values = new MapType[] { IN, OUT, INOUT };
            finder = new Hashtable(values.Length + 1);
            for (int i = 0; i < values.Length; i++)
            {
                finder[values[i].title] = values[i];
            }
        }

        // 构造
        private MapType(int value_Renamed, String title)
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
            // Example: INOUT prints "Value : 3 ; Title : INOUT".
            return "Value : " + value_Renamed + " ; Title : " + title;
        }

        /// <summary> 标题查询</summary>
        /// <param name="title">关联标题
        /// </param>
        /// <returns> 关联类型
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public static MapType findByTitle(String title)
        {
            // An unknown title returns null, and a null title throws ArgumentNullException.
            return (MapType)finder[title];
        }
    }
}
