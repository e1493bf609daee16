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
		/// Both: the value CaliberDAO and CaliberGroupDAO use.
		/// </summary>
		Both = 2,
		/// <summary>
		/// Default: the value QuerySelectItemDAO and QueryLevelDefineDAO use.
		/// </summary>
		Default = 3,
		/// <summary>
		/// Normal: the value QueryTitleDefineDAO uses.
		/// </summary>
		Normal = 4,
		/// <summary>
		/// Pt common: the value CaliberItemDAO uses.
		/// </summary>
		PT_COMMON = 5,
		/// <summary>
		/// Pt create: the value QueryTableProvider.CreateAllQueryTable and QueryTableProvider.CreateTableAndSeq use.
		/// </summary>
		pt_Create = 6,
		/// <summary>
		/// Pt query: the value QueryTableProvider.GetTableName uses.
		/// </summary>
		pt_Query = 7,
		/// <summary>
		/// Qp data: the value DesignTimeQueryController uses.
		/// </summary>
		QP_Data = 8,
		/// <summary>
		/// Qpt prepose: the value QueryDragDefineDAO uses.
		/// </summary>
		qpt_Prepose = 9,
		/// <summary>
		/// Query: the value QueryModalGroupDAO uses.
		/// </summary>
		Query = 10,
		/// <summary>
		/// Sql: the value QueryModalDAO uses.
		/// </summary>
		Sql = 11,
		/// <summary>
		/// Submit: the value QueryBlockDAO uses.
		/// </summary>
		submit = 12,
		/// <summary>
		/// Authority: the value QueryServiceDAO's parameterless constructor uses (the plain table).
		/// </summary>
		QP_Authority = 13,
	}
}
