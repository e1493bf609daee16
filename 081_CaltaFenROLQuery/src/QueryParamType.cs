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
		qpt_DesignTime,
		/// <summary>
		/// both (CaliberDAO)
		/// </summary>
		Both = 2,
		/// <summary>
		/// default (QuerySelectItemDAO)
		/// </summary>
		Default = 3,
		/// <summary>
		/// normal (QueryTitleDefineDAO)
		/// </summary>
		Normal = 4,
		/// <summary>
		/// pt common (CaliberItemDAO)
		/// </summary>
		PT_COMMON = 5,
		/// <summary>
		/// pt create (QueryTableProvider)
		/// </summary>
		pt_Create = 6,
		/// <summary>
		/// pt query (QueryTableProvider)
		/// </summary>
		pt_Query = 7,
		/// <summary>
		/// qp data (DesignTimeQueryController)
		/// </summary>
		QP_Data = 8,
		/// <summary>
		/// qpt prepose (QueryDragDefineDAO)
		/// </summary>
		qpt_Prepose = 9,
		/// <summary>
		/// query (QueryModalGroupDAO)
		/// </summary>
		Query = 10,
		/// <summary>
		/// sql (QueryModalDAO)
		/// </summary>
		Sql = 11,
		/// <summary>
		/// submit (QueryBlockDAO)
		/// </summary>
		submit = 12,
	}
}
