namespace CaltaFen.ROL.Query
{
	/// <summary>
	/// qpt_Runtime run time /qpt_DesignTime design time
	/// </summary>
	public enum QueryParamType
	{
		/// <summary>
		/// Runtime rows hold temporary query data, kept apart from design-time layouts.
		/// </summary>
		qpt_Runtime,
		qpt_DesignTime
	}
}
