namespace com.miletra.dna.workflow.define
{
	/// <summary>
	/// Data types of workflow parameters as case labels; they match the values of
	/// <see cref="ParameterType"/> (INT 1, DOUBLE 2, STRING 3, BOOLEAN 4, DATETIME 5), and ARRAY,
	/// which has no parameter type of its own, is 6.
	/// </summary>
	public struct DataType_Fields
	{
		public const int INT = ParameterType.EnumValues.INTEGER;
		public const int DOUBLE = ParameterType.EnumValues.DOUBLE;
		public const int STRING = ParameterType.EnumValues.STRING;
		public const int BOOLEAN = ParameterType.EnumValues.BOOLEAN;
		public const int DATETIME = ParameterType.EnumValues.DATE;
		public const int ARRAY = 6;
	}
}
