namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 启用方案选项
	/// </summary>
	public enum TaskRunOptions : byte {
		/// <summary>
		/// No run option.
		/// </summary>
		tr_None = 0,
		/// <summary>
		/// 整体填报
		/// </summary>
		tr_SubmitWholly = 1,

		/// <summary>
		/// 分表填报
		/// </summary>
		tr_SubmitByForm = 3,

		/// <summary>
		/// 分表填报, 单位不能看
		/// </summary>
		tr_SubmitByBothUnitAndForm = 4,

		/// <summary>
		/// 整体填报和上报
		/// </summary>
		tr_SubmitAndApproveWholly = 5,

		/// <summary>
		/// 分表填报和上报
		/// </summary>
		tr_SubmitAndApproveByForm = 7,

		/// <summary>
		/// 分表填报和上报，单位和表之间不能看
		/// </summary>
		tr_SubmitAndApproveByBothUnitAndForm = 8,

		/// <summary>
		/// 追踪功能下的整体填报和上报
		/// </summary>
		tr_TrackingSubmitAndApproveWholly = 13,

		/// <summary>
		/// 追踪功能下分表填报和上报
		/// </summary>
		tr_TrackingSubmitAndApproveByForm = 19,

		/// <summary>
		/// 追踪功能下分表填报和上报，单位和表之间不能看
		/// </summary>
		tr_TrackingSubmitAndApproveByBothUnitAndForm = 20

	}
}
