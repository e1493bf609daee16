/*
 * Describes one mapping between a flow parameter and a work-side target and exposes it through the
 * IParameterMapping view. The interface members are read-only aliases over the same four fields:
 * ValueExpression returns FlowParam, TargetName returns WorkParam, and MappingType and
 * ParameterType return the integer Value of the MapType and MapParameterType objects.
 * ParameterMaps holds a list of these and drops empty ones with cleanEmpty.
 */
namespace com.miletra.dna.workflow.define{
	
	using System;
	using IParameterMapping = com.miletra.dna.workflow.engine.IParameterMapping;
	
	/// <summary> <p>
	/// 流程定义中的参数映射定义对象
	/// </p>
	/// 
	/// <p>
	/// 参数映射是指为了在对象之间传递特定参数而进行那种对应关系定义，在CaltaFen中，包含下面两种情况：
	/// <li>任务记录和流程参数之间的映射</li>
	/// <li>流程参数和目标（外部形式参数或记录）之间的映射关系</li>
	/// </p>
	/// </summary>
	[Serializable]
	public class ParameterMap : IParameterMapping, System.ICloneable
	{
        private string flowParam;
        private string workParam;
        private MapType mapType;
        private MapParameterType paramType;
        public virtual System.String FlowParam
        {
            get
            {
                return flowParam;
            }
            
            set
            {
                flowParam = value;
            }
            
        }
        public virtual System.String WorkParam
        {
            get
            {
                return workParam;
            }
            
            set
            {
                workParam = value;
            }
            
        }
        public virtual MapType MapType
        {
            get
            {
                return mapType;
            }
            
            set
            {
                mapType = value;
            }
            
        }
        public virtual MapParameterType ParamType
        {
            get
            {
                return paramType;
            }
            
            set
            {
                paramType = value;
            }
            
        }
        /// <summary> 判断当前参数对象是否为空
		/// </summary>
		/// <seealso cref="com.miletra.dna.workflow.engine.IParameterMapping.Empty">
		/// </seealso>
		public virtual bool Empty
		{
			get
			{
				// Only FlowParam decides emptiness; a mapping with a WorkParam but no FlowParam
				// still counts as empty, while an empty string does not.
				return flowParam == null;
			}
		}
		
		/// <summary> 返回参数映射所属类型
		/// </summary>
		/// <seealso cref="com.miletra.dna.workflow.engine.IParameterMapping.MappingType">
		/// </seealso>
		public virtual int MappingType
		{
			get
			{
				// Throws NullReferenceException until MapType is set, since no default is
				// assigned.
				return mapType.Value;
			}
		}
		
		/// <summary> 返回参数映射的参数意义
		/// </summary>
		/// <seealso cref="com.miletra.dna.workflow.engine.IParameterMapping.ParameterType">
		/// </seealso>
		public virtual int ParameterType
		{
			get
			{
				// Same rule for ParamType: it must be set before this is read.
				return paramType.Value;
			}
		}
		
		/// <summary> 返回参数映射的取值表达式
		/// </summary>
		/// <seealso cref="com.miletra.dna.workflow.engine.IParameterMapping.ValueExpression">
		/// </seealso>
		public virtual System.String ValueExpression
		{
			get
			{
				return flowParam;
			}
		}
		
		/// <summary> 返回参数映射的目标
		/// </summary>
		/// <seealso cref="com.miletra.dna.workflow.engine.IParameterMapping.TargetName">
		/// </seealso>
		public virtual System.String TargetName
		{
			get
			{
				return workParam;
			}
		}
		
		/// <summary> 克隆当前对象
		/// </summary>
		/// <returns> 克隆后的新对象
		/// </returns>
		public virtual System.Object Clone()
		{
			try
			{
				// A shallow copy: the clone refers to the same MapType and MapParameterType
				// objects and the same strings.
				return MemberwiseClone();
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}
