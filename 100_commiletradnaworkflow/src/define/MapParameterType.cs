namespace com.miletra.dna.workflow.define
{
	using System;
	using System.Collections;
	
	/// <summary> 定参数映射中的映射值的类型
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
    public sealed class MapParameterType
    {

        /// <summary> 获取类型的值列表</summary>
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

        /// <summary> 获取类型的标题列表</summary>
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

        /// <summary>
        /// These constants mirror the instance values 4, 5 and 6 for places that need a
        /// compile-time constant, such as switch labels. They must stay equal to the values passed
        /// to the constructors below.
        /// </summary>
        public sealed class EnumValues
        {
            internal EnumValues()
            {
            }
            /// <summary>表达式</summary>
            public const int EXPRESSION = 4;
            //实体属性
            public const int PARAMETER = 5;
            //常量  
            public const int CONSTANT = 6;
        }

        /// <summary>
        ///java语法形式的表达式
        /// </summary>
        public static readonly MapParameterType EXPRESSION = new MapParameterType(4, "EXPRESSION");
        /// <summary>
        /// 实体属性
        /// </summary>
        public static readonly MapParameterType PARAMETER = new MapParameterType(5, "PARAM");

        /// <summary>
        /// 常量
        /// <para/>
        /// <para/>
        /// 参数会被视为字符串常量，该类型映射是默认选择的类型    
        /// </summary>
        public static readonly MapParameterType CONSTANT = new MapParameterType(6, "CONSTANT");

        // 类型列表
        private int value_Renamed;

        // 标题列表
        private String title;

        // hashmap
        private static Hashtable finder;

        // Init hashmap
        static MapParameterType()
        {
            // The table is keyed by title, not by value. PARAMETER's title is "PARAM", so
            // findByTitle("PARAM") finds it and findByTitle("PARAMETER") returns null.
            MapParameterType[] values = new MapParameterType[] { EXPRESSION, PARAMETER, CONSTANT };
            finder = new Hashtable(values.Length + 1);
            for (int i = 0; i < values.Length; i++)
            {
                finder[values[i].title] = values[i];
            }
        }

        // 构造
        private MapParameterType(int value_Renamed, String title)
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
            // Example: CONSTANT prints "Value : 6 ; Title : CONSTANT".
            return "Value : " + value_Renamed + " ; Title : " + title;
        }

        /// <summary> 标题查询</summary>
        /// <param name="title">关联标题
        /// </param>
        /// <returns> 关联类型
        /// </returns>
        /// <API tool="jdoc" annotation="teamwork-tools"/>
        public static MapParameterType findByTitle(String title)
        {
            // An unknown title gives null from the Hashtable, and a null title throws
            // ArgumentNullException.
            return (MapParameterType)finder[title];
        }
    }
}
