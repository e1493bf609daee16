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
		/// Biz un readonly: the value GatherVerify.CheckUpload uses.
		/// </summary>
		BizUnReadonly = 21,
		/// <summary>
		/// Data load: the value ModelTContextMenu.GetUploadForms uses.
		/// </summary>
		DataLoad = 22,
		/// <summary>
		/// Data update: the value ModelTContextMenu.GetUploadForms uses.
		/// </summary>
		DataUpdate = 23,
		/// <summary>
		/// Data upload: the value CsWorkflowToolBarPlug.GetStatuTxt uses.
		/// </summary>
		DataUpload = 24,
		/// <summary>
		/// Default run options1: the value DesignTimeViewController.CreateTaskDefine uses.
		/// </summary>
		DefaultRunOptions1 = 25,
		/// <summary>
		/// Differential final: the value ToolBarPlug.RefreshButtonState and ToolBarPlug.OnRefreashState use.
		/// </summary>
		DifferentialFinal = 26,
		/// <summary>
		/// Differential multi scheme final: the value ToolBarPlug.RefreshButtonState and ToolBarPlug.OnRefreashState use.
		/// </summary>
		DifferentialMultiSchemeFinal = 27,
		/// <summary>
		/// Direct report: the value ModelTContextMenu.GetUploadForms uses.
		/// </summary>
		DirectReport = 28,
		/// <summary>
		/// Entity and biz: the value GatherVerify.CheckUpload uses.
		/// </summary>
		EntityAndBiz = 29,
		/// <summary>
		/// Entity un readonly: the value GatherVerify.CheckUpload uses.
		/// </summary>
		EntityUnReadonly = 30,
		/// <summary>
		/// Excel: the value OperateUploadFrm.OperateUploadFrm_Load uses.
		/// </summary>
		Excel = 31,
		/// <summary>
		/// Final statistics: the value OperateUploadFrm.OperateUploadFrm_Load uses.
		/// </summary>
		FinalStatistics = 32,
		/// <summary>
		/// Fixed area: the value ActionBATRunner._executeRun uses.
		/// </summary>
		FixedArea = 33,
		/// <summary>
		/// Form and adjust: the value GatherVerify.CheckUpload uses.
		/// </summary>
		FormAndAdjust = 34,
		/// <summary>
		/// Form un readonly: the value GatherVerify.CheckUpload uses.
		/// </summary>
		FormUnReadonly = 35,
		/// <summary>
		/// Harmonious many data: the value CsDataInputFmlPlugin.PlugIn and CsDataInputFmlPlugin.RefreshButtonState use.
		/// </summary>
		HarmoniousManyData = 36,
		/// <summary>
		/// Many data: the value CsDataInputFmlPlugin.PlugIn and CsDataInputFmlPlugin.RefreshButtonState use.
		/// </summary>
		ManyData = 37,
		/// <summary>
		/// Memo: the value OperateUploadFrm.OperateUploadFrm_Load uses.
		/// </summary>
		Memo = 38,
		/// <summary>
		/// Multi scheme final: the value ToolBarPlug.RefreshButtonState and ToolBarPlug.OnRefreashState use.
		/// </summary>
		MultiSchemeFinal = 39,
		None = tr_None,
		/// <summary>
		/// Online local: the value TaskDesignCtrl.CreateTask uses.
		/// </summary>
		ONLINE_LOCAL = 40,
		/// <summary>
		/// Parallel flow: the value FormSelectorBase.GroupHidden uses.
		/// </summary>
		ParallelFlow = 41,
		/// <summary>
		/// Public list: the value OperateUploadFrm.OperateUploadFrm_Load uses.
		/// </summary>
		PublicList = 42,
		/// <summary>
		/// Read only: the value DefaultGatherFuncBinding.CheckEntityChildUpload uses.
		/// </summary>
		READ_ONLY = 43,
		/// <summary>
		/// Run with multy version: the value ToolBarPlugNew.RefreshButtonState and ToolBarPlugNew.Upload use.
		/// </summary>
		RunWithMultyVersion = 44,
		/// <summary>
		/// Run with multy version read only: the value ToolBarPlugNew.RefreshButtonState and ToolBarPlugNew.Upload use.
		/// </summary>
		RunWithMultyVersionReadOnly = 45,
		/// <summary>
		/// Sentinel: the value OperateUploadFrm.OperateUploadFrm_Load uses.
		/// </summary>
		Sentinel = 46,
		/// <summary>
		/// Seria flow: the value FormSelectorBase.GroupHidden uses.
		/// </summary>
		SeriaFlow = 47,
		/// <summary>
		/// Single table: the value DataInputCommon.CanEditDataByFormState uses.
		/// </summary>
		SingleTable = 48,
		/// <summary>
		/// Single table without check confirm: the value DataInputCommon.CanEditDataByFormState uses.
		/// </summary>
		SingleTableWithoutCheckConfirm = 49,
		/// <summary>
		/// Single table with total: the value DataInputCommon.CanEditDataByFormState uses.
		/// </summary>
		SingleTableWithTotal = 50,
		/// <summary>
		/// Single table with total only sum: the value DataInputCommon.CanEditDataByFormState uses.
		/// </summary>
		SingleTableWithTotalOnlySum = 51,
		/// <summary>
		/// Single table with total without check confirm: the value DataInputCommon.CanEditDataByFormState uses.
		/// </summary>
		SingleTableWithTotalWithoutCheckConfirm = 52,
		/// <summary>
		/// Split form and diff: the value GatherVerify.CheckUpload uses.
		/// </summary>
		SplitFormAndDiff = 53,
		/// <summary>
		/// Split form readonly for ctrl: the value GatherVerify.CheckUpload uses.
		/// </summary>
		SplitFormReadonlyForCtrl = 54,
		/// <summary>
		/// Split form un readnoly: the value GatherVerify.CheckUpload uses.
		/// </summary>
		SplitFormUnReadnoly = 55,
		/// <summary>
		/// Split form unreadonly for ctrl: the value GatherVerify.CheckUpload uses.
		/// </summary>
		SplitFormUnreadonlyForCtrl = 56,
		/// <summary>
		/// Statistic: the value CsWorkflowToolBarPlug.GetStatuTxt uses.
		/// </summary>
		Statistic = 57,
		/// <summary>
		/// Table: the value OperateUploadFrm.OperateUploadFrm_Load uses.
		/// </summary>
		Table = 58,
		/// <summary>
		/// To do workflow: the value ToolBarPlugNew.PlugIn and ToolBarPlugNew.SetButtonState use.
		/// </summary>
		ToDoWorkflow = 59,
		/// <summary>
		/// Upload: the value DataInputFmlPlugin.PlugIn and DataInputFmlPlugin.RefreshButtonState use.
		/// </summary>
		Upload = 60,
		/// <summary>
		/// Upload audit: the value DataInputFmlPlugin.PlugIn and DataInputFmlPlugin.RefreshButtonState use.
		/// </summary>
		UploadAudit = 61,
		/// <summary>
		/// Upload audit public: the value DataInputFmlPlugin.PlugIn and DataInputFmlPlugin.RefreshButtonState use.
		/// </summary>
		UploadAuditPublic = 62,
		/// <summary>
		/// With data area list: the value ActionBATRunner._executeRun uses.
		/// </summary>
		WithDataAreaList = 63,
		/// <summary>
		/// Work item: the value FormSelectorBase.GroupHidden uses.
		/// </summary>
		WorkItem = 64,
		/// <summary>
		/// Zb: the value CsWorkflowToolBarPlug.GetStatuTxt uses.
		/// </summary>
		Zb = 65,
		/// <summary>
		/// The names WorkflowToolBarPlug.GetStatuTxt gives, in the same test and order, to the run
		/// options its client twin CsWorkflowToolBarPlug.GetStatuTxt names DataUpload, Statistic and Zb.
		/// </summary>
		可上传一表多实体 = DataUpload,
		可上传一表单实体一期 = Statistic,
		可上传录入一表多实体 = Zb,

	}
}
