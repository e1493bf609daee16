/*
 * Defines the six parameter data types as singleton objects, each carrying an integer code, a name
 * and a title. The static constructor builds the instances and indexes them by title and by code,
 * so stored text or numbers map back to the shared instance. Parameter.getValue switches on the
 * EnumValues codes to choose a conversion.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;
	
	/// <summary> 流程参数类型</summary>
	public sealed class ParameterType
    {
        public int Value => value_Renamed;

        public string Title => title;

        ///<summary>整数</summary>
        public static readonly ParameterType INTEGER;
		///<summary>浮点数</summary>
		public static readonly ParameterType DOUBLE;
		///<summary>字符串</summary>
		public static readonly ParameterType STRING;
		/// <summary>布尔值</summary>
		public static readonly ParameterType BOOLEAN;
		/// <summary>日期</summary>
		public static readonly ParameterType DATE;
        
        /// <summary>未知类型</summary>
        public static readonly ParameterType UNKNOW;

        private int value_Renamed;

        /// <summary>
        /// Kept separately from title because the two differ for DOUBLE: name() gives "DOUBLE"
        /// while Title is "FLOAT".
        /// </summary>
        private System.String name_Renamed_Field;

        private System.String title;

        //索引所有的ParameterType中的实例
        private static System.Collections.Generic.Dictionary<string, ParameterType> finder;
        private static System.Collections.Generic.Dictionary<int, ParameterType> valueFinder;
		
		/// <summary> 构造方法</summary>
		/// <param name="value">枚举值
		/// </param>
		/// <param name="name">枚举名称
		/// </param>
		/// <param name="title">枚举标题
		/// </param>
		private ParameterType(int value, System.String name, System.String title)
		{
			this.value_Renamed = value;
			name_Renamed_Field = name;
			this.title = title;
		}

		/// <summary> 获取枚举实例的名称</summary>
		public System.String name()
		{
			return name_Renamed_Field;
		}

		/// <summary> 输出描述信息</summary>
		public override System.String ToString()
		{
            return "Value : " + value_Renamed + " ; Title : " + title;
		}
		
		/// <summary> 通过指定的标题获取指定的枚举常量</summary>
		public static ParameterType findByTitle(System.String title)
		{
			ParameterType obj;
			// Keyed by title, not name, so findByTitle("FLOAT") returns DOUBLE but
			// findByTitle("DOUBLE") returns null; matching is case-sensitive, and a null title
			// throws ArgumentNullException.
			if (!finder.TryGetValue(title, out obj))
				obj = null;
			return obj;
		}
		
		/// <summary> 通过指定的枚举值获取指定的枚举常量</summary>
		public static ParameterType findByValue(int value_Renamed)
		{
			ParameterType obj;
			// Codes 0 to 5 are registered, with 0 meaning UNKNOW; any other code returns null.
			if (!valueFinder.TryGetValue(value_Renamed, out obj))
				obj = null;
			return obj;
		}
		static ParameterType()
		{
			INTEGER = new ParameterType(EnumValues.INTEGER, "INTEGER", "INTEGER");
			DOUBLE = new ParameterType(EnumValues.DOUBLE, "DOUBLE", "FLOAT");
			STRING = new ParameterType(EnumValues.STRING, "STRING", "STRING");
			BOOLEAN = new ParameterType(EnumValues.BOOLEAN, "BOOLEAN", "BOOLEAN");
			DATE = new ParameterType(EnumValues.DATE, "DATE", "DATE");
			UNKNOW = new ParameterType(EnumValues.UNKNOW, "UNKNOW", "UNKNOW");
			
			finder = new System.Collections.Generic.Dictionary<string,ParameterType>();
			finder[INTEGER.title] = INTEGER;
			finder[DOUBLE.title] = DOUBLE;
			finder[STRING.title] = STRING;
			finder[BOOLEAN.title] = BOOLEAN;
			finder[DATE.title] = DATE;
			finder[UNKNOW.title] = UNKNOW;
			
			valueFinder = new System.Collections.Generic.Dictionary<int,ParameterType>();
			// Add throws on a repeated code, which would fail type initialization; the title table
			// above silently keeps the last entry instead.
			valueFinder.Add(INTEGER.value_Renamed, INTEGER);
			valueFinder.Add(DOUBLE.value_Renamed, DOUBLE);
			valueFinder.Add(STRING.value_Renamed, STRING);
			valueFinder.Add(BOOLEAN.value_Renamed, BOOLEAN);
			valueFinder.Add(DATE.value_Renamed, DATE);
			valueFinder.Add(UNKNOW.value_Renamed, UNKNOW);
		}

        /// <summary>
        /// Constants mirror the instance codes so they can serve as switch case labels; UNKNOW is
        /// 0, the default value of an int field.
        /// </summary>
        public sealed class EnumValues
        {
            public const int INTEGER = 1;
            public const int DOUBLE = 2;
            public const int STRING = 3;
            public const int BOOLEAN = 4;
            public const int DATE = 5;
            public const int UNKNOW = 0;

            internal EnumValues()
            {
            }
        }

	}
}
