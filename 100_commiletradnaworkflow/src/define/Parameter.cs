/*
 * Holds one parameter declared in a workflow definition: its name, title, description, declared
 * ParameterType, default value text and a public flag. getValue turns a text value into a typed
 * object according to DataType, so DataType must be set first. Parameters keeps a list of these
 * and finds them by name.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;
	using FormatException = System.FormatException;
	
	/// <summary> 流程定义中参数定义
	/// 
	/// </summary>
	[Serializable]
	public class Parameter : System.ICloneable
	{
        private string name;
        private string title;
        private string description;
        private ParameterType dataType;
        private string defaultValue;
        private bool isPublic_Renamed_Field;
        /// <summary>
        ///  DATA_PATTERN 和 TIME_PATTERN 描述格式化日期类型参数的格式
        /// </summary>
        public const string DATE_PATTERN = "yyyy-MM-dd";
        public const string TIME_PATTERN = "HH:mm:ss";
        public virtual System.String Name
        {
            get
            {
                return name;
            }
            
            set
            {
                name = value;
            }
            
        }
        public virtual System.String Title
        {
            get
            {
                return title;
            }
            
            set
            {
                title = value;
            }
            
        }
        public virtual System.String Description
        {
            get
            {
                return description;
            }
            
            set
            {
                description = value;
            }
            
        }
        public virtual ParameterType DataType
        {
            get
            {
                return dataType;
            }
            
            set
            {
                dataType = value;
            }
            
        }
        public virtual System.String DefaultValue
        {
            get
            {
                return defaultValue;
            }
            
            set
            {
                defaultValue = value;
            }
            
        }
        public virtual bool Public
        {
            get
            {
                return isPublic_Renamed_Field;
            }
            
            set
            {
                isPublic_Renamed_Field = value;
            }
        }
		
		
		
		/// <summary> 克隆对象</summary>
		public virtual System.Object Clone()
		{
			try
			{
				// The copy shares the same ParameterType instance, which is one shared object per
				// kind; the other fields are strings and a bool.
				Parameter retValue = (Parameter) MemberwiseClone();
				return retValue;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		
		/// <summary> 
		/// 
		/// 返回以对象正确的方式表示的参数默认值
		/// 
		/// 例如：将代表整数的字符串转化为<b>System.Int32</b>对象输出，将字符串代表的BOOLEAN转化为<b>System.Boolean</b>对象输出
		/// </summary>
		/// <param name="value_Renamed">要转化的值
		/// </param>
		/// <returns> 转换之后的值
		/// </returns>
		/// <throws>  WorkflowEngineException 转换异常 </throws>
		public virtual System.Object getValue(System.String value_Renamed)
		{
			try
			{
				// Only FormatException is translated below; a null DataType or null text raises
				// other exceptions that reach the caller unchanged.
				switch (this.DataType.Value)
				{
					
					case ParameterType.EnumValues.BOOLEAN:
						// Case-insensitive match: "true" or "TRUE" give true, and any other text
						// such as "yes" or "1" gives false.
						return (System.Boolean) value_Renamed.ToUpper().Equals("TRUE");
					
					case ParameterType.EnumValues.DATE:
						// A FormatException from the date parse is wrapped here with its own
						// message before the outer handler can see it.
						try
						{
							System.DateTime d = DateTimeHelper.Parse(value_Renamed);
							return d;
						}
						catch (FormatException e)
						{
							throw new com.miletra.dna.workflow.engine.WorkflowEngineException("日期类型格式不正确，无法解析", e);
						}
					
					// Both numeric cases parse with the current culture; a FormatException goes to
					// the outer handler, while an out-of-range integer such as "2147483648" raises
					// OverflowException, which is not caught.
					case ParameterType.EnumValues.DOUBLE:
                        return double.Parse(value_Renamed);
					
					case ParameterType.EnumValues.INTEGER:
                        return System.Int32.Parse(value_Renamed);
					
					case ParameterType.EnumValues.STRING:
					case ParameterType.EnumValues.UNKNOW:
					// UNKNOW (code 0), STRING and any unlisted code return the text unchanged.
					default :
						return value_Renamed;
					
				}
			}
			catch (FormatException e)
			{
				throw new com.miletra.dna.workflow.engine.WorkflowEngineException("数字类型的参数" + name + "格式不正确，无法解析", e);
			}
		}
		
		
		public Parameter()
		{
		}
	}
}
