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
		tr_TrackingSubmitAndApproveByBothUnitAndForm = 20,
		/// <summary>
		/// biz un readonly (GatherVerify)
		/// </summary>
		BizUnReadonly = 21,
		/// <summary>
		/// data load (ModelTContextMenu)
		/// </summary>
		DataLoad = 22,
		/// <summary>
		/// data update (ModelTContextMenu)
		/// </summary>
		DataUpdate = 23,
		/// <summary>
		/// data upload (CSWorkFlowToolBarPlug)
		/// </summary>
		DataUpload = 24,
		/// <summary>
		/// default run options1 (DesignTimeViewController)
		/// </summary>
		DefaultRunOptions1 = 25,
		/// <summary>
		/// differential final (ToolBarPlug)
		/// </summary>
		DifferentialFinal = 26,
		/// <summary>
		/// differential multi scheme final (ToolBarPlug)
		/// </summary>
		DifferentialMultiSchemeFinal = 27,
		/// <summary>
		/// direct report (ModelTContextMenu)
		/// </summary>
		DirectReport = 28,
		/// <summary>
		/// entity and biz (GatherVerify)
		/// </summary>
		EntityAndBiz = 29,
		/// <summary>
		/// entity un readonly (GatherVerify)
		/// </summary>
		EntityUnReadonly = 30,
		/// <summary>
		/// excel (OperateUploadFrm)
		/// </summary>
		Excel = 31,
		/// <summary>
		/// final statistics (OperateUploadFrm)
		/// </summary>
		FinalStatistics = 32,
		/// <summary>
		/// fixed area (ActionBATRunner)
		/// </summary>
		FixedArea = 33,
		/// <summary>
		/// form and adjust (GatherVerify)
		/// </summary>
		FormAndAdjust = 34,
		/// <summary>
		/// form un readonly (GatherVerify)
		/// </summary>
		FormUnReadonly = 35,
		/// <summary>
		/// harmonious many data (CsDataInputFmlPlugin)
		/// </summary>
		HarmoniousManyData = 36,
		/// <summary>
		/// many data (CsDataInputFmlPlugin)
		/// </summary>
		ManyData = 37,
		/// <summary>
		/// memo (OperateUploadFrm)
		/// </summary>
		Memo = 38,
		/// <summary>
		/// multi scheme final (ToolBarPlug)
		/// </summary>
		MultiSchemeFinal = 39,
		None = tr_None,
		/// <summary>
		/// online local (TaskDesignCtrl)
		/// </summary>
		ONLINE_LOCAL = 40,
		/// <summary>
		/// parallel flow (FormSelectorBase)
		/// </summary>
		ParallelFlow = 41,
		/// <summary>
		/// public list (OperateUploadFrm)
		/// </summary>
		PublicList = 42,
		/// <summary>
		/// read only (DefaultGatherFuncBinding)
		/// </summary>
		READ_ONLY = 43,
		/// <summary>
		/// run with multy version (ToolBarPlugNew)
		/// </summary>
		RunWithMultyVersion = 44,
		/// <summary>
		/// run with multy version read only (ToolBarPlugNew)
		/// </summary>
		RunWithMultyVersionReadOnly = 45,
		/// <summary>
		/// sentinel (OperateUploadFrm)
		/// </summary>
		Sentinel = 46,
		/// <summary>
		/// seria flow (FormSelectorBase)
		/// </summary>
		SeriaFlow = 47,
		/// <summary>
		/// single table (DataInputCommon)
		/// </summary>
		SingleTable = 48,
		/// <summary>
		/// single table without check confirm (DataInputCommon)
		/// </summary>
		SingleTableWithoutCheckConfirm = 49,
		/// <summary>
		/// single table with total (DataInputCommon)
		/// </summary>
		SingleTableWithTotal = 50,
		/// <summary>
		/// single table with total only sum (DataInputCommon)
		/// </summary>
		SingleTableWithTotalOnlySum = 51,
		/// <summary>
		/// single table with total without check confirm (DataInputCommon)
		/// </summary>
		SingleTableWithTotalWithoutCheckConfirm = 52,
		/// <summary>
		/// split form and diff (GatherVerify)
		/// </summary>
		SplitFormAndDiff = 53,
		/// <summary>
		/// split form readonly for ctrl (GatherVerify)
		/// </summary>
		SplitFormReadonlyForCtrl = 54,
		/// <summary>
		/// split form un readnoly (GatherVerify)
		/// </summary>
		SplitFormUnReadnoly = 55,
		/// <summary>
		/// split form unreadonly for ctrl (GatherVerify)
		/// </summary>
		SplitFormUnreadonlyForCtrl = 56,
		/// <summary>
		/// statistic (CSWorkFlowToolBarPlug)
		/// </summary>
		Statistic = 57,
		/// <summary>
		/// table (OperateUploadFrm)
		/// </summary>
		Table = 58,
		/// <summary>
		/// to do workflow (ToolBarPlugNew)
		/// </summary>
		ToDoWorkflow = 59,
		/// <summary>
		/// upload (DataInputFmlPlugin)
		/// </summary>
		Upload = 60,
		/// <summary>
		/// upload audit (DataInputFmlPlugin)
		/// </summary>
		UploadAudit = 61,
		/// <summary>
		/// upload audit public (DataInputFmlPlugin)
		/// </summary>
		UploadAuditPublic = 62,
		/// <summary>
		/// with data area list (ActionBATRunner)
		/// </summary>
		WithDataAreaList = 63,
		/// <summary>
		/// work item (FormSelectorBase)
		/// </summary>
		WorkItem = 64,
		/// <summary>
		/// zb (CSWorkFlowToolBarPlug)
		/// </summary>
		Zb = 65,

	}
}
