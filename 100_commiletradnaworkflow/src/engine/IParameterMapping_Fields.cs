using com.miletra.dna.workflow.define;

namespace com.miletra.dna.workflow.engine
{

	/// <summary>
	/// 参数映射属性。
	/// </summary>
	/// <remarks>
	/// 参数映射属性。
	/// </remarks>
	/// <seealso cref="com.miletra.dna.workflow.define.InvokeServiceParam">com.miletra.dna.workflow.define.InvokeServiceParam
	/// 								</seealso>
	/// <seealso cref="com.miletra.dna.workflow.define.InvokeAppParam">com.miletra.dna.workflow.define.InvokeAppParam
	/// 								</seealso>
	public struct IParameterMapping_Fields
    {
		/// <summary>
		/// 映射类型，输入参数。
		/// </summary>
		public static readonly int MAPPING_TYPE_IN = MapType.IN.Value;

		/// <summary>
		/// 映射类型，输出参数。
		/// </summary>
		public static readonly int MAPPING_TYPE_OUT = MapType.OUT.Value;

		/// <summary>
		/// 映射类型，输入输出参数。
		/// </summary>
		public static readonly int MAPPING_TYPE_INOUT = MapType.INOUT.Value;

		/// <summary>
		/// 参数类型： 参数映射的源头是一个表达式。
		/// </summary>
		public static readonly int PARAMETER_TYPE_EXPRESSION = MapParameterType.EXPRESSION.Value;

		/// <summary>
		/// 参数类型： 对应的源头是一个流程参数，可以是工作意见、报文或者日志。
		/// </summary>
		public static readonly int PARAMETER_TYPE_PARAMETER = MapParameterType.PARAMETER.Value;

		/// <summary>
		/// 参数类型： 对应的源头是一个常量。
		/// </summary>
		public static readonly int PARAMETER_TYPE_CONSTANT = MapParameterType.CONSTANT.Value;
	}
}
